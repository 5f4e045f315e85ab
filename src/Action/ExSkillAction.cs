/*
 * Dispatches the extra skills a fighter may use, but only those in its allowed list, which starts
 * with Recover and grows or shrinks through the UI delegate events hooked up in Start. Each skill
 * checks its own cost and cooldown on the shared CDTime component. When the skill fires, it resets
 * that cooldown and then applies its effects through the state, flyer and inside-delegate
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using Hero;
using Util;
namespace Action
{
	public class ExSkillAction : MonoBehaviour
	{		
		private InSideEntrust inside;
		private Self self;
		private State state;
		private CDTime cdtime;
		private UIEntrust uiEntrust;
		private List<Exskill> exlists = new List<Exskill>();
		private float recovertotal = 0.3f;
		void Start()
		{
			state = GetComponent<State> ();
			inside=GetComponent<InSideEntrust>();
			self = GetComponent<Self> ();
			cdtime=GetComponent<CDTime>();
			uiEntrust=GetComponent<UIEntrust>();
			uiEntrust.addExskill+=new UIEntrust.AddExskill(AddExskill);
			uiEntrust.removeExskill+=new UIEntrust.RemoveExskill(removeExskill);
			exlists.Add (Exskill.Recover);
		}
		private void AddExskill(Exskill skill)
		{			
			exlists.Add (skill);
		}
		
		private void removeExskill(Exskill skill)
		{			
			exlists.Remove (skill);
		}
		/// <summary>
		/// Nothing happens for a dead fighter or for a skill that is not currently in the list, so
		/// the Add and Remove events decide what init will accept.
		/// </summary>
		public void init(Exskill skill)
		{
			if (state.Nowstate == Nowstate.Dead) {
				return;
			}
			if (!exlists.Contains (skill)) {
				return;
			}
			switch (skill) {
				case Exskill.Recover:
					Recover ();
					break;
				case Exskill.TSS:
					TSS ();
					break;
			}
		}
		private void TSS()
		{

			// hp is a float, so only a fighter with no hp left is refused the escape.
			if (self.getHp () / self.getHpT () <= 0) {
				return;
			}
			// The cooldown counter must have reached its total before anything fires, and it is
			// set back to zero on use.
			if(	cdtime.TsScdtime>=	cdtime.TsScdtotal)
			{
				cdtime.TsScdtime=0;
				// A fighter in the Hurt or Down state is put back to Normal, so the skill also
				// breaks out of being hit; the 1.5 s attack-type change and hiding are applied
				// together.
				if (state.Nowstate==Nowstate.Hurt||state.Nowstate==Nowstate.Down) {
					state.Nowstate=Nowstate.Normal;
				}
				GetComponent<FlyerAction>().flyerplay(transform,new Vector2(0,0.5f),"tishen",false,false,"tishen",Turn.Turn);
				state.becomeAttackType(AttactType.NoAll,1.5f);
				state.becomehidden(1.5f);
			}		
		}
		public float Recovertotal {
			get {
				return recovertotal;
			}
			set {
				recovertotal = value;
			}
		}
		private void Recover()
		{
			// At least 50 coins are needed, yet each use takes only 25, so 50 coins allow one use
			// and leave 25, which is then refused.
			if (self.getCoin() < 50) {
				return;
			}
			// A fighter already at full hp is refused, so no cooldown or coins are spent.
			if (self.getHp() / self.getHpT() >= 1f) {
				return;
			}
			
			if(	cdtime.Recovercdtime>=	cdtime.Recovercdtotal)
			{
				cdtime.Recovercdtime=0;
				inside.ASImpHP(new InSideEntity(transform,recovertotal,-1,true));
				inside.ASImpCoin(-25);
			}		
		}
	}
}
