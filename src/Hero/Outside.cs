/*
 * Turns incoming hits and status effects from OutSideEntrust into HP loss, rage gain, control
 * states, slows and knockback movement. Normal-attack damage is subscribed in Start. Skill damage,
 * status changes and position changes are subscribed 0.2 s later, and only for Hero or Tank types.
 * Each damage handler reduces the ad and ap parts by the target's defence, adds flat mp and
 * HP-scaled true damage, removes HP, and reports to UIEntrust and CollectAttack. Control states
 * are timed with a shared rechangestate Invoke, which later sets the fighter back to Normal.
 */
using Action;
using System;
using UnityEngine;

using Util;

namespace Hero {
    public class OutSide : MonoBehaviour {
        State state;
        OutSideEntrust outSideEntrust;
        InSideEntrust insideEntrust;
        Self self;
        UIEntrust ui;
        CollectAttack collectAttack;
        UIPersonForm uiform;
        Personsuit suit;
        /// <summary>
        /// Strength of the slow now applied; 0 means no slow is active.
        /// </summary>
        float delspeed;
        private void Awake()
        {
            state = GetComponent<State>();
            outSideEntrust = GetComponent<OutSideEntrust>();
            insideEntrust = GetComponent<InSideEntrust>();
            ui = GetComponent<UIEntrust>();
            self = GetComponent<Self>();
          
        }
        void Start() {
            uiform = GetComponent<UIPersonForm>();
            collectAttack = GetComponent<CollectAttack>();
            outSideEntrust.hurtForNattack += HurtForNattack;
            Invoke("startforheroflog",0.2f);
        }

        void startforheroflog()
        {
            // The suit is taken from the UI form only if one is present; suit-change calls below
            // are skipped while it is null.
            if (state.Persontype == Persontype.Hero || state.Persontype == Persontype.Tank)
            {
                if (uiform.Spritesuit != null)
                {
                    suit = uiform.Spritesuit.GetComponent<Personsuit>();
                }
                outSideEntrust.hurtForSkill += HurtForSKill;
                outSideEntrust.changestate += changestate;
                outSideEntrust.positionChange += postionchange;
            }
        }
        bool hurtbefore(HealthAttack attack)
        {

            return true;
        }
        public void HurtForNattack(HealthAttack attack) {
            if (!hurtbefore(attack))
                return;
            if (state.Persontype == Persontype.Hero && suit!=null )
            {
                Debug.Log("触发事件" + attack.Suitname);
                suit.changesuit(attack.Suitname);
            }
            
            // Defence is capped at 1, reduced by the attack's ignore value and floored at 0.
            // Example: 0.3 + 0.2 = 0.5, minus 0.1 gives 0.4, so 100 ad damage becomes 60.
            float mydpp= self.getddp() + self.Adddp >= 1 ? 1 : self.getddp() + self.Adddp;
            mydpp = mydpp - attack.IgnoreDpp;
            mydpp = mydpp <= 0 ? 0 : mydpp;
            float adchangehurt = attack.Adhurt * (1 - mydpp);
            float apchangehurt = attack.Pphurt * (1 - mydpp);
            float mphurt = attack.Mphurt;
            float truehurt = 0;
            // True damage is a fraction of getHpT (e.g. 0.05 × 2000 = 100), and towers take none
            // from normal attacks.
            if (state.Persontype != Persontype.Tower)
            {
                truehurt = attack.Truehurt * self.getHpT();
            }
            float finishhurt = adchangehurt + apchangehurt + mphurt + truehurt;

            self.delHP(finishhurt);
            ui.ASUIHPchange(attack.Transform, attack.SkillId, -1 * finishhurt);
            collectAttack.attackBytransform(attack.Transform, attack.SkillId);
        }
        public void HurtForSKill(HealthAttack attack) {
            // Towers ignore skill damage completely.
            if (state.Persontype == Persontype.Tower)
                return;
            if (!hurtbefore(attack))
                return;
            if (state.Persontype == Persontype.Hero && suit != null)
            {
                Debug.Log("触发事件" + attack.Suitname);
                suit.changesuit(attack.Suitname);
            }

            // Skill damage uses the Apddp bonus where normal attacks use Adddp; the capping and
            // flooring are the same.
            float mydpp = self.getddp() + self.Apddp >= 1 ? 1 : self.getddp() + self.Apddp;
            mydpp = mydpp - attack.IgnoreDpp;
            mydpp = mydpp <= 0 ? 0 : mydpp;
            float adchangehurt = attack.Adhurt * (1 - mydpp);
            float apchangehurt = attack.Pphurt * (1 - mydpp);
            float mphurt = attack.Mphurt;
            float truehurt = attack.Truehurt * self.getHpT();
            float finishhurt = adchangehurt + apchangehurt + mphurt  + truehurt;
            self.delHP(finishhurt);
            ui.ASUIHPchange(attack.Transform, attack.SkillId, -1 * finishhurt);
            // The target gains 15 % of its mitigated damage, capped at 160, as rage (160 is
            // reached at about 1067 damage).
            float endkillc = (adchangehurt + apchangehurt) * 0.15f;
            if (endkillc > 160)
                endkillc = 160;
            insideEntrust.ASAddCKL(new InSideEntity(this.transform, endkillc));
            collectAttack.attackBytransform(attack.Transform, attack.SkillId);
        }

