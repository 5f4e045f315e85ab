using UnityEngine;

namespace Util
{
    /// <summary>
    /// Loads prefabs and sprites from Resources by path. Added to FrameMain's object, which
    /// survives scene loads.
    /// </summary>
    public class ResourcesManager : MonoBehaviour
    {
        public static ResourcesManager current = null;

        void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Returns the prefab itself, not a copy: every caller makes its own copies with
        /// Instantiate and reads the prefab's scale and position.
        /// </summary>
        public GameObject getGameObject(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        public T getObjBytype<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }
    }
}
