using System;
using System.Collections.Generic;
using System.Linq;
using Frame;
using Hero;
using Host;
using Person;
using PersonForm;
using Practice;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Tests
{
    public class BotsTests
    {
        /// <summary>An offline classic match with the player on yan (or the hero given), 2 s after the scene loaded.</summary>
        private static Driver Match(string hero = "yan") => Play.Match(hero, 2);

        private static List<State> Units(Persontype type) =>
            Engine.Objects().Select(g => g.GetComponent<State>()).Where(s => s != null && s.Persontype == type && s.Nowstate != Nowstate.Dead).ToList();

        private static List<Transform> Towers(Belong side) =>
            Units(Persontype.Tower).Where(s => s.Belong == side).Select(s => s.transform).OrderBy(t => Math.Abs(t.position.x)).ToList();

        private static List<string> Minions(string tag) =>
            Units(Persontype.Tank).Where(s => s.tag == tag).Select(s => s.GetComponent<SelfForm>().getpersonName()).ToList();

        private static void Until(Driver d, float seconds, Func<bool> done)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f) d.Wait(0.5f);
        }

        // The game's damage path: a normal hit from an enemy hero.
        private static void Hit(Transform target, float damage)
        {
            Transform enemy = PersonManager.current.Bluetrans[0];
            target.GetComponent<OutSideEntrust>().ASHurtForNattack(new HealthAttack(enemy, "atk", damage));
        }

        [Fact]
        public void BotsPushBuyFightDieAndReviveWhileMinionWavesMarchAndPayTheirKillers()
        {
            Driver d = Match();
            Transform player = FrameMain.current.PlayerTrans;
            List<Transform> bots = PersonManager.current.Trans.Where(t => t != player).ToList();
            Dictionary<Transform, Vector3> start = bots.ToDictionary(t => t, t => t.position);
            Assert.Empty(Units(Persontype.Tank));
            // Bots walk their lane (at their start height) toward the enemy's end.
            d.Wait(1);
            Assert.All(bots, b => Assert.Equal(start[b].y, b.position.y));

            d.Wait(12.5f);
            // The first wave at 15 s: three minions a side at the level's places.
            Assert.Equal(new[] { "minion1", "minion1", "minion1" }, Minions("reds"));
            Assert.Equal(new[] { "minion1", "minion1", "minion1" }, Minions("blues"));
            Assert.All(Units(Persontype.Tank), m => Assert.Equal(m.Belong == Belong.Reds ? -24 : 24, m.transform.position.x, 0));
            // Bots have gone toward the enemy and bought items with their gold; the player has not moved.
            Assert.All(bots, b => Assert.True((b.position.x - start[b].x) * (b.GetComponent<State>().Belong == Belong.Red ? 1 : -1) > 5));
            Assert.All(bots, b => Assert.NotEmpty(b.GetComponent<ShopPerson>().Shopbzlist));
            Assert.All(bots, b => Assert.True(b.GetComponent<Self>().getCoin() < MapSize.current.Startcoin));
            Assert.Equal(-28, player.position.x);
            // Minions march toward the enemy; the next wave comes flogdelay (20 s) later.
            Dictionary<State, float> at = Units(Persontype.Tank).ToDictionary(m => m, m => m.transform.position.x);
            d.Wait(1.5f);
            Assert.All(at, m => Assert.True((m.Key.transform.position.x - m.Value) * (m.Key.Belong == Belong.Reds ? 1 : -1) > 1));
            d.Wait(18.5f);
            Assert.Equal(6, Engine.Objects().Count(g => g.GetComponent<State>() != null && new[] { 6, 7, 8, 9, 10, 11 }.Any(i => g.name == "flog" + i)));

            // Minions fall and pay their killers experience; heroes die and revive.
            List<CollectAttack> heroes = bots.Select(b => b.GetComponent<CollectAttack>()).ToList();
            Func<CollectAttack, bool> minionKiller = c => c.getflogcount() > 0;
            Func<CollectAttack, bool> revived = c => c.getdeadcount() > 0 && c.GetComponent<State>().Nowstate != Nowstate.Dead;
            Until(d, 60, () => heroes.Any(minionKiller) && heroes.Any(revived));
            Self killer = heroes.First(minionKiller).GetComponent<Self>();
            Assert.True(killer.getLvcs() > 0 || killer.getLv() > 1);
            Assert.Contains(heroes, c => revived(c));
            Assert.DoesNotContain(Play.Lines, l => l.StartsWith("error"));
        }

        [Fact]
        public void TowersShootWhatComesNearAndTheLastTowerOfASideEndsTheMatch()
        {
            Driver d = Match();
            List<Transform> red = Towers(Belong.Reds);
            Assert.Equal(3, red.Count);
            // A tower's form names no skill anims: asked for one, it plays nothing.
            Action.AnimAction anim = red[0].GetComponent<Action.AnimAction>();
            Assert.Null(anim.getAnimString(Action.Anim.Skill1));
            anim.PlayByID(Skill.Skill1, Action.Anim.Skill1);
            // A tower hit by one attacker takes a fifth of the damage (TowerDDPManager).
            Self front = red[0].GetComponent<Self>();
            float full = front.getHp();
            Hit(red[0], 100);
            Assert.Equal(full - 20, front.getHp(), 3);

            // A blue hero put next to the front red tower is shot by it.
            Transform blue = PersonManager.current.Bluetrans[1];
            List<Transform> hitters = new List<Transform>();
            blue.GetComponent<OutSideEntrust>().hurtForNattack += a => hitters.Add(a.Transform);
            blue.position = red[0].position + new Vector3(0.5f, 0, 0);
            d.Wait(1);
            Assert.Contains(hitters, h => ReferenceEquals(h, red[0]));

            // A tower lost: its message in the kill feed, and the other side's next wave is stronger.
            Hit(red[0], 100000);
            Text feed = CanvasShower.current.trankdbar.Find("longtype").GetComponent<Text>();
            Until(d, 3, () => feed.text.Replace(" ", "") == "红方防御塔已被摧毁");
            Assert.Equal("红方防御塔已被摧毁", feed.text.Replace(" ", ""));
            Assert.Equal(2, Towers(Belong.Reds).Count);
            Until(d, 15, () => Minions("blues").Count > 0);
            Assert.Equal(new[] { "minion2", "minion2", "minion2" }, Minions("blues"));
            Assert.Equal(new[] { "minion1", "minion1", "minion1" }, Minions("reds"));

            // The last red tower falls: the red player has lost; time stops on the result panel.
            Assert.Null(SceneMain.current.personover.Find("showresult").GetComponent<Image>().sprite);
            Hit(red[1], 100000);
            d.Wait(0.5f);
            Assert.Equal(1, Time.timeScale);
            List<Transform> heroes = PersonManager.current.Redtrans.Concat(PersonManager.current.Bluetrans).ToList();
            var figures = heroes.Select(t => (t.GetComponent<SelfForm>().getuititle(), "Lv：" + t.GetComponent<Self>().getLv(),
                "击杀:" + t.GetComponent<CollectAttack>().getkillcount(), "死亡:" + t.GetComponent<CollectAttack>().getdeadcount())).ToList();
            Hit(red[2], 100000);
            d.Wait(0.5f);
            Assert.Equal(0, Time.timeScale);
            float now = SceneMain.current.getnowtime();
            d.Wait(1);
            Assert.Equal(now, SceneMain.current.getnowtime());
            Transform over = SceneMain.current.personover;
            Assert.True(over.gameObject.activeSelf);
            Assert.Equal("loster", over.Find("showresult").GetComponent<Image>().sprite.name);
            Assert.False(GameOvershow.current.btncontieun.gameObject.activeSelf);
            Assert.False(SceneMain.current.btnmenu.gameObject.activeSelf);
            // One line per hero: picture, level, kills, deaths; and the player's panel.
            Func<Transform, string, string> text = (t, n) => t.Find(n).GetComponent<Text>().text;
            Assert.Equal(figures, GameOvershow.current.showcontent.GetComponentsInChildren<KDBar>().Select(l => l.transform)
                .Select(l => (l.Find("pic").GetComponent<Image>().sprite.name, text(l, "lv"), text(l, "kill"), text(l, "dead"))));
            Assert.EndsWith(" Lv：" + FrameMain.current.PlayerTrans.GetComponent<Self>().getLv(), GameOvershow.current.bigpictran.Find("name").GetComponent<Text>().text);
            Assert.DoesNotContain(Play.Lines, l => l.StartsWith("error"));
        }

        [Fact]
        public void PauseResumeRangeToggleAndReturnToMenu()
        {
            Driver d = Match();
            d.Execute("click btnmenu");
            Assert.Equal(0, Time.timeScale);
            Assert.True(SceneMain.current.personover.gameObject.activeSelf);
            Assert.True(GameOvershow.current.btncontieun.gameObject.activeSelf);
            Assert.False(SceneMain.current.personover.Find("showresult").gameObject.activeSelf);
            d.Wait(0.1f);
            Assert.Equal(4, GameOvershow.current.showcontent.childCount);
            float now = SceneMain.current.getnowtime();
            d.Wait(1);
            Assert.Equal(now, SceneMain.current.getnowtime());

            // The range toggle: the player's attack shows its area once on.
            d.Execute("click skillbgshow");
            Assert.True(FrameMain.current.Skillbgshow);
            Assert.Equal("隐藏技能范围", GameOvershow.current.skillbgshow.GetChild(0).GetComponent<Text>().text);
            d.Execute("click Continue");
            Assert.Equal(1, Time.timeScale);
            Assert.False(SceneMain.current.personover.gameObject.activeSelf);
            Assert.True(SceneMain.current.btnmenu.gameObject.activeSelf);
            d.Execute("key J");
            d.Wait(0.3f);
            Assert.Contains(Engine.Objects(), g => g.name == "skillshow(Clone)");
            d.Execute("click btnmenu");
            d.Execute("click skillbgshow");
            d.Execute("click Continue");
            Assert.False(FrameMain.current.Skillbgshow);
            d.Wait(1);
            d.Execute("key J");
            d.Wait(0.3f);
            Assert.DoesNotContain(Engine.Objects(), g => g.name == "skillshow(Clone)");

            // Return to menu: the confirmation loads the menu with time running.
            d.Execute("click btnmenu");
            d.Execute("click btnbtm");
            Assert.Equal(0, Time.timeScale);
            d.Execute("click btnconfirm");
            d.Wait(0.1f);
            Assert.Equal("Menu", Engine.ActiveScene);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void LosetowerCountsEachSidesTowersAndImproveflogKeepsTheTypeForAMissingLevel()
        {
            Driver d = Match();
            // A wave now; the names of its three minions of that side.
            Func<string, IEnumerable<string>> wave = tag => { TankManager.current.initflog(); d.Wait(0.2f); List<string> l = Minions(tag); return l.Skip(l.Count - 3); };
            string[] one = { "minion1", "minion1", "minion1" }, two = { "minion2", "minion2", "minion2" }, three = { "minion3", "minion3", "minion3" };
            // A level the level file does not name keeps the minions as they are.
            TankManager.current.improveflog(Belong.Reds, 9);
            Assert.Equal(one, wave("blues"));
            // Each lost tower raises the other side's minions to level 1 + towers lost.
            TowerManager.current.losetower(Belong.Reds);
            Assert.Equal(two, wave("blues"));
            TankManager.current.improveflog(Belong.Reds, 0);
            Assert.Equal(two, wave("blues"));
            TowerManager.current.losetower(Belong.Reds);
            TowerManager.current.losetower(Belong.Blues);
            Assert.Equal(three, wave("blues"));
            Assert.Equal(two, wave("reds"));
            Assert.False(SceneMain.current.personover.gameObject.activeSelf);
            // Blue's second loss of three is not the last; red's third is.
            TowerManager.current.losetower(Belong.Blues);
            Assert.False(SceneMain.current.personover.gameObject.activeSelf);
            TowerManager.current.losetower(Belong.Reds);
            Assert.True(SceneMain.current.personover.gameObject.activeSelf);
            Assert.Equal("loster", SceneMain.current.personover.Find("showresult").GetComponent<Image>().sprite.name);

            // A level with two red towers: the first lost raises blue's minions to level 2, the second ends the match.
            d = Play.Match("yan", 0.2f);
            MapSize.current.RedTowers.RemoveAt(2);
            d.Wait(2);
            TowerManager.current.losetower(Belong.Reds);
            Assert.Equal(two, wave("blues"));
            TowerManager.current.losetower(Belong.Reds);
            Assert.True(SceneMain.current.personover.gameObject.activeSelf);
        }

        [Fact]
        public void MatchOverShowsWinOrLossBySideOfThePlayer()
        {
            Match();
            Image result = SceneMain.current.personover.Find("showresult").GetComponent<Image>();
            State player = FrameMain.current.PlayerTrans.GetComponent<State>();
            foreach (var (side, lost, picture) in new[] { (Belong.Red, "blue", "winner"), (Belong.Red, "red", "loster"), (Belong.Blue, "red", "winner"), (Belong.Blue, "blue", "loster") })
            {
                player.Belong = side;
                SceneMain.current.btnmenuover(lost);
                Assert.Equal(picture, result.sprite.name);
                Assert.Equal(0, Time.timeScale);
                Assert.False(GameOvershow.current.btncontieun.gameObject.activeSelf);
            }
        }

        [Fact]
        public void BotRetreatsAndHealsAtLowHealthAndAttacksOnlyAboveIt()
        {
            Match();
            Transform bot = PersonManager.current.Redtrans.First(t => t != FrameMain.current.PlayerTrans);
            Transform enemy = PersonManager.current.Bluetrans[0];
            PersonBot pb = bot.GetComponent<PersonBot>();
            Self self = bot.GetComponent<Self>();
            float total = self.getHpT();
            enemy.position = bot.position + new Vector3(0.5f, 0, 0);
            Assert.True(pb.cannattack(enemy));
            Assert.False(pb.canback(enemy));
            Assert.False(pb.canrecover(bot));

            // At 5 %: no attack, heal while it has 50 gold, retreat.
            self.delHP(total * 0.95f);
            Assert.False(pb.cannattack(enemy));
            Assert.True(pb.canrecover(bot));
            self.impCoin(49 - self.getCoin());
            Assert.False(pb.canrecover(bot));
            Assert.True(pb.canback(enemy));

            // The retreat holds: to 40 % with a target near, to 85 % with none; then it ends.
            self.impHP(total * 0.3f);
            Assert.True(pb.canback(enemy));
            self.impHP(total * 0.3f);
            Assert.True(pb.canback(null));
            Assert.False(pb.canback(enemy));
            Assert.False(pb.canback(null));
        }

        [Fact]
        public void BotThatFullEquipmentRefusedBuysOnceASlotIsFree()
        {
            Match();
            Transform bot = PersonManager.current.Redtrans.First(t => t != FrameMain.current.PlayerTrans);
            ShopPerson shop = bot.GetComponent<ShopPerson>();
            // With 1500 gold a bot has bought at most three of its four items.
            Assert.InRange(shop.Shopbzlist.Count, 0, 3);
            while (shop.Shopbzlist.Count < 4) shop.addzbs("item1");
            bot.GetComponent<PersonMain>().Random = 3;
            InSideEntrust inside = bot.GetComponent<InSideEntrust>();
            inside.ASImpCoin(100000);
            inside.ASImpCoin(1);
            Assert.Equal(4, shop.Shopbzlist.Count);
            // At the next gold it gets, the bot buys its next item into a freed slot.
            shop.removezbs("item1");
            inside.ASImpCoin(1);
            Assert.Equal(4, shop.Shopbzlist.Count);
        }

        [Fact]
        public void YingsShadowCloneWalksAsABotOnThePlayersSideUntilItsTimeRunsOut()
        {
            Driver d = Match("ying");
            d.Execute("key O");
            d.Wait(1);
            GameObject clone = Engine.Objects().Single(g => g.GetComponent<Bot.BotPersonFS>() != null);
            State state = clone.GetComponent<State>();
            Assert.Equal(("ying", Belong.Red, "red", Persontype.Normal), (clone.GetComponent<SelfForm>().getpersonName(), state.Belong, clone.tag, state.Persontype));
            // It walks toward the blue end, and is gone 6 s (the skill's value) after its bot began.
            float x = clone.transform.position.x;
            d.Wait(5.4f);
            Assert.True(clone.transform.position.x > x + 5 && clone.GetComponent<Self>().getHp() > 0);
            d.Wait(0.7f);
            Assert.True(clone == null);
            Assert.DoesNotContain(Play.Lines, l => l.StartsWith("error"));
        }

        [Fact]
        public void ShuisWaterSpiritStandsOnThePlayersSideHitsWhatComesNearUntilItsTimeRunsOut()
        {
            Driver d = Match("shui");
            d.Execute("key O");
            d.Wait(1);
            GameObject spirit = Engine.Objects().Single(g => g.GetComponent<Bot.BotPersonFSStop>() != null);
            State state = spirit.GetComponent<State>();
            Assert.Equal(("shuiling", Belong.Reds, "reds", Persontype.Normal), (spirit.GetComponent<SelfForm>().getpersonName(), state.Belong, spirit.tag, state.Persontype));
            // A blue hero put next to it is hit; it never moves, and is gone 8 s (the skill's time) after its bot began.
            Vector3 at = spirit.transform.position;
            Transform blue = PersonManager.current.Bluetrans[0];
            List<Transform> hitters = new List<Transform>();
            blue.GetComponent<OutSideEntrust>().hurtForNattack += a => hitters.Add(a.Transform);
            blue.position = at + new Vector3(0.5f, 0, 0);
            d.Wait(7.3f);
            Assert.Contains(hitters, h => ReferenceEquals(h, spirit.transform));
            Assert.True((Vector2)spirit.transform.position == (Vector2)at && spirit.GetComponent<Self>().getHp() > 0);
            d.Wait(1f);
            Assert.True(spirit == null);
            Assert.DoesNotContain(Play.Lines, l => l.StartsWith("error"));
        }
    }
}
