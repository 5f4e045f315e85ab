// Stand-in for the Unity player (not Unity's code): the start program that boots the game and runs its frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Runs frames and the typed commands (show, click, type, key, axis, tap, touch, joy, wait, quit).</summary>
    public class Driver
    {
        /// <summary>
        /// When false, Frames runs frames back to back; when true, it sleeps so that each frame
        /// takes about Engine.FrameTime of wall-clock time.
        /// </summary>
        private readonly bool realTime;
        private readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// Wall-clock time, in milliseconds on clock, at which the next frame is due to end.
        /// </summary>
        private double due;

        public Driver(bool realTime)
        {
            this.realTime = realTime;
        }

        public void Frames(int n)
        {
            // Stops early once the engine has a quit request, so a long wait ends with the game.
            for (int i = 0; i < n && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                if (!realTime) continue;
                double now = clock.Elapsed.TotalMilliseconds;
                // Moves the due time one frame ahead, but never more than 100 ms behind now, so a
                // stall does not cause a long burst of catch-up frames. With a 1/60 s frame, due
                // 1000 and now 990: due becomes 1016.67 and it sleeps 26 ms. After a stall with
                // now 1500: due becomes 1400 and there is no sleep.
                due = Math.Max(due + Engine.FrameTime * 1000.0, now - 100);
                if (due > now) Thread.Sleep((int)(due - now));
            }
        }

        public void Wait(float seconds)
        {
            // Seconds become a rounded frame count: 0.5 s at 1/60 s per frame gives 30 frames, and
            // anything under half a frame gives none.
            Frames((int)Math.Round(seconds / Engine.FrameTime));
        }

        /// <summary>Does one typed command, prints its lines through Engine.Out and returns them.</summary>
        public string Execute(string line)
        {
            StringBuilder sb = new StringBuilder();
            // A null separator splits on any whitespace, and empty entries are dropped, so
            // repeated spaces do not produce empty arguments.
            string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return "";
            try
            {
                // A missing argument or a number that fails to parse throws, and the catch turns
                // it into an "error:" line instead of ending the command loop.
                Run(a, line, sb);
            }
            catch (Exception e)
            {
                sb.AppendLine("error: " + e.Message);
            }
            // Drops the trailing newline so the split does not yield an empty last line, and blank
            // lines are not sent to Engine.Out.
            string text = sb.ToString().TrimEnd('\n');
            foreach (string l in text.Split('\n'))
            {
                if (l.Length > 0) Engine.Out(l);
            }
            return text;
        }

        private void Run(string[] a, string line, StringBuilder sb)
        {
            // Reports a missing argument with the command's name; Execute catches the
            // FormatException.
            Func<int, string> arg = i =>
            {
                if (i >= a.Length) throw new FormatException("missing argument for " + a[0]);
                return a[i];
            };
            // Invariant culture, so "0.5" parses the same way in every locale.
            Func<int, float> num = i => float.Parse(arg(i), CultureInfo.InvariantCulture);
            switch (a[0])
            {
                case "show":
                    Show(sb);
                    break;
                case "click":
                    Button b = Find<Button>(arg(1));
                    if (b == null) sb.AppendLine("error: no active button " + a[1]);
                    else b.onClick.Invoke();
                    break;
                case "type":
                    InputField f = Find<InputField>(arg(1));
                    if (f == null) sb.AppendLine("error: no active input " + a[1]);
                    else f.text = line.Trim().Substring(a[0].Length).TrimStart().Substring(a[1].Length).Trim();
                    break;
                case "key":
                    KeyCode k;
                    // Key names are matched without regard to case.
                    if (!Enum.TryParse(arg(1), true, out k)) { sb.AppendLine("error: no key " + a[1]); break; }
                    // The key is held for one frame and released for the next, so scripts see the
                    // press and the release on separate frames.
                    Input.SetKey(k, true);
                    Frames(1);
                    Input.SetKey(k, false);
                    Frames(1);
                    break;
                case "axis":
                    Input.SetAxis(arg(1), num(2));
                    Wait(num(3));
                    Input.SetAxis(a[1], 0);
                    break;
                case "tap":
                    // A mouse press at the given screen point, held for one frame and then
                    // released for one.
                    Vector3 p = new Vector3(num(1), num(2), 0);
                    Input.SetMouse(p, true);
                    Frames(1);
                    Input.SetMouse(p, false);
                    Frames(1);
                    break;
                case "touch":
                    ETCButton t = Find<ETCButton>(arg(1));
                    if (t == null) { sb.AppendLine("error: no active touch button " + a[1]); break; }
                    // Down, pressed and up each get their own frame, in the order a real touch
                    // would give them.
                    t.onDown.Invoke();
                    Frames(1);
                    t.onPressed.Invoke();
                    Frames(1);
                    t.onUp.Invoke();
                    Frames(1);
                    break;
                case "joy":
                    // A null name matches any object, so this takes the first active joystick in
                    // walk order.
                    ETCJoystick j = Find<ETCJoystick>(null);
                    if (j == null) { sb.AppendLine("error: no active joystick"); break; }
                    j.axisX.axisValue = num(1);
                    j.axisY.axisValue = num(2);
                    Wait(num(3));
                    j.axisX.axisValue = 0;
                    j.axisY.axisValue = 0;
                    break;
                case "wait":
                    Wait(num(1));
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    // Lists the accepted commands.
                    sb.AppendLine("error: unknown command " + a[0] + " (show, click, type, key, axis, tap, touch, joy, wait, quit)");
                    break;
            }
        }

        /// <summary>The first active object whose path, path end or name is NAME (any, when null) and has a T.</summary>
        public static T Find<T>(string name) where T : Component
        {
            foreach (KeyValuePair<string, GameObject> e in Walk())
            {
                // NAME matches a full path ("Canvas/btnclose"), a path's last part or parts
                // ("btnclose" or "Canvas/btnclose"), or the object's own name. Only the path forms
                // carry a "[index]" suffix.
                if (name != null && e.Key != name && !e.Key.EndsWith("/" + name) && e.Value.name != name) continue;
                T c = e.Value.GetComponent<T>();
                // The first match in walk order wins: roots in Engine.Objects order, then depth
                // first.
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>Every active object of the scene with its path; siblings of one name get [index].</summary>
        public static IEnumerable<KeyValuePair<string, GameObject>> Walk()
        {
            List<Transform> roots = new List<Transform>();
            foreach (GameObject g in Engine.Objects())
            {
                // Roots are the objects with no parent; every other object is reached through its
                // root's children.
                if (g.transform.parent == null) roots.Add(g.transform);
            }
            return Walk(roots, "");
        }

        private static IEnumerable<KeyValuePair<string, GameObject>> Walk(List<Transform> items, string prefix)
        {
            foreach (Transform t in items)
            {
                // An inactive object is skipped together with its whole subtree.
                if (!t.gameObject.activeSelf) continue;
                string name = t.name;
                // The index counts all siblings of that name, inactive ones too, so two children
                // "seat" are listed as "seat[0]" and "seat[1]" even if one is hidden.
                List<Transform> same = items.FindAll(x => x.name == t.name);
                if (same.Count > 1) name += "[" + same.IndexOf(t) + "]";
                yield return new KeyValuePair<string, GameObject>(prefix + name, t.gameObject);
                List<Transform> kids = new List<Transform>();
                // Children are collected into a list so the recursive call can count same-named
                // siblings.
                for (int i = 0; i < t.childCount; i++) kids.Add(t.GetChild(i));
                // Depth first, with each parent listed before its children.
                foreach (KeyValuePair<string, GameObject> e in Walk(kids, prefix + name + "/")) yield return e;
            }
        }

        private static void Show(StringBuilder sb)
        {
            foreach (KeyValuePair<string, GameObject> e in Walk())
            {
                GameObject g = e.Value;
                // A fighter gets its own line before any line for its other components.
                Fighter(sb, e.Key, g);
                Image im = g.GetComponent<Image>();
                Button b = g.GetComponent<Button>();
                InputField f = g.GetComponent<InputField>();
                Slider s = g.GetComponent<Slider>();
                Text t = g.GetComponent<Text>();
                // Only the first kind that applies is printed. An object below a button or input
                // is skipped unless it is itself a button, input or slider, because its parent's
                // line already shows its label or picture.
                if (b != null)
                {
                    // The label is the first Text on the button or in its children.
                    Text label = g.GetComponentInChildren<Text>();
                    sb.Append("button " + e.Key + " \"" + (label != null ? OneLine(label.text) : "") + "\"" + Pic(im) + Layout(g) + "\n");
                }
                else if (f != null) sb.Append("input " + e.Key + " \"" + OneLine(f.text) + "\"\n");
                else if (s != null) sb.Append("slider " + e.Key + " " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + Pic(g.GetComponentInChildren<Image>()) + "\n");
                else if (InControl(g.transform.parent)) continue;
                else if (t != null) sb.Append("text " + e.Key + ": " + OneLine(t.text) + "\n");
                else if (g.GetComponent<ETCButton>() != null || g.GetComponent<ETCJoystick>() != null) sb.Append("touch " + e.Key + Pic(im) + Layout(g) + "\n");
                else if (im != null && im.sprite != null) sb.Append("image " + e.Key + Pic(im) + "\n");
                else if (g.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.sprite != null)
                    sb.Append("sprite " + e.Key + " [" + r.sprite.name + "] at " + F(g.transform.position.x) + "," + F(g.transform.position.y) + "\n");
            }
        }

        // A hero, minion or tower once its file is read: its name, side, state, health, level, place and facing.
        private static void Fighter(StringBuilder sb, string path, GameObject g)
        {
            Hero.Self self = g.GetComponent<Hero.Self>();
            Hero.State state = g.GetComponent<Hero.State>();
            // Objects without both components, or with level 0, are not fighters and print nothing
            // here.
            if (self == null || state == null || self.getLv() == 0) return;
            // rotation.y is the quaternion's y part, so any turn about the y axis (1 for 180°)
            // counts as facing left.
            sb.Append("fighter " + path + " " + g.GetComponent<PersonForm.SelfForm>().getpersonName() + " " + state.Belong + " " + state.Nowstate
                + " HP " + F(self.getHp()) + "/" + F(self.getHpT()) + " Lv " + self.getLv() + " at " + F(g.transform.position.x) + "," + F(g.transform.position.y)
                + (g.transform.rotation.y != 0 ? " facing left" : " facing right") + "\n");
        }

        // A button's or input's own texts and pictures are shown on its line.
        private static bool InControl(Transform t)
        {
            // Starts at t itself, then checks every ancestor up to the root.
            for (; t != null; t = t.parent)
            {
                if (t.GetComponent<Button>() != null || t.GetComponent<InputField>() != null) return true;
            }
            return false;
        }

        private static string Pic(Image im)
        {
            if (im == null) return "";
            // Adds the sprite name, "(transparent)" when alpha is 0 or less, and the colour
            // whenever any channel is below 1, that is, when it is not plain white.
            return (im.sprite != null ? " [" + im.sprite.name + "]" : "") + (im.color.a <= 0 ? " (transparent)" : "")
                + (im.color.r < 1 || im.color.g < 1 || im.color.b < 1 ? " (rgb " + F(im.color.r) + "," + F(im.color.g) + "," + F(im.color.b) + ")" : "");
        }

        // A button's size and place on its parent (a canvas's origin is the screen's centre).
        private static string Layout(GameObject g)
        {
            RectTransform rt = g.transform as RectTransform;
            // Objects without a RectTransform get no layout text.
            return rt == null ? "" : " " + F(rt.sizeDelta.x) + "x" + F(rt.sizeDelta.y) + " at " + F(rt.localPosition.x) + "," + F(rt.localPosition.y);
        }

        /// <summary>
        /// Up to two decimals with a dot: 2.5 gives "2.5", 3 gives "3".
        /// </summary>
        private static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

        private static string OneLine(string s)
        {
            // Newlines are escaped because Execute splits its output on "\n", and each entry has
            // to stay on one line.
            return s == null ? "" : s.Replace("\n", "\\n");
        }
    }
}
