/*
 * Receiving side of attacks on a hero. ASHurtForNattack and ASHurtForSkill route damage by network
 * mode: online, the master packs it into a HeroState for HeroStateController; offline, the local
 * event fires; an online non-master drops it. The OLAS variants raise the events directly,
 * bypassing that check. State and position changes pass a filter on the hero's State.AttackType,
 * and the Send methods are plain relays.
 */
using UnityEngine;
namespace Hero
{
    public class OutSideEntrust : MonoBehaviour
    {
        /// <summary>
        /// These stay false until Start runs, so any damage arriving earlier takes the offline
        /// path.
        /// </summary>
        private bool online = false;
        private bool master = false;
        private HeroStateController heroStateController;

        void Start()
        {
            online= OLFrameMain.current.GameModelCh == GameModel.ONLine;
            master= OLFrameMain.current.ismaster();
        }

        /// <summary>
        /// Looks up HeroStateController on first use and caches it. A hero without one throws here.
        /// </summary>
        private void OLController(HeroState state)
        {
            if (heroStateController == null)
            {

                heroStateController = GetComponent<HeroStateController>();
            }
            heroStateController.OLStateController(state);
        }
        /*
         * 被普通攻击行为委托
         */
        public event HurtForNattack hurtForNattack;
        public void ASHurtForNattack(HealthAttack attack)
        {
            if ( online && master)
            {
                // Each float damage value is converted with OLFrameMain.floattoint before packing,
                // and the attacker Transform is turned into a string through TrantoString.
                HeroState heroState = new HeroState();
                heroState.Actionid = "hurtnattack";
                heroState.Transformid = OLFrameMain.current.TrantoString(attack.Transform);
                heroState.SkillId= attack.SkillId;
                heroState.Adhurt = OLFrameMain.floattoint(attack.Adhurt);
                heroState.Pphurt = OLFrameMain.floattoint(attack.Pphurt);
                heroState.Mphurt = OLFrameMain.floattoint(attack.Mphurt);
                heroState.Truehurt = OLFrameMain.floattoint(attack.Truehurt);
                heroState.IgnoreDpp = OLFrameMain.floattoint(attack.IgnoreDpp);
                heroState.Suitname = attack.Suitname;
                OLController(heroState);
            }
            else if (!online)
            {
                // An online non-master reaches neither branch, so the hit is dropped.
                if (hurtForNattack != null)
                {
                    hurtForNattack(attack);
                }
            }
        }

        /// <summary>
        /// Raises hurtForNattack whatever the mode, with no packing.
        /// </summary>
        public void OLASHurtForNattack(HealthAttack attack)
        {
            if (hurtForNattack != null)
            {
                hurtForNattack(attack);
            }
        }
        public delegate void HurtForNattack(HealthAttack attack);

        /*
         * 被技能攻击行为委托
         */
        public event HurtForNattack hurtForSkill;
        /// <summary>
        /// Follows the same routing as ASHurtForNattack, but tags the state hurtskill and raises
        /// hurtForSkill offline.
        /// </summary>
        public void ASHurtForSkill(HealthAttack attack)
        {
            if (online && master)
            {
                HeroState heroState = new HeroState();
                heroState.Actionid = "hurtskill";
                heroState.Transformid = OLFrameMain.current.TrantoString(attack.Transform);
                heroState.SkillId = attack.SkillId;
                heroState.Adhurt = OLFrameMain.floattoint(attack.Adhurt);
                heroState.Pphurt = OLFrameMain.floattoint(attack.Pphurt);
                heroState.Mphurt = OLFrameMain.floattoint(attack.Mphurt);
                heroState.Truehurt = OLFrameMain.floattoint(attack.Truehurt);
                heroState.IgnoreDpp = OLFrameMain.floattoint(attack.IgnoreDpp);
                heroState.Suitname = attack.Suitname;
                OLController(heroState);
            }
            else if (!online)
            {
                if (hurtForSkill != null)
                {
                    hurtForSkill(attack);
                }
            }
        }

        /// <summary>
        /// Raises hurtForSkill whatever the mode.
        /// </summary>
        public void OLASHurtForSkill(HealthAttack attack)
        {
            if (hurtForSkill != null)
            {
                hurtForSkill(attack);
            }
        }
        public delegate void HurtForSkill(HealthAttack attack);

        /*
         * 更改攻击状态的委托
         */
        private State state;
        /// <summary>
        /// state is looked up once and shared with ASPositionChange.
        /// </summary>
        public event Changestate changestate;
        /// <summary>
        /// Filters by the hero's AttackType. NoAll blocks everything, NoDown blocks every type
        /// except Skillgigg, and NoHurt blocks only Hurt, so for example Float still passes under
        /// NoHurt. Accepted changes go to changestate.
        /// </summary>
        public void ASChangestate(StateAttack stateAttack)
        {
            if (state == null)
            {
                state = GetComponent<State>();
            }
            if (state.AttackType == AttactType.NoAll)
            {
                return;
            }
            //如果是伤害类型
            if (stateAttack.Type != StateAttackType.Skillgigg)
            {
                if (state.AttackType == AttactType.NoDown)
                {
                    return;
                }
                //如果是硬直
                if (stateAttack.Type == StateAttackType.Hurt && state.AttackType == AttactType.NoHurt)
                {
                    return;
                }
            }
            if (changestate != null)
            {
                changestate(stateAttack);
            }
        }
        public delegate void Changestate(StateAttack stateAttack);


        /*
         * 改变位置的委托
         */
        public event PositionChange positionChange;
        /// <summary>
        /// Only NoAll blocks movement; NoDown and NoHurt do not.
        /// </summary>
        public void ASPositionChange(int turn, float speed, float yspeed, float time, float wait)
        {
            if (state == null)
            {
                state = GetComponent<State>();
            }
            if (state.AttackType == AttactType.NoAll)
            {
                return;
            }
            if (positionChange != null)
            {
                positionChange(turn, speed, yspeed, time, wait);
            }
        }
        public delegate void PositionChange(int turn, float speed, float yspeed, float time, float wait);


        /*
         * 发送击杀信息
         */
        public event Sendkillmethod sendkillmethod;
        /// <summary>
        /// The kill, death and attack senders pass a time and a Transform through unchanged.
        /// </summary>
        public void ASSendkillmethod(float time, Transform tran)
        {
            if (sendkillmethod != null)
            {
                sendkillmethod(time, tran);
            }
        }
        public delegate void Sendkillmethod(float time, Transform tran);

        /*
         * 发送死亡信息
         */
        public event Senddeadmethod senddeadmethod;
        public void ASSenddeadmethod(float time, Transform tran)
        {
            if (senddeadmethod != null)
            {
                senddeadmethod(time, tran);
            }
        }
        public delegate void Senddeadmethod(float time, Transform tran);

        /*
         * 发送硬直信息
         */
        public event Sendattackmethod sendattackmethod;
        public void ASSendattackmethod(float time, Transform tran)
        {
            if (sendattackmethod != null)
            {
                sendattackmethod(time, tran);
            }
        }
        public delegate void Sendattackmethod(float time, Transform tran);


        /*
         * 发送击飞信息
         */
        public event Sendflogmethod sendflogmethod;
        /// <summary>
        /// Unlike the other senders, this carries no arguments.
        /// </summary>
        public void ASSendflogmethod()
        {
            if (sendflogmethod != null)
            {
                sendflogmethod();
            }
        }
        public delegate void Sendflogmethod();

    }
}
