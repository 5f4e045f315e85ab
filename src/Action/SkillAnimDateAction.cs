/*
 * Runs the data-driven effects of one skill for a Unity character. SetDataform stores the skill's
 * hit box and damage numbers from a string table, and DataformatJudge checks the skill's cooldown
 * and the character's state before the skill plays. After that, each public method that takes a
 * SkillModel performs one effect step, reading its own keys from model.Values: healing, hitting
 * targets in the box, knockback, swapping animation names, spawning projectiles or summons,
 * teleporting, and changing cooldowns or energy. These steps share the box and damage fields and
 * the skill field, so they act on whichever skill SetDataform set up last. Projectiles and summons
 * made by flyer, setbothone and flydata are stored per skill in flyermapt, where flyerpos,
 * flyerchange and flyerskill find them again.
 */
using Frame;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hero;
using Bot;
using Util;
using FlyerModel;
using Entity;

namespace Action
{
    /**
     * 技能效果处理
     * 发送请求给 SkillAnimCenterAction 进行高层动画处理
     * 发送请求进行碰撞检测和数据计伤
     **/
    public class SkillAnimDateAction : MonoBehaviour
    {
        //攻击范围
        private float startx;
        /// <summary>
        /// startx/starty and endx/endy are two opposite corners of the hit box, given relative to
        /// this transform. Every Distance query in attack, attackmove, flyer and suit uses this
        /// box. They stay 0 when the table lacks the key.
        /// </summary>
        private float starty;
        private float endx;
        private float endy;
        //伤害数值
        private float hurt;
        /// <summary>
        /// hurt is the base skill damage and hurtimp is what each level above 1 adds. attack
        /// combines them as hurt + hurtimp * (level - 1), so hurt 50, hurtimp 10 at level 4 gives
        /// 80.
        /// </summary>
        private float hurtimp;
        /// <summary>
        /// Multiplied by the caster's AD in attack. ad 1.5 with AD 40 gives 60 AD damage.
        /// </summary>
        private float ad;
        private float mp;
        private float truehurt;
        private float ignoredpp;

        /// <summary>
        /// Passed through unchanged as HealthAttack.Suitname. After a reset it is string.Empty.
        /// </summary>
        string attacksuit = string.Empty;
        /// <summary>
        /// The skill being performed. Cooldown resets, skill animations and the flyermapt entries
        /// are all keyed by it, so it must be set by SetDataform before any effect method runs.
        /// </summary>
        private Skill skill;
        /// <summary>
        /// Copied into every HealthAttack, every projectile and every online summon name.
        /// </summary>
        private string skillid;

        //HP系统
        private Self self;
        //状态系统
        private State state;
        //cd时间管理
        private CDTime cdtime;
        //直接作用
        private InSideEntrust inside;
        //碰撞检测
        private DistanceManager distance;
        //攻击注入
        private AttackEntrust attackEntrust;

        //弹道动画处理
        private FlyerAction flyerAction;

        //HG动画处理中枢
        private AnimAction anim;

        //基本动画处理中枢
        private SkillAnimCenterAction centerAction;
        //控制界面
        private UIEntrust ui;

        //弹幕
        MapT<Skill, List<Transform>> flyermapt = new MapT<Skill, List<Transform>>();

