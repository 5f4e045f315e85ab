// Stand-in for the Unity engine's assets, sound, sprites and 2D physics (not Unity's code): no renderer, no sound device, no simulation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    /// <summary>A bundle is a folder: an asset is the file whose name without extension is the asset's name.</summary>
    public sealed class AssetBundle : Object
    {
        readonly string folder;
        readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        string[] all;
        AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        public static AssetBundle LoadFromFile(string path) => Directory.Exists(path) ? new AssetBundle(path) : null;

        static string[] Files(string dir, SearchOption o)
        {
            var l = new List<string>();
            foreach (var f in Directory.GetFiles(dir, "*", o)) if (!Path.GetFileName(f).StartsWith(".")) l.Add(f);
            l.Sort(StringComparer.Ordinal);
            return l.ToArray();
        }

        T Make<T>(string file) where T : Object
        {
            string key = typeof(T).Name + "|" + file, n = Path.GetFileNameWithoutExtension(file);
            if (!cache.TryGetValue(key, out var o))
                cache[key] = o = typeof(T) == typeof(TextAsset) ? new TextAsset(n, File.ReadAllBytes(file))
                    : typeof(T) == typeof(Sprite) ? new Sprite(n) : typeof(T) == typeof(AudioClip) ? new AudioClip(n) : (Object)null;
            return o as T;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (var f in all ??= Files(folder, SearchOption.AllDirectories))
                if (Path.GetFileNameWithoutExtension(f) == name) return Make<T>(f);
            return null;
        }

        public T[] LoadAllAssets<T>() where T : Object => Array.ConvertAll(all ??= Files(folder, SearchOption.AllDirectories), Make<T>);

        /// <summary>One asset per file in the sub-folder named name (a path in the bundle, or its last segment).</summary>
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            string dir = Path.Combine(folder, name);
            if (!Directory.Exists(dir))
            {
                string last = name.Substring(name.LastIndexOf('/') + 1);
                string[] found = Directory.GetDirectories(folder, last, SearchOption.AllDirectories);
                if (found.Length == 0) return new T[0];
                dir = found[0];
            }
            return Array.ConvertAll(Files(dir, SearchOption.TopDirectoryOnly), Make<T>);
        }
    }

    /// <summary>Writes "sound: clip" through Engine.Out for each sound it plays (none while muted).</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip is not null;
            Sound(clip, 1);
        }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => Sound(c, 1);
        public void PlayOneShot(AudioClip c, float volumeScale) => Sound(c, volumeScale);
        void Sound(AudioClip c, float scale)
        {
            if (c is not null && volume * scale > 0) Engine.Out("sound: " + c.name);
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The last trigger set (kept for the host's display; there is no animation).</summary>
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    /// <summary>MovePosition moves its object, each axis as far as its boxes do not enter a box of an
    /// object without a Rigidbody2D (a wall: the map's edges stop a walking or pushed fighter).</summary>
    public sealed class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 position)
        {
            Vector3 p = transform.position;
            transform.position = p = p + (Vector3)Physics2D.Reach(this, new Vector2(position.x - p.x, 0));
            transform.position = p + (Vector3)Physics2D.Reach(this, new Vector2(0, position.y - p.y));
        }
    }

    public static class Physics2D
    {
        /// <summary>Box colliders of active objects whose box (size and offset scaled by the object) meets the rectangle a-b.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            float x0 = Math.Min(pointA.x, pointB.x), x1 = Math.Max(pointA.x, pointB.x);
            float y0 = Math.Min(pointA.y, pointB.y), y1 = Math.Max(pointA.y, pointB.y);
            var l = new List<Collider2D>();
            foreach (var box in Boxes())
            {
                var (c, hx, hy) = Bounds(box);
                if (c.x - hx <= x1 && c.x + hx >= x0 && c.y - hy <= y1 && c.y + hy >= y0) l.Add(box);
            }
            return l.ToArray();
        }

        static IEnumerable<BoxCollider2D> Boxes()
        {
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var box in g.GetComponents<BoxCollider2D>()) if (box.enabled) yield return box;
        }

        static (Vector3 c, float hx, float hy) Bounds(BoxCollider2D box)
        {
            Vector3 s = box.transform.lossyScale;
            return (box.transform.TransformPoint(box.offset), Math.Abs(box.size.x * s.x) / 2, Math.Abs(box.size.y * s.y) / 2);
        }

        // How far body's boxes get of a move by d along one axis: they stop at a wall box they were not in.
        internal static Vector2 Reach(Rigidbody2D body, Vector2 d)
        {
            foreach (var own in body.GetComponents<BoxCollider2D>())
            {
                if (!own.enabled) continue;
                var (c, hx, hy) = Bounds(own);
                foreach (var wall in Boxes())
                {
                    if (wall.GetComponent<Rigidbody2D>() is not null) continue;
                    var (w, wx, wy) = Bounds(wall);
                    if (Math.Abs(c.x - w.x) < hx + wx - 1e-3f && Math.Abs(c.y - w.y) < hy + wy - 1e-3f) continue;
                    if (Math.Abs(c.x + d.x - w.x) >= hx + wx || Math.Abs(c.y + d.y - w.y) >= hy + wy) continue;
                    d = d.x != 0 ? new Vector2(w.x - c.x - Math.Sign(d.x) * (wx + hx), 0) : new Vector2(0, w.y - c.y - Math.Sign(d.y) * (wy + hy));
                }
            }
            return d;
        }
    }
}
