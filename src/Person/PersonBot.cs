/*
 * Yes/no checks a bot uses to choose between a normal attack, retreating, buying recovery and
 * casting skills one to four. init must run before any check, because it fetches the components
 * they read. canback sets and clears canbackpd, cannattack reads it to hold back attacks while
 * retreating, and canrecover clears it. Attack and skill reach comes from the start and end
 * coordinates in the skill data for the matching animation, scaled by 0.75. That reach is then
 * tested with DistanceManager.PDXandYin.
 */
using UnityEngine;
using Hero;
using Action;
using PersonForm;
using Util;
using Frame;


namespace Person
{
    public class PersonBot : MonoBehaviour
    {
        /*决定攻击与不攻击之类的*/
        private CDTime cdtime;
        private Self self;
        private State state;
        private AnimAction anim;
        private SelfForm selfForm;
        private DistanceManager distance;
        /// <summary>
        /// Set by canback while retreating, and cleared by canback when the retreat ends or by
        /// canrecover when it returns true.
        /// </summary>
        private bool canbackpd;//判定是否可以可以退回中心

        /// <summary>
        /// Components are fetched here rather than in Awake, so every check depends on this having
        /// been called first.
        /// </summary>
        public void init()
        {
            cdtime = this.GetComponent<CDTime>();
            self = this.GetComponent<Self>();
            state = this.GetComponent<State>();
            anim = this.GetComponent<AnimAction>();
            distance = this.GetComponent<DistanceManager>();
            selfForm = this.GetComponent<SelfForm>();
        }



        //普通攻击(暂时)
        public bool cannattack(Transform tran)
        {
            if (tran == null)
            {
                return false;
            }
            //施法状态不能攻击
            if (state.Nowstate != Nowstate.Normal)
            {
                return false;
            }
            //自身兵血低于100不能攻击
            float hpPd = self.getHp() / self.getHpT();
            // The 100 hp floor is absolute. A unit with 500 max hp at 90 hp is refused even though
            // its ratio of 0.18 is above 0.1.
            if (self.getHp() < 100)
            {
                return false;
            }
            if (hpPd <= 0.1f)
            {
                return false;
            }
            // While retreating, Random.Range(0, 10) gives 0 to 9. Values up to 8 refuse the attack
            // 9 times in 10 at 10–25% hp, and values up to 4 refuse it 5 times in 10 at 25–45% hp.
            if (hpPd > 0.1f && hpPd <= 0.25f && canbackpd == true)
            {
                int random = Random.Range(0, 10);
                if (random <= 8)
                {
                    return false;
                }
            }
            else if (hpPd > 0.25f && hpPd <= 0.45f && canbackpd == true)
            {
                int random = Random.Range(0, 10);
                if (random <= 4)
                {
                    return false;
                }
            }

            MapT<string, string> normalSkillMap = selfForm.getskilldatamap(anim.getAnimString(Anim.Nattack));
            float x1 = FrameMain.changeStringtoFloat(normalSkillMap.getValue("startx"));
            float y1 = FrameMain.changeStringtoFloat(normalSkillMap.getValue("starty"));
            float x2 = FrameMain.changeStringtoFloat(normalSkillMap.getValue("endx"));
            float y2 = FrameMain.changeStringtoFloat(normalSkillMap.getValue("endy"));

            // Example: startx 0, endx 4, starty -1 and endy 1 give Dx 4 and Dy 2, so the reach
            // passed on is 3 by 1.5.
            float Dx = Mathf.Abs(x1 - x2);
            float Dy = Mathf.Abs(y1 - y2);

            bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(Dx * 0.75f, Dy * 0.75f), Turn.Turn);
            return nowpd;
        }
        /// <summary>
        /// Once a retreat starts, it continues until hp rises past 0.4 of max with a target, or
        /// past 0.85 without one; then the flag clears.
        /// </summary>
        public bool canback(Transform tran)
        {
            // The threshold is drawn between 0.15 and 0.3 on each call, so a unit at 0.2 may start
            // retreating on one call and not on the next.
            if (self.getHp() / self.getHpT() < Random.Range(0.15f, 0.3f))
            {
                canbackpd = true;
                return true;
            }
            // tran is tested with Unity's object-to-bool conversion, which is false for null and
            // for destroyed objects. Example: with the flag set and a target present, 0.35 of max
            // hp returns true, while 0.45 falls through to the else branch.
            if (tran && canbackpd == true && self.getHp() / self.getHpT() < 0.4f)
            {
                canbackpd = true;
                return true;
            }
            if (tran == null && canbackpd == true && self.getHp() / self.getHpT() < 0.85f)
            {
                canbackpd = true;
                return true;
            }
            else
            {
                canbackpd = false;
                return false;
            }

        }
        /// <summary>
        /// Needs at least 50 coins. After that, hp below 100 or at most a quarter of max returns
        /// true and ends any retreat. Example: 200 of 1000 hp with 60 coins returns true.
        /// </summary>
        public bool canrecover(Transform tran)
        {
            if (self.getCoin() < 50)
            {
                return false;
            }
            if (self.getHp() < 100)
            {
                canbackpd = false;
                return true;
            }
            if (self.getHp() / self.getHpT() <= 0.25f)
            {
                canbackpd = false;
                return true;
            }
            return false;
        }
        public bool canskill1(Transform tran)
        {
            if (cdtime.canskill(Skill.Skill1) == false)
            {
                return false;
            }
            MapT<string, string> maxSkillMap = selfForm.getskilldatamap(anim.getAnimString(Anim.Skill1));
            // Targets on the first layer returned by state.getattackLayer(3) are refused, and the
            // same test appears in every skill check.
            if (tran.gameObject.layer == state.getattackLayer(3)[0])
            {
                return false;
            }
            // Skill data without a startx entry falls back to a fixed reach of 7 by 7. With that
            // entry, the reach is three quarters of the span, as in cannattack.
            if (maxSkillMap.containerKey("startx"))
            {
                float x1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("startx"));
                float y1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("starty"));
                float x2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endx"));
                float y2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endy"));

