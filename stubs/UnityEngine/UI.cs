// Stand-in for Unity's UI system (not Unity's code): Canvas, UnityEvent, Image/Text/Button/InputField/Slider, raycasts against rectangles.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>A screen canvas: its RectTransform is the screen's size, screen point (x, y) is its local point (x - 640, y - 360).</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        internal static Transform Of(Transform t)
        {
            for (var p = t; p is not null; p = p.parentT) if (p.GetComponent<Canvas>() is not null) return p;
            return t.root;
        }
        internal static Vector3 ScreenToWorld(Transform canvas, Vector2 sp) => canvas.TransformPoint(new Vector3(sp.x - Screen.width / 2f, sp.y - Screen.height / 2f, 0));
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and always returns true. Unity uses the camera for canvases that are not
            // overlays and returns false when the screen ray misses the rectangle's plane.
            localPoint = rect.InverseTransformPoint(Canvas.ScreenToWorld(Canvas.Of(rect), screenPoint));
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners added while a scene or assets are being built are the editor's (persistent) ones:
    /// RemoveAllListeners keeps them and Instantiate copies them onto the copy; others are runtime listeners.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => (Engine.building > 0 || Engine.assetMode ? persistent : runtime).Add(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void Invoke()
        {
            foreach (var a in persistent.ToArray()) a();
            foreach (var a in runtime.ToArray()) a();
        }
        internal UnityEvent CopyWith(Func<object, object> remap)
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var a in persistent)
            {
                object t = a.Target, n = remap(t);
                e.persistent.Add(ReferenceEquals(t, n) ? a : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), n, a.Method));
            }
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void Awake() => current = this;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        /// <summary>
        /// Nothing here reacts to pointer clicks, so onClick fires only when code calls Invoke.
        /// Unity's Button invokes it itself on a click through the event system.
        /// </summary>
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }

    /// <summary>Hits the active Graphics (raycastTarget) under the canvas whose rectangle (centred pivot,
    /// sizeDelta scaled by the transforms) holds the screen point; topmost (last in hierarchy) first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Vector3 world = Canvas.ScreenToWorld(transform, eventData.position);
            var hits = new List<RaycastResult>();
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                if (!g.enabled || !g.raycastTarget || !(g.transform is RectTransform rt)) continue;
                Vector3 p = rt.InverseTransformPoint(world);
                if (Math.Abs(p.x) <= rt.sizeDelta.x / 2 && Math.Abs(p.y) <= rt.sizeDelta.y / 2) hits.Add(new RaycastResult { gameObject = g.gameObject });
            }
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }
    }
}
