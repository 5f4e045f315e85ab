/*
 * Reaches the Choose scene by clicking the first menu model. Checks that the hero list and preview
 * panel match what XMLUtil reads from the hero XML, then goes through exit, switching hero,
 * picking a skill and starting Practice. WithHero uses reflection to point the "xml" entry of
 * StreamManager's private static bundle map at a temp folder holding a hand-made t.xml, and puts
 * the old bundle back afterwards. The Life and UiSkill constants are the pieces that file is built
 * from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Choose;
using Frame;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Tests
{
    public class ChooseTests
    {
        private static Driver Choose()
        {
            Driver d = Play.Menu();
            // The [0] suffix picks the first of the objects named model(Clone).
            d.Execute("click model(Clone)[0]");
            d.Wait(1);
            return d;
        }

        /// <summary>
        /// Preview parts are either texts or images, so this returns the text when there is one and
        /// otherwise the sprite name.
        /// </summary>
        private static string Shown(string name)
        {
            Text t = Driver.Find<Text>(name);
            return t != null ? t.text : Driver.Find<Image>(name).sprite.name;
        }

        [Fact]
        public void ChooseListsHeroesPreviewsThemAndStartsPractice()
        {
            Driver d = Choose();
            Assert.Equal("Choose", Engine.ActiveScene);
            Assert.Contains("sound: select_music", Play.Lines);
            List<MapT<string, string>> heroes = XMLUtil.ReadChooseMessage();
            Assert.Equal(4, heroes.Count);
            Assert.Equal(heroes.Select(h => h.getValue("pic")),
                Driver.Find<Transform>("personchtran").GetComponentsInChildren<Button>().Select(b => b.GetComponent<Image>().sprite.name));
            // The first hero is previewed at once.
            MapT<string, MapT<string, string>> yan = XMLUtil.readpersonxml(heroes[0].getValue("name"));
            MapT<string, string> life = yan.getValue("life");
            Assert.Contains("sound: " + heroes[0].getValue("music"), Play.Lines);
            Assert.Equal(heroes[0].getValue("bigpic"), Shown("bigpictran/pic"));
            Assert.Equal(heroes[0].getValue("title"), Shown("bigpictran/name"));
            // Each stat value must appear between '>' and '<', as the content of a rich-text tag.
            foreach (string k in new[] { "hptoptal", "hpimp", "ad", "adimp" }) Assert.Contains(">" + life.getValue(k) + "<", Shown("textbase"));
            Assert.Contains(">" + life.getValue("speed") + "<", Shown("textspeed"));
            // A two-step lookup: life's skill4 value gives the skill name, and uiskill maps that
            // name to the picture.
            Assert.Equal(yan.getValue("uiskill").getValue(life.getValue("skill4")), Shown("btnskills/skill4"));
            Assert.Contains("冷却时间:" + life.getValue("skill1cd"), Shown("textskill"));
            // Exit goes back to the menu.
            d.Execute("click exit");
            d.Wait(0.8f);
            Assert.Equal("Menu", Engine.ActiveScene);
            d.Execute("click model(Clone)[0]");
            d.Wait(1);
            d.Execute("click personchoose1");
            Assert.Equal(heroes[1].getValue("bigpic"), Shown("bigpictran/pic"));
            // The new hero's music is the second-to-last line, because one more line is logged
            // after it.
            Assert.Equal("sound: " + heroes[1].getValue("music"), Play.Lines[Play.Lines.Count - 2]);
            d.Execute("click skill4");
            Assert.Contains("查克拉:" + XMLUtil.readpersonxml(heroes[1].getValue("name")).getValue("life").getValue("cklB"), Shown("textskill"));
            Assert.Equal(Color.cyan, Driver.Find<Image>("skill4").color);
            d.Execute("click start");
            Assert.Equal("sound: confirm2", Play.Lines.Last());
            // Start leaves the scene only after a delay: at 0.5 s it is still Choose, and by 0.8 s
            // it is Practice.
            d.Wait(0.5f);
            Assert.Equal("Choose", Engine.ActiveScene);
            d.Wait(0.3f);
            Assert.Equal("Practice", Engine.ActiveScene);
            Assert.Equal(heroes[1].getValue("name"), FrameMain.current.Personchoose);
        }

        // Points the xml bundle at a folder holding one hero file "t" while the action runs.
        private static void WithHero(string xml, System.Action action)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "t.xml"), xml);
            // The bundle map is a private static field, so it is reached by reflection.
            MapT<string, AssetBundle> bundles = (MapT<string, AssetBundle>)typeof(StreamManager)
                .GetField("maptassetcenter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            AssetBundle old = bundles.getValue("xml");
            // The old bundle is restored in finally, so later tests read the real XML even when an
            // assertion inside fails.
            bundles.put("xml", AssetBundle.LoadFromFile(dir));
            try { action(); }
            finally { bundles.put("xml", old); }
        }

        /// <summary>
        /// Slot skill1 is "fire" and skill4 is "dragon". The cooldown 7 and chakra 55 are the
        /// numbers the preview should show.
        /// </summary>
        private const string Life = "<life><skill1>fire</skill1><skill2>a</skill2><skill3>a</skill3><skill4>dragon</skill4><skill1cd>7</skill1cd><cklB>55</cklB></life>";
        private const string UiSkill = "<uiskill><i name=\"fire\">p1</i><i name=\"a\">p2</i><i name=\"dragon\">p4</i></uiskill>";

        [Fact]
        public void ReadPersonXmlNeedsLifeUiskillAndSkilltextOnly()
        {
            Play.Boot().Frames(1);
            WithHero("<person>" + Life + UiSkill + "<skilltext><t name=\"fire\">F</t></skilltext></person>", () =>
            {
                MapT<string, MapT<string, string>> map = XMLUtil.readpersonxml("t");
                Assert.Equal("fire", map.getValue("life").getValue("skill1"));
                Assert.Equal("p4", map.getValue("uiskill").getValue("dragon"));
                Assert.Equal("F", map.getValue("skilltext").getValue("fire"));
            });
            // Without a skilltext section readpersonxml throws a NullReferenceException.
            WithHero("<person>" + Life + UiSkill + "</person>", () =>
                Assert.Throws<NullReferenceException>(() => XMLUtil.readpersonxml("t")));
        }

        [Fact]
        public void SkillTextIsFoundThroughLifeThenSkilltextWithCooldownOrChakra()
        {
            Choose();
            // The entry named "skill1" is a decoy: text is looked up by the skill name from life
            // ("fire"), never by the slot name.
            WithHero("<person>" + Life + UiSkill + "<skilltext><t name=\"skill1\">wrong</t><t name=\"fire\">F</t><t name=\"dragon\">D</t></skilltext></person>", () =>
            {
                MapT<string, string> hero = new MapT<string, string>();
                hero.put("name", "t");
                hero.put("bigpic", "yan_big");
                hero.put("music", "yan_voice");
                // showbigpic needs only name, bigpic and music in the hero map.
                ChooseMainAll.current.showbigpic(hero);
                // Skill1 text carries its cooldown in a size-20 tag, while skill4 shows chakra
                // instead.
                Assert.Equal("F<size=20>（冷却时间:7）</size>", ChooseMainAll.current.textskill.text);
                ChooseMainAll.current.changeskillshow("skill4");
                Assert.Equal("D<size=20>（查克拉:55）</size>", ChooseMainAll.current.textskill.text);
            });
        }
    }
}