                float Dx = Mathf.Abs(x1 - x2);
                float Dy = Mathf.Abs(y1 - y2);

                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(Dx * 0.75f, Dy * 0.75f), Turn.Turn);
                return nowpd;
            }
            else
            {
                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(7, 7), Turn.Turn);
                return nowpd;
            }
        }
        /// <summary>
        /// Same check as canskill1, using Skill2's cooldown and data.
        /// </summary>
        public bool canskill2(Transform tran)
        {
            if (cdtime.canskill(Skill.Skill2) == false)
            {
                return false;
            }
            MapT<string, string> maxSkillMap = selfForm.getskilldatamap(anim.getAnimString(Anim.Skill2));
            if (tran.gameObject.layer == state.getattackLayer(3)[0])
            {
                return false;
            }
            if (maxSkillMap.containerKey("startx"))
            {
                float x1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("startx"));
                float y1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("starty"));
                float x2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endx"));
                float y2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endy"));

                float Dx = Mathf.Abs(x1 - x2);
                float Dy = Mathf.Abs(y1 - y2);

                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(Dx * 0.75f, Dy * 0.75f), Turn.Turn);
                return nowpd;
            }
            else
            {
                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(7, 7), Turn.Turn);
                return nowpd;
            }
        }
        /// <summary>
        /// Same check as canskill1, using Skill3's cooldown and data.
        /// </summary>
        public bool canskill3(Transform tran)
        {
            if (cdtime.canskill(Skill.Skill3) == false)
            {
                return false;
            }
            MapT<string, string> maxSkillMap = selfForm.getskilldatamap(anim.getAnimString(Anim.Skill3));
            if (tran.gameObject.layer == state.getattackLayer(3)[0])
            {
                return false;
            }
            if (maxSkillMap.containerKey("startx"))
            {
                float x1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("startx"));
                float y1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("starty"));
                float x2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endx"));
                float y2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endy"));

                float Dx = Mathf.Abs(x1 - x2);
                float Dy = Mathf.Abs(y1 - y2);

                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(Dx * 0.75f, Dy * 0.75f), Turn.Turn);
                return nowpd;
            }
            else
            {
                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(7, 7), Turn.Turn);
                return nowpd;
            }
        }
        /// <summary>
        /// Same check as canskill1, using Skill4's cooldown and data.
        /// </summary>
        public bool canskill4(Transform tran)
        {
            if (cdtime.canskill(Skill.Skill4) == false)
            {
                return false;
            }
            MapT<string, string> maxSkillMap = selfForm.getskilldatamap(anim.getAnimString(Anim.Skill4));
            if (tran.gameObject.layer == state.getattackLayer(3)[0])
            {
                return false;
            }
            if (maxSkillMap.containerKey("startx"))
            {
                float x1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("startx"));
                float y1 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("starty"));
                float x2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endx"));
                float y2 = FrameMain.changeStringtoFloat(maxSkillMap.getValue("endy"));

                float Dx = Mathf.Abs(x1 - x2);
                float Dy = Mathf.Abs(y1 - y2);

                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(Dx * 0.75f, Dy * 0.75f), Turn.Turn);
                return nowpd;
            }
            else
            {
                bool nowpd = distance.PDXandYin(this.transform, tran, new Vector2(7, 7), Turn.Turn);
                return nowpd;
            }
        }
    }
}
