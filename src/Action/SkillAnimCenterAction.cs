/*
 * Plays a skill's animation frame by frame. playSkillAnim, which is hooked to the inside delegate,
 * loads the skill's data map and frame list from SelfForm and lets the data component validate and
 * apply them. A repeating skillplay timer then hands each frame model to the frame component.
 * Other code can pause playback by adding delay ticks, rewind it with loop, stop it with playdead
 * and re-enable it with playrecover.
 */
using UnityEngine;
using System.Collections.Generic;
using Hero;
using PersonForm;
using Util;
namespace Action
{	
	public class SkillAnimCenterAction : MonoBehaviour
	{
		private string skillid;
		private Skill skill;
		private MapT<string,string> skilldatamap=new MapT<string,string>();
		private List<SkillModel> skillframemap = new List<SkillModel> ();
		private InSideEntrust inside;
		private SelfForm selfForm;
		private Self self;
		private int index;
		private int length;
		private int delay;
		private SkillAnimDateAction dataaction;
		private SkillAnimFrameAction frameaction;
		private State state;
		private float speed;
		private bool isawake;
		private HeroStateController heroStateController;
		public SkillAnimDateAction Dataaction {
			get {
				return dataaction;
			}
			set {
				dataaction = value;
			}
		}
		


		
		public SkillAnimFrameAction Frameaction {
			get {
				return frameaction;
			}
			set {
				frameaction = value;
			}
		}
		private void Awake()
		{
			dataaction=gameObject.AddComponent<SkillAnimDateAction>();
			frameaction=gameObject.AddComponent<SkillAnimFrameAction>();
			selfForm = GetComponent<SelfForm> ();
			inside = GetComponent<InSideEntrust> ();
			self = GetComponent<Self> ();
			state = GetComponent<State> ();
			inside.playSkillAnim+=new InSideEntrust.PlaySkillAnim(playSkillAnim);
			isawake=true;
		}
		/// <summary>
		/// isawake is cleared only when playback was running; if nothing was playing, later skills
		/// are still accepted.
		/// </summary>
		public void playdead()
		{
			if (IsInvoking ("skillplay")) {
				CancelInvoke("skillplay");
				isawake=false;
				return;
			}
		}
		/// <summary>
		/// Clearing skillid lets the same skill be started again after recovery.
		/// </summary>
		public void playrecover()
		{
			skillid=string.Empty;
			skill=Skill.Normal;
			isawake=true;
		
		}
		private void OLController(HeroState state)
		{
			if (heroStateController == null) {
				heroStateController=GetComponent<HeroStateController>();
			}
			heroStateController.OLStateController(state);
		}
		public void playSkillAnim(Skill skill,string skillid)
		{
			if (!isawake) {
				return;
			}
			// The current id is kept after the frames end, so the same skill does not restart
			// until a different id or playrecover comes in.
			if (this.skillid != null && this.skillid.Equals (skillid)) {
				return;
			}
			this.skill = skill;
			this.skillid = skillid;
			skilldatamap = selfForm.getskilldatamap (skillid);
			bool isok = dataaction.DataformatJudge (skill, skillid,skilldatamap);
			if (isok) {
				skillframemap = selfForm.getskillframemap (skillid);
				if (IsInvoking ("skillplay")) {
					CancelInvoke("skillplay");
				}
				dataaction.SetDataform(skill,skillid,skilldatamap);
				index = -1;
				length = skillframemap.Count;
				delay=0;
				
				// Frame interval defaults to 0.07 s; a configured "speed" of zero or less keeps the
				// default.
				speed= 0.07f;
				if (skilldatamap != null&&skilldatamap.containerKey("speed")) {
					float tempspeed=Frame.FrameMain.changeStringtoFloat(skilldatamap.getValue("speed"));
					if(	tempspeed>0)
						speed=tempspeed;
				}
				InvokeRepeating ("skillplay", 0, speed);
			}
	
		}
		/// <summary>
		/// Each tick first spends one delay tick if any are pending. The first tick after a reset
		/// only moves index from -1 to 0. Later ticks play the frame at index and advance it, and
		/// once the last frame is reached that frame is replayed on every tick. An empty frame list
		/// throws inside the try and is ignored.
		/// </summary>
		private void skillplay()
		{
			if(delay>0)
			{
				delay--;
				return;
			}
			if (index < 0) {
				index = 0;
			} else if (index >= 0) {
				try {
					SkillModel model=skillframemap[index];
					frameaction.FrameCHangeController(model);
				} catch
				{
					
				}
			
				if (index < length - 1) {
					index++;}
			}
		}
		public Turn getTurn(int turn)
		{
			Turn t = Turn.NoMod;
			if (turn == 1)
				t = Turn.Turn;
			else if (turn == 2)
				t = Turn.FTurn;
			return t;
		}
		public void adddelay(int delay)
		{
			this.delay += delay;
		}
		/// <summary>
		/// Rewinds to the tick before frame 0, but only if the current data still validates.
		/// </summary>
		public void loop()
		{
			bool isok = dataaction.DataformatJudge (skill, skillid, skilldatamap);
			if (isok) {
				index = -1;
			}

		}
		/// <summary>
		/// This uses the default 0.07 s interval, not any configured speed; a rate of 3 gives 0.21
		/// s.
		/// </summary>
		public float gettimeframe (int rate)
		{
			return 0.07f*rate;
		}

	}
}