        public void changestate(StateAttack stateAttack)
        {
            if(state.Nowstate == Nowstate.Dead)//死亡时候不能加任何状态
            {
                return;
            }
            if(stateAttack.Type == StateAttackType.Slowly)
            {
                if (stateAttack.Time <= 0)
                    return;
                // While a slow is active, only a stronger one replaces it: its pending restore is
                // cancelled, and the code below applies it again and restarts the timer. A weaker
                // or equal slow is dropped.
                if (Math.Abs(delspeed) > 0)
                {
                    if (stateAttack.Count > delspeed)
                    {
                        CancelInvoke("redelwalkspeed");
                        delspeed = stateAttack.Count;
                        self.changelosewalkspeed(delspeed);
                    }
                    else
                        return;
                }
                delspeed = stateAttack.Count;
                self.changelosewalkspeed(delspeed);
                Invoke("redelwalkspeed",stateAttack.Time);
            }
            else if (stateAttack.Type == StateAttackType.Down)
            {
                // Each knockdown cancels any pending recovery, so the newest one sets the
                // duration. Recovery is scheduled 0.2 s early to leave room for the get-up
                // animation.
                CancelInvoke("rechangestate");
                insideEntrust.ASPlayAnim(Skill.Normal, Action.Anim.Knock);
                state.Nowstate = Nowstate.Down;
                Invoke("rechangestate", stateAttack.Time - 0.2f);
            }
            else if (stateAttack.Type == StateAttackType.Air)
            {
                CancelInvoke("rechangestate");
                insideEntrust.ASPlayAnim(Skill.Normal, Action.Anim.Air);
                state.Nowstate = Nowstate.Down;
                Invoke("rechangestate", stateAttack.Time - 0.2f);
            }
            else if (stateAttack.Type == StateAttackType.Float)
            {
                CancelInvoke("rechangestate");
                insideEntrust.ASPlayAnim(Skill.Normal, Action.Anim.Float);
                state.Nowstate = Nowstate.Down;
                Invoke("rechangestate", stateAttack.Time - 0.2f);
            }
            else if (stateAttack.Type == StateAttackType.Hurt)
            {
                // A light hurt is ignored while any recovery is pending, so it cannot cut short a
                // knockdown or restart an earlier hurt.
                if (IsInvoking("rechangestate"))
                    return;
                CancelInvoke("rechangestate");
                state.Nowstate = Nowstate.Hurt;
                insideEntrust.ASPlayAnim(Skill.Normal, Action.Anim.Hurt);
                Invoke("rechangestate", stateAttack.Time);
            }
        }
        void  postionchange(int turn,float speed,float yspeed,float time,float wait)
        {
            Vector3 vv = transform.position;
            // Directions 1 and 2 are swapped when the fighter faces the other way (nonzero
            // rotation.y), so callers give them relative to facing.
            if (transform.rotation.y == 0)
            {
                if (turn == 1)
                {
                    turn = 1;
                }else if(turn == 2)
                {
                    turn = 2;
                }
            }
            else
            {
                if (turn == 1)
                {
                    turn = 2;
                }
                else if (turn == 2)
                {
                    turn = 1;
                }
            }
            if (speed> 0)
            {               
                gameObject.AddComponent<MoveAction>().move(transform,turn,speed,time,false);
            }
            if(yspeed> 0)
            {
                // Any vertical movement still running is removed first, so only one
                // MoveActionStrongY is on the animation transform at a time.
                if(uiform.Trananim.GetComponent<MoveActionStrongY>()!=null)
                {
                    Destroy(uiform.Trananim.GetComponent<MoveActionStrongY>());
                }
                uiform.Trananim.gameObject.AddComponent<MoveActionStrongY>().move2way(uiform.Trananim, yspeed, time,wait);
            }
        }
        void rechangestate()
        {
            // Death overrides every recovery, so a dead fighter never goes back to Normal.
            if (state.Nowstate == Nowstate.Dead)
                return;
            if (state.Nowstate == Nowstate.Down)
            {
                insideEntrust.ASPlayAnim(Skill.Normal, Action.Anim.Knock2);
                // A Down fighter stays down for the 0.2 s get-up animation.
                Invoke("changestate", 0.2f);
                return;
            }
            changestate();
        }
        void changestate()
        {
            // Only Down or Hurt go back to Normal; any other state set meanwhile is kept.
            if(state.Nowstate == Nowstate.Down || state.Nowstate == Nowstate.Hurt)
            {
                state.Nowstate = Nowstate.Normal;
            }
        }
        public void redelwalkspeed()
        {
            // When no slow is active this returns early, so a stale timer has no effect.
            if (delspeed == 0)
                return;          
            self.changelosewalkspeed(0);
            delspeed = 0;
        }
    }
}
