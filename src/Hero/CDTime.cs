/*
 * Tracks cooldowns for three skills and a ckl pool whose full value is cklB. Each skill has a
 * total (skillNcd) and an elapsed counter (skillNtime) that uptime raises by 0.5 every 0.5 s. A
 * skill is ready once its counter reaches total × (1 − cdlose). Awake hooks init to
 * InSideEntrust.init; init loads the totals from SelfForm, fills the counters and starts passive
 * ckl gain. reskill then restarts a counter or spends cklB. skillscdMap keeps the totals from init
 * so resetCDtotal can undo later changes.
 */
using PersonForm;
using UnityEngine;

namespace  Hero
{
    public class CDTime : MonoBehaviour
    {
      
    

 



        /// <summary>
        /// 怒气回复CD 时间
        /// </summary>
        private float recovercdtotal = 8f;
        /// <summary>
        /// 怒气回复CD 时间
        /// </summary>
        private float recovercdtime = 8f;
        /// <summary>
        /// uptime raises recovercdtime by 0.5 each tick and nothing in this class resets it, so any
        /// reset has to come through this setter.
        /// </summary>
        public float Recovercdtotal
        {
            get
            {
                return recovercdtotal;
            }

            set
            {
                recovercdtotal = value;
            }
        }

        public float Recovercdtime
        {
            get
            {
                return recovercdtime;
            }

            set
            {
                recovercdtime = value;
            }
        }

        /// <summary>
        /// 技能 1  CD总时间
        /// </summary>
        private float skill1cd;

        /// <summary>
        /// 技能 2  CD总时间
        /// </summary>
        private float skill2cd;

        /// <summary>
        /// 技能 3  CD总时间
        /// </summary>
        private float skill3cd;


        /// <summary>
        /// Both values start at 25, so this counter begins full; uptime raises TSScdtime like the
        /// skill counters.
        /// </summary>
        private float TSScdtotal= 25f;
        private float TSScdtime =25f;
        /// <summary>
        /// 技能 1  CD 时间
        /// </summary>
        private float skill1time;

        /// <summary>
        /// 技能 2  CD 时间
        /// </summary>
        private float skill2time;

        /// <summary>
        /// 技能 3 CD 时间
        /// </summary>
        private float skill3time;

        /// <summary>
        /// 怒气最大值 
        /// </summary>
        private float cklB;

        /// <summary>
        /// 怒气 
        /// </summary>
        private float ckl; //怒气值

        /// <summary>
        /// 额外怒气获取比例
        /// </summary>
        private float exckl;

        /// <summary>
        /// A fraction taken off every skill's total: with 0.2, a 10 s cooldown is ready after 8 s.
        /// At 1 or more the effective total is 0 or below, so skills are always ready.
        /// </summary>
        private float cdlose;


        private SelfForm selfForm;

        private InSideEntrust inside;

        /// <summary>
        /// A non-generic Map holding the totals recorded by init, which is why resetCDtotal casts
        /// its reads back to float.
        /// </summary>
        private Map skillscdMap = new Map();

        public float TsScdtotal
        {
            get
            {
                return TSScdtotal;
            }

            set
            {
                TSScdtotal = value;
            }
        }

        public float TsScdtime
        {
            get
            {
                return TSScdtime;
            }

            set
            {
                TSScdtime = value;
            }
        }

        private void Awake()
        {
            selfForm = GetComponent<SelfForm>();
            inside = GetComponent<InSideEntrust>();
            // init reads SelfForm's cooldown and ckl values, so the event must fire only after
            // SelfForm has parsed its XML.
            inside.init += init;
        }

        /// <summary>
        /// 时间加载更新 冷却时间
        /// </summary>
        private void uptime()
        {
                // The 0.5 step matches the 0.5 s repeat rate, so counters are in seconds. They
                // have no upper limit and keep rising after a skill is ready.
                skill1time += 0.5f;

                skill2time += 0.5f;

                skill3time += 0.5f;

                recovercdtime += 0.5f;

            TSScdtime += 0.5f;
        }



