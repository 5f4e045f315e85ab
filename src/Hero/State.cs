/*
 * Holds a unit's action, skill, attack-immunity and death states along with its team. It turns the
 * team into the tags and physics layer numbers that other code uses to pick targets and allies.
 * Timed effects set a value and then schedule a restore with MonoBehaviour.Invoke by method name.
 * Most of them refuse a new call while their restore is pending, while attack type and no-death
 * follow their own stacking rules. belong and nowbelong are never assigned here; until other code
 * sets them they hold their enums' default value, and the restores read them.
 */
using System.Collections.Generic;
using UnityEngine;
using Action;
using Manager;
using Practice;
using PersonForm;


namespace Hero
{
    public class State : MonoBehaviour
    {
        private Nowstate nowstate;

        private SkillState skillstate;

        private AttactType attackType;

        private Persontype persontype;

        private Belong belong;

        //自己现在属性
        private NowBelong nowbelong;

        private Controller controller;

        private Dead dead;

        private SpriteRenderer spriteAnim;

        /// <summary>
        /// Duration of the first no-death grant while its restore is pending. It is folded at half
        /// weight into the next grant and then cleared, and is 0 otherwise.
        /// </summary>
        private float lasttime;


        /// <summary>
        /// Picks the renderer whose alpha changes while hidden: the transform named by
        /// UIPersonForm.Trananim if set, otherwise this object's own. It requires a UIPersonForm on
        /// the object.
        /// </summary>
        void Awake()
        {
            Transform trananim = GetComponent<UIPersonForm>().Trananim;
            if (trananim != null)
            {
                spriteAnim = trananim.GetComponent<SpriteRenderer>();
            }
            else
            {
                spriteAnim = GetComponent<SpriteRenderer>();
            }
        }

        /// <summary>
        /// Only the four state fields are reset here; team, person type and controller are left to
        /// other code.
        /// </summary>
        void Start()
        {
            nowstate = Nowstate.Normal;
            skillstate = SkillState.Normal;
            attackType = AttactType.Normal;
            dead = Dead.Normal;
        }

