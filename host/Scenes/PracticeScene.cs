// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using System.Collections.Generic;
using Practice;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The offline match scene: SceneMain (which adds the managers), the HUD (CanvasShower), the
    /// minimap, the loading panel, the touch controls, the shop and the pause/result panel.</summary>
    public static class PracticeScene
    {
        /// <summary>
        /// Build is handed over without being run here, and the prefabs the match spawns are
        /// registered along with the scene.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Practice", Build);
            PracticePrefabs.Register();
        }

        /// <summary>
        /// The order of building matters. The camera and canvas come first because all the UI hangs
        /// off the canvas. The touch buttons come before the HUD because CdSlider reads their size
        /// and parents the sliders to them. The fields of SceneMain, CanvasShower, ShopManager and
        /// GameOvershow are filled as their objects are made.
        /// </summary>
        internal static void Build()
        {
            Ui.MainCamera();
            Transform canvas = Ui.Canvas();
            // Unity UI delivers pointer input through a GraphicRaycaster on the canvas and an
            // EventSystem in the scene, so without either the buttons would get no clicks.
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            new GameObject("EventSystem").AddComponent<EventSystem>();

            GameObject root = new GameObject("SceneMain");
            root.AddComponent<AudioSource>();
            // SceneMain shares its object with an AudioSource. Its showtimetxt, btnmenu,
            // personover and transtops are set further down, once the objects they point to exist.
            SceneMain main = root.AddComponent<SceneMain>();

            // Loading panel, then the touch controls (GameCanvasLoad swaps them when the player spawns).
            GameCanvasLoad load = canvas.gameObject.AddComponent<GameCanvasLoad>();
            load.tranload = Ui.Image(canvas, "load").transform;
            load.tranload.GetComponent<Image>().sprite = new Sprite("loading");
            // This one controller Transform goes to the loading script, to
            // ShopManager.controllermain and into transtops, so all three act on the same object.
            Transform controller = Ui.Obj(canvas, "controller").transform;
            load.trancontroller = controller;
            // The joystick is the only control at negative x and the largest at 110 square. Every
            // button sits at positive x, on the right.
            ETCJoystick joy = Control<ETCJoystick>(controller, "Move", 110, -470, -200);
            joy.thumb = (RectTransform)Ui.Obj(joy.transform, "thumb").AddComponent<RectTransform>();
            joy.thumb.sizeDelta = new Vector2(60, 60);
            // The Nattack button, 100 square, is not kept in a variable because no cooldown slider
            // goes on it.
            Control<ETCButton>(controller, "Nattack", 100, 530, -250);
            ETCButton s1 = Control<ETCButton>(controller, "Skill1", 70, 400, -290);
            ETCButton s2 = Control<ETCButton>(controller, "Skill2", 70, 390, -180);
            ETCButton s3 = Control<ETCButton>(controller, "Skill3", 70, 460, -90);
            ETCButton s4 = Control<ETCButton>(controller, "Skill4", 70, 570, -120);
            ETCButton recover = Control<ETCButton>(controller, "Recover", 70, 260, -300);
            ETCButton tss = Control<ETCButton>(controller, "TSS", 70, 570, 10);

            // The HUD: the cooldown sliders sit on their touch buttons.
            GameObject hud = Ui.Obj(canvas, "hud");
            CanvasShower shower = hud.AddComponent<CanvasShower>();
            // Each text, image and slider from here to deadtxt is a fresh child of hud named after
            // the field it fills. The skill sliders are the exception: they live under their
            // buttons.
            shower.titleImage = Ui.Image(hud.transform, "titleImage");
            shower.hpslider = Ui.Slider(hud.transform, "hpslider");
            shower.hpText = Ui.Text(hud.transform, "hpText");
            shower.Lvcsslider = Ui.Slider(hud.transform, "Lvcsslider");
            shower.lvcsText = Ui.Text(hud.transform, "lvcsText");
            shower.lvText = Ui.Text(hud.transform, "lvText");
            shower.moneyText = Ui.Text(hud.transform, "moneyText");
            shower.killtxt = Ui.Text(hud.transform, "killtxt");
            shower.deadtxt = Ui.Text(hud.transform, "deadtxt");
            shower.skill1tran = CdSlider(s1, "Skill1Slider", true);
            shower.skill2tran = CdSlider(s2, "Skill2Slider", true);
            shower.skill3tran = CdSlider(s3, "Skill3Slider", true);
            shower.skill4tran = CdSlider(s4, "Skill4Slider", false);
            shower.recovertran = CdSlider(recover, "RecoverSlider", false);
            shower.Tsstran = CdSlider(tss, "TSSSlider", false);
            // groupkd, recoverTime and trankdbar are handed over only as parents. Their children
            // go into no field, so only their names and order tie them to anything.
            shower.groupkd = Ui.Obj(hud.transform, "groupkd").transform;
            Ui.Text(shower.groupkd, "redtxt");
            Ui.Text(shower.groupkd, "bluetxt");
            shower.recoverTime = Ui.Obj(hud.transform, "recoverTime").transform;
            Ui.Text(shower.recoverTime, "showtime");
            shower.trankdbar = Ui.Obj(hud.transform, "trankdbar").transform;
            Ui.Image(shower.trankdbar, "killimg");
            Ui.Image(shower.trankdbar, "deadimg");
            Ui.Text(shower.trankdbar, "killertxt").gameObject.AddComponent<Outline>();
            Ui.Text(shower.trankdbar, "deadertxt").gameObject.AddComponent<Outline>();
            Ui.Text(shower.trankdbar, "killshow");
            Ui.Image(shower.trankdbar, "kdtype");
            Ui.Text(shower.trankdbar, "longtype").gameObject.AddComponent<Outline>();

            // Minimap: world x -30..30, y -3..3 onto 300 x 30 around its centre (the scale of 1.5 is the one its formula is made for).
            GameObject map = Ui.Obj(canvas, "showmap");
            // Ui.Obj makes a plain GameObject, so the RectTransform is added here. Its 300 by 30
            // size matches mapx and mapy below.
            map.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 30);
            map.transform.localPosition = new Vector3(0, 300, 0);
            // With the 1.5 scale the 300 by 30 strip shows as 450 by 45, 300 up from the canvas
            // origin.
            map.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            ShowMapCanvas minimap = map.AddComponent<ShowMapCanvas>();
            // The world box is 60 by 6 units and the map 300 by 30, so both axes get the same 5
            // map units per world unit.
            minimap.v2left = new Vector2(-30, -3);
            minimap.v2right = new Vector2(30, 3);
            minimap.mapx = 300;
            minimap.mapy = 30;
            minimap.mapzero = new Vector2(0, 0);

            main.showtimetxt = Ui.Text(canvas, "showtimetxt").transform;
            main.btnmenu = Ui.Button(canvas, "btnmenu", "菜单");
            // Place makes the menu button 100 by 50 at (580, 320). The shop button at (580, 250)
            // then leaves a gap of 20 between the two.
            Place(main.btnmenu, 580, 320);

            // Shop: its open button stays on the HUD, the panel hides the touch controls while open.
            ShopManager shop = canvas.gameObject.AddComponent<ShopManager>();
            // Place returns the RectTransform, so showshopbtn holds a Transform rather than the
            // Button. That same Transform is the last entry of transtops.
            shop.showshopbtn = Place(Ui.Button(canvas, "showshopbtn", "商店"), 580, 250);
            // The exit button, list, title, body and money text are all children of shopmain, so
            // hiding shopmain hides them together.
            shop.shopmain = Ui.Obj(canvas, "shopmain").transform;
            shop.shotexitbtn = Ui.Button(shop.shopmain, "shotexitbtn", "关闭").transform;
            shop.shoplistmain = Ui.Obj(shop.shopmain, "shoplistmain").transform;
            shop.shoptitlemain = Ui.Obj(shop.shopmain, "shoptitlemain").transform;
            shop.shopbodymain = Ui.Obj(shop.shopmain, "shopbodymain").transform;
            shop.showmm = Ui.Text(shop.shopmain, "showmm").transform;
            shop.controllermain = controller;

            // Pause / result panel (hidden by SceneMain.Start); GameOvershow itself stays active.
            main.personover = Ui.Obj(canvas, "personover").transform;
            Ui.Image(main.personover, "showresult").gameObject.SetActive(false);
            // It is added to the canvas, not to personover, which is why hiding that panel leaves
            // it running.
            GameOvershow over = canvas.gameObject.AddComponent<GameOvershow>();
            over.showcontent = Ui.Obj(main.personover, "showcontent").transform;
            over.bigpictran = Ui.Obj(main.personover, "bigpictran").transform;
            Ui.Image(over.bigpictran, "pic");
            Ui.Text(over.bigpictran, "name");
            over.textbase = Ui.Text(main.personover, "textbase");
            over.textspeed = Ui.Text(main.personover, "textspeed");
            over.textskill = Ui.Text(main.personover, "textskill");
            over.skillsgroup = Ui.Obj(main.personover, "skillsgroup").transform;
            // Four buttons, skill1 to skill4, are made without labels, so Ui.Button gives them no
            // "Text" child.
            for (int i = 1; i <= 4; i++) Ui.Button(over.skillsgroup, "skill" + i);
            over.btncontieun = Ui.Button(main.personover, "Continue", "继续").transform;
            over.btnbtm = Ui.Button(main.personover, "btnbtm", "返回菜单").transform;
            over.skillbgshow = Ui.Button(main.personover, "skillbgshow", "显示技能范围").transform;

            // The shop panel and personover are not in this list. Only the HUD, the touch
            // controls, the minimap and the shop button are.
            main.transtops = new List<Transform> { hud.transform, controller, map.transform, shop.showshopbtn };
        }

        // A HUD button in the top right corner.
        private static Transform Place(Button b, float x, float y)
        {
            RectTransform rt = (RectTransform)b.transform;
            rt.sizeDelta = new Vector2(100, 50);
            rt.localPosition = new Vector2(x, y);
            return rt;
        }

        // A touch control with its picture, at its place in the default layout (as on the settings screen).
        private static T Control<T>(Transform parent, string name, float size, float x, float y) where T : Component
        {
            GameObject g = Ui.Obj(parent, name);
            // The Image comes first, with its sprite named after the control, so "Move" gets the
            // picture "Move".
            g.AddComponent<Image>().sprite = new Sprite(name);
            T c = g.AddComponent<T>();
            // One size sets both width and height, so every control is square: Skill1, for
            // example, is 70 by 70 at (400, -290) in the controller.
            RectTransform rt = (RectTransform)g.transform;
            rt.sizeDelta = new Vector2(size, size);
            rt.localPosition = new Vector2(x, y);
            return c;
        }

        // A cooldown slider over a touch button, the size of the button; skills 1-3 count down in "skillcd".
        private static Transform CdSlider(ETCButton button, string name, bool countdown)
        {
            Slider s = Ui.Slider(button.transform, name);
            ((RectTransform)s.transform).sizeDelta = ((RectTransform)button.transform).sizeDelta;
            if (countdown) Ui.Text(s.transform, "skillcd");
            return s.transform;
        }
    }
}