        private void init()
        {

            init(Skill.Skill1, selfForm.Skill1Cd);
            init(Skill.Skill2, selfForm.Skill2Cd);
            init(Skill.Skill3, selfForm.Skill3Cd);

            // The timer starts only when at least one skill has a positive cooldown; otherwise the
            // counters stay at 0.
            if (selfForm.Skill1Cd > 0 || selfForm.Skill2Cd > 0 || selfForm.Skill3Cd > 0)
            {
                // Counters start one above their totals so every skill is ready at once: a cd of 6
                // starts at 7, and 7 ≥ 6.
                skill1time = skill1cd + 1;
                skill2time = skill2cd + 1;
                skill3time = skill3cd + 1;

                InvokeRepeating("uptime", 0, 0.5f); //注册事件， 每0.5秒执行
            }
           
            setcklB(selfForm.CklB);

            if (selfForm.CklB > 0)
            {
                // Passive gain runs only when cklB is positive, adding 4 every 0.5 s (8 per second
                // when exckl is 0).
                InvokeRepeating("addcklbytime", 0.5f, 0.5f);
            }
          

        
        }

        /// <summary>
        /// 按时间回复怒气
        /// </summary>
        private void addcklbytime()
        {
            // Passes through addckl, so the exckl bonus and the 1.8 × cklB stop both apply.
            addckl(4f);
        }

