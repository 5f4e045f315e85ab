/*
 * Checks offline Practice matches from the menu through loading: the chosen map with its pictures,
 * the towers of each side, four distinct heroes with the player on red, the HUD, the minimap and
 * the clock. Other tests read the level XML directly, including a minimal file that leaves
 * optional sections out. They also go through every hero's line-up, parse data under a
 * decimal-comma culture, and check the level and gold a level file sets. Most tests go through
 * Play.Match, which loads the match with a given hero after 1.5 s.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bot;
using Frame;
using Hero;
using Host;
using PersonForm;
using Practice;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Tests
{
    public class PracticeTests
    {
        /// <summary>Loads Practice as the menu and choose screens leave it: mode, hero list and chosen hero set.</summary>
        private static Driver Match(string level, string hero) => Play.Match(hero, 1.5f, level);

        private static string Name(Transform t) => t.GetComponent<SelfForm>().getpersonName();

        [Fact]
        public void ChosenHeroStartsMatchWithMapTowersTeamsHudMinimapClockAndMusic()
        {
            Driver d = Play.Menu();
            d.Execute("click model(Clone)[0]");
            d.Wait(1);
            // personchoose2 sets FrameMain's chosen hero, which is read back here rather than
            // assumed.
            d.Execute("click personchoose2");
            string hero = FrameMain.current.Personchoose;
            d.Execute("click start");
            // At 0.8 s the loading panel still covers the controls; three seconds later they have
            // switched.
            d.Wait(0.8f);
            Assert.Equal("Practice", Engine.ActiveScene);
            Assert.True(GameCanvasLoad.current.tranload.gameObject.activeSelf);
            Assert.False(GameCanvasLoad.current.trancontroller.gameObject.activeSelf);
            d.Wait(3);
            Assert.False(GameCanvasLoad.current.tranload.gameObject.activeSelf);
            Assert.True(GameCanvasLoad.current.trancontroller.gameObject.activeSelf);
            Assert.Contains("sound: battle_start", Play.Lines);
            // At least one of the background tracks listed by readbgmusics has played.
            Assert.Contains(Play.Lines, l => FileReadManager.readbgmusics().Any(c => l == "sound: " + c.name));

            // One of the maps, with its pictures and decorations.
            MapModel map = Driver.Find<MapModel>(null);
            Func<string, string> pic = n => map.transform.Find(n).GetComponent<SpriteRenderer>().sprite.name;
            // The map is identified by its wall picture; Single fails if no map matches or two
            // maps share a wall.
            MapT<string, object> chosen = XMLUtil.readAllMap().Single(m => ((MapT<string, string>)m.getValue("normal")).getValue("wall") == pic("wall"));
            MapT<string, string> normal = (MapT<string, string>)chosen.getValue("normal");
            Assert.Equal(normal.getValue("floor"), pic("floor"));
            // Children from index 2 on must match the map's ex pictures in the same order; the
            // first two children aren't extras.
            Assert.Equal(((List<MapT<string, string>>)chosen.getValue("ex")).Select(e => e.getValue("pic")),
                Enumerable.Range(2, map.transform.childCount - 2).Select(i => map.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name));

            // Three towers a side with the map's pictures and full health bars.
            List<TowerMain> towers = Driver.Walk().Select(e => e.Value.GetComponent<TowerMain>()).Where(t => t != null).ToList();
            Assert.Equal(3, towers.Count(t => t.GetComponent<State>().Belong == Belong.Reds && t.GetComponent<SpriteRenderer>().sprite.name == normal.getValue("towerleft")));
            Assert.Equal(3, towers.Count(t => t.GetComponent<State>().Belong == Belong.Blues && t.GetComponent<SpriteRenderer>().sprite.name == normal.getValue("towerright")));
            // A slider value of 1 means a tower's health bar is full.
            Assert.All(towers, t => Assert.Equal(1, t.GetComponent<UIPersonForm>().Hpslider.GetComponent<Slider>().value));
            // The shop list has one entry per item in the shop XML.
            Assert.Equal(XMLUtil.readxmlshop().Count, ShopManager.current.shoplistmain.childCount);

            // Four different heroes; the chosen one is red, the player's, with the yellow bar and the camera.
            List<Transform> heroes = PersonManager.current.Trans;
            Assert.Equal(4, heroes.Select(Name).Distinct().Count());
            Transform player = FrameMain.current.PlayerTrans;
            Assert.Equal(hero, Name(player));
            Assert.Equal(Belong.Red, player.GetComponent<State>().Belong);
            Assert.Equal(Controller.Man, player.GetComponent<State>().Controller);
            // The player stands exactly on one of the red spawn points read from the level.
            Assert.Contains(MapSize.current.Redperson, p => (Vector2)player.position == new Vector2(FrameMain.changeStringtoFloat(p.getValue("x")), FrameMain.changeStringtoFloat(p.getValue("y"))));
            Assert.Equal(Color.yellow, player.GetComponent<UIPersonForm>().Hpsliderfill.GetComponent<Image>().color);
            Assert.Same(player, Camera.main.GetComponent<CameraFollow>().getfollowtran());
            Assert.Equal(player.position.x, Camera.main.transform.position.x);
            Assert.All(heroes.Where(h => h != player), h => Assert.NotNull(h.GetComponent<BotNormal>()));
            // The player and one bot make up red's two heroes.
            Assert.Equal(2, PersonManager.current.Redtrans.Count);

            // HUD of the player, minimap and clock.
            Self self = player.GetComponent<Self>();
            CanvasShower hud = CanvasShower.current;
            Assert.Equal(player.GetComponent<SelfForm>().getuititle(), hud.titleImage.sprite.name);
            // The HP text shows the integer part of the maximum health.
            Assert.Equal((int)self.getHpT() + "", hud.hpText.text);
            Assert.Equal("1", hud.lvText.text);
            Assert.Equal("0%", hud.lvcsText.text);
            Assert.Equal("1500", hud.moneyText.text);
            Assert.Equal("0", hud.killtxt.text);
            Assert.Equal("0", hud.deadtxt.text);
            List<Image> icons = ShowMapCanvas.current.GetComponentsInChildren<Image>().ToList();
            List<Color> marks = icons.Where(i => i.sprite.name == "map_person").Select(i => i.color).ToList();
            // The player's mark is green, its red teammate's is red, and the two blue heroes are
            // blue.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { Color.green, Color.red, Color.blue }.Select(c => marks.Count(m => m == c)));
            Assert.Equal(6, icons.Count(i => i.sprite.name == "map_tower" && (i.color == Color.red || i.color == Color.blue)));
            // About three seconds have passed since the match started, so the clock shows 00:02 or
            // 00:03.
            Assert.Matches("^00:0[23]$", SceneMain.current.showtimetxt.GetComponent<Text>().text);
        }

        [Fact]
        public void LevelFileGivesBoundsAndBotEndsAndMayLeaveOptionalSectionsOut()
        {
            Driver d = Play.Boot();
            d.Frames(1);
            MapSize size = new GameObject("size").AddComponent<MapSize>();
            // readMapxml picks its level file from GameModel, so the mode has to be set first.
            FrameMain.current.GameModel = "level_classic";
            size.readMapxml();
            Assert.Equal(-30, size.MinX);
            Assert.Equal(30, size.MaxX);
            Assert.Equal(29, size.getbotend("red"));
            Assert.Equal(-29, size.getbotend("blue"));
            Assert.Equal(3, size.RedTowers.Count);
            // Lvcss maps a level number, as a string key, to a string value.
            Assert.Equal("100", size.Lvcss.getValue("3"));

            // Colliders, waters, extras and level steps may be left out; the towers may not.
            string dir = Directory.CreateTempSubdirectory().FullName;
            // A minimal level: every section is present, but the lists are empty and the optional
            // ones are left out.
            string level = "<configuration><Mapsize min=\"-5\" max=\"5\"/><Camera min=\"1\" max=\"2\"/><Lv min=\"1\" max=\"2\"/>"
                + "<startcoin>7</startcoin><flogdelay>9</flogdelay><botend red=\"4\" blue=\"-4\"/><redTowers/><blueTowers/>"
                + "<redflog/><blueflog/><redflognames/><blueflognames/><redpersons/><bluepersons/></configuration>";
            File.WriteAllText(Path.Combine(dir, "small.xml"), level);
            File.WriteAllText(Path.Combine(dir, "broken.xml"), level.Replace("<redTowers/>", ""));
            // StreamManager keeps its loaded bundles in a private static map; the "xml" entry is
            // swapped for one read from the temp folder and put back in finally, so later tests
            // read the real files.
            MapT<string, AssetBundle> bundles = (MapT<string, AssetBundle>)typeof(StreamManager)
                .GetField("maptassetcenter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            AssetBundle xml = bundles.getValue("xml");
            bundles.put("xml", AssetBundle.LoadFromFile(dir));
            try
            {
                Map map = XMLUtil.ReadConfigXMl("level/small");
                Assert.Empty((List<MapT<string, string>>)map.getValue("coilders"));
                Assert.Empty((List<MapT<string, string>>)map.getValue("recwaters"));
                Assert.Empty((List<MapT<string, string>>)map.getValue("exs"));
                // An absent level-step section reads as an empty map, not null.
                Assert.Equal(0, ((MapT<string, string>)map.getValue("lvcss")).getLength());
                // Changing GameModel to the file's name makes readMapxml load the minimal level.
                FrameMain.current.GameModel = "small";
                size.readMapxml();
                Assert.Equal(5, size.MaxX);
                Assert.Equal(-4, size.getbotend("blue"));
                Assert.Equal(7, size.Startcoin);
                Assert.Equal("9", size.Flogdelay);
                // A level without redTowers fails to read.
                Assert.ThrowsAny<Exception>(() => XMLUtil.ReadConfigXMl("broken"));
            }
            finally
            {
                bundles.put("xml", xml);
            }
        }

        [Fact]
        public void LineUpHasNoHeroTwiceAndThePlayerOnTheFirstHalf()
        {
            // Each hero in the choose list is played once as the chosen hero.
            foreach (string hero in XMLUtil.ReadChooseMessage().Select(m => m.getValue("name")).ToList())
            {
                Match("level_classic", hero);
                List<Transform> all = PersonManager.current.Trans;
                Assert.Equal(4, all.Select(Name).Distinct().Count());
                Transform player = FrameMain.current.PlayerTrans;
                Assert.Equal(hero, Name(player));
                // The player is always on red, with three other distinct heroes.
                Assert.Contains(PersonManager.current.Redtrans, t => ReferenceEquals(t, player));
                Assert.Single(all, t => t.GetComponent<State>().Controller == Controller.Man);
            }
        }

        [Fact]
        public void DataDecimalsReadTheSameOnADecimalCommaDevice()
        {
            // Runs under a culture that writes decimals with a comma; data values must still parse
            // with a point.
            Play.OnDecimalCommaDevice(() =>
            {
                Match("level_classic", "lei");
                // lei's speed is 4.6 in its file; the level puts minions at y 0.8.
                Assert.Equal(4.6f, FrameMain.current.PlayerTrans.GetComponent<Self>().getspeed());
                Assert.Equal(0.8f, FrameMain.changeStringtoFloat(MapSize.current.Redflog[0].getValue("y")));
            });
        }

        [Fact]
        public void HeroStartsAtTheLevelFilesLevelAndGold()
        {
            Match("level_brawl", "lei");
            Self self = FrameMain.current.PlayerTrans.GetComponent<Self>();
            SelfForm form = FrameMain.current.PlayerTrans.GetComponent<SelfForm>();
            // level_brawl starts the hero at level 3 with 3000 gold, not the classic 1 and 1500.
            Assert.Equal(3, self.getLv());
            Assert.Equal(3000, self.getCoin());
            // Two level-ups, from 1 to 3, add the per-level health twice to the base, and health
            // starts full.
            Assert.Equal(form.Hptoptal + 2 * form.Hpimp, self.getHpT());
            Assert.Equal(self.getHpT(), self.getHp());
            Assert.Equal(100, self.getLvcsB());
            Assert.Equal("3", CanvasShower.current.lvText.text);
            Assert.Equal("3000", CanvasShower.current.moneyText.text);
        }
    }
}