        /// <summary>
        /// Read once in Start. When true, summons get unique names and bot control is only added on
        /// the master.
        /// </summary>
        bool online;
        /// <summary>
        /// Counter that is appended to online summon names. It increments after each use, so two
        /// summons of the same skill get different names.
        /// </summary>
        int flydataindex;
        /// <summary>
        /// Caches the sibling components. All later methods use these references, so they depend on
        /// Start having run first.
        /// </summary>
        void Start()
        {
            // Compares the global game mode once. A change of mode after Start is not seen.
            online = OLFrameMain.current.GameModelCh==GameModel.ONLine;

            centerAction = GetComponent<SkillAnimCenterAction>();
            self = GetComponent<Self>();
            cdtime = GetComponent<CDTime>();
            state = GetComponent<State>();
            inside = GetComponent<InSideEntrust>();
            distance = GetComponent<DistanceManager>();
            flyerAction = GetComponent<FlyerAction>();
            ui = GetComponent<UIEntrust>();
            attackEntrust = GetComponent<AttackEntrust>();
            anim = GetComponent<AnimAction>();
        }
        #region 技能初始化
        /// <summary>
        /// 数据中心重置
        /// </summary>
        void attacknodereset()
        {
            // Zeroes the box and damage fields so keys missing from the next table do not carry
            // over values from the previous skill.
            startx = 0;
            starty = 0;
            endx = 0;
            endy = 0;
            hurt = 0;
            ad = 0;
            hurtimp = 0;
            mp = 0;
            truehurt = 0;

            startx = 0;
            ignoredpp = 0;
            attacksuit = string.Empty;
        }
        /// <summary>
        /// 解析数据表
        /// 将数据保存在节点中
        /// </summary>
        /// <param name="data">数据</param>
        public void SetDataform(Skill skill, string skillid, MapT<string, string> data)
        {
            // Reset comes first, so a null or empty table leaves a zero box and zero damage while
            // still recording skill and skillid.
            attacknodereset();
            this.skillid = skillid;
            this.skill = skill;

            if (data == null || data.getLength() <= 0)
            {
                return;
            }
            if (data.containerKey("startx"))
            {
                // Each key is optional. A missing key keeps the 0 set by the reset.
                startx = FrameMain.changeStringtoFloat(data.getValue("startx"));
            }
            if (data.containerKey("starty"))
            {
                starty = FrameMain.changeStringtoFloat(data.getValue("starty"));
            }
            if (data.containerKey("endx"))
            {
                endx = FrameMain.changeStringtoFloat(data.getValue("endx"));
            }
            if (data.containerKey("endy"))
            {
                endy = FrameMain.changeStringtoFloat(data.getValue("endy"));
            }
            if (data.containerKey("hurt"))
            {
                hurt = FrameMain.changeStringtoFloat(data.getValue("hurt"));
            }
            if (data.containerKey("hurtimp"))
            {
                hurtimp = FrameMain.changeStringtoFloat(data.getValue("hurtimp"));
            }
            if (data.containerKey("ad"))
            {
                ad = FrameMain.changeStringtoFloat(data.getValue("ad"));
            }
            if (data.containerKey("mp"))
            {
                mp = FrameMain.changeStringtoFloat(data.getValue("mp"));
            }
            if (data.containerKey("truehurt"))
            {
                truehurt = FrameMain.changeStringtoFloat(data.getValue("truehurt"));
            }
            if (data.containerKey("ignoredpp"))
            {
                ignoredpp = FrameMain.changeStringtoFloat(data.getValue("ignoredpp"));
            }
            // The value is a delay in seconds before this skill's cooldown is cleared. A value of
            // 0 or less clears it at once inside initcdlose.
            if (data.containerKey("cdreset"))
            {
                float t = FrameMain.changeStringtoFloat(data.getValue("cdreset"));
                // The skill is handed on, so a newer skill set up within t seconds keeps its
                // cooldown.
                StartCoroutine(initcdlose(skill, t));
            }
            if (data.containerKey("attacksuit"))
            {
                // Kept as raw text, unlike the numeric keys.
                attacksuit = data.getValue("attacksuit");
            }
        }
        IEnumerator initcdlose(Skill skill, float t)
        {
            // A reset with no delay runs in this frame, as a zero-time Invoke would.
            if (t > 0)
                yield return new WaitForSeconds(t);
            // Uses the parameter rather than the field, so the skill captured at start time is the
            // one reset.
            cdtime.reskill(skill);
        }
        /// <summary>
        /// 进行数据判断,判断是否有特定情况需要处理
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>true:可以进行技能表现</returns>
        public bool DataformatJudge(Skill skill, string skillid, MapT<string, string> data)
        {
            // Skill.Normal skips the cooldown check, so a normal attack is never blocked by
            // CDTime.
            if (skill != Skill.Normal)
            {
                if (!cdtime.canskill(skill))
                {
                    return false;
                }
            }

            // When the table is null or empty, the only check is the cooldown above.
            if (data == null || data.getLength() <= 0)
            {
                return true;
            }

            //状态行为判断1
            if (data.containerKey("deff"))
            {
                string temp = data.getValue("deff");
                try
                {
                    // deff must be an integer, with surrounding spaces allowed. A non-numeric
                    // value throws and is caught below.
                    int all = int.Parse(temp.Trim());
                    bool canjuge = state.canskill(all);
                    if (!canjuge)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("deff:" + e);
                    // A badly formed deff blocks the skill instead of ignoring the check.
                    return false;
                }
            }
            //状态行为判断2
            if (data.containerKey("nohurt"))
            {
                // The nohurt, nodown and noall keys give durations for protection states. They are
                // applied here, as a side effect of a check that already passed, so every later
                // call also returns true.
                state.becomeAttackType(AttactType.NoHurt, FrameMain.changeStringtoFloat(data.getValue("nohurt")));
            }
            if (data.containerKey("nodown"))
            {
                state.becomeAttackType(AttactType.NoDown, FrameMain.changeStringtoFloat(data.getValue("nodown")));
            }
            if (data.containerKey("noall"))
            {
                state.becomeAttackType(AttactType.NoAll, FrameMain.changeStringtoFloat(data.getValue("noall")));
            }
            //进行状态判断 标记
            if (data.containerKey("nattack"))
            {
                // If both nattack and skill are present, skill is assigned last and wins.
                state.Nowstate = Nowstate.CtMove;
            }
            if (data.containerKey("skill"))
            {
                state.Nowstate = Nowstate.Skill;
            }

            return true;
        }
        #endregion
        #region 数据处理
        #region 动画控制
        /// <summary>
        /// 进行播放skillanim效果
        /// </summary>
        /// <param name="model">数据模块</param>
        public void skillmethod(SkillModel model)
        {
            // Forwards the "value" text to the central animation player for the current skill.
            string temp = model.Values.getValue("value");
            centerAction.playSkillAnim(skill, temp);
        }
        #endregion
        #region 血量改变
        /// <summary>
        /// 回血
        /// </summary>
        /// <param name="model"></param>
        public void recover(SkillModel model)
        {
            // type 1 sends false and type 2 sends true as the InSideEntity target flag. Any other
            // type returns without healing.
            int type = FrameMain.changeStringtoInt( model.Values.getValue("type"));
            float value = FrameMain.changeStringtoFloat( model.Values.getValue("value"));
            float lv = FrameMain.changeStringtoFloat( model.Values.getValue("lv"));
            bool target = false;
            if (type == 1)
            {
                target = false;
            }
            else if (type == 2)
            {
                target = true;
            }
            else
            {
                return;
            }
            // Heal = (value + lv * (level - 1)) * (1 + AP). For example, value 100, lv 10, level 5
            // and AP 0.2 give (100 + 40) * 1.2 = 168.
            inside.ASImpHP(new InSideEntity(transform, (value + lv * (self.getLv() - 1)) * (1 + self.getAP()), -1f, target));
        }
        /// <summary>
        /// 回血-群体己方发力
        /// </summary>
        /// <param name="model"></param>
        public void recoverhero(SkillModel model)
        {
            // Same type rule as recover. Here "xy" sets the half-size of a square around the
            // caster in which friendly characters are healed.
            int type = FrameMain.changeStringtoInt( model.Values.getValue("type"));
            float value = FrameMain.changeStringtoFloat( model.Values.getValue("value"));
            float lv = FrameMain.changeStringtoFloat( model.Values.getValue("lv"));
            float xy = FrameMain.changeStringtoFloat( model.Values.getValue("xy"));
            bool target = false;
            if (type == 1)
            {
                target = false;
            }
            else if (type == 2)
            {
                target = true;
            }
            else
            {
                return;
            }
            Distance distance = new Distance();
            distance.Layers = state.getfriendLayer(1);
            // A box running from (-xy, xy) to (xy, -xy). xy 3 gives a 6 by 6 square centred on the
            // caster.
            distance.V2Start = new Vector2(-xy, xy);
            distance.V2End = new Vector2(xy, -xy);
            distance.Tran = transform;
            List<Transform> friends = this.distance.getTransformByLayer(distance);
            if (friends != null && friends.Count > 0)
            {
                foreach (Transform friend in friends)
                {
                    // Unlike recover, this heal is not scaled by the caster's AP. Each friend
                    // found receives it through its own InSideEntrust.
                    friend.GetComponent<InSideEntrust>().ASImpHP(new InSideEntity(transform, value + lv * (self.getLv() - 1), -1f, target));
                }
            }
        }
        #endregion
        #region 攻击行为相关
        /// <summary>
        /// 攻击:碰撞检测,伤害与状态打包
        /// </summary>
        /// <param name="model"></param>
        public void attack(SkillModel model)
        {
            // "type" picks the control effect, "time" is its duration, "value" is used only by
            // slow, and "target" picks normal (1) or skill (2) damage rules.
            string type = model.Values.getValue("type");
            float time = FrameMain.changeStringtoFloat( model.Values.getValue("time"));
            float value = FrameMain.changeStringtoFloat( model.Values.getValue("value"));
            int target = FrameMain.changeStringtoInt( model.Values.getValue("target"));
            //碰撞检测
            Entity.Distance distance = new Distance();
            // Filters by attack tags, whereas the flyer and flash searches filter by layers.
            distance.Tags = this.state.getattackTags();
            distance.V2Start = new Vector2(startx, starty);
            distance.V2End = new Vector2(endx, endy);
            distance.Tran = transform;
            // The skill area is shown before targets are checked, so it appears even when nothing
            // is hit.
            ui.ASShowskillbg(distance);
            //伤害打包
            HealthAttack hurt = new HealthAttack();
            hurt.Adhurt = this.ad * self.getAD();
            // Pphurt depends on level. AD damage depends on the stored ad times the caster's AD
            // stat.
            hurt.Pphurt = this.hurt + this.hurtimp * (self.getLv() - 1);
            hurt.Mphurt = this.mp;
            hurt.SkillId = skillid;
            hurt.IgnoreDpp = ignoredpp;
            hurt.Truehurt = truehurt;
            hurt.Transform = transform;
            hurt.Suitname = attacksuit;
            //状态打包
            StateAttack state = null;
            // An unrecognised type leaves state null, so the hit deals damage but causes no
            // control effect.
            if (type.Equals("hurt"))
            {
                state = new StateAttack();
                state.Transform = transform;
                state.Time = time;
                state.Type = StateAttackType.Hurt;
            }
            else if (type.Equals("airhurt"))
            {
                state = new StateAttack();
                state.Transform = transform;
                state.Time = time;
                state.Type = StateAttackType.Air;
            }
            else if (type.Equals("knock"))
            {
                state = new StateAttack();
                state.Transform = transform;
                state.Time = time;
                state.Type = StateAttackType.Down;
            }
            else if (type.Equals("float"))
            {
                state = new StateAttack();
                state.Transform = transform;
                state.Time = time;
                state.Type = StateAttackType.Float;
            }
            else if (type.Equals("slow"))
            {
                state = new StateAttack();
                state.Transform = transform;
                state.Time = time;
                // Only slow passes value on, as the slow amount in Count.
                state.Count = value;
                state.Type = StateAttackType.Slowly;
            }
            List<Transform> targets = this.distance.getTransformByTag(distance);
            try
            {
                if (targets == null || targets.Count <= 0)
                {
                    return;
                }

                //处理第三方影响参数1---普通
                if (target == 1)
                {
                    // Normal-attack bonuses are added on. Nattackmore scales both AD and Pp
                    // damage; for example, AD 60 with more 0.5 becomes 90.
                    hurt.Truehurt += self.Nattacktruehurt;
                    hurt.IgnoreDpp += self.Nattackignore;
                    hurt.Mphurt += self.Nattackmp;
                    hurt.Adhurt += hurt.Adhurt * self.Nattackmore;
                    hurt.Pphurt += hurt.Pphurt * self.Nattackmore;
                    if (self.Nattackrecover > 0)
                    {
                        // Lifesteal is figured on the boosted total and multiplied by the number
                        // of targets. Total 100 with recover 0.1 against 3 targets heals 30.
                        float quanbury = (hurt.Adhurt + hurt.Pphurt) * self.Nattackrecover;
                        inside.ASImpHP(new InSideEntity(transform, quanbury * targets.Count));
                    }
                    //发送到comm进行碰撞伤害
                    attackEntrust.ASDoNattack(targets, hurt);
                }
                //处理第三方影响参数2---技能
                else if (target == 2)
                {
                    // AP is applied before Apmore, so the two multiply. Pphurt 100 with AP 0.5
                    // becomes 150, and Apmore 0.2 then makes it 180.
                    hurt.Pphurt += hurt.Pphurt * self.getAP();
                    //额外
                    hurt.Truehurt += self.Aptruehurt;
                    hurt.IgnoreDpp += self.Apignore;
                    hurt.Mphurt += self.Apmp;
                    hurt.Adhurt += hurt.Adhurt * self.Apmore;
                    hurt.Pphurt += hurt.Pphurt * self.Apmore;
                    if (self.Aprecover > 0)
                    {
                        float quanbury = (hurt.Adhurt + hurt.Pphurt) * self.Aprecover;
                        inside.ASImpHP(new InSideEntity(transform, quanbury * targets.Count));
                    }
                    //发送到commi进行技能伤害
                    attackEntrust.ASDoSkill(targets, hurt);
                }
                //处理状态影响
                if (state != null)
                {
                    attackEntrust.ASDoChangeState(targets, state);
                }
            }
            catch (Exception e)
            {
                // Errors raised while dispatching are logged and swallowed, so the skill sequence
                // keeps running.
                Debug.Log(e);
            }
        }
        #endregion
        #region 位移
        public void attackmove(SkillModel model)
        {
            // Reads the knockback parameters and passes them through unchanged to every target
            // found in the hit box.
            int turn = FrameMain.changeStringtoInt( model.Values.getValue("turn"));
            float speed = FrameMain.changeStringtoFloat( model.Values.getValue("speed"));
            float time = FrameMain.changeStringtoFloat( model.Values.getValue("time"));
            float yspeed = FrameMain.changeStringtoFloat( model.Values.getValue("yspeed"));
            float wait = FrameMain.changeStringtoFloat( model.Values.getValue("wait"));
            //碰撞检测
            Distance dis = new Distance();
            dis.Tags = state.getattackTags();
            dis.V2Start = new Vector2(startx, starty);
            dis.V2End = new Vector2(endx, endy);
            dis.Tran = transform;
            // Uses the same tag filter and box as attack, so knockback hits the targets that
            // attack would hit.
            List<Transform> targets = this.distance.getTransformByTag(dis);
            if (targets == null || targets.Count <= 0)
            {
                return;
            }
            attackEntrust.ASDoChangePosition(targets, turn, speed, yspeed, time, wait);
        }
        #endregion
        #region 变化技能animstring
        /// <summary>
        /// 变化技能animstring
        /// </summary>
        /// <param name="model"></param>
        public void skillchange(SkillModel model)
        {
            // Maps "skill" 1 to 4 onto the four skill slots, 5 onto normal attack, 6 onto walk and
            // 7 onto idle. Other numbers change nothing. "time" goes to setAnimString with the
            // replacement text.
            float time = FrameMain.changeStringtoFloat( model.Values.getValue("time"));
            int skill = FrameMain.changeStringtoInt( model.Values.getValue("skill"));
            string temp = model.Values.getValue("value");
            if (skill == 1)
            {
                anim.setAnimString(Anim.Skill1, temp, time);
            }
            else if (skill == 2)
            {
                anim.setAnimString(Anim.Skill2, temp, time);
            }
            else if (skill == 3)
            {
                anim.setAnimString(Anim.Skill3, temp, time);
            }
            else if (skill == 4)
            {
                anim.setAnimString(Anim.Skill4, temp, time);
            }
            else if (skill == 5)
            {
                anim.setAnimString(Anim.Nattack, temp, time);
            }
            else if (skill == 6)
            {
                anim.setAnimString(Anim.Walk, temp, time);
            }
            else if (skill == 7)
            {
                anim.setAnimString(Anim.Idle, temp, time);
            }
        }
        #endregion
        #region 弹幕弹道
        public void flyer(SkillModel model)
        {
            // "type" picks where projectiles start. 0 is the caster; 1 and 3 are the nearest enemy
            // or nearest friend, each with a fallback; 2 and 4 are every enemy or every friend in
            // layer 0. Other values spawn nothing.
            int pointtype = FrameMain.changeStringtoInt( model.Values.getValue("type"));
            float x = FrameMain.changeStringtoFloat( model.Values.getValue("movex"));
            float y = FrameMain.changeStringtoFloat( model.Values.getValue("movey"));
            int parent = FrameMain.changeStringtoInt( model.Values.getValue("parent"));
            int ctfind = FrameMain.changeStringtoInt( model.Values.getValue("ctfind"));
            int turn = FrameMain.changeStringtoInt( model.Values.getValue("turn"));
            string path = model.Values.getValue("value");
            // Only the value 2 turns on either flag. 0, 1 and any other number all count as false.
            bool picttarget = ctfind == 2;
            bool picreverse = parent == 2;
            Distance distance = new Distance();
            distance.V2Start = new Vector2(startx, starty);
            distance.V2End = new Vector2(endx, endy);
            distance.Tran = transform;
            // Converts the numeric "turn" into a facing mode through the central animation
            // component.
            Turn turntype = centerAction.getTurn(turn);
            List<Transform> flyers=new List<Transform>();
            if (pointtype == 0)
            {
                Transform flyertran = flyerAction.flyerplay(transform, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                flyers.Add(flyertran);
            }
            else if (pointtype == 1)
            {
                // Looks first in attack layer 1, then layer 2. If both are empty it falls back to
                // the caster.
                distance.Layers = state.getattackLayer(1);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                if (targets != null && targets.Count > 0)
                {
                    Transform temp = this.distance.getTransformNearly(transform, targets);
                    Transform flyertran = flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                    flyers.Add(flyertran);
                }
                else
                {
                    distance.Layers = state.getattackLayer(2);
                    targets = this.distance.getTransformByLayer(distance);
                    if (targets != null && targets.Count > 0)
                    {
                        Transform temp = this.distance.getTransformNearly(transform, targets);
                        Transform flyertran = flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                        flyers.Add(flyertran);
                    }
                    else
                    {
                        Transform flyertran = flyerAction.flyerplay(transform, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                        flyers.Add(flyertran);
                    }
                }
            }
            else if (pointtype == 2)
            {
                distance.Layers = state.getattackLayer(0);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                foreach (Transform target in targets)
                {
                    Transform flyertran = flyerAction.flyerplay(target, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                    flyers.Add(flyertran);
                }
            }
            else if (pointtype == 3)
            {
                distance.Layers = state.getfriendLayer(1);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                if (targets != null && targets.Count > 0)
                {
                    Transform temp = this.distance.getTransformNearly(transform, targets);
                    Transform flyertran = flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                    flyers.Add(flyertran);
                }
                else
                {
                    distance.Layers = state.getfriendLayer(2);
                    targets = this.distance.getTransformByLayer(distance);
                    if (targets != null && targets.Count > 0)
                    {
                        Transform temp = this.distance.getTransformNearly(transform, targets);
                        Transform flyertran = flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                        flyers.Add(flyertran);
                    }
                    else
                    {
                        Transform flyertran = flyerAction.flyerplay(transform, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                        flyers.Add(flyertran);
                    }
                }
            }
            else if (pointtype == 4)
            {
                distance.Layers = state.getfriendLayer(0);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                foreach (Transform target in targets)
                {
                    Transform flyertran = flyerAction.flyerplay(target, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                    flyers.Add(flyertran);
                }
            }
            // Stores the projectiles spawned under the current skill, so flyerpos, flyerchange and
            // flyerskill can act on them later. An unknown type stores an empty list.
            flyermapt.put(skill, flyers);
        }
        /// <summary>
        /// 播放弹幕(不记录)
        /// </summary>
        /// <param name="model"></param>
        public void suit(SkillModel model)
        {
            // Uses the same target choice as flyer. The projectiles are not stored in flyermapt,
            // so the flyer control methods cannot reach them.
            int pointtype = FrameMain.changeStringtoInt( model.Values.getValue("type"));
            float x = FrameMain.changeStringtoFloat( model.Values.getValue("movex"));
            float y = FrameMain.changeStringtoFloat( model.Values.getValue("movey"));
            int parent = FrameMain.changeStringtoInt( model.Values.getValue("parent"));
            int ctfind = FrameMain.changeStringtoInt( model.Values.getValue("ctfind"));
            int turn = FrameMain.changeStringtoInt( model.Values.getValue("turn"));
            string path = model.Values.getValue("value");
            bool picttarget = ctfind == 2;
            bool picreverse = parent == 2;
            Distance distance = new Distance();
            distance.V2Start = new Vector2(startx, starty);
            distance.V2End = new Vector2(endx, endy);
            distance.Tran = transform;
            Turn turntype = centerAction.getTurn(turn);
            if (pointtype == 0)
            {
                flyerAction.flyerplay(transform, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
            }
            else if (pointtype == 1)
            {
                distance.Layers = state.getattackLayer(1);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                if (targets != null && targets.Count > 0)
                {
                    Transform temp = this.distance.getTransformNearly(transform, targets);
                    flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                }
                else
                {
                    distance.Layers = state.getattackLayer(2);
                    targets = this.distance.getTransformByLayer(distance);
                    if (targets != null && targets.Count > 0)
                    {
                        Transform temp = this.distance.getTransformNearly(transform, targets);
                        flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);

                    }
                    else
                    {
                        flyerAction.flyerplay(transform, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                    }
                }
            }
            else if (pointtype == 2)
            {
                distance.Layers = state.getattackLayer(0);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                foreach (Transform target in targets)
                {
                    flyerAction.flyerplay(target, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                }
            }
            else if (pointtype == 3)
            {
                distance.Layers = state.getfriendLayer(1);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                if (targets != null && targets.Count > 0)
                {
                    Transform temp = this.distance.getTransformNearly(transform, targets);
                    flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);

                }
                else
                {
                    distance.Layers = state.getfriendLayer(2);
                    targets = this.distance.getTransformByLayer(distance);
                    if (targets != null && targets.Count > 0)
                    {
                        Transform temp = this.distance.getTransformNearly(transform, targets);
                        flyerAction.flyerplay(temp, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);

                    }
                    else
                    {
                        flyerAction.flyerplay(transform, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                    }
                }
            }
            else if (pointtype == 4)
            {
                distance.Layers = state.getfriendLayer(0);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                foreach (Transform target in targets)
                {
                    flyerAction.flyerplay(target, new Vector2(x, y), path, picttarget, picreverse, skillid, turntype);
                }
            }
        }
        public void setbothone(SkillModel model)
        {
            // "value" is the lifetime passed to the summon's bot control.
            float time = FrameMain.changeStringtoFloat( model.Values.getValue("value"));
            // The clone appears at the point that the fixed offset (0.5, 0) maps to through
            // PositionFindChange with Turn.NoMod. The caster-side effect plays at the same offset.
            Vector2 opposepos = distance.PositionFindChange(new Vector2(0.5f, 0), Turn.NoMod);
            Vector2 myselfpos = new Vector2(0.5f, 0);
            GameObject person = ResourcesManager.current.getGameObject("BaseModel/Person/Person");
            GameObject summon = Instantiate(person, opposepos, transform.rotation);
            if (online)
            {
                // Online, the name joins this object's name, the skill id and the running counter.
                // This makes each summon's name unique for this caster.
                summon.name = gameObject.name + skillid + flydataindex;
                flydataindex++;
            }
            flyerAction.flyerplay(transform, myselfpos, "suit/smk", false, false, skillid, Turn.Turn);
            // The clone is recorded as this skill's flyer, replacing projectiles in flyer-based
            // control steps that use the same key.
            flyermapt.put(skill, new List<Transform> { summon.transform });
            StartCoroutine(setbotperson(summon.transform, time));
        }
        IEnumerator setbotperson(Transform esc, float time)
        {
            // After a 0.1 s wait, Unity has already run the new object's Start before initset is
            // called. The clone takes the caster's Belong and person name.
            yield return new WaitForSeconds(0.1f);
            esc.GetComponent<PersonMain>().initset(state.Belong, Controller.FenS, "person/" + this.GetComponent<PersonForm.SelfForm>().getpersonName());
            StartCoroutine(addbotperson(esc, time));
        }
        IEnumerator addbotperson(Transform esc, float time)
        {
            yield return new WaitForSeconds(0.5f);
            // Bot control is added only on the master when online, or always when offline. Other
            // online clients only get the level and type setup.
            if (online && OLFrameMain.current.ismaster())
            {
                BotPersonFS bp = esc.gameObject.AddComponent<BotPersonFS>();
                bp.setbotfsinit(this.transform, time);
            }
            else if(!online)
            {
                BotPersonFS bp = esc.gameObject.AddComponent<BotPersonFS>();
                bp.setbotfsinit(this.transform, time);
            }
            // Copies both the caster's level and its HP into the clone.
            esc.GetComponent<Self>().upLvSF(self.getLv(), self.getHp());
            esc.GetComponent<State>().Persontype = Persontype.Normal;
        }
        #endregion
        #region  重生技能cd
        /// <summary>
        /// 技能cd重置
        /// </summary>
        /// <param name="model"></param>
        public void cdreset(SkillModel model)
        {
            // Resets the cooldown of the skill set by the last SetDataform call. The model is not
            // read.
            cdtime.reskill(skill);
        }
        #endregion
        #region 召唤傀儡
        public void flydata(SkillModel model)
        {
            // Spawns the Tank prefab at the offset (movex, movey) from the caster, oriented by
            // "turn". "value" is the person path given to initset, and "canmove" picks the bot
            // type.
            float x = FrameMain.changeStringtoFloat( model.Values.getValue("movex"));
            float y = FrameMain.changeStringtoFloat( model.Values.getValue("movey"));
            int turn = FrameMain.changeStringtoInt( model.Values.getValue("turn"));
            string path = model.Values.getValue("value");
            float time = FrameMain.changeStringtoFloat( model.Values.getValue("time"));
            int canmove = FrameMain.changeStringtoInt( model.Values.getValue("canmove"));
            Turn turntype = centerAction.getTurn(turn);
            // Unlike setbothone, this uses the caster's transform and the requested turn to place
            // the summon.
            Vector2 opposepos = distance.PositionFindChange(transform, new Vector2(x, y), turntype);
            GameObject person = ResourcesManager.current.getGameObject("BaseModel/Person/Tank");
            GameObject summon = Instantiate(person, opposepos, transform.rotation);
            if (online)
            {
                summon.name = gameObject.name + skillid + flydataindex;
                flydataindex++;
            }
            flyermapt.put(skill, new List<Transform> { summon.transform });
            StartCoroutine(setflydata(summon.transform, time, path, canmove));
        }
        IEnumerator setflydata(Transform esc, float time, string value,int canmove)
        {
            yield return new WaitForSeconds(0.1f);
            // The summon's side comes from the caster's current NowBelong, not from its Belong as
            // in setbotperson.
            Belong bl = Belong.Normal;
            // A red caster sends its summon to Reds.
            if (state.Nowbelong == NowBelong.Red || state.Nowbelong == NowBelong.Reds)
            {
                bl = Belong.Reds;
            }
            else
            {
                bl = Belong.Blues;
            }
            esc.GetComponent<PersonMain>().initset(bl, Controller.FenS, value);
            StartCoroutine(addflydatan(esc, time,canmove));
        }

        IEnumerator addflydatan(Transform esc, float time,int canmove)
        {
            yield return new WaitForSeconds(0.5f);
            // canmove 0 adds a BotPersonFS and 1 adds a BotPersonFSStop. Any other value leaves
            // the summon with only its initset.
            if (canmove == 0)
            {
                // Only the level is copied. The summon's HP is not taken from the caster.
                esc.GetComponent<Self>().upLvSF(self.getLv());
                if (online && OLFrameMain.current.ismaster())
                {
                    BotPersonFS bp = esc.gameObject.AddComponent<BotPersonFS>();
                    bp.setbotfsinit(this.transform, time);
                }
                else if(!online)
                {
                    BotPersonFS bp = esc.gameObject.AddComponent<BotPersonFS>();
                    bp.setbotfsinit(this.transform, time);
                }
                esc.GetComponent<State>().Persontype = Persontype.Normal;
            }
            else if(canmove==1)
            {
                esc.GetComponent<Self>().upLvSF(self.getLv());
                if (online && OLFrameMain.current.ismaster())
                {
                    BotPersonFSStop bp = esc.gameObject.AddComponent<BotPersonFSStop>();
                    bp.setbotfsinit(this.transform, time);
                }
                else if(!online)
                {
                    BotPersonFSStop bp = esc.gameObject.AddComponent<BotPersonFSStop>();
                    bp.setbotfsinit(this.transform, time);
                }
                esc.GetComponent<State>().Persontype = Persontype.Normal;
            }
        }
        #endregion
        #endregion
        #region 弹幕控制
        /// <summary>
        /// 调整位置
        /// </summary>
        /// <param name="model"></param>
        public void flyerpos(SkillModel model)
        {
            // Moves the caster onto its stored flyers. When there are several, the caster ends at
            // the last live one.
            if (flyermapt.containerKey(skill) && flyermapt.getValue(skill) != null)
            {
                List<Transform> flyers = flyermapt.getValue(skill);
                if (flyers != null || flyers.Count > 0)
                {
                    foreach (Transform flyertran in flyers)
                    {
                        // Destroyed Unity objects compare equal to null, so projectiles already
                        // gone are skipped.
                        if (flyertran == null)
                        {
                            continue;
                        }
                        try
                        {
                            Vector2 poss = flyertran.position;
                            // Keeps the caster one unit inside the map edge. With MaxX 20, a flyer
                            // at x 21 puts the caster at x 19.
                            if (poss.x >= MapSize.current.MaxX)
                            {
                                poss.x = MapSize.current.MaxX - 1;
                            }
                            else if (poss.x <= MapSize.current.MinX)
                            {
                                poss.x = MapSize.current.MinX + 1;
                            }
                            this.transform.position = poss;
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更换位置
        /// </summary>
        /// <param name="model"></param>
        public void flyerchange(SkillModel model)
        {
            // Swaps positions with the stored flyers. The caster takes the flyer's clamped
            // position and the flyer takes the caster's old position.
            if (flyermapt.containerKey(skill) && flyermapt.getValue(skill) != null)
            {
                // Captured once before the loop, so with several flyers every one is sent to the
                // caster's starting spot.
                Vector2 pos = transform.position;
                List<Transform> flyers = flyermapt.getValue(skill);
                if (flyers != null || flyers.Count > 0)
                {
                    foreach (Transform flyertran in flyers)
                    {
                        if (flyertran == null)
                        {
                            continue;
                        }
                        try
                        {
                            Vector2 poss = flyertran.position;
                            if (poss.x >= MapSize.current.MaxX)
                            {
                                poss.x = MapSize.current.MaxX - 1;
                            }
                            else if (poss.x <= MapSize.current.MinX)
                            {
                                poss.x = MapSize.current.MinX + 1;
                            }
                            transform.position = poss;
                            flyertran.position = pos;
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 弹道播放动画
        /// </summary>
        /// <param name="model"></param>
        public void flyerskill(SkillModel model)
        {
            if (flyermapt.containerKey(skill) && flyermapt.getValue(skill) != null)
            {
                int type = FrameMain.changeStringtoInt( model.Values.getValue("type"));
                string value = model.Values.getValue("value");
                // "skill" is turned into rskill the same way as in cdlose.
                int skills = FrameMain.changeStringtoInt( model.Values.getValue("skill"));
                Skill rskill = Skill.Normal;
                if (skills == 1)
                {
                    rskill = Skill.Skill1;
                }
                else if (skills == 2)
                {
                    rskill = Skill.Skill2;
                }
                else if (skills == 3)
                {
                    rskill = Skill.Skill3;
                }
                else if (skills == 4)
                {
                    rskill = Skill.Skill4;
                }
                List<Transform> flyers = flyermapt.getValue(skill);
                if (flyers != null || flyers.Count > 0)
                {
                    foreach (Transform flyertran in flyers)
                    {
                        if (flyertran == null)
                        {
                            continue;
                        }
                        try
                        {
                            // "destory" destroys only the first live flyer and then returns,
                            // leaving any others in the list.
                            if (value.Equals("destory"))
                            {
                                Destroy(flyertran.gameObject);
                                return;
                            }
                            if (type == 1)
                            {
                                // type 1 drives a projectile's own animator. type 2 treats the
                                // stored object as a character and plays the text as a Normal
                                // skill animation.
                                flyertran.GetComponent<FlyerAnimCenter>().playSkillAnim(value);
                            }
                            else if (type == 2)
                            {
                                flyertran.GetComponent<SkillAnimCenterAction>().playSkillAnim(Skill.Normal, value);
                            }

                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 模拟cd
        /// </summary>
        /// <param name="model"></param>
        public void cdlose(SkillModel model)
        {
            // "skill" 1 to 3 pick that skill; any other number becomes Skill.Normal. type 2 sets
            // the InSideEntity target flag, and "value" is the amount sent with the cooldown
            // request.
            int type = FrameMain.changeStringtoInt( model.Values.getValue("type"));
            int skill = FrameMain.changeStringtoInt( model.Values.getValue("skill"));
            float value = FrameMain.changeStringtoFloat( model.Values.getValue("value"));
            Skill rskill = Skill.Normal;
            if (skill == 1)
            {
                rskill = Skill.Skill1;
            }
            else if (skill == 2)
            {
                rskill = Skill.Skill2;
            }
            else if (skill == 3)
            {
                rskill = Skill.Skill3;
            }
            bool target = type == 2;
            inside.ASDelCDTime(rskill, new InSideEntity(transform, value, -1f, target));
        }
        /// <summary>
        /// 无差别能量
        /// </summary>
        /// <param name="model"></param>
        public void addckl(SkillModel model)
        {
            // Sends the energy amount through this character's own InSideEntrust.
            float value = FrameMain.changeStringtoFloat( model.Values.getValue("value"));
            inside.ASAddCKL (new InSideEntity(transform, value));
        }
        /// <summary>
        /// 移动技能
        /// </summary>
        /// <param name="model"></param>
        public void flash(SkillModel model)
        {
            // movex and movey are half the width and half the height of the search box around the
            // caster.
            float x = FrameMain.changeStringtoFloat( model.Values.getValue("movex"));
            float y = FrameMain.changeStringtoFloat( model.Values.getValue("movey"));
            // The "value" text is parsed as an integer and stored as a float, so the type checks
            // below compare whole numbers.
            float type = FrameMain.changeStringtoInt( model.Values.getValue("value"));
            Distance distance = new Distance();
            distance.V2Start = new Vector2(-x, y);
            distance.V2End = new Vector2(x, -y);
            distance.Tran = transform;
            Transform target = null;
            if (type == 0)
            {
                // type 0 searches enemies in attack layer 1, then layer 0. type 1 does the same
                // with friend layers. Any other type finds no target.
                distance.Layers = state.getattackLayer(1);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                if (targets != null && targets.Count > 0)
                {
                    target = this.distance.getTransformNearly(transform, targets);
                }
                else
                {
                    distance.Layers = state.getattackLayer(0);
                    targets = this.distance.getTransformByLayer(distance);
                    if (targets != null && targets.Count > 0)
                    {
                        target = this.distance.getTransformNearly(transform, targets);
                    }
                }
            }
            else if (type == 1)
            {
                distance.Layers = state.getfriendLayer(1);
                List<Transform> targets = this.distance.getTransformByLayer(distance);
                if (targets != null && targets.Count > 0)
                {
                    target = this.distance.getTransformNearly(transform, targets);
                }
                else
                {
                    distance.Layers = state.getfriendLayer(0);
                    targets = this.distance.getTransformByLayer(distance);
                    if (targets != null && targets.Count > 0)
                    {
                        target = this.distance.getTransformNearly(transform, targets);
                    }
                }
            }
            if (target != null)
            {
                // Teleports onto the nearest target found. If there is none, the caster does not
                // move.
                transform.position = target.position;
            }
        }
    }
}
