/*
 * Moves the object along its local y axis on a repeating timer, using Translate. A move either
 * runs for a set time and then removes the component, or goes there and back. In the
 * there-and-back form, the object rises for time, waits, returns for the same time and is then put
 * back on the y value stored from AnimForm.
 */
using UnityEngine;
using System.Collections;
using Entity;
using Util;
using System.Collections.Generic;
namespace Action
{
	public class MoveActionStrongY : MonoBehaviour {
		private Transform tran;
		private float speed;
		private Transform tranend;
		private float y;
		public void move(Transform tran,float speed,float time)
		{
			this.tran = tran;
			this.speed = speed;
			InvokeRepeating ("walk", 0, Time.deltaTime);
			Invoke("destory",time);
		}
		
		private void move2(Transform tran,float speed,float time)
		{
			this.tran = tran;
			this.speed = speed;

			InvokeRepeating ("walk", 0, Time.deltaTime);

			Invoke ("stopwalk", time);
		}
		private void move2ace(Transform tran,float speed,float time)
		{
			this.tran = tran;
			this.speed = speed;
			InvokeRepeating ("walk", 0, Time.deltaTime);
			Invoke ("destorythis", time);
		}
		/// <summary>
		/// The coroutine begins at the same moment as the first leg, so its delay of wait+time
		/// leaves a pause of wait between the legs. Example: time 0.5, wait 0.2 gives up 0–0.5 s,
		/// still until 0.7 s, back until 1.2 s.
		/// </summary>
		public void move2way(Transform tran,float speed,float time,float wait)
		{	
			y=GetComponent<PersonForm.AnimForm>().Basetranv3.y;
			move2(tran,speed,time);
			StartCoroutine(loopwalk(wait+time,time));
		}
		private IEnumerator loopwalk(float wait,float time)
		{		
			yield return new WaitForSeconds (wait);
			speed=-1*speed;
			move2ace (tran,speed,time);
		}
		private void stopwalk()
		{
			if (IsInvoking ("walk")) {
				CancelInvoke("walk");
			}
		}
		private void destorythis()
		{
			stopwalk ();	
			Vector3 v3=transform.localPosition;
			// Snapping to the stored base y removes any drift from uneven frame times across the
			// two legs.
			transform.localPosition=new Vector3(v3.x,y,v3.z);
			Destroy (this);
		}
		private void walk()
		{
			transform.Translate(new Vector3(0,speed*Time.deltaTime,0));
		}
		private void destory()
		{
			Destroy (this);		
		}
}
}