        /// <summary>
        /// 初始化技能时间
        /// </summary>
        /// <param name="skillid"></param>
        /// <param name="cdtimeB"></param>
        public void init(Skill skillid, float cdtimeB)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    skill1cd = cdtimeB;
                    break;
                case Skill.Skill2:
                    skill2cd = cdtimeB;
                    break;
                case Skill.Skill3:
                    skill3cd = cdtimeB;
                    break;
                default:
                    break;
            }
            // Records the total as the value that resetCDtotal restores; setCDtotal and delCDtotal
            // change only the live field.
            skillscdMap.put(skillid, cdtimeB);
        }


        /// <summary>
        /// 设定总CD
        /// </summary>
        /// <param name="skillid"></param>
        /// <param name="cdtimeB"></param>
        public void setCDtotal(Skill skillid, float cdtimeB)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    skill1cd = cdtimeB;
                    break;
                case Skill.Skill2:
                    skill2cd = cdtimeB;
                    break;
                case Skill.Skill3:
                    skill3cd = cdtimeB;
                    break;
                default:
                    break;
            }
           
        }

        /// <summary>
        /// 重置CD
        /// </summary>
        /// <param name="skillid"></param>
        public void resetCDtotal(Skill skillid)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    // Restores the total recorded by init, undoing setCDtotal or delCDtotal for
                    // this skill.
                    skill1cd = (float)skillscdMap.getValue(Skill.Skill1);
                    break;
                case Skill.Skill2:
                    skill2cd = (float)skillscdMap.getValue(Skill.Skill2);
                    break;
                case Skill.Skill3:
                    skill3cd =(float)skillscdMap.getValue( Skill.Skill3);
                    break;
                default:
                    break;
            }
        }

        public void setcklB(float cklB)
        {
            this.cklB = cklB;
        }





        /// <summary>
        /// 减少时间
        /// </summary>
        /// <param name="skillid"></param>
        /// <param name="cdtime"></param>
        public void delCDTime(Skill skillid, float cdtime)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    // Adds to the elapsed counter, so a positive amount brings readiness closer:
                    // at 3 of 10, delCDTime(Skill1, 5) makes it 8. A negative amount pushes
                    // readiness back.
                    skill1time += cdtime;

                    break;
                case Skill.Skill2:
                    skill2time +=cdtime;

                    break;
                case Skill.Skill3:
                    skill3time += cdtime;

                    break;
                default:
                    break;
            }
        }


        public void delCDTimeB(Skill skillid, float cdtimeB)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    // Advances by a fraction of the total: 0.5 on a 10 s total adds 5.
                    skill1time += cdtimeB * skill1cd;

                    break;
                case Skill.Skill2:
                    skill2time += cdtimeB * skill2cd;

                    break;
                case Skill.Skill3:
                    skill3time += cdtimeB * skill3cd;

                    break;
                default:
                    break;
            }
        }
        public void setcdlose(float cdlose)
        {
            // Replaces the reduction, while changecdlose adds to it; for example, set 0.1 and then
            // change 0.1 gives 0.2.
            this.cdlose = cdlose;
        }
        public void changecdlose(float cdlose)
        {
            this.cdlose += cdlose;
        }
        /// <summary>
        /// 减少CD 
        /// </summary>
        /// <param name="skillid"></param>
        /// <param name="cdtime"></param>
        public void delCDtotal(Skill skillid, float cdtime)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    // Lowers the live total only; resetCDtotal puts back the value from init.
                    skill1cd -= cdtime;

                    break;
                case Skill.Skill2:
                    skill2cd -= cdtime;

                    break;
                case Skill.Skill3:
                    skill3cd -= cdtime;

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 怒气加
        /// </summary>
        /// <param name="ckl"></param>
        public void addckl(float ckl)
        {
            // The check runs before the add, so one gain can pass the cap. With cklB 100, ckl 179
            // and exckl 0.5, adding 4 gives 185, and later gains are ignored until ckl falls to
            // 180 or less.
            if (this.ckl <= 1.8f*cklB)
            {
                this.ckl += ckl * ( 1 + exckl);
            }
        }
        /// <summary>
        /// 按比例满值比例 加
        /// </summary>
        /// <param name="cklB"></param>
        public void addcklB(float cklB)
        {
            // Adds a fraction of cklB with no cap: 0.25 with cklB 100 adds 25.
            this.ckl += cklB * this.cklB;
        }
        /// <summary>
        /// 怒气减
        /// </summary>
        /// <param name="ckl"></param>
        public void delckl(float ckl)
        {
            // There is no floor, so ckl can go negative.
            this.ckl -= ckl;
        }

        /// <summary>
        /// 额外怒气获取
        /// </summary>
        /// <param name="addcklB"></param>
        public void exactckl(float addcklB)
        {
            // The bonus adds up over calls: two calls of 0.25 make every later addckl gain 1.5
            // times as large.
            this.exckl += addcklB;
        }

        public float getcdLose()
        {
            return cdlose;
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <param name="skillid"></param>
        /// <returns></returns>
        public float getCDTime(Skill skillid)
        {
            float re = 0f;
            switch (skillid)
            {
                case Skill.Skill1:
                    re = skill1time;
                    break;
                case Skill.Skill2:
                    re =skill2time;

                    break;
                case Skill.Skill3:
                    re = skill3time;
                    break;
                default:
                    break;
            }
            return re; 
        }

        /// <summary>
        /// 获取总时间
        /// </summary>
        /// <param name="skillid"></param>
        /// <returns></returns>
        public float getCDtotal(Skill skillid)
        {
            float re = 0f;
            switch (skillid)
            {
                case Skill.Skill1:
                    // Returns the effective total after cdlose, the same threshold canskill uses;
                    // skills not listed here return 0.
                    re = skill1cd * (1f - cdlose);
                    break;
                case Skill.Skill2:
                    re =skill2cd * (1f - cdlose);

                    break;
                case Skill.Skill3:
                    re = skill3cd * (1f - cdlose);
                    break;
                default:
                    break;
            }
            return re;
        }

        /// <summary>
        /// 获取怒气最大值
        /// </summary>
        public float getCKLB()
        {
            return cklB;
        }

        /// <summary>
        /// 获取怒气
        /// </summary>
        public float getCKL()
        {
            return ckl;
        }

        /// <summary>
        /// 技能是否可用
        /// </summary>
        /// <param name="skillid"></param>
        /// <returns></returns>
        public bool canskill(Skill skillid)
        {
            bool re = false;
            switch (skillid)
            {
                case Skill.Skill1:
                    // Skill1–3 compare elapsed time with the effective total. Skill4 uses ckl
                    // against cklB, and any other skill is never ready.
                    re = skill1time >= skill1cd * (1f - cdlose);
                    break;
                case Skill.Skill2:
                    re = skill2time >= skill2cd * (1f - cdlose);

                    break;
                case Skill.Skill3:
                    re = skill3time >= skill3cd * (1f - cdlose);
                    break;
                case Skill.Skill4:
                    re = ckl >= cklB;
                    break;
                default:
                    break;
            }
            return re;

        }

        /// <summary>
        /// 释放技能以后
        /// </summary>
        /// <param name="skillid"></param>
        public void reskill(Skill skillid)
        {
            switch (skillid)
            {
                case Skill.Skill1:
                    // Restarts the counter at 0, so the full effective total must pass again
                    // before canskill is true.
                    skill1time = 0;

                    break;
                case Skill.Skill2:
                    skill2time = 0;

                    break;
                case Skill.Skill3:
                    skill3time = 0;

                    break;
                case Skill.Skill4:
                    // Subtracts rather than clearing, so any surplus carries over: ckl 150 with
                    // cklB 100 leaves 50.
                    ckl -= cklB;
                    break;
                default:
                    break;
            }
        }

    }

}
