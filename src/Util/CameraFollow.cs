using UnityEngine;

namespace Util
{
    /// <summary>
    /// Added to the main camera for the player's fighter: the camera keeps its z and follows the
    /// target's x and y after every frame's movement.
    /// </summary>
    public class CameraFollow : MonoBehaviour
    {
        private Transform target;

        /// <summary>
        /// The side is not needed to follow; the camera looks at the target whichever side it is on.
        /// </summary>
        public void setFollow(Transform target, Belong belong)
        {
            this.target = target;
        }

        public Transform getfollowtran()
        {
            return target;
        }

        void LateUpdate()
        {
            if (target == null)
            {
                return;
            }
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
