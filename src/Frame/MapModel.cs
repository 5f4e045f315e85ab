using UnityEngine;

namespace Frame
{
    /// <summary>
    /// The map prefab (BaseModel/Map): the children "wall" and "floor" carry SpriteRenderers for the
    /// level's pictures, and decorations are kept under it.
    /// </summary>
    public class MapModel : MonoBehaviour
    {
        public void setWall(Sprite sprite)
        {
            transform.Find("wall").GetComponent<SpriteRenderer>().sprite = sprite;
        }

        public void setFloor(Sprite sprite)
        {
            transform.Find("floor").GetComponent<SpriteRenderer>().sprite = sprite;
        }

        /// <summary>
        /// The decoration keeps the world position and scale MapLoader gave it.
        /// </summary>
        public void addex(GameObject ex)
        {
            ex.transform.SetParent(transform, true);
        }
    }
}
