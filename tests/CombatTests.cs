using System.Collections.Generic;
using System.Linq;
using FlyerModel;
using Frame;
using Hero;
using Host;
using Practice;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Tests
{
    public class CombatTests
    {
        /// <summary>The offline match as the choose screen leaves it (player on the red team), the bots' minds
        /// taken out so that every fighter stands where a test puts it.</summary>
        private static Driver Match(string hero, string btnsize = null, string btnpos = null)
        {
            // bots spawn at 0.9 s and pick their items at 1.4 s
            Driver d = Play.Match(hero, 1.6f, setup: () =>
            {
                if (btnsize != null)
                {
                    PlayerPrefs.SetString("btnsize", btnsize);
                    PlayerPrefs.SetString("btnpos", btnpos);
                }
            });
            foreach (Transform t in PersonManager.current.Trans)
            {
                Object.Destroy(t.GetComponent<Bot.BotNormal>());
                t.GetComponent<InSideEntrust>().ASIdle();
            }
            d.Frames(1);
            return d;
        }

        private static Transform Me => FrameMain.current.PlayerTrans;
        private static Transform Enemy => PersonManager.current.Bluetrans[0];
        private static Self S(Transform t) => t.GetComponent<Self>();
        private static State St(Transform t) => t.GetComponent<State>();

        /// <summary>Puts a fighter at (x, y) facing right, or left.</summary>
        private static void Put(Transform t, float x, float y, bool left = false)
        {
            t.position = new Vector3(x, y, 0);
            t.rotation = Quaternion.Euler(0, left ? 180 : 0, 0);
        }

        /// <summary>Runs frames until the condition holds (at most the given game time); whether it held.</summary>
        private static bool Until(Driver d, System.Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 60 && !done(); i++) d.Frames(1);
            return done();
        }

        // Transform is enumerable (its children), so lists of them are compared by name.
        private static string Names(IEnumerable<Transform> l) => string.Join(",", l.Select(t => t.name));

        private static int Count(string line) => Play.Lines.Count(l => l == line);

        private static bool Shown(string name) => Driver.Find<Transform>(name) != null;

        [Fact]
        public void AxisAndJoystickWalkAndTurnWithinTheMap()
        {
            Driver d = Match("yan");
            float x = Me.position.x, speed = S(Me).getspeed();
            d.Execute("axis MoveX 1 1");
            Assert.InRange(Me.position.x - x, speed - 0.2f, speed + 0.1f);
            Assert.Equal(0, Me.rotation.y);
            x = Me.position.x;
            d.Execute("joy -1 0 0.5");
            Assert.InRange(x - Me.position.x, speed / 2 - 0.2f, speed / 2 + 0.1f);
            Assert.NotEqual(0, Me.rotation.y);
            // The map's edge colliders (x -30.5 and y 3.5, a unit thick) stop the player's box (1 wide, 1.5 tall).
            Put(Me, -29, 2);
            d.Execute("axis MoveX -1 0.5");
            d.Execute("axis MoveY 1 0.5");
            Assert.Equal(new Vector2(-29.5f, 2.25f), (Vector2)Me.position);
        }

        [Fact]
        public void KeysAndTouchAttackAndCastSkillsUntilCooldownOrChakraStopsThem()
        {
            Driver d = Match("yan");
            Put(Me, 0, 0);
            Put(Enemy, 1, 0, true);
            float hp = S(Enemy).getHp();
            d.Execute("key J");
            d.Wait(0.6f);
            Assert.Equal(hp - 50, S(Enemy).getHp());
            d.Execute("touch Nattack");
            d.Wait(0.4f);
            Assert.Equal(hp - 100, S(Enemy).getHp());
            Assert.Equal(2, Count("sound: hero_hit"));

            // Skill 1 throws a fire ball, then its button shows the cooldown and refuses a second cast.
            Put(Enemy, 20, 0);
            d.Execute("key U");
            d.Wait(0.7f);
            Assert.Equal(1, Count("sound: yan_s1"));
            Assert.Single(Driver.Walk(), e => e.Value.GetComponent<FlyerMain>() != null);
            Assert.Equal("3", Driver.Find<Text>("Skill1Slider/skillcd").text);
            d.Execute("touch Skill1");
            d.Execute("key U");
            d.Wait(0.2f);
            Assert.Equal(1, Count("sound: yan_s1"));
            d.Execute("touch Skill2");
            d.Wait(0.1f);
            Assert.Equal("yan_6", Me.GetComponent<UIPersonForm>().Trananim.GetComponent<SpriteRenderer>().sprite.name);
            d.Wait(0.9f);
            d.Execute("key O");
            d.Wait(0.7f);
            Assert.Equal(1, Count("sound: yan_s2"));
            Assert.Equal(1, Count("sound: yan_s3"));
            Assert.True(Shown("Skill2Slider") && Shown("Skill3Slider"));

            // Skill 4 waits for a full chakra bar.
            CDTime cd = Me.GetComponent<CDTime>();
            Assert.True(cd.getCKL() < cd.getCKLB());
            d.Execute("key P");
            d.Wait(0.2f);
            Assert.Equal(0, Count("sound: yan_s4"));
            cd.addckl(cd.getCKLB());
            float ckl = cd.getCKL();
            d.Execute("touch Skill4");
            d.Wait(0.2f);
            Assert.Equal(1, Count("sound: yan_s4"));
            Assert.InRange(cd.getCKL(), ckl - cd.getCKLB(), ckl - cd.getCKLB() + 4); // the bar fills by 4 each half second

            // With the skill range shown (pause menu), a left-facing attack lands in front, where the range marker is.
            d.Wait(1);
            d.Execute("click btnmenu");
            d.Execute("click skillbgshow");
            d.Execute("click Continue");
            Put(Me, 0, 0, true);
            Put(Enemy, -1, 0);
            hp = S(Enemy).getHp();
            d.Execute("key J");
            d.Wait(0.25f);
            Assert.Equal(hp - 50 * 1.3f, S(Enemy).getHp()); // skill 3's buff: attack +30% for 6 s
            Assert.Equal(-0.75f, Driver.Find<Transform>("skillshow(Clone)").position.x, 3);
        }

        private static RectTransform Rt(string name) => (RectTransform)Driver.Find<Transform>(name);

        [Fact]
        public void RecoverHealsForGoldTssComesWithItsItemAndControlsTakeTheSavedLayout()
        {
            Driver d = Match("yan", "joy=120,joy2=80,recover=60,tss=50,nattack=90,skill1=50,skill2=60,skill3=70,skill4=80",
                "joyx=-400,joyy=-100,recoverx=1,recovery=2,tssx=3,tssy=4,nattackx=5,nattacky=6,skill1x=7,skill1y=8,skill2x=9,skill2y=10,skill3x=11,skill3y=12,skill4x=13,skill4y=14");
            Assert.Equal(new Vector2(50, 50), Rt("Skill1").sizeDelta);
            Assert.Equal(new Vector2(50, 50), ((RectTransform)Rt("Skill1").Find("Skill1Slider")).sizeDelta);
            Assert.Equal(new Vector3(7, 8, 0), Rt("Skill1").localPosition);
            Assert.Equal(new Vector2(80, 80), Rt("Move/thumb").sizeDelta);
            Assert.Equal(new Vector3(-400, -100, 0), Rt("Move").localPosition);
            Assert.Equal(new Vector2(90, 90), Rt("Nattack").sizeDelta);

            // Recover: 30% of the health bar back for 25 gold, then a cooldown.
            Self me = S(Me);
            Put(Me, 0, 0); // out of the healing water at home
            me.delHP(500);
            d.Execute("key K");
            Assert.Equal(me.getHpT() - 500 + 0.3f * me.getHpT(), me.getHp());
            Assert.Equal(MapSize.current.Startcoin - 25, me.getCoin());
            d.Execute("touch Recover");
            Assert.Equal(MapSize.current.Startcoin - 25, me.getCoin());
            d.Wait(0.5f);
            Assert.True(Shown("RecoverSlider"));
            Assert.Equal(MapSize.current.Startcoin - 25 + "", Driver.Find<Text>("moneyText").text);

            // TSS: hidden until the item that grants it is held; it frees the knocked-down player, who hides untouchable.
            Assert.False(Shown("TSS"));
            Assert.StartsWith("error", d.Execute("touch TSS"));
            Me.GetComponent<ShopPerson>().addzbs("item16");
            Assert.True(Shown("TSS"));
            Me.GetComponent<OutSideEntrust>().ASChangestate(new StateAttack(Enemy, StateAttackType.Down, 2));
            Assert.Equal(Nowstate.Down, St(Me).Nowstate);
            d.Execute("touch TSS");
            Assert.Equal(Nowstate.Normal, St(Me).Nowstate);
            Assert.Equal(AttactType.NoAll, St(Me).AttackType);
            Assert.Equal(18, Me.gameObject.layer);
            d.Wait(0.5f);
            Assert.Contains("sound: fx_smoke", Play.Lines);
            Assert.True(Shown("TSSSlider"));
            d.Wait(1.2f);
            Assert.Equal((AttactType.Normal, 11), (St(Me).AttackType, Me.gameObject.layer));
        }

        [Fact]
        public void HitsTakeHealthShowNumbersKnockDownUnlessImmuneAndFireBallsFlyUntilTheyHit()
        {
            Driver d = Match("yan");
            Put(Me, 0, 0);
            Put(Enemy, 1.5f, 0, true);
            Self e = S(Enemy);
            float hp = e.getHp(), mine = S(Me).getHp();
            d.Execute("key I");
            d.Wait(0.6f);
            // Skill 2: (120 + 15 per level above 1) raised by the caster's AP 0.15, no defence: 138; knocked down and pushed.
            Assert.Equal(hp - 138, e.getHp());
            Assert.Equal(Nowstate.Down, St(Enemy).Nowstate);
            d.Wait(0.3f);
            Assert.InRange(Enemy.position.x, 2.4f, 2.6f);
            Assert.Equal((hp - 138) / e.getHpT(), Enemy.GetComponent<UIPersonForm>().Hpslider.GetComponent<Slider>().value);
            Assert.Contains(" Down HP " + (hp - 138) + "/" + e.getHpT(), d.Execute("show"));
            d.Wait(0.3f); // hits within half a second make one number
            Assert.Contains(Driver.Walk(), w => w.Value.GetComponent<TextUIShow>() != null && w.Value.GetComponent<Text>().text == "138");
            // Knocked down, it cannot strike back; once up, it can.
            Put(Enemy, 1, 0, true);
            Enemy.GetComponent<InSideEntrust>().ASNattack();
            d.Wait(0.7f);
            Assert.Equal(mine, S(Me).getHp());
            Assert.Equal(Nowstate.Normal, St(Enemy).Nowstate);
            Enemy.GetComponent<InSideEntrust>().ASNattack();
            d.Wait(0.5f);
            Assert.True(S(Me).getHp() < mine);

            // Immune to knock-down (NoDown): the hit still hurts but the enemy stays up.
            St(Enemy).becomeAttackType(AttactType.NoDown, 1);
            Me.GetComponent<CDTime>().delCDTime(Skill.Skill2, 8);
            Put(Enemy, 1.5f, 0, true);
            d.Execute("key I");
            d.Wait(0.6f);
            Assert.Equal(hp - 276, e.getHp());
            Assert.Equal(Nowstate.Normal, St(Enemy).Nowstate);

            // Skill 1's fire ball flies from the hand, meets the enemy 4 units ahead: 90 raised by AP 0.15, a flinch, then it is gone.
            d.Wait(0.4f);
            Put(Enemy, 4, 0, true);
            d.Execute("key U");
            d.Wait(0.9f);
            Transform ball = Driver.Walk().Select(w => w.Value.GetComponent<FlyerMain>()).Single(f => f != null).transform;
            Assert.InRange(ball.position.x, 1.5f, 3.5f);
            Assert.True(Until(d, () => e.getHp() < hp - 276, 0.5f));
            Assert.Equal(hp - 276 - 103.5f, e.getHp());
            Assert.Equal(Nowstate.Hurt, St(Enemy).Nowstate);
            Assert.True(ball == null);
            // With nobody ahead it flies its path and ends.
            Put(Enemy, -4, 0);
            Me.GetComponent<CDTime>().delCDTime(Skill.Skill1, 4);
            d.Execute("key U");
            d.Wait(1.8f);
            Assert.DoesNotContain(Driver.Walk(), w => w.Value.GetComponent<FlyerMain>() != null);
            Assert.Equal(hp - 276 - 103.5f, e.getHp());

            // A knock-back passes over what has no OutSideEntrust and over the dead, and pushes the rest.
            Transform dead = PersonManager.current.Bluetrans[1];
            dead.tag = "dead";
            Vector3 lying = dead.position, standing = Enemy.position;
            Me.GetComponent<AttackEntrust>().ASDoChangePosition(new List<Transform> { new GameObject("post").transform, dead, Enemy }, 1, 5, 0, 0.3f, 0);
            d.Wait(0.4f);
            Assert.Equal(lying, dead.position);
            Assert.NotEqual(standing, Enemy.position);
        }

        [Fact]
        public void KillsPayKillerAndAssisterShowInTheFeedAndHudAndTheDeadReviveAtHome()
        {
            Driver d = Match("yan");
            Transform ally = PersonManager.current.Redtrans.Single(t => t != Me), other = PersonManager.current.Bluetrans[1];
            Put(Me, 0, 0);
            Put(Enemy, 1, 0, true);
            Self me = S(Me), e = S(Enemy), a = S(ally);
            // The ally's hit makes it an assister; the enemy is left with 30 health for the player's blow.
            Enemy.GetComponent<OutSideEntrust>().ASHurtForNattack(new HealthAttack(ally, "atk", 10));
            e.delHP(e.getHp() - 30);
            int coin = me.getCoin(), allyCoin = a.getCoin();
            Assert.Equal(ally.name, Names(Enemy.GetComponent<CollectAttack>().Translist));
            d.Execute("key J");
            d.Wait(0.4f);
            Assert.Equal(Nowstate.Dead, St(Enemy).Nowstate);
            Assert.Equal(("dead", 23), (Enemy.tag, Enemy.gameObject.layer));
            Assert.Equal((coin + 50, 20), (me.getCoin(), me.getLvcs()));
            Assert.Equal((allyCoin + 25, 10), (a.getCoin(), a.getLvcs()));
            float revive = Enemy.GetComponent<CollectAttack>().getrecovertime();
            d.Wait(1.5f);
            Assert.Equal("1", Driver.Find<Text>("killtxt").text);
            Assert.Equal("1", Driver.Find<Text>("groupkd/redtxt").text);
            MapT<string, string> killer = KDShowerManager.current.getpersonkd("yan"), dead = KDShowerManager.current.getpersonkd(Enemy.GetComponent<PersonForm.SelfForm>().getpersonName());
            Assert.Equal(killer.getValue("pic"), Driver.Find<Image>("trankdbar/killimg").sprite.name);
            Assert.Equal(dead.getValue("pic"), Driver.Find<Image>("trankdbar/deadimg").sprite.name);
            Assert.Equal((killer.getValue("title"), dead.getValue("title"), "你 击 杀 了"),
                (Driver.Find<Text>("killertxt").text, Driver.Find<Text>("deadertxt").text, Driver.Find<Text>("killshow").text));
            Assert.Contains("sound: kd_kill", Play.Lines);

            // Experience raises the level at the level file's threshold (60 at level 1), with its growth.
            float hpT = me.getHpT(), ad = me.getAD(), speed = me.getspeed();
            Me.GetComponent<InSideEntrust>().ASimpLvcs(40);
            Assert.Equal((2, 0, 80), (me.getLv(), me.getLvcs(), me.getLvcsB()));
            Assert.Equal((hpT + 110, ad + 6, speed + 0.05f), (me.getHpT(), me.getAD(), me.getspeed()));

            // The other enemy kills the player: the dead background counts down, the death is counted, home again after it.
            Put(other, 1, 0, true);
            me.delHP(me.getHp() - 20);
            other.GetComponent<InSideEntrust>().ASNattack();
            d.Wait(1);
            Assert.Equal(Nowstate.Dead, St(Me).Nowstate);
            Assert.True(Shown("recoverTime"));
            Assert.Equal("1", Driver.Find<Text>("deadtxt").text);
            Assert.True(Until(d, () => Driver.Find<Text>("killshow")?.text == "你 被 击 杀", 1.5f));
            d.Wait(revive - 2.5f);
            Assert.Contains(MapSize.current.Blueperson, p => new Vector3(FrameMain.changeStringtoFloat(p.getValue("x")), FrameMain.changeStringtoFloat(p.getValue("y"))) == Enemy.position);
            Assert.Equal((e.getHpT(), "blue", Nowstate.Normal), (e.getHp(), Enemy.tag, St(Enemy).Nowstate));
        }

        private static HealthAttack Hit(Transform from, float ad, float pp, float mp, float truehurt, float ignore)
        {
            return new HealthAttack { Transform = from, SkillId = "t", Adhurt = ad, Pphurt = pp, Mphurt = mp, Truehurt = truehurt, IgnoreDpp = ignore };
        }

        [Fact]
        public void DamageTakesDefenceCappedAtOneLessIgnoreFlooredAtZeroPlusTrueShareOfMaxHealth()
        {
            Match("yan");
            Self me = S(Me);
            OutSideEntrust o = Me.GetComponent<OutSideEntrust>();
            me.changeddp(0.5f);
            me.Adddp = 0.8f;
            Assert.Equal(0.5f, me.getddp());
            System.Func<System.Action, float> lost = act => { float h = me.getHp(); act(); return h - me.getHp(); };
            // Normal attacks: defence 0.5 + 0.8 is capped at 1, so only magic and true damage (a share of max health) land.
            Assert.Equal(30 + 0.1f * me.getHpT(), lost(() => o.ASHurtForNattack(Hit(Enemy, 100, 50, 30, 0.1f, 0))), 3);
            Assert.Equal(150 * (1 - 0.4f), lost(() => o.ASHurtForNattack(Hit(Enemy, 100, 50, 0, 0, 0.6f))), 3);
            // Skills add Apddp (0) instead: 0.5 defence; an ignore above it floors at 0 defence.
            Assert.Equal(75, lost(() => o.ASHurtForSkill(Hit(Enemy, 100, 50, 0, 0, 0))), 3);
            Assert.Equal(150, lost(() => o.ASHurtForSkill(Hit(Enemy, 100, 50, 0, 0, 0.9f))), 3);
            // A skill hit charges 15% of its mitigated damage as chakra, at most 160.
            CDTime cd = Me.GetComponent<CDTime>();
            float ckl = cd.getCKL();
            o.ASHurtForSkill(Hit(Enemy, 0, 200, 0, 0, 0));
            Assert.Equal(ckl + 15, cd.getCKL(), 3);
            o.ASHurtForSkill(Hit(Enemy, 0, 100000, 0, 0, 0));
            Assert.Equal(ckl + 175, cd.getCKL(), 3);

            // Towers take no true damage from normal attacks and nothing from skills.
            TowerMain tower = Driver.Walk().Select(w => w.Value.GetComponent<TowerMain>()).First(t => t != null && t.GetComponent<State>().Belong == Belong.Blues);
            Self t = tower.GetComponent<Self>();
            float th = t.getHp();
            tower.GetComponent<OutSideEntrust>().ASHurtForNattack(Hit(Me, 100, 0, 0, 0.5f, 0));
            Assert.Equal(th - 100 * (1 - t.getddp()), t.getHp(), 3);
            tower.GetComponent<OutSideEntrust>().ASHurtForSkill(Hit(Me, 100, 100, 100, 0.5f, 0));
            Assert.Equal(th - 100 * (1 - t.getddp()), t.getHp(), 3);
        }

        [Fact]
        public void ImmunityRanksNoHurtNoDownNoAllAndEachBlocksItsStates()
        {
            Driver d = Match("yan");
            State st = St(Me);
            OutSideEntrust o = Me.GetComponent<OutSideEntrust>();
            List<StateAttackType> passed = new List<StateAttackType>();
            o.changestate += a => passed.Add(a.Type);
            System.Func<StateAttackType, bool> lets = type => { passed.Clear(); o.ASChangestate(new StateAttack(Enemy, type, 0.5f)); return passed.Contains(type); };

            // A stronger immunity replaces a weaker one; a weaker or equal one is dropped; NoAll stays till it ends.
            st.becomeAttackType(AttactType.NoHurt, 1);
            Assert.False(lets(StateAttackType.Hurt));
            Assert.True(lets(StateAttackType.Down));
            d.Wait(0.6f);
            st.becomeAttackType(AttactType.NoDown, 1);
            st.becomeAttackType(AttactType.NoHurt, 5);
            Assert.Equal(AttactType.NoDown, st.AttackType);
            Assert.False(lets(StateAttackType.Down) || lets(StateAttackType.Slowly) || lets(StateAttackType.Hurt));
            Assert.True(lets(StateAttackType.Skillgigg));
            st.becomeAttackType(AttactType.NoAll, 0.5f);
            st.becomeAttackType(AttactType.NoDown, 5);
            Assert.False(lets(StateAttackType.Skillgigg));
            Vector3 at = Me.position;
            o.ASPositionChange(1, 5, 0, 0.3f, 0);
            d.Wait(0.6f);
            Assert.Equal(at, Me.position);
            Assert.Equal(AttactType.Normal, st.AttackType);

            // A flinch does not cut a knock-down short; a knock-down takes over a flinch; its last 0.2 s are the get-up.
            o.ASChangestate(new StateAttack(Enemy, StateAttackType.Hurt, 0.5f));
            Assert.Equal(Nowstate.Hurt, st.Nowstate);
            o.ASChangestate(new StateAttack(Enemy, StateAttackType.Down, 1));
            o.ASChangestate(new StateAttack(Enemy, StateAttackType.Hurt, 0.1f));
            d.Wait(0.9f);
            Assert.Equal(Nowstate.Down, st.Nowstate);
            d.Wait(0.2f);
            Assert.Equal(Nowstate.Normal, st.Nowstate);
            // Only a stronger slow replaces a slow; it wears off after its time.
            Self me = S(Me);
            float speed = me.getspeed();
            o.ASChangestate(new StateAttack(Enemy, 0.5f, 0.3f));
            o.ASChangestate(new StateAttack(Enemy, 0.5f, 0.2f));
            Assert.Equal(speed * 0.7f, me.getspeed(), 3);
            o.ASChangestate(new StateAttack(Enemy, 0.5f, 0.6f));
            Assert.Equal(speed * 0.4f, me.getspeed(), 3);
            d.Wait(0.6f);
            Assert.Equal(speed, me.getspeed(), 3);
            // A skill state set again runs its own time; the earlier one's timer does not end it.
            st.becomeskillstate(SkillState.Route, 0.5f);
            d.Wait(0.3f);
            st.becomeskillstate(SkillState.Move, 0.5f);
            d.Wait(0.3f);
            Assert.Equal(SkillState.Move, st.Skillstate);
            d.Wait(0.3f);
            Assert.Equal(SkillState.Normal, st.Skillstate);
        }

        [Fact]
        public void ExperienceGoldCooldownAndChakraBookkeeping()
        {
            Driver d = Match("yan");
            Self me = S(Me);
            // Experience: one level per gain at the level's lvcss threshold, the surplus lost; nothing past LvMax.
            me.impLvcs(50);
            Assert.Equal((1, 50), (me.getLv(), me.getLvcs()));
            me.impLvcs(50);
            Assert.Equal((2, 0, 80), (me.getLv(), me.getLvcs(), me.getLvcsB()));
            me.ExLvcs = 0.1f;
            me.impLvcs(7);
            Assert.Equal(7, me.getLvcs());
            for (int i = 0; i < 10; i++) me.impLvcs(1000);
            Assert.Equal((MapSize.current.LvMax, 0), (me.getLv(), me.getLvcs()));
            me.impLvcs(1000);
            Assert.Equal(0, me.getLvcs());
            // Gold: the bonus truncated; a spend beyond the purse is dropped whole.
            int coin = me.getCoin();
            me.ExCoin = 0.1f;
            me.impCoin(7);
            me.impCoin(50);
            Assert.Equal(coin + 7 + 55, me.getCoin());
            me.impCoin(-(coin + 100));
            Assert.Equal(coin + 62, me.getCoin());
            me.impCoin(-62);
            Assert.Equal(coin, me.getCoin());

            // Cooldown: a cast resets the counter; it runs up by half seconds to the total cut by cdlose.
            CDTime cd = Me.GetComponent<CDTime>();
            Assert.True(cd.canskill(Skill.Skill1));
            cd.reskill(Skill.Skill1);
            cd.changecdlose(0.5f);
            Assert.Equal(2, cd.getCDtotal(Skill.Skill1));
            d.Wait(1.6f);
            Assert.False(cd.canskill(Skill.Skill1));
            d.Wait(0.5f);
            Assert.True(cd.canskill(Skill.Skill1));
            cd.reskill(Skill.Skill1);
            cd.delCDTime(Skill.Skill1, 2);
            Assert.True(cd.canskill(Skill.Skill1));
            // A reset that a skill's data puts off goes to that skill, not to one set up after it.
            Action.SkillAnimDateAction data = Me.GetComponent<Action.SkillAnimDateAction>();
            MapT<string, string> later = new MapT<string, string>();
            later.put("cdreset", "0.5");
            data.SetDataform(Skill.Skill2, "s2", later);
            data.SetDataform(Skill.Skill3, "s3", new MapT<string, string>());
            d.Wait(0.6f);
            Assert.Equal((false, true), (cd.canskill(Skill.Skill2), cd.canskill(Skill.Skill3)));
            // Chakra: skill 4 needs a full bar, a cast takes one bar and keeps the rest; it stops filling above 1.8 bars.
            cd.addckl(cd.getCKLB() * 2 - cd.getCKL());
            Assert.True(cd.canskill(Skill.Skill4));
            cd.addckl(10);
            Assert.Equal(cd.getCKLB() * 2, cd.getCKL());
            cd.reskill(Skill.Skill4);
            cd.reskill(Skill.Skill4);
            Assert.Equal(0, cd.getCKL());
            Assert.False(cd.canskill(Skill.Skill4));
            d.Wait(1);
            Assert.Equal(8, cd.getCKL());
        }

        [Fact]
        public void TargetsAreFoundByTagOrLayerInTheBoxTheFighterFaces()
        {
            Match("yan");
            Transform ally = PersonManager.current.Redtrans.Single(t => t != Me), other = PersonManager.current.Bluetrans[1];
            DistanceManager dm = Me.GetComponent<DistanceManager>();
            Put(Me, 0, 0);
            Put(Enemy, 1, 0);
            Put(ally, 1, 0.2f);
            Put(other, -1, 0);
            Entity.Distance box = new Entity.Distance { Tran = Me, V2Start = new Vector2(0, 0.6f), V2End = new Vector2(1.5f, -0.6f), Tags = St(Me).getattackTags() };
            Assert.Equal(Enemy.name, Names(dm.getTransformByTag(box)));
            box.Tags = St(Me).getfriendTags();
            Assert.Equal(Names(new[] { Me, ally }), Names(dm.getTransformByTag(box).OrderBy(t => t.position.y)));
            // Facing left mirrors the box; the query leaves the Distance as it was, so asking twice gives the same.
            Me.rotation = Quaternion.Euler(0, 180, 0);
            box.Tags = St(Me).getattackTags();
            Assert.Equal(other.name, Names(dm.getTransformByTag(box)));
            Assert.Equal(other.name, Names(dm.getTransformByTag(box)));
            Assert.Equal(new Vector2(0, 0.6f), box.V2Start);
            // By layer: heroes of the other side (12) only, or every enemy layer; the nearest wins.
            TowerMain tower = Driver.Walk().Select(w => w.Value.GetComponent<TowerMain>()).First(t => t != null && t.GetComponent<State>().Belong == Belong.Blues);
            tower.transform.position = new Vector3(-2, 0, 0);
            box = new Entity.Distance(Me, new Vector2(-3, 1), new Vector2(3, -1), St(Me).getattackLayer(1));
            Assert.Equal(Names(new[] { other, Enemy }), Names(dm.getTransformByLayer(box).OrderBy(t => t.position.x)));
            box.Layers = St(Me).getattackLayer(0);
            List<Transform> all = dm.getTransformByLayer(box);
            Assert.Equal(Names(new[] { tower.transform, other, Enemy }), Names(all.OrderBy(t => t.position.x)));
            Put(Me, -1.8f, 0);
            Assert.Same(tower.transform, dm.getTransformNearly(Me, all));
        }

        [Fact]
        public void DeathRewardsDependOnTheUnitType()
        {
            Driver d = Match("yan");
            Transform ally = PersonManager.current.Redtrans.Single(t => t != Me);
            Self me = S(Me), a = S(ally);
            TankManager.current.initflog();
            d.Wait(0.3f);
            List<Transform> minions = Driver.Walk().Select(w => w.Value.transform).Where(t => St(t) != null && St(t).Belong == Belong.Blues && St(t).Persontype == Persontype.Tank).ToList();
            System.Action<Transform> kill = t =>
            {
                t.GetComponent<OutSideEntrust>().ASHurtForNattack(Hit(ally, 1, 0, 0, 0, 1));
                t.GetComponent<OutSideEntrust>().ASHurtForNattack(Hit(Me, 0, 0, 1000000, 0, 0));
                d.Wait(0.2f);
            };
            System.Func<(int, int, int, int)> purse = () => (me.getCoin(), me.getLvcs(), a.getCoin(), a.getLvcs());
            var before = purse();
            // A minion: 18 gold and experience to its killer, 8 to each assister.
            kill(minions[0]);
            Assert.Equal((before.Item1 + 18, 18, before.Item3 + 8, 8), purse());
            Assert.True(minions[0] == null);
            // A summoned (Normal) unit: 25 gold and 5 experience to its killer only.
            St(minions[1]).Persontype = Persontype.Normal;
            kill(minions[1]);
            Assert.Equal((before.Item1 + 43, 23, before.Item3 + 8, 8), purse());
            // A tower: 50 gold and 25 experience to every attacker.
            TowerMain tower = Driver.Walk().Select(w => w.Value.GetComponent<TowerMain>()).First(t => t != null && t.GetComponent<State>().Belong == Belong.Blues);
            kill(tower.transform);
            Assert.Equal((before.Item1 + 93, 48, before.Item3 + 58, 33), purse());
            Assert.True(tower == null);
        }
    }
}
