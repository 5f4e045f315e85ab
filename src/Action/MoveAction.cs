/*
 * Drives short horizontal moves of a transform, either by moving its position directly (the flyer
 * variants) or through Rigidbody2D.MovePosition. Each move repeats on a timer and ends by
 * destroying this component, after a time limit, through stop, or on a hit when the cancel handler
 * is hooked. The B variants also build a Distance box with tags and stop as soon as
 * DistanceManager reports a matching transform inside it.
 */
using UnityEngine;
using Hero;
using System.Collections.Generic;
using Entity;
using Util;
namespace Action
{
	public class MoveAction : MonoBehaviour {
		private Transform tran;
		private float speed;
		DistanceManager distace;
		Distance dis;
		Rigidbody2D rigidbody2D2d;
		OutSideEntrust.Changestate cancelmove;
		void Start () {
			distace=GetComponent<DistanceManager>();
		}
		// The handler goes with the component, so finished moves leave none behind.
		void OnDestroy () {
			if (cancelmove != null && GetComponent<OutSideEntrust> () != null) {
				GetComponent<OutSideEntrust> ().changestate -= cancelmove;
			}
		}
		
		private void addaction()
		{
			if (GetComponent<OutSideEntrust> () != null) {
				cancelmove = (attack) => {
					if (attack.Type != StateAttackType.Slowly) {
						// Any hit but a slow cancels the move by removing this component.
						Destroy (this);
					}
				};
				GetComponent<OutSideEntrust> ().changestate += cancelmove;
			}
		}
		public void stop()
		{
			Destroy (this);
		}
		/// <summary>
		/// Turns the turn code into a signed speed using the rotation's y component, which is zero
		/// when the object is not flipped. A turn of 0 counts as 1. When the object is not flipped,
		/// 1 keeps the sign and 2 negates it; when it is flipped, this is reversed. Example: speed
		/// 3, turn 2, unflipped gives -3. Any other turn code returns the speed unchanged.
		/// </summary>
		private float getspeed(int turn,float speed)
		{
			float rotatey=tran.transform.rotation.y;
			if (turn == 0) {
				turn=1;
			}
			if (rotatey == 0) {				
				if (turn == 1) {					
					return speed;				
				} else if (turn == 2) {					
					return -1*speed;				
				}		
			} else {
				if (turn == 1) {					
					return -1*speed;			
				} else if (turn == 2) {						
					return speed;				
				}		
			}
			return speed;
		}
		public void moveflyerB(Transform tran,int turn,float speed,float time,List<string> tags)
		{
			dis=new Entity.Distance();
			dis.Tran=tran;
			dis.Tags=tags;
			// This box is larger than the one moveB uses, and its first check starts after 0.1 s
			// rather than at once.
			dis.V2Start=new Vector2(-1,0.75f);
			dis.V2End=new Vector2(1f,-0.75f);
			moveflyer(tran,turn,speed,time);
			InvokeRepeating("stopbyattack",0.1f,Time.deltaTime);
		}
		public void moveflyer(Transform tran,int turn,float speed,float time)
		{
			// A time of zero or less moves nothing and removes the component.
			if (time > 0) {
				this.tran = tran;
				this.speed = getspeed (turn, speed);
				// The repeat interval is the frame time at the moment of the call, and each step
				// moves speed times the current deltaTime along x.
				InvokeRepeating ("moveupdateflyer", 0, Time.deltaTime);
				Invoke ("stop", time);
			} else {
				Destroy (this);
			}
		}
		public void move(Transform tran,int turn,float speed,float time)
		{
			move(tran,turn,speed,time,true);
		}
		public void moveB(Transform tran,int turn,float speed,float time,List<string> tags)
		{
			dis=new Entity.Distance();
			dis.Tran=tran;
			dis.Tags=tags;
			dis.V2Start=new Vector2(-0.5f,0.5f);
			dis.V2End=new Vector2(0.5f,-0.5f);
			move(tran,turn,speed,time);
			InvokeRepeating("stopbyattack",0,Time.deltaTime);
		}
		/// <summary>
		/// The Rigidbody2D is read from the tran argument, while the null check looks at this
		/// object. A state of true hooks the hit-cancel handler.
		/// </summary>
		public void move(Transform tran,int turn,float speed,float time,bool state)
		{	
			if (GetComponent<Rigidbody2D>() == null) {
				Destroy (this);
			}
			if (time > 0) {
				this.tran = tran;
				rigidbody2D2d=tran.GetComponent<Rigidbody2D>();
				this.speed = getspeed (turn, speed);
				InvokeRepeating ("moveupdate", 0, Time.deltaTime);
				Invoke ("stop", time);
			} else {
				Destroy (this);
			}
			if (state) {
				addaction();			
			}
		}
		private void moveupdateflyer()
		{
			this.tran.position+= new Vector3(speed*Time.deltaTime,0,0);
		}
		private void moveupdate()
		{	
			Vector2 v=tran.transform.position;
			
			// MovePosition goes from the current position, so a single step at speed 2 and
			// deltaTime 0.02 moves 0.04 along x.
			rigidbody2D2d.MovePosition(v+ new Vector2(speed*Time.deltaTime,0));
		}
		/// <summary>
		/// Any exception from the lookup is ignored, so the move just goes on until its timer ends.
		/// </summary>
		private void stopbyattack()
		{
			try {
				List<Transform> trans = distace.getTransformByTag (dis);
				if (trans != null && trans.Count > 0) {
					stop ();
				}
			} catch {

			}
		}
	}
}
