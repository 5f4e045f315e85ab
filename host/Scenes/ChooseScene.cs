// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using Choose;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The hero choice scene and the prefab it loads: UIshow/btnPerson.</summary>
    public static class ChooseScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Choose", () =>
            {
                Ui.MainCamera();
                Transform canvas = Ui.Canvas();
                ChooseMainAll all = new GameObject("ChooseMainAll").AddComponent<ChooseMainAll>();
                all.personchtran = Ui.Obj(canvas, "personchtran").transform;
                all.bigpictran = Ui.Obj(canvas, "bigpictran").transform;
                Ui.Image(all.bigpictran, "pic");
                Ui.Text(all.bigpictran, "name");
                all.textbase = Ui.Text(canvas, "textbase");
                all.textspeed = Ui.Text(canvas, "textspeed");
                all.textskill = Ui.Text(canvas, "textskill");
                all.btnskills = Ui.Obj(canvas, "btnskills").transform;
                for (int i = 1; i <= 4; i++)
                {
                    string skill = "skill" + i;
                    Ui.Button(all.btnskills, skill).onClick.AddListener(() => all.changeskillshow(skill));
                }
                all.start = Ui.Button(canvas, "start", "开始");
                all.exit = Ui.Button(canvas, "exit", "返回");
            });

            Engine.BeginAssets();
            // One hero tile: Personbtn is added and given its picture by ChooseMainAll.
            GameObject person = new GameObject("btnPerson");
            person.AddComponent<Image>();
            person.AddComponent<Button>();
            Resources.Register("UIshow/btnPerson", person);
            Engine.EndAssets();
        }
    }
}
