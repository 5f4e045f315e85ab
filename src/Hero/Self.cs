/*
 * Holds a character's stats (HP, level, experience, coins, AD, AP, speed and many modifier fields)
 * and handles leveling, healing, damage, death and respawn. Awake subscribes init to
 * InSideEntrust's init event. When that event fires, init copies base values from SelfForm and
 * MapSize, then level bonuses and the level UI refresh follow on short delays. delHP decides when
 * a character dies: offline it schedules jgdie, while the online master sends a "destory" action
 * through HeroStateController, and deadol is the other route into jgdie. jgdie pays coins and
 * experience to the attackers CollectAttack recorded, according to the person type, then destroys
 * the object or, for a hero, schedules recover.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Action;
using Practice; using Frame;
using Util;
namespace Hero
{
    public class Self : MonoBehaviour  //感觉最好的办法是写个状态类，这样对c++拆分很方便
    {
        /// <summary>
        /// 血量是10000
        /// </summary>
        private float HP = 10000;

        /// <summary>
        /// 现在等级
        /// </summary>
        private int Lv;
        /// <summary>
        /// 现在升级（经验）
        /// </summary>
        private int Lvcs;
        /// <summary>
        /// 升级需要经验
        /// </summary>
        private int LvcsB;
        /// <summary>
        /// 金币
        /// </summary>
        private int Coin;//为什么不用u int,因为可能会出现金币是负数的情况
        /// <summary>
        /// 总计血量
        /// </summary>
        private float HPTotal = 10000;
        /// <summary>
        /// 等级自动增加的血量
        /// </summary>
        private float HPimp;
        /// <summary>
        /// ad
        /// </summary>
        private float AD;
        /// <summary>
        /// 每次升级加的ad
        /// </summary>
        private float ADimp;
        /// <summary>
        /// ap
        /// </summary>
        private float AP;
        /// <summary>
        /// 每次升级加的ap
        /// </summary>
        private float APimp;
        /// <summary>
        /// 速度
        /// </summary>
        private float speed;
        /// <summary>
        /// 每次升级加入的速度
        /// </summary>
        private float speedimp;
        /// <summary>
        /// 穿透概率
        /// </summary>
        private float ddp;
        /// <summary>
        /// 减速多少:0.2f就是减速20%
        /// </summary>
        private float losewalkspeed;
        /// <summary>
        /// AD穿透概率
        /// </summary>
        private float adddp;
        /// <summary>
        /// AP穿透概率
        /// </summary>
        private float apddp;
        /// <summary>
        /// 普攻真实伤害给自己和给敌人的伤害加成
        /// </summary>
        private float nattacktruehurt;
        /// <summary>
        /// 普攻魔法伤害吸血比
        /// </summary>
        private float nattackmp;
        /// <summary>
        /// 普攻伤害加成
        /// </summary>
        private float nattackmore;
        /// <summary>
        /// AP真实伤害 加给自己和给敌人的伤害加成
        /// </summary>
        private float aptruehurt;
        /// <summary>
        /// AP魔法伤害吸血比
        /// </summary>
        private float apmp;
        /// <summary>
        /// AP伤害加成
        /// </summary>
        private float apmore;
        /// <summary>
        /// 普攻无视护甲
        /// </summary>
        private float nattackignore;
        /// <summary>
        /// AP无视护甲
        /// </summary>
        private float apignore;
        /// <summary>
        /// 普攻的护甲层数
        /// </summary>
        private float nattackrecover;
        /// <summary>
        /// ap的护甲层数
        /// </summary>
        private float aprecover;
        /// <summary>
        /// 额外的等级提升加成比
        /// </summary>
        private float exLvcs;
        /// <summary>
        /// 额外的金币打击加成比
        /// </summary>
        private float exCoin;
        /// <summary>
        /// 死亡时的恢复增加比例
        /// </summary>
        private float recoverymore;

        public float Adddp
        {
            get { return adddp; }
            set { adddp = value; }
        }

        public float Apddp
        {
            get { return apddp; }
            set { apddp = value; }
        }

        public float Nattacktruehurt
        {
            get { return nattacktruehurt; }
            set { nattacktruehurt = value; }
        }

        public float Nattackmp
        {
            get { return nattackmp; }
            set { nattackmp = value; }
        }

        public float Nattackmore
        {
            get { return nattackmore; }
            set { nattackmore = value; }
        }

        public float Aptruehurt
        {
            get { return aptruehurt; }
            set { aptruehurt = value; }
        }

        public float Apmp
        {
            get { return apmp; }
            set { apmp = value; }
        }

        public float Apmore
        {
            get { return apmore; }
            set { apmore = value; }
        }

        public float Nattackignore
        {
            get { return nattackignore; }
            set { nattackignore = value; }
        }

        public float Apignore
        {
            get { return apignore; }
            set { apignore = value; }
        }

        public float Nattackrecover
        {
            get { return nattackrecover; }
            set { nattackrecover = value; }
        }

        public float Aprecover
        {
            get { return aprecover; }
            set { aprecover = value; }
        }

        public float ExLvcs
        {
            get { return exLvcs; }
            set { exLvcs = value; }
        }

        public float ExCoin
        {
            get { return exCoin; }
            set { exCoin = value; }
        }

        public float Recoverymore
        {
            get { return recoverymore; }
            set { recoverymore = value; }
        }


        /// <summary>
        /// Writes HP, level, experience and coins exactly as given; HPTotal, AD, AP, speed and
        /// LvcsB are not recomputed from the new level.
        /// </summary>
        public void oltb(float hp, int lv, int lvcs, int coin)
        {
            HP = hp;
            Lv = lv;
            Lvcs = lvcs;
            Coin = coin;
        }
        private PersonForm.SelfForm selfForm;
        private UIEntrust uiEntrust;
        private InSideEntrust inside;
        private State state;
        private CollectAttack collectAttack;
        private OutSideEntrust outside;
        /// <summary>
        /// Experience-per-level table, keyed by the level as a string; init replaces this empty
        /// instance with MapSize.current.Lvcss.
        /// </summary>
        private MapT<string, string> LvcssmapT = new MapT<string, string>();
        /// <summary>
        /// Spawn point captured in init, which recover moves the character back to. Being a
        /// Vector2, it keeps only x and y, so the restored position has z equal to 0.
        /// </summary>
        private Vector2 v2start;
        /// <summary>
        /// Both are read once in Awake. delHP uses them to choose the death path: online master,
        /// offline, or (online non-master) no action there.
        /// </summary>
        private bool online,master;
        private HeroStateController heroStateController;
        /// <summary>
        /// Fetches HeroStateController lazily on first use, because PersonMain.addController only
        /// adds it when online, well after this Awake has run.
        /// </summary>
        private void OLController(HeroState state)
        {
            if (heroStateController == null)
            {
                heroStateController = GetComponent<HeroStateController>();
            }
            heroStateController.OLStateController(state);
        }
        void Awake()
        {
            selfForm = GetComponent<PersonForm.SelfForm>();
            uiEntrust = GetComponent<UIEntrust>();
            inside = GetComponent<InSideEntrust>();
            outside = GetComponent<OutSideEntrust>();
            // init is not called directly. It runs when InSideEntrust raises its init event, so
            // the stats load after that component's own setup.
            inside.init += init;//这话写的没毛病，因为要年轻在初始化完成后初始化自己
            // Cached once; a change of game mode after Awake is not seen by delHP.
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            master = OLFrameMain.current.ismaster();
        }
        //这里初始化——加入到初始化那里
        public void init()
        {
            // Starting level and coins come from MapSize and base stats from SelfForm. HP starts
            // full at the form's total, before any level bonus is added.
            Lv = MapSize.current.LvMin;
            HPTotal = selfForm.Hptoptal;
            HP = HPTotal;
            HPimp = selfForm.Hpimp;
            AD = selfForm.Ad;
            ADimp = selfForm.Adimp;
            AP = selfForm.Ap;
            APimp = selfForm.Apimp;
            speed = selfForm.Speed;
            speedimp = selfForm.Speedimp;
            Coin = MapSize.current.Startcoin;
            losewalkspeed = 0;
            state = GetComponent<State>();
            // Records where the character stands at init time; every later respawn returns here.
            v2start = transform.position;
            LvcssmapT = MapSize.current.Lvcss;
            // Required experience for the current level is looked up by the level's string form,
            // e.g. "1", and parsed to an int. After this, initself runs at 0.2 s and initLV at 0.5
            // s.
            LvcsB = FrameMain.changeStringtoInt(LvcssmapT.getValue("" + Lv));
            //__ 修复加血问题     
            Invoke("initself", 0.2f);
            //—— 初始化UI等级 
            Invoke("initLV", 0.5f);

        }
        /// <summary>
        /// Applies the bonus for every level above 1 on top of the base stats, then refills HP. For
        /// example, Lv 3 with HPimp 500 on a base total of 10000 gives 11000. At Lv 1 only the
        /// refill happens.
        /// </summary>
        private void initself()
        {
            if (Lv > 1)
            {
                HPTotal += (Lv - 1) * HPimp;
                AD += (Lv - 1) * ADimp;
                AP += (Lv - 1) * APimp;
                speed += (Lv - 1) * speedimp;
            }
            HP = HPTotal;
        }
        private void initLV()
        {
            // Scheduled 0.5 s after init, so it runs after initself at 0.2 s has applied the level
            // bonuses.
            GetComponent<InSideEntrust>().ASimpLvcs(0);
        }
        /// <summary>
        /// 增加经验
        /// </summary>
        /// <param name="Lvcs"></param>
        public void impLvcs(int Lvcs)
        {
            // At or above LvMax any gain is ignored, and experience stays where it was.
            if (Lv >= MapSize.current.LvMax)
            {
                return;
            }
            // The gain is scaled by 1 + exLvcs and truncated: 10 with exLvcs 0.25 gives 12. A call
            // raises at most one level. Because impLv resets Lvcs to 0, any surplus is dropped: 90
            // + 30 against a requirement of 100 ends one level higher with 0 experience.
            int NL = (int)(Lvcs * (1 + exLvcs));
            this.Lvcs += NL;
            if (this.Lvcs >= LvcsB)//如何确定升级 问题不大，根据等级起批和requirement拿下LvB
            {
                impLv();
            }

        }
        /// <summary>
        /// Sets the level directly and rebuilds HPTotal, AD, AP and speed as the base plus (Lv − 1)
        /// increments. Experience and coins become 0 and HP takes the given value. The overload
        /// below is the same except that it refills HP to HPTotal.
        /// </summary>
        public void upLvSF(int Lv, float Hp)
        {
            this.Lv = Lv;
            HPTotal = selfForm.Hptoptal + (Lv - 1) * selfForm.Hpimp;
            AD = selfForm.Ad + ADimp * (Lv - 1);
            AP = selfForm.Ap + APimp * (Lv - 1);
            speed = selfForm.Speed + selfForm.Speedimp * (Lv - 1);
            Lvcs = 0;
            HP = Hp;
            Coin = 0;
        }
        public void upLvSF(int Lv)
        {
            this.Lv = Lv;
            HPTotal = selfForm.Hptoptal + (Lv - 1) * selfForm.Hpimp;
            AD = selfForm.Ad + ADimp * (Lv - 1);
            AP = selfForm.Ap + APimp * (Lv - 1);
            speed = selfForm.Speed + selfForm.Speedimp * (Lv - 1);
            Lvcs = 0;
            HP = HPTotal;
            Coin = 0;
        }
        /// <summary>
        /// 增加等级
        /// </summary>
        private void impLv()
        {
            // Raises exactly one level. It looks up the next requirement, adds each per-level
            // increment and resets experience. It then heals by HPimp through impHP, so
            // recoverymore enlarges that heal and a heal bubble appears.
            if (Lv >= MapSize.current.LvMax)
            {
                return;
            }
            Lv++;
            LvcsB = FrameMain.changeStringtoInt(LvcssmapT.getValue("" + Lv));
            HPTotal += HPimp;
            AD += ADimp;
            AP += APimp;
            speed += speedimp;
            Lvcs = 0;
            impHP(HPimp);

        }
        /// <summary>
        /// 增加金币
        /// </summary>
        /// <param name="Coin"></param>
        public void impCoin(int Coin)
        {
            // Negative amounts go to delCoin unscaled. Positive ones are scaled by 1 + exCoin and
            // truncated, e.g. 50 with exCoin 0.5 gives 75.
            if (Coin < 0)
            {
                delCoin(Coin);
            }
            else
            {
                int NL = (int)(Coin * (1 + exCoin));
                this.Coin += NL;
            }
        }
        private void delCoin(int Coin)
        {
            // A deduction that would push the balance below zero is skipped entirely rather than
            // clamped: 30 coins minus 40 leaves 30.
            if (this.Coin + Coin >= 0)
                this.Coin += Coin;
        }
        /// <summary>
        /// 增加血量上线(防御道具)
        /// </summary>
        /// <param name="HPT"></param>
        public void changeHPT(float HPT)
        {
            // Raises only the cap; current HP is unchanged, so the character is not healed by
            // this.
            HPTotal += HPT;
        }
        /// <summary>
        ///  正方向加血
        /// </summary>
        /// <param name="HP"></param>
        public void impHP(float HP)
        {
            // The parameter is first enlarged by recoverymore: 200 with recoverymore 0.5 becomes
            // 300. HP is then capped at HPTotal, so at 9900 of 10000 it becomes 10000. The bubble
            // shows the enlarged amount even when less was actually restored.
            HP += recoverymore * HP;
            if (HPTotal - this.HP <= HP)
            {
                this.HP = HPTotal;
            }
            else if (HPTotal - this.HP > HP)
            {
                this.HP += HP;
            }
            //在这里冒出加血的气泡
            uiEntrust.ASUIHPchange(transform, "", 1f * HP);
        }

        /// <summary>
        /// 负方向掉血
        /// </summary>
        /// <param name="HP"></param>
        public void delHP(float HP)
        {
            // Damage is subtracted unclamped, so HP can go negative. The death branch runs only
            // once HP is 0 or below and the state is not already Dead, so further hits on a dead
            // character don't repeat it.
            this.HP -= HP;
            if (this.HP <= 0 && state.Nowstate != Nowstate.Dead)//效率问题
            {
                if (online && master)
                {
                    // Dead is set before the "destory" action is sent, so any further damage in
                    // the meantime skips this branch.
                    state.Nowstate = Nowstate.Dead;
                    HeroState hs = new HeroState();
                    hs.Actionid = "destory";
                    OLController(hs);
                }
                else
                {
                    if (!online && state.Nowstate != Nowstate.Dead)
                    {
                        state.Nowstate = Nowstate.Dead;
                        // Offline death is deferred 0.1 s before jgdie pays rewards.
                        Invoke("jgdie", 0.1f);
                    }
                }
            }
        }
        /// <summary>
        /// 联网死亡
        /// </summary>
        public void deadol()
        {
            // Online death marks the character dead, schedules jgdie in 0.2 s, and detaches the
            // object by its name from SocketClientMethod and OLFrameMain. recover adds it back
            // with addTran.
            state.Nowstate = Nowstate.Dead;
            Invoke("jgdie", 0.2f);
            SocketClientMethod.current.clean(gameObject.name);
            OLFrameMain.current.removeTran(transform, gameObject.name);
        }
        /// <summary>
        /// 直接设置为0就行,1f表示减少100%，0.5f表示减少50%，0f就是完了
        /// </summary>
        /// <param name="speed"></param>
        public void changelosewalkspeed(float speed)
        {
            // Values outside 0..1 are ignored and the previous slow stays in effect. getspeed
            // multiplies the base by 1 − this value.
            if (speed > 1f || speed < 0f)
            {
                return;
            }
            losewalkspeed = speed;
        }
        /// <summary>
        /// 穿透概率添加
        /// </summary>
        /// <param name="ddp"></param>
        public void changeddp(float ddp)
        {
            // Truncates toward zero to two decimals before adding: 0.237 adds 0.23, and -0.237
            // adds -0.23.
            ddp = (int)(ddp / 0.01f) * 0.01f;
            this.ddp += ddp;
        }
        /// <summary>
        /// 改变ad
        /// </summary>
        /// <param name="AD"></param>
        public void changeAD(float AD)
        {
            this.AD += AD;
        }
        /// <summary>
        /// 改变ap
        /// </summary>
        /// <param name="AP"></param>
        public void changeAP(float AP)
        {
            this.AP += AP;
        }
        /// <summary>
        /// 改变速度
        /// </summary>
        /// <param name="speed"></param>
        public void changespeed(float speed)
        {
            this.speed += speed;
        }
        #region 获取参数
        /// <summary>
        /// 获取升级经验
        /// </summary>
        /// <returns></returns>
        public int getLvcsB()
        {
            return LvcsB;
        }
        /// <summary>
        /// 获取现在经验
        /// </summary>
        /// <returns></returns>
        public int getLvcs()
        {
            return Lvcs;
        }
        /// <summary>
        /// 获取等级
        /// </summary>
        /// <returns></returns>
        public int getLv()
        {
            return Lv;
        }
        /// <summary>
        /// 获取金币
        /// </summary>
        /// <returns></returns>
        public int getCoin()
        {
            return Coin;
        }
        /// <summary>
        /// 获取当前总血量
        /// </summary>
        /// <returns></returns>
        public float getHpT()
        {
            return HPTotal;
        }
        /// <summary>
        /// 获取当前血量
        /// </summary>
        /// <returns></returns>
        public float getHp()
        {
            return HP;
        }
        /// <summary>
        /// 获取AD
        /// </summary>
        /// <returns></returns>
        public float getAD()
        {
            return AD;
        }
        /// <summary>
        /// 获取AP
        /// </summary>
        /// <returns></returns>
        public float getAP()
        {
            return AP;
        }
        /// <summary>
        /// 获取速度
        /// </summary>
        /// <returns></returns>
        public float getspeed()
        {
            // Effective speed: 5 with losewalkspeed 0.2 gives 4, and losewalkspeed 1 gives 0.
            return speed * (1 - losewalkspeed);
        }
        /// <summary>
        /// 获取穿透几率
        /// </summary>
        /// <returns></returns>
        public float getddp()
        {
            return ddp;
        }
        #endregion
        public void jgdie()
        {
            // The "dead" tag is set before any reward is paid. Each branch reads the final
            // attacker (Translast) and the list of attackers (Translist) from CollectAttack, found
            // lazily here.
            gameObject.tag = "dead";
            if (collectAttack == null)
            {
                collectAttack = GetComponent<CollectAttack>();
            }
            if (state.Persontype == Persontype.Tank)
            {
                // Tank: the killer gets 18 experience, 18 coins and a flag message, and the tank's
                // minimap marker is destroyed.
                Transform last = collectAttack.Translast;
                GetComponent<PersonMain>().destroyfollowmap();
                List<Transform> trans = collectAttack.Translist;
                if (last != null)
                {

                    last.GetComponent<InSideEntrust>().ASimpLvcs(18);//只有在击杀后一定不是频繁计算的，所以说改变写死的值
                    last.GetComponent<InSideEntrust>().ASImpCoin(18);
                    last.GetComponent<OutSideEntrust>().ASSendflogmethod();
                }
                // Assist rewards of 8 each are paid only when the list holds more than one entry.
                // The killer is removed from it first so it is not paid twice.
                if (trans != null && trans.Count > 1)
                {
                    trans.Remove(last);
                    foreach (Transform tran in trans)
                    {
                        if (tran == null)
                        {
                            continue;
                        }
                        tran.GetComponent<InSideEntrust>().ASimpLvcs(8);
                        tran.GetComponent<InSideEntrust>().ASImpCoin(8);
                    }
                }
                Destroy(gameObject, 0.1f);
            }
            else if (state.Persontype == Persontype.Tower)
            {
                // Tower: the team's tower loss is reported and TowerMain's marker removed. Every
                // recorded attacker, killer included, gets 50 coins and 25 experience; there is no
                // separate killer bonus.
                TowerManager.current.losetower(state.Belong);
                Transform last = collectAttack.Translast;
                GetComponent<TowerMain>().destroyfollowmap();
                List<Transform> trans = collectAttack.Translist;
                if (trans != null && trans.Count > 0)
                {

                    foreach (Transform tran in trans)
                    {
                        if (tran == null)
                        {
                            continue;
                        }
                        tran.GetComponent<InSideEntrust>().ASImpCoin(50);
                        tran.GetComponent<InSideEntrust>().ASimpLvcs(25);
                    }
                }
                Destroy(gameObject, 0.1f);
            }
            else if (state.Persontype == Persontype.Hero)
            {
                Transform last = collectAttack.Translast;
                // Hero: the marker is only hidden, because the hero respawns and recover shows it
                // again.
                GetComponent<PersonMain>().setfollowmap(false);
                List<Transform> trans = collectAttack.Translist;
                state.becomedead();
                float time = SceneMain.current.getnowtime();
                if (last != null)
                {
                    // The killer gets 50 plus CollectAttack.Excoin truncated, and 20 experience.
                    last.GetComponent<InSideEntrust>().ASImpCoin(50 + (int)collectAttack.Excoin);
                    last.GetComponent<InSideEntrust>().ASimpLvcs(20);
                }
                if (trans != null && trans.Count > 1)
                {
                    // Each other attacker gets 25 coins, 10 experience and an assist message
                    // stamped with the scene time read above.
                    trans.Remove(last);
                    foreach (Transform tran in trans)
                    {
                        if (tran == null)
                        {
                            continue;
                        }
                        tran.GetComponent<InSideEntrust>().ASImpCoin(25);
                        tran.GetComponent<InSideEntrust>().ASimpLvcs(10);
                        tran.GetComponent<OutSideEntrust>().ASSendattackmethod(time, transform);
                    }
                }
                GetComponent<SkillAnimCenterAction>().playdead();
                // Kill and death messages go out 0.3 s later. The death background and the respawn
                // delay both use getrecovertime.
                StartCoroutine(WaitKDShow(last));
                uiEntrust.ASSetDeadbg(collectAttack.getrecovertime());
                Invoke("recover", collectAttack.getrecovertime());//怎么写才省事
            }
            else if (state.Persontype == Persontype.Normal)
            {
                // Normal: only the killer is paid, with 25 coins and 5 experience; other attackers
                // get nothing.
                Transform last = collectAttack.Translast;
                List<Transform> trans = collectAttack.Translist;
                if (last != null)
                {
                    last.GetComponent<InSideEntrust>().ASImpCoin(25);
                    last.GetComponent<InSideEntrust>().ASimpLvcs(5);
                }
                GetComponent<PersonMain>().destroyfollowmap();
                Destroy(gameObject, 0.1f);
            }
        }
        /// <summary>
        /// Waits 0.3 s and then reads the time. It sends the kill message from the killer if that
        /// object still exists, and always sends this character's death message.
        /// </summary>
        private IEnumerator WaitKDShow(Transform tran)
        {
            yield return new WaitForSeconds(0.3f);
            float time = SceneMain.current.getnowtime();
            if (tran != null)
                tran.GetComponent<OutSideEntrust>().ASSendkillmethod(time, this.transform);
            outside.ASSenddeadmethod(time, this.transform);
        }
        /// <summary>
        /// Respawn: the character returns to the start point with full HP, its team restored by
        /// resetBlong, its marker shown, state Normal and the recover animation playing. It is
        /// re-registered with OLFrameMain. HPTotal, level, experience and coins are kept.
        /// </summary>
        public void recover()
        {
            transform.position = v2start;
            HP = HPTotal;
            state.resetBlong();
            GetComponent<PersonMain>().setfollowmap(true);
            state.Nowstate = Nowstate.Normal;
            GetComponent<SkillAnimCenterAction>().playrecover();
            state.becomereconver();
            OLFrameMain.current.addTran(transform, gameObject.name);
        }

    }
}
