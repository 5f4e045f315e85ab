/*
 * Saves the object's local position at Start in Basetranv3; the public setter lets other code
 * replace it.
 */
using UnityEngine;

namespace PersonForm
{
    public class AnimForm : MonoBehaviour
    {
        private Vector3 basetranv3;


        public Vector3 Basetranv3
        {
            get
            {
                return basetranv3;
            }

            set
            {
                basetranv3 = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            basetranv3 = transform.localPosition;
        }


    }
}
