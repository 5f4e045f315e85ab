/*
 * Holds one flyer's hit rectangle and damage numbers and carries out the action frames of its
 * skill animation. Each time FlyerAnimCenter starts a skill, dataformatJudge fills these fields
 * from the skill's data map. Later frames read the fields, locate targets through the sibling
 * DistanceManager, and pass the results to AttackEntrust, UIEntrust or the owner's InSideEntrust.
 * Many actions end by naming the next animation id, which goes back through
 * FlyerAnimCenter.playSkillAnim, so a flyer chains from one skill id to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;
using Entity;

namespace FlyerModel
{
    /// <summary>
    /// 子弹的数据层
    /// </summary>
    public class FlyerAnimData : MonoBehaviour
    {

        /// <summary>
        /// 数据数值
        /// </summary>
        private float startx, starty, endx, endy, hurt, hurtimp, ad, mp,truehurt,ignoredpp;
        /// <summary>
        /// Copied from the owning Flyer on each non-empty data load and stamped onto every
        /// HealthAttack built here.
        /// </summary>
        private string skillid;
        /// <summary>
        /// attacknodereset does not clear this, so it keeps the previous skill's suit when a new
        /// data map has no attacksuit key.
        /// </summary>
        private string attacksuit = string.Empty;
        private FlyerMain flyermain;
        private FlyerAnimCenter centerAction;
        private DistanceManager distance;
        private Hero.AttackEntrust attackEntrust;
        private Hero.UIEntrust ui;

        private GameObject flyerobject;

        /// <summary>
        /// Set by find and followed by movetargeteffect. It keeps its old value when find locates
        /// nothing.
        /// </summary>
        private Transform findtarget;
        private float movetargetspeed;
        private string method;
        private string movetranmethod;
        // Use this for initialization
        void Start()
        {
            // Sibling references are cached once here, and every frame action below reads them.
            flyermain = GetComponent<FlyerMain>();
            centerAction = GetComponent<FlyerAnimCenter>();
            distance = GetComponent<DistanceManager>();
            attackEntrust = GetComponent<Hero.AttackEntrust>();
            ui = GetComponent<Hero.UIEntrust>();
            flyerobject = ResourcesManager.current.getGameObject("BaseModel/Flyer/flyer");
        }


        /// <summary>
        /// Zeroes the numeric fields so that keys missing from the next data map read as 0 rather
        /// than as the last skill's values.
        /// </summary>
        private void attacknodereset()
        {
            startx = 0;
            starty = 0;
            endx = 0;
            endy = 0;
            hurt = 0;
            hurtimp = 0;
            mp = 0;
            truehurt = 0;
            ad = 0;
            ignoredpp = 0;
        }
        /// <summary>
        /// A null or empty map returns before the reset, leaving the last skill's values in place.
        /// Every path returns true, so FlyerAnimCenter always goes on to load the frames. Each key
        /// that is present is parsed with FrameMain.changeStringtoFloat.
        /// </summary>
        public bool dataformatJudge(MapT<string, string> data)
        {
            if (data == null )
            {
                return true;
            }
            if (data.getLength() <= 0)
            {
                return true;
            }
            attacknodereset();
            skillid = flyermain.Flyer.Skillid;
            if (data.containerKey("startx"))
            {
                startx = Frame.FrameMain.changeStringtoFloat(data.getValue("startx"));
            }
            if (data.containerKey("starty"))
            {
                starty = Frame.FrameMain.changeStringtoFloat(data.getValue("starty"));
            }
            if (data.containerKey("endx"))
            {
                endx = Frame.FrameMain.changeStringtoFloat(data.getValue("endx"));
            }
            if (data.containerKey("endy"))
            {
                endy = Frame.FrameMain.changeStringtoFloat(data.getValue("endy"));
            }
            if (data.containerKey("hurt"))
            {
                hurt = Frame.FrameMain.changeStringtoFloat(data.getValue("hurt"));
            }
            if (data.containerKey("hurtimp"))
            {
                hurtimp = Frame.FrameMain.changeStringtoFloat(data.getValue("hurtimp"));
            }
            if (data.containerKey("ad"))
            {
                ad = Frame.FrameMain.changeStringtoFloat(data.getValue("ad"));
            }
            if (data.containerKey("mp"))
            {
                mp = Frame.FrameMain.changeStringtoFloat(data.getValue("mp"));
            }
            if (data.containerKey("truehurt"))
            {
                truehurt = Frame.FrameMain.changeStringtoFloat(data.getValue("truehurt"));
            }
            if (data.containerKey("ignoredpp"))
            {
                ignoredpp = Frame.FrameMain.changeStringtoFloat(data.getValue("ignoredpp"));
            }
            if (data.containerKey("attacksuit"))
            {
                attacksuit = data.getValue("attacksuit");
            }
            return true;
        }

        /// <summary>
        /// Applies one hit. It reads the frame's type, time, value, target, method and aim entries,
        /// finds the targets, and sends damage and state through AttackEntrust. It then shows the
        /// hit area through UIEntrust and acts on method.
        /// </summary>
        public void attack(Hero.SkillModel model)
        {
            Hero.Flyer flyer = flyermain.Flyer;
            string type = model.Values.getValue("type");
            float time = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float count = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            int aim = Frame.FrameMain.changeStringtoInt(model.Values.getValue("target"));
            string method = model.Values.getValue("method");
            int aimtype = Frame.FrameMain.changeStringtoInt(model.Values.getValue("aim"));


            //一次攻击数据
            Distance distance = new Distance();
            // This local Distance describes the rectangle around this flyer, filtered by the
            // owner's tags. It shadows the field, so this.distance below is the DistanceManager.
            distance.Tags=flyer.Tags;
            distance.V2Start = new Vector2(startx,starty);
            distance.V2End = new Vector2(endx,endy);
            distance.Tran = transform;

            Hero.HealthAttack attack = new Hero.HealthAttack();
            // Pphurt grows by hurtimp for each level above 1: with hurt 100, hurtimp 10 and Lv 3
            // it is 100 + 10 * 2 = 120. Adhurt scales the owner's Ad: 1.5 * 40 = 60.
            attack.Pphurt = hurt + hurtimp * (flyer.Lv - 1);
            attack.Adhurt = ad * flyer.Ad;
            attack.Mphurt = mp;
            attack.SkillId = skillid;
            attack.IgnoreDpp = ignoredpp;
            attack.Truehurt = truehurt;
            attack.Transform = flyer.Transform;
            attack.Suitname = attacksuit;
            //攻击状态
            Hero.StateAttack attackState = null;
            // Each known type builds a StateAttack carrying the owner transform and the duration.
            // Any other type leaves attackState null, so no state change is sent.
            if (type.Equals("hurt"))
            {
                attackState = new Hero.StateAttack();
                attackState.Transform = flyer.Transform;
                attackState.Time = time;
                attackState.Type = StateAttackType.Hurt;

            } else if (type.Equals("airhurt"))
            {
                attackState = new Hero.StateAttack();
                attackState.Transform = flyer.Transform;
                attackState.Time = time;
                attackState.Type = StateAttackType.Air;
            }
            else if (type.Equals("knock"))
            {
                attackState = new Hero.StateAttack();
                attackState.Transform = flyer.Transform;
                attackState.Time = time;
                attackState.Type = StateAttackType.Down;

            }
            else if (type.Equals("float"))
            {
                attackState = new Hero.StateAttack();
                attackState.Transform = flyer.Transform;
                attackState.Time = time;
                attackState.Type = StateAttackType.Float;
            }
            else if (type.Equals("slow"))
            {
                attackState = new Hero.StateAttack();
                attackState.Transform = flyer.Transform;
                attackState.Time = time;
                // Only slow carries the frame's value entry, as Count.
                attackState.Count = count;
                attackState.Type = StateAttackType.Slowly;
            }
            List<Transform> trans = new List<Transform>();
            // aimtype 1 targets only the owner's Animtran, and only when it differs from the owner
            // Transform; if they are the same, the list stays empty. Any other aimtype searches
            // the rectangle by tag.
            if (aimtype==1) {
                //是否是本体
                if (flyer.Transform != flyer.Animtran)
                {
                    trans.Add(flyer.Animtran);
                }
            }
            else
            {
                trans = this.distance.getTransformByTag(distance);
            }
            try {
                // A null list returns from inside the try, which also skips the UI highlight and
                // the method step below.
                if (trans == null || trans.Count < 0)
                {
                    return;
                }
                // target 1 adds the owner's Nattack bonuses and target 2 the Ap bonuses. Any other
                // value sends no damage, but the state below is still applied.
                if (aim == 1)
                {
                    attack.Truehurt = attack.Truehurt + flyer.Nattacktruehurt;
                    attack.IgnoreDpp = attack.IgnoreDpp + flyer.Nattackignore;
                    attack.Mphurt = attack.Mphurt + flyer.Nattackmp;
                    // The more factor raises each part by a fraction of itself. For example,
                    // Adhurt 60 with Nattackmore 0.2 becomes 72.
                    attack.Adhurt = attack.Adhurt + attack.Adhurt * flyer.Nattackmore;
                    attack.Pphurt = attack.Pphurt + attack.Pphurt * flyer.Nattackmore;
                    attackEntrust.ASDoNattack(trans, attack);
                    if (flyer.Nattackrecover>0)
                    {
                        // The amount is a fraction of the final Adhurt plus Pphurt for each
                        // target. For example, (72 + 144) * 0.1 = 21.6 per target, or 64.8 for
                        // three targets, sent to the owner's InSideEntrust.
                        float n = (attack.Adhurt + attack.Pphurt) * flyer.Nattackrecover;
                          flyer.Transform.GetComponent<Hero.InSideEntrust>().
                          ASImpHP(new Hero.InSideEntity(base.transform, n * trans.Count));
                    }
                    
                }
                else if (aim == 2)
                {
                    // Pphurt is scaled twice, first by Ap and then by Apmore. For example, 100
                    // with Ap 0.5 becomes 150, and Apmore 0.2 then makes it 180.
                    attack.Pphurt = attack.Pphurt + attack.Pphurt * (flyer.Ap);
                    attack.Truehurt = attack.Truehurt + flyer.Aptruehurt;
                    attack.IgnoreDpp = attack.IgnoreDpp + flyer.Apignore;
                    attack.Mphurt = attack.Mphurt + flyer.Apmp;
                    attack.Adhurt = attack.Adhurt + attack.Adhurt * flyer.Apmore;
                    attack.Pphurt = attack.Pphurt + attack.Pphurt * flyer.Apmore;
                    attackEntrust.ASDoSkill(trans, attack);
                    if (flyer.Aprecover > 0)
                    {
                        float n = (attack.Adhurt + attack.Pphurt) * flyer.Aprecover;
                        flyer.Transform.GetComponent<Hero.InSideEntrust>().
                        ASImpHP(new Hero.InSideEntity(base.transform, n * trans.Count));
                    }
                }
                // The state goes to the same target list after the damage.
                if (attackState != null)
                {
                    attackEntrust.ASDoChangeState(trans, attackState);
                }
               }catch(System.Exception e) {
                // Errors from the try are only logged, so the highlight and the method step still
                // run.
                Debug.Log(e);
            }
            ui.ASShowskillbg(distance);
            // destory removes this flyer, none leaves the animation as it is, and any other value
            // is played as the next skill id.
            if (method.Equals("destory"))
            {
                GameObject.Destroy(gameObject);
            }
            else if (!method.Equals("none"))
            {
                this.centerAction.playSkillAnim(method);
            }
        }


        /// <summary>
        /// 回到引用位置
        /// </summary>
        /// <param name="model"></param>
        public void backtobelong(Hero.SkillModel model)
        {
            // value picks what returns to the owner. 0 moves this flyer, plus Animtran if its tag
            // is among the owner's tags. 1 also pulls the nearest tagged target in the rectangle,
            // and 2 pulls every layer-found target whose tag matches. Nothing happens when the
            // owner Transform is gone or has fallen to y <= -10.
            Hero.Flyer flyer = flyermain.Flyer;
            int aim = Frame.FrameMain.changeStringtoInt(model.Values.getValue("value"));
            if (flyer.Transform == null || flyer.Transform.position.y <= -10f)
            {
                return;
            }
            if (aim == 0)
            {
                transform.position = flyer.Transform.position;
                if (flyer.Tags.Contains(flyer.Animtran.tag))
                {
                    flyer.Animtran.position = flyer.Transform.position;
                }
            }
            else if (aim == 1)
            {
                Distance distance = new Distance();
                distance.Tags = flyer.Tags;
                distance.V2Start = new Vector2(startx, starty);
                distance.V2End = new Vector2(endx, endy);
                distance.Tran = transform;
                // The tag search runs before this flyer moves, while the nearest-target pick below
                // measures from its new position at the owner.
                List<Transform> trans = this.distance.getTransformByTag(distance);

                //移动自己
                transform.position = flyer.Transform.position;
                if (trans != null && trans.Count > 0)
                {
                    Transform near = this.distance.getTransformNearly(transform, trans);
                    if (flyer.Tags.Contains(near.tag))
                    {
                        near.position = flyer.Transform.position;
                    }
                }
            }
            else if (aim == 2)
            {
                Distance distance = new Distance();
                distance.Tags = flyer.Tags;
                distance.V2Start = new Vector2(startx, starty);
                distance.V2End = new Vector2(endx, endy);
                distance.Tran = transform;

                //移动自己
                transform.position = flyer.Transform.position;
                // Here the flyer moves first and the layer search runs afterwards, the reverse of
                // the order in case 1.
                List<Transform> trans = this.distance.getTransformByLayer(distance);
                foreach (Transform tran in trans)
                {
                    if (flyer.Tags.Contains(tran.tag))
                    {
                        tran.position = flyer.Transform.position;
                    }
                }

            }

        }


        /// <summary>
        /// Passes the frame's turn, speed, yspeed, time and wait entries for every tagged target in
        /// the rectangle. With no targets, nothing is sent.
        /// </summary>
        public void attackmove(Hero.SkillModel model)
        {
            Hero.Flyer flyer = flyermain.Flyer;
            int turn = Frame.FrameMain.changeStringtoInt(model.Values.getValue("turn"));
            float speed = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("speed"));
            float time = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float yspeed = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("yspeed"));
            float wait = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("wait"));
            //一次攻击数据
            Distance distance = new Distance();
            distance.Tags = flyer.Tags;
            distance.V2Start = new Vector2(startx, starty);
            distance.V2End = new Vector2(endx, endy);
            distance.Tran = transform;
            List<Transform> trans = this.distance.getTransformByTag(distance);
            if (trans == null || trans.Count <= 0)
            {
                
                return;
            }
            
            attackEntrust.ASDoChangePosition(trans, turn, speed, yspeed, time, wait);
        }


        /// <summary>
        /// Searches Layerhero first and falls back to the owner's Layers only when that finds
        /// nothing. The nearest hit becomes findtarget and the value animation starts; with no hit,
        /// nothing changes.
        /// </summary>
        public void find(Hero.SkillModel model)
        {
            Hero.Flyer flyer = flyermain.Flyer;
            Distance distance = new Distance();
            distance.Layers = flyer.Layerhero;
            distance.V2Start = new Vector2(startx, starty);
            distance.V2End = new Vector2(endx, endy);
            distance.Tran = transform;
            string method = model.Values.getValue("value");
            List<Transform> trans = this.distance.getTransformByLayer(distance);
            if (trans == null || trans.Count <= 0)
            {
                distance.Layers = flyer.Layers;
                trans = this.distance.getTransformByLayer(distance);
            }

            if (trans != null && trans.Count > 0)
            {
                Transform t = this.distance.getTransformNearly(transform, trans);
                findtarget = t;
                centerAction.playSkillAnim(method);
                return;
            }
        }

        /// <summary>
        /// 改变帧动画
        /// </summary>
        /// <param name="model"></param>
        public void skillchange(Hero.SkillModel model)
        {
            // playSkillAnim ignores this if the id is already current.
            string method = model.Values.getValue("value");
            centerAction.playSkillAnim(method);
        }
        /// <summary>
        /// Needs a live target from find. Otherwise the frame does nothing.
        /// </summary>
        public void movetarget(Hero.SkillModel model)
        {
            if (findtarget == null|| findtarget.CompareTag("dead"))
            {
               
                return;
            }
            float speed = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("speed"));
            string method = model.Values.getValue("method");

            movetargetspeed = speed;
            this.method = method;

            // The repeat interval is the frame time at the moment of this call.
            InvokeRepeating("movetargeteffect", 0, Time.deltaTime);

        }
        private void movetargeteffect()
        {
            if (findtarget == null || findtarget.CompareTag("dead"))
            {
                CancelInvoke("movetargeteffect");
                return;
            }
            // The step is capped at movetargetspeed per tick, not per second. For example, speed
            // 0.5 at ticks of 0.02 s covers up to 25 units a second.
            transform.position = Vector2.MoveTowards(transform.position, findtarget.position, movetargetspeed);
            float dis = distance.TwoPointDistance2D(transform.position, findtarget.position);
            // The repeating call continues after arrival, and later ticks request the same id,
            // which playSkillAnim ignores once it is current.
            if (dis <= 0.3f)
            {
                centerAction.playSkillAnim(method);
            }
        }
        public void movetran(Hero.SkillModel model)
        {
            // value is the delay in seconds before movetraneffect runs.
            float time = Frame.FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            string method = model.Values.getValue("method");
            movetranmethod = method;
            Invoke("movetraneffect", time);
        }

        private void movetraneffect()
        {
            Hero.Flyer flyer = flyermain.Flyer;
            if (flyer.Transform == null || flyer.Transform.CompareTag("dead"))
            {
                
                return;
            }
            // The owner is moved to this flyer's position, kept one unit inside the map's X
            // bounds. For example, with MaxX 20 an x of 21 becomes 19.
            Vector2 t = transform.position;
            if (t.x>=Frame.MapSize.current.MaxX)
            {
                t.x = Frame.MapSize.current.MaxX - 1;
            }else if (t.x <= Frame.MapSize.current.MinX)
            {
                t.x = Frame.MapSize.current.MinX + 1;
            }
            flyer.Transform.position = t;
            if (movetranmethod.Equals("none"))
            {
                return;
            }
            if (movetranmethod.Equals("destory"))
            {
                GameObject.Destroy(gameObject);
            }
            else
            {
                centerAction.playSkillAnim(movetranmethod);
            }
        }
        /// <summary>
        /// Maps skill 1 to 4 to Skill1 to Skill4 and any other number to Normal. It then asks the
        /// owner's InSideEntrust to play that slot's animation under the id in value, and does
        /// nothing when the owner Transform is gone.
        /// </summary>
        public void transkill(Hero.SkillModel model)
        {
            Hero.Flyer flyer = flyermain.Flyer;
            if (flyer.Transform==null)
            {
                return;
            }
            string skillid= model.Values.getValue("value");
            int skill = Frame.FrameMain.changeStringtoInt(model.Values.getValue("skill"));
            Hero.Skill s=Hero.Skill.Normal;
            if (skill==1)
            {
                s = Hero.Skill.Skill1;
            }else if (skill == 2)
            {
                s = Hero.Skill.Skill2;
            }
            else if (skill == 3)
            {
                s = Hero.Skill.Skill3;
            }
            else if (skill == 4)
            {
                s = Hero.Skill.Skill4;
            }
            flyer.Transform.GetComponent<Hero.InSideEntrust>().ASPlaySkillAnim(s,skillid);
        }
      
    }
}
