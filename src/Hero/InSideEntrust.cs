/*
 * Event hub for effects a hero applies to itself: level, coin and stat changes, HP, cooldowns,
 * movement and animation requests. Each AS method raises its event only when something has
 * subscribed, so an unsubscribed call silently does nothing. Subscribers run in the order they
 * were added, and an exception from one stops the rest and reaches the caller. Flyers reach this
 * component through the owner Transform, as FlyerAnimData does for HP recovery and transkill.
 */
using UnityEngine;
namespace Hero
{
    public class InSideEntrust : MonoBehaviour
    {

        /// <summary>
        /// Read once in Start from OLFrameMain. Before Start runs, both stay false.
        /// </summary>
        private bool online;
        private bool master;
        private HeroStateController heroStateController;
        void Start()
        {
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            master = OLFrameMain.current.ismaster();
        }

        /// <summary>
        /// Looks up HeroStateController on first use and caches it. A hero without one fails here
        /// with a null reference.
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
         * 增加等级委托
         */
        public event ImpLvcs impLvcs;
        /// <summary>
        /// Like the relays below, this passes its value unchanged and does not check the online
        /// flags.
        /// </summary>
        public void ASimpLvcs(int Lvcs)
        {
            if (impLvcs != null)
                impLvcs(Lvcs);
        }
        public delegate void ImpLvcs(int Lvcs);

        /*
         * 增加金币委托
         */
        public event ImpCoin impCoin;
        public void ASImpCoin(int Coin)
        {
            if (impCoin != null)
                impCoin(Coin);
        }
        public delegate void ImpCoin(int coin);

        /*
         * 增加AD委托
         */
        public event ChangeAD changeAD;
        public void ASChangeAD(InSideEntity inside)
        {
            if (changeAD != null)
                changeAD(inside);
        }
        public delegate void ChangeAD(InSideEntity inside);

        /*
         * 增加AP委托
         */
        public event ChangeAP changeAP;
        public void ASChangeAP(InSideEntity inside)
        {
            if (changeAP != null)
                changeAP(inside);
        }
        public delegate void ChangeAP(InSideEntity inside);

        /*
         * 增加速度委托
         */
        public event ChangeSpeed changeSpeed;
        public void ASChangeSpeed(InSideEntity inside)
        {
            if (changeSpeed != null)
                changeSpeed(inside);
        }
        public delegate void ChangeSpeed(InSideEntity inside);


        /*
         * 增加HP委托(1增加 2累加最大生命)
         */
        public event ImpHP impHP;
        /// <summary>
        /// FlyerAnimData sends its post-hit amount here, already multiplied by the number of
        /// targets.
        /// </summary>
        public void ASImpHP(InSideEntity inside)
        {
            if (impHP != null)
                impHP(inside);
        }
        public delegate void ImpHP(InSideEntity inside);

        /*
         * 增加最大生命百分比委托
         */
        public event ChangeHPT changeHPT;
        public void ASChangeHPT(InSideEntity inside)
        {
            if (changeHPT != null)
                changeHPT(inside);
        }
        public delegate void ChangeHPT(InSideEntity inside);



        /*
        * 增加伤害减伤委托
        */
        public event ChangeDDP changeDDP;
        public void ASChangeDDP(InSideEntity inside)
        {
            if (changeDDP != null)
                changeDDP(inside);
        }
        public delegate void ChangeDDP(InSideEntity inside);




        /*
         * 减少技能CD委托
         */
        public event DelCDTime delCDTime;
        /// <summary>
        /// Carries which Skill slot to reduce together with the amount entity.
        /// </summary>
        public void ASDelCDTime(Skill skill, InSideEntity inside)
        {
            if (delCDTime != null)
                delCDTime(skill, inside);
        }
        public delegate void DelCDTime(Skill skill ,InSideEntity inside);


        /*
         * 增加总冷却委托
         */
        public event ChangeCDtotal changeCDtotal;
        public void ASDelCDTotal(InSideEntity inside)
        {
            if (changeCDtotal != null)
                changeCDtotal(inside);
        }
        public delegate void ChangeCDtotal(InSideEntity inside);


        /*
         * 增加移动恢复委托
         */
        public event AddCKL addCKL;
        public void ASAddCKL(InSideEntity inside)
        {
            if (addCKL != null)
                addCKL(inside);
        }
        public delegate void AddCKL(InSideEntity inside);


        /*
         * 播放空闲动画委托
         */
        public event Idle idle;
        public void ASIdle()
        {
            if (idle != null)
                idle();
        }
        public delegate void Idle();

        /*
         * 播放移动动画委托
         */
        public event Walk walk;
        public void ASWalk(Vector2 v2)
        {
            if (walk != null)
                walk(v2);
        }
        public delegate void Walk(Vector2 v2);

        /*
         * 开始据移行
         */
        public event WalkAI walkAI;
        /// <summary>
        /// Raised separately from walk, so a listener to one does not receive the other.
        /// </summary>
        public void ASWalkAI(Vector2 v2)
        {
            if (walkAI != null)
                walkAI(v2);
        }
        public delegate void WalkAI(Vector2 v2);



        /*
         * 普通攻击委托
         */
        public event Nattack nattack;
        public void ASNattack()
        {
            if (nattack != null)
                nattack();
        }
        public delegate void Nattack();

        /*
         * 重置普通攻击委托
         */
        public event ReNattack reNattack;
        public void ASReNattack()
        {
            if (reNattack != null)
                reNattack();
        }
        public delegate void ReNattack();

        /*
         * 打断动画委托
         */

        public event PlaySkill playSkill;
        /// <summary>
        /// Takes only a Skill slot, while ASPlaySkillAnim also passes a string id, as transkill
        /// uses.
        /// </summary>
        public void ASPlaySkill(Skill skill) 
        {
            if (playSkill != null)
                playSkill(skill);
        }
        public delegate void PlaySkill(Skill skill);


        public event PlayexSkill playexSkill;
        /// <summary>
        /// Carries an Action.Exskill instead of one of the fixed Skill slots.
        /// </summary>
        public void ASPlayexSkill(Action.Exskill skill)
        {
            if (playexSkill != null)
                playexSkill(skill);
        }
        public delegate void PlayexSkill(Action.Exskill skill);

        public event PlaySkillAnim playSkillAnim;
        public void ASPlaySkillAnim(Skill skill,string id)
        {
            if (playSkillAnim != null)
                playSkillAnim(skill,id);
        }
        public delegate void PlaySkillAnim(Skill skill, string id);

        public event PlayAnim playAnim;
        /// <summary>
        /// Pairs a Skill slot with an Action.Anim rather than a string id.
        /// </summary>
        public void ASPlayAnim(Skill skill, Action.Anim anim)
        {
            if (playAnim != null)
                playAnim(skill,anim);
        }
        public delegate void PlayAnim(Skill skill, Action.Anim anim);



        /*
         * 初始化脚本
         */
        public event Init init;
        /// <summary>
        /// Takes no arguments and, like the others, does nothing without subscribers.
        /// </summary>
        public void ASInit()
        {
            if (init != null)
                init();
        }
        public delegate void Init();
    }
}