        /// <summary>
        /// True in Normal, or while casting when the skill state allows movement (Move or
        /// RouteandMove). Every other state blocks walking, including CtMove.
        /// </summary>
        public bool canwalk()
        {
            if (nowstate == Nowstate.Skill)
            {
                if (skillstate == SkillState.Move)
                {
                    return true;
                }
                else if (skillstate == SkillState.RouteandMove)
                {
                    return true;
                }
            }
            else if(nowstate == Nowstate.Normal )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turning is allowed in Normal and CtMove, and while casting only with Route or
        /// RouteandMove. So CtMove permits turning but not walking.
        /// </summary>
        public bool canroute()
        {
            if (nowstate == Nowstate.Skill)
            {
                if (skillstate == SkillState.Route)
                {
                    return true;
                }
                else if(skillstate == SkillState.RouteandMove)
                {
                    return true;
                }
            }
            else if(nowstate == Nowstate.Normal  || nowstate == Nowstate.CtMove)
            {
                return true;
            }
            return false;
        }
        //检测现在是不是可以施放技能
        public bool canskill(int level)
        {
            // Higher levels admit more states, but levels 3 and 4 are not nested: 3 adds Down, 4
            // adds Skill instead, and 5 admits both. Example: a Down unit can pass level 3 or 5
            // but not 4. Levels outside 0 to 5 return false.
            switch (level)
            {
                case 0:
                    if(nowstate == Nowstate.Normal)
                    {
                        return true;
                    }
                    break;
                case 1:
                    if (nowstate == Nowstate.Normal || nowstate == Nowstate.CtMove)
                    {
                        return true;
                    }
                    break;
                case 2:
                    if(nowstate == Nowstate.Normal || nowstate == Nowstate.CtMove || nowstate == Nowstate.Hurt)
                    {
                        return true;
                    }
                    break;
                case 3:
                    if (nowstate == Nowstate.Normal || nowstate == Nowstate.CtMove || nowstate == Nowstate.Hurt
                        || nowstate == Nowstate.Down)
                    {
                        return true;
                    }
                    break;
                case 4:
                    if (nowstate == Nowstate.Normal || nowstate == Nowstate.CtMove || nowstate == Nowstate.Hurt
                        || nowstate == Nowstate.Skill)
                    {
                        return true;
                    }
                    break;
                case 5:
                    if (nowstate == Nowstate.Normal || nowstate == Nowstate.CtMove || nowstate == Nowstate.Hurt
                        || nowstate == Nowstate.Skill || nowstate == Nowstate.Down)
                    {
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        //获取可以攻击的Tag
        public List<string> getattackTags()
        {

            // Builds a new list on each call, so callers may change it. A nowbelong outside the
            // four team values gives null, which callers must handle.
            if (nowbelong == NowBelong.Red || nowbelong == NowBelong.Reds)
            {
                List<string> reattack = new List<string>();
                reattack.Add("blue");
                reattack.Add("blues");
                return reattack;
            }
            else if (nowbelong == NowBelong.Blue || nowbelong == NowBelong.Blues)
            {
                List<string> reattack = new List<string>();
                reattack.Add("red");
                reattack.Add("reds");
                return reattack;
            }
            return null;
        }
        //获取可以是友方的tag
        public List<string> getfriendTags()
        {
            // Mirror of getattackTags: it returns the unit's own side's two tags, or null for any
            // other nowbelong.
            if (nowbelong == NowBelong.Red || nowbelong == NowBelong.Reds)
            {
                List<string> refriend = new List<string>();
                refriend.Add("red");
                refriend.Add("reds");
                return refriend;
            }
            else if (nowbelong == NowBelong.Blue || nowbelong == NowBelong.Blues)
            {
                List<string> refriend = new List<string>();
                refriend.Add("blue");
                refriend.Add("blues");
                return refriend;
            }
            return null;
        }
        //获取可以攻击的Layer
        public List<int> getattackLayer(int level)
        {
            // The level picks the layers: 1, 2 and 3 give one layer each, 4 gives the first two,
            // and any other level, including 0 or a negative one, gives all three. The red side
            // targets 12, 14 and 22. These are the layers resetBlong gives Blue and Blues, and the
            // layer TowerMain gives a Blues tower.
            if (nowbelong == NowBelong.Red || nowbelong == NowBelong.Reds)
            {
                if (level == 1)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(12);
                    return reattacklayer;
                }
                if (level == 2)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(14);
                    return reattacklayer;
                }
                if (level == 3)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(22);
                    return reattacklayer;
                }
                if (level == 4)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(12);
                    reattacklayer.Add(14);
                    return reattacklayer;
                }
                else
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(12);
                    reattacklayer.Add(14);
                    reattacklayer.Add(22);
                    return reattacklayer;
                }
            }
            else if (nowbelong == NowBelong.Blue || nowbelong == NowBelong.Blues)
            {
                // The blue side targets 11 and 13, which resetBlong gives Red and Reds, and 21,
                // the layer TowerMain gives a Reds tower.
                if (level == 1)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(11);
                    return reattacklayer;
                }
                if (level == 2)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(13);
                    return reattacklayer;
                }
                if (level == 3)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(21);
                    return reattacklayer;
                }
                if (level == 4)
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(11);
                    reattacklayer.Add(13);
                    return reattacklayer;
                }
                else
                {
                    List<int> reattacklayer = new List<int>();
                    reattacklayer.Add(11);
                    reattacklayer.Add(13);
                    reattacklayer.Add(21);
                    return reattacklayer;
                }
            }
            return null;
        }
        //获取可以是友方的Layer
        public List<int> getfriendLayer(int level)
        {
            // Same level rules as getattackLayer with the sides swapped. A red unit's friends are
            // 11, 13 and 21, and a blue unit's are 12, 14 and 22.
            if (nowbelong == NowBelong.Red || nowbelong == NowBelong.Reds)
            {
                if (level == 1)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(11);
                    return refriendlayer;
                }
                if (level == 2)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(13);
                    return refriendlayer;
                }
                if (level == 3)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(21);
                    return refriendlayer;
                }
                if (level == 4)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(11);
                    refriendlayer.Add(13);
                    return refriendlayer;
                }
                else
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(11);
                    refriendlayer.Add(13);
                    refriendlayer.Add(21);
                    return refriendlayer;
                }
            }
            else if (nowbelong == NowBelong.Blue || nowbelong == NowBelong.Blues)
            {
                if (level == 1)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(12);
                    return refriendlayer;
                }
                if (level == 2)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(14);
                    return refriendlayer;
                }
                if (level == 3)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(22);
                    return refriendlayer;
                }
                if (level == 4)
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(12);
                    refriendlayer.Add(14);
                    return refriendlayer;
                }
                else
                {
                    List<int> refriendlayer = new List<int>();
                    refriendlayer.Add(12);
                    refriendlayer.Add(14);
                    refriendlayer.Add(22);
                    return refriendlayer;
                }
            }
            return null;
        }
        //获取飞行单位自己的layer
        public int getflyerLayer(bool ctfind)
        {
            // ctfind takes precedence over team and gives 20. Otherwise the red side gets 15, the
            // blue side 16, and any other nowbelong 0.
            if (ctfind)
            {
                return 20;
            }
            if (nowbelong == NowBelong.Red || nowbelong == NowBelong.Reds)
            {
                return 15;
            }
            if (nowbelong == NowBelong.Blue || nowbelong == NowBelong.Blues)
            {
                return 16;
            }
            return 0;
        }

        //获取飞行单位可以攻击的layer
        public List<int> getflyerattackLayer()
        {
            // Returns the other side's value from getflyerLayer: 16 for red and 15 for blue, or
            // null otherwise.
            if (nowbelong == NowBelong.Red || nowbelong == NowBelong.Reds)
            {
                List<int> reattacklayer = new List<int>();
                reattacklayer.Add(16);
                return reattacklayer;
            }
            else if (nowbelong == NowBelong.Blue || nowbelong == NowBelong.Blues)
            {
                List<int> reattacklayer = new List<int>();
                reattacklayer.Add(15);
                return reattacklayer;
            }
            return null;
        }

        /// <summary>
        /// Restores tag and layer from belong, not nowbelong, and is used by rehidden. Values
        /// outside the four cases leave both unchanged.
        /// </summary>
        public void resetBlong()
        {
            switch (belong)
            {
                case Belong.Red:
                    tag = "red";
                    gameObject.layer = 11;
                    break;
                case Belong.Reds:
                    tag = "reds";
                    gameObject.layer = 13;
                    break;
                case Belong.Blue:
                    tag = "blue";
                    gameObject.layer = 12;
                    break;
                case Belong.Blues:
                    tag = "blues";
                    gameObject.layer = 14;
                    break;
                default:
                    break;
            }
        }

        #region state函数
        /// <summary>
        /// Restores only this object's layer from nowbelong and leaves its children alone, matching
        /// becomectfind, which also sets only this object's layer.
        /// </summary>
        private void reLayer()
        {
            switch (Nowbelong)
            {
                case NowBelong.Red:
                    this.gameObject.layer = 11;
                    break;
                case NowBelong.Reds:
                    this.gameObject.layer = 13;
                    break;
                case NowBelong.Blue:
                    this.gameObject.layer = 12;
                    break;
                case NowBelong.Blues:
                    this.gameObject.layer = 14;
                    break;
            }
        }

        /// <summary>
        /// Restores the tag from nowbelong once ctchoose ends. Unmatched values keep the current
        /// tag.
        /// </summary>
        private void reTag()
        {
            switch (Nowbelong)
            {
                case NowBelong.Red:
                    tag = "red";
                    break;
                case NowBelong.Reds:
                    tag = "reds";
                    break;
                case NowBelong.Blue:
                    tag = "blue";
                    break;
                case NowBelong.Blues:
                    tag = "blues";
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 技能影响状态
        /// <summary>
        /// While a restore is pending, new calls are ignored, so a longer second duration does not
        /// extend the first. Non-positive times do nothing. The check and the Invoke both name the
        /// method as a string, so renaming rectchoose breaks them without a compile error.
        /// </summary>
        public void becomectchoose(float time)
        {
            if (IsInvoking("rectchoose"))
            {
                return;
            }
            if (time <= 0)
                return;
            tag = "ctchoose";
            Invoke("rectchoose", time);
        }
        private void rectchoose()
        {
            reTag();
        }

        /// <summary>
        /// Same pattern as becomectchoose but for the layer: it sets 17 on this object only and
        /// restores through reLayer.
        /// </summary>
        public void becomectfind(float time)
        {
            if (IsInvoking("rectfind"))
            {
                return;
            }
            if (time <= 0)
                return;
            gameObject.layer = 17;
            Invoke("rectfind", time);
        }
        private void rectfind()
        {
            reLayer();
        }

        /// <summary>
        /// Stronger types replace weaker ones and restart the timer, while equal or weaker requests
        /// are ignored; the order is NoAll, then NoDown, then NoHurt. Example: NoHurt with 2 s
        /// left, then NoDown for 1 s. The pending restore is cancelled, NoDown lasts 1 s, and the
        /// unit then returns to Normal rather than NoHurt.
        /// </summary>
        public void becomeAttackType(AttactType attact, float time)
        {
            if (time <= 0)
                return;

            if (attackType == AttactType.NoAll)
                return;
            else if (attackType == AttactType.NoDown)
            {
                if (attact == AttactType.NoAll)
                {
                    CancelInvoke("reattacktype");
                    attackType = attact;
                    this.Invoke("reattacktype", time);
                }
            }
            else if (AttackType == AttactType.NoHurt)
            {
                if (attact == AttactType.NoDown || attact == AttactType.NoAll)
                {
                    CancelInvoke("reattacktype");
                    attackType = attact;
                    this.Invoke("reattacktype", time);
                }
            }
            else
            {
                // From Normal, or any type not matched above, every request applies directly.
                attackType = attact;
                Invoke("reattacktype", time);
            }


        }
        private void reattacktype()
        {
            attackType = AttactType.Normal;
        }

        //技能施放之后状态的转化
        public void becomeskillstate(SkillState skill, float time)
        {
            // Unlike the other effects, each call replaces the skill state and restarts its timer,
            // whatever is already active.
            skillstate = skill;
            CancelInvoke("reskillstate");
            Invoke("reskillstate", time);
        }
        private void reskillstate()
        {
            skillstate = SkillState.Normal;
        }

        /// <summary>
        /// A time of 0 is accepted here, unlike the other effects. Layer 18 or 19 comes from
        /// belong. Direct children are moved to the same layer but grandchildren are not, and the
        /// renderer drops to 40% alpha.
        /// </summary>
        public void becomehidden(float time)
        {
            if (IsInvoking("rehidden"))
            {
                return;
            }
            if (time < 0)
                return;

            if (belong == Belong.Red || belong == Belong.Reds)
            {
                gameObject.layer = 18;
            }
            else if(belong == Belong.Blue || belong == Belong.Blues)
            {
                gameObject.layer = 19;
            }
            for (int i = 0;i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.layer = gameObject.layer;
            }
            spriteAnim.color = new Color(1, 1, 1, 0.4f);
            Invoke("rehidden", time);
        }
        /// <summary>
        /// Public so that skillrehidden and becomedead can end hiding early. It restores the layer
        /// from belong, copies it to direct children and returns to full opacity.
        /// </summary>
        public void rehidden()
        {
            resetBlong();
            for(int i = 0;i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.layer = gameObject.layer;
            }
            spriteAnim.color = new Color(1, 1, 1, 1);
        }
        
        /// <summary>
        /// Ends hiding at once, but only if a restore is pending; calling it while visible does
        /// nothing.
        /// </summary>
        public void skillrehidden()
        {
            if (IsInvoking("rehidden"))
            {
                CancelInvoke("rehidden");
                rehidden();
            }
        }

        //两种情况叠加
        public void becomeNodead(float time)
        {
            // A second call while active restarts the timer at its own time plus half the first
            // grant's time, then clears lasttime so later calls add nothing extra. Example: a 4 s
            // grant, then a 2 s grant one second later, ends protection 2 + 4 × 0.5 = 4 s after
            // the second call.
            if (IsInvoking("reNodead"))
            {
                CancelInvoke("reNodead");
                Invoke("reNodead", time + lasttime * 0.5f);
                lasttime = 0;
            }
            else
            {
                lasttime = time;
                dead = Dead.NODead;
                Invoke("reNodead", time);
            }
            
        }
        private void reNodead()
        {
            lasttime = 0;
            dead = Dead.Normal;
        }
        /// <summary>
        /// Ends hiding and ctfind first, because a restore still pending would later overwrite
        /// layer 23. It then sets 23 on this object and its direct children.
        /// </summary>
        public void becomedead()
        {
            if (IsInvoking("rehidden"))
            {
                CancelInvoke("rehidden");
                rehidden();
            }

            if (IsInvoking("rectfind"))
            {
                CancelInvoke("rectfind");
                rectfind();
            }

            gameObject.layer = 23;
            for(int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.layer = 23;

            }

        }

        /// <summary>
        /// Copies this object's current layer to its direct children only. This object's own layer
        /// is left unchanged.
        /// </summary>
        public void becomereconver()
        {
            int nowLayer = gameObject.layer;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.layer = nowLayer;

            }
        }
        #endregion

        #region GetorSet
        /// <summary>
        /// Other code writes this, and canwalk, canroute and canskill all read it.
        /// </summary>
        public Nowstate Nowstate
        {
            get
            {
                return nowstate;
            }
            set
            {
                nowstate = value;
            }
        }
        public Persontype Persontype
        {
            get
            {
                return persontype;
            }
            set
            {
                persontype = value;
            }
        }
        public Belong Belong
        {
            get
            {
                return belong;
            }
            set
            {
                belong = value;
            }
        }
        public Controller Controller
        {
            get
            {
                return controller;
            }
            set
            {
                controller = value;
            }
        }

        /// <summary>
        /// Read-only outside this class; it changes only through becomeskillstate and its restore.
        /// </summary>
        public SkillState Skillstate
        {
            get
            {
                return skillstate;
            }
        }

        /// <summary>
        /// Read-only outside this class; it changes only through becomeAttackType and its restore.
        /// </summary>
        public AttactType AttackType
        {
            get
            {
                return attackType;
            }
        }

        public NowBelong Nowbelong
        {
            get
            {
                return nowbelong;
            }
            set
            {
                nowbelong = value;
            }
        }

        /// <summary>
        /// Read-only outside this class; it changes only through becomeNodead and reNodead.
        /// </summary>
        public Dead Dead
        {
            get
            {
                return dead;
            }
        }
        #endregion

    }
}
