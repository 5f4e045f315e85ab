// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The main menu scene and the prefabs it loads: UIshow/model, UIshow/exitgame.</summary>
    public static class MenuScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Menu", () =>
            {
                Ui.MainCamera();
                Transform canvas = Ui.Canvas();
                MenuMainAll all = new GameObject("MenuMainAll").AddComponent<MenuMainAll>();
                all.btnexit = Ui.Button(canvas, "btnexit", "退出");
                all.btnsetting = Ui.Button(canvas, "btnsetting", "设置");
                all.btnolgame = Ui.Button(canvas, "btnolgame", "联机");
                all.modelchoose = Ui.Obj(canvas, "modelchoose").transform;
            });

            Engine.BeginAssets();
            // One mode button: its Image shows the mode picture, titleshow its name.
            GameObject model = new GameObject("model");
            model.AddComponent<Image>();
            Menu.Model m = model.AddComponent<Menu.Model>();
            m.btnon = model.AddComponent<Button>();
            m.titleshow = Ui.Text(model.transform, "titleshow");
            Resources.Register("UIshow/model", model);

            // The exit panel: nothing in the game's code handles it, so its button quits as wired in the editor.
            GameObject exit = new GameObject("exitgame");
            Ui.Button(exit.transform, "btnquit", "退出游戏").onClick.AddListener(() => Application.Quit());
            Resources.Register("UIshow/exitgame", exit);
            Engine.EndAssets();
        }
    }
}
