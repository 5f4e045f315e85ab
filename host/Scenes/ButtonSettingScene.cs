// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using Setting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The control-layout settings scene: the touch controls in their scene layout on a 1280x720
    /// canvas (local origin at the centre), the edit buttons and the two size inputs.</summary>
    public static class ButtonSettingScene
    {
        public static void Register()
        {
            Engine.RegisterScene("ButtonSetting", () =>
            {
                Ui.MainCamera();
                Transform canvas = Ui.Canvas();
                canvas.gameObject.AddComponent<GraphicRaycaster>();
                new GameObject("EventSystem").AddComponent<EventSystem>();
                ButtonSettingMain main = new GameObject("ButtonSettingMain").AddComponent<ButtonSettingMain>();
                main.canvas = canvas.GetComponent<Canvas>();

                // Each control is an Image whose button the editor wired to addjoy or addskill with its own transform.
                main.joystoc = Control(canvas, "joystoc", 110, -470, -200, main.addjoy);
                Rect(Ui.Image(main.joystoc, "btnjoycol"), 90, 0, 0);
                main.btnnattack = Control(canvas, "btnnattack", 100, 530, -250, main.addskill);
                main.btnskill1 = Control(canvas, "btnskill1", 70, 400, -290, main.addskill);
                main.btnskill2 = Control(canvas, "btnskill2", 70, 390, -180, main.addskill);
                main.btnskill3 = Control(canvas, "btnskill3", 70, 460, -90, main.addskill);
                main.btnskill4 = Control(canvas, "btnskill4", 70, 570, -120, main.addskill);
                main.btnrecover = Control(canvas, "btnrecover", 70, 260, -300, main.addskill);
                main.btnTSS = Control(canvas, "btnTSS", 70, 570, 10, main.addskill);

                main.btnreturn = Rect(Ui.Button(canvas, "btnreturn", "返回"), 160, -500, 300, 60);
                main.btnunlock = Rect(Ui.Button(canvas, "btnunlock", "解锁"), 160, -160, 300, 60);
                main.btnreset = Rect(Ui.Button(canvas, "btnreset", "重置"), 160, 160, 300, 60);
                main.btnconfirm = Rect(Ui.Button(canvas, "btnconfirm", "确定"), 160, 500, 300, 60);
                main.inputout = Field(canvas, "inputout", -100);
                main.inputin = Field(canvas, "inputin", 100);
            });
        }

        private static Transform Control(Transform canvas, string name, float size, float x, float y, System.Action<Transform> select)
        {
            Button b = Ui.Button(canvas, name);
            b.onClick.AddListener(() => select(b.transform));
            return Rect(b, size, x, y);
        }

        // An input shows only while a control is selected; its Image is what a tap on it hits.
        private static InputField Field(Transform canvas, string name, float x)
        {
            InputField f = Ui.Input(canvas, name);
            f.gameObject.AddComponent<Image>();
            Rect(f, 140, x, 200, 50);
            f.gameObject.SetActive(false);
            return f;
        }

        private static Transform Rect(Component c, float width, float x, float y, float height = 0)
        {
            RectTransform rt = (RectTransform)c.transform;
            rt.sizeDelta = new Vector2(width, height > 0 ? height : width);
            rt.localPosition = new Vector2(x, y);
            return rt;
        }
    }
}
