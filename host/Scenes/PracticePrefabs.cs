// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using Entity;
using FlyerModel;
using Frame;
using Hero;
using Person;
using PersonForm;
using Practice;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The prefabs the match loads: map, fighters, towers, minimap icons, map extras, floating
    /// number, banner, shop entries, result line and pictures, return-to-menu panel, flyer and skill-range marker.</summary>
    public static class PracticePrefabs
    {
        public static void Register()
        {
            Engine.BeginAssets();

            GameObject map = new GameObject("Map");
            map.AddComponent<MapModel>();
            Ui.Obj(map.transform, "wall").AddComponent<SpriteRenderer>();
            Ui.Obj(map.transform, "floor").AddComponent<SpriteRenderer>();
            Resources.Register("BaseModel/Map", map);
            Register("BaseModel/MapEx", Sprite("MapEx", null).gameObject);

            Register("BaseModel/Person/Person", Fighter("Person", true));
            Register("BaseModel/Person/Tank", Fighter("Tank", false));

            // A tower shows the map's tower picture itself (TowerManager), its frames on "anim"; its body is not a wall.
            GameObject tower = new GameObject("Tower");
            tower.AddComponent<SpriteRenderer>();
            tower.AddComponent<AudioSource>();
            tower.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2);
            tower.AddComponent<Rigidbody2D>();
            tower.AddComponent<SelfForm>();
            UiForm(tower, Ui.Obj(tower.transform, "anim").AddComponent<SpriteRenderer>().transform,
                Ui.Obj(tower.transform, "shower").AddComponent<SpriteRenderer>().transform, false);
            tower.AddComponent<TowerMain>();
            Resources.Register("BaseModel/Tower", tower);

            foreach (string icon in new[] { "person", "tower", "flog" })
            {
                GameObject g = new GameObject(icon);
                g.AddComponent<Image>().sprite = new Sprite("map_" + icon);
                ((RectTransform)g.transform).sizeDelta = new Vector2(8, 8);
                Resources.Register("UIshow/Map/" + icon, g);
            }

            // A map edge: a one-unit box without a body, scaled by TowerManager.
            GameObject colider = new GameObject("colider");
            colider.AddComponent<BoxCollider2D>();
            Resources.Register("UIshow/MapEx/colider", colider);
            // Healing water: its area is its scale (3 x 6) around it.
            SpriteRenderer water = Sprite("water", "water");
            water.gameObject.AddComponent<WaterRecover>();
            water.transform.localScale = new Vector3(3, 6, 1);
            Resources.Register("UIshow/MapEx/water", water.gameObject);

            GameObject text = new GameObject("TextUIshow");
            text.AddComponent<Text>();
            text.AddComponent<TextUIShow>();
            Resources.Register("UIshow/TextUIshow", text);

            GameObject banner = new GameObject("gamestart");
            banner.AddComponent<Image>().sprite = new Sprite("gamestart");
            Resources.Register("UIshow/gamestart", banner);

            Register("skillshow", Sprite("skillshow", "skillshow").gameObject);

            GameObject flyer = new GameObject("flyer");
            flyer.AddComponent<SpriteRenderer>();
            flyer.AddComponent<AudioSource>();
            flyer.AddComponent<FlyerForm>();
            flyer.AddComponent<FlyerMain>();
            Resources.Register("BaseModel/Flyer/flyer", flyer);

            // Shop entries (the buttons' handlers are added by their scripts).
            GameObject btnshs = new GameObject("btnshs");
            btnshs.AddComponent<Image>();
            btnshs.AddComponent<Button>();
            btnshs.AddComponent<Shop.btnShop>();
            Ui.Text(btnshs.transform, "name");
            Resources.Register("UIshow/Shop/btnshs", btnshs);

            GameObject title = new GameObject("shoptitlejj");
            title.AddComponent<Shop.btnPersonTitle>();
            Ui.Image(title.transform, "pic");
            Ui.Text(title.transform, "name");
            Ui.Text(title.transform, "text");
            Ui.Text(title.transform, "price");
            Ui.Button(title.transform, "btnbuy", "购买");
            Ui.Button(title.transform, "btnsell", "出售");
            Resources.Register("UIshow/Shop/shoptitlejj", title);

            GameObject body = new GameObject("btnbodys");
            body.AddComponent<Image>();
            body.AddComponent<Button>();
            body.AddComponent<Shop.btnShopbody>();
            Resources.Register("UIshow/Shop/btnbodys", body);

            GameObject kd = new GameObject("personkd");
            kd.AddComponent<KDBar>();
            Ui.Image(kd.transform, "pic");
            Ui.Text(kd.transform, "lv");
            Ui.Text(kd.transform, "kill");
            Ui.Text(kd.transform, "dead");
            Resources.Register("UIshow/personkd", kd);

            // The result pictures, and the return-to-menu confirmation: nothing in the game's code handles it, so
            // its button loads the menu with time running again, as wired in the editor.
            Resources.Register("UIshow/winner", new Sprite("winner"));
            Resources.Register("UIshow/loster", new Sprite("loster"));
            GameObject back = new GameObject("returnmenu");
            Ui.Button(back.transform, "btnconfirm", "确定").onClick.AddListener(() => { Time.timeScale = 1; SceneManager.LoadScene("Menu"); });
            Resources.Register("UIshow/returnmenu", back);

            Engine.EndAssets();
        }

        private static void Register(string path, GameObject g) => Resources.Register(path, g);

        private static SpriteRenderer Sprite(string name, string sprite)
        {
            SpriteRenderer r = new GameObject(name).AddComponent<SpriteRenderer>();
            if (sprite != null) r.sprite = new Sprite(sprite);
            return r;
        }

        // A hero or minion: the body (box about one unit wide, Rigidbody2D, sound) with the animated sprite,
        // its shadow and suit, and the health bar with its fill and level above it. Heroes carry PersonBot.
        private static GameObject Fighter(string name, bool hero)
        {
            GameObject g = new GameObject(name);
            g.AddComponent<AudioSource>();
            g.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
            g.AddComponent<Rigidbody2D>();
            g.AddComponent<SelfForm>();
            GameObject anim = Ui.Obj(g.transform, "anim");
            anim.AddComponent<SpriteRenderer>();
            anim.AddComponent<AnimForm>();
            GameObject suit = Ui.Obj(anim.transform, "suit");
            suit.AddComponent<SpriteRenderer>();
            suit.AddComponent<Animator>();
            suit.AddComponent<Personsuit>();
            GameObject shower = Ui.Obj(g.transform, "shower");
            shower.AddComponent<SpriteRenderer>();
            UIPersonForm form = UiForm(g, anim.transform, shower.transform, hero);
            form.Spritesuit = suit.transform;
            if (hero) g.AddComponent<PersonBot>();
            g.AddComponent<PersonMain>();
            return g;
        }

        // UIPersonForm with the health bar "hpcanvas/hpslider/fill" and a hero's level "hpcanvas/lv" (the editor sets its private fields).
        private static UIPersonForm UiForm(GameObject g, Transform anim, Transform shower, bool level)
        {
            UIPersonForm form = g.AddComponent<UIPersonForm>();
            Transform bar = Ui.Obj(g.transform, "hpcanvas").transform;
            bar.localPosition = new Vector3(0, 1.2f, 0);
            Slider hp = Ui.Slider(bar, "hpslider", 1);
            Image fill = Ui.Image(hp.transform, "fill");
            Set(form, "hpslider", hp.transform);
            Set(form, "hpsliderfill", fill.transform);
            form.Trananim = anim;
            form.Transhower = shower;
            if (level) form.Tranlvshow = Ui.Text(bar, "lv").transform;
            return form;
        }

        private static void Set(UIPersonForm form, string field, Transform value)
        {
            typeof(UIPersonForm).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, value);
        }
    }
}
