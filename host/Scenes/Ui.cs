// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Small builders for the editor-made objects of the scenes and prefabs.</summary>
    public static class Ui
    {
        public static GameObject Obj(Transform parent, string name)
        {
            GameObject g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        /// <summary>The main camera; the scenes' music and sounds play through its AudioSource.</summary>
        public static Camera MainCamera()
        {
            GameObject g = new GameObject("Main Camera");
            g.tag = "MainCamera";
            g.AddComponent<AudioSource>();
            return g.AddComponent<Camera>();
        }

        public static Transform Canvas()
        {
            GameObject g = new GameObject("Canvas");
            g.AddComponent<Canvas>();
            return g.transform;
        }

        public static Text Text(Transform parent, string name, string text = "")
        {
            Text t = Obj(parent, name).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(Transform parent, string name)
        {
            return Obj(parent, name).AddComponent<Image>();
        }

        /// <summary>A button with its Image and, when given, a child Text "Text" as label.</summary>
        public static Button Button(Transform parent, string name, string label = null)
        {
            GameObject g = Obj(parent, name);
            g.AddComponent<Image>();
            Button b = g.AddComponent<Button>();
            if (label != null) Text(g.transform, "Text", label);
            return b;
        }

        public static InputField Input(Transform parent, string name, string text = "")
        {
            InputField f = Obj(parent, name).AddComponent<InputField>();
            f.text = text;
            return f;
        }

        public static Slider Slider(Transform parent, string name, float value = 0)
        {
            Slider s = Obj(parent, name).AddComponent<Slider>();
            s.value = value;
            return s;
        }
    }
}
