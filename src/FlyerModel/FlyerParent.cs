/*
 * Holds the object at the local position it had when setlocalpos was called, by writing that
 * position back on a repeating timer.
 */
using UnityEngine;

namespace FlyerModel
{
    public class FlyerParent : MonoBehaviour
    {
        
        private Vector3 localpostion;
        public void setlocalpos()
        {
            localpostion = transform.localPosition;
            InvokeRepeating("upposstate", 0, Time.deltaTime);
        }

     private void upposstate()
        {
            transform.localPosition = localpostion;
        }
      
    }
}
