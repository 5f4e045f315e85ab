/*
 * Drives the game through its title screen, main menu and a few data helpers, checking what is
 * played, shown and loaded. Each test boots on a fresh settings file through Play, advances frames
 * or game time with the Driver, and sends click commands by object name or path. It then checks
 * the printed sound lines in Play.Lines, the active scene or the values stored on FrameMain. Tests
 * share static engine state, which is why the assembly turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frame;
using Host;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Tests
{
    public class TitleMenuTests
    {
        [Fact]
        public void TitlePlaysIntroThenBlinkingStartButtonOpensMenu()
        {
            Driver d = Play.Boot();
            d.Frames(1);
            // The button is fetched after the first frame, before the intro ends, so the same
            // reference can be checked while hidden and again once shown.
            Button btn = Driver.Find<StartSceneAll>("StartSceneAll").btnpressstart;
            // At 1.3 s only the first intro sound has played and the button is still hidden; by
            // 1.5 s the second has played and the button is active.
            d.Wait(1.3f);
            Assert.Contains("sound: intro", Play.Lines);
            Assert.False(btn.gameObject.activeSelf);
            d.Wait(0.2f);
            Assert.Contains("sound: intro2", Play.Lines);
            Assert.True(btn.gameObject.activeSelf);
            // Alpha is sampled at 4.1 s and 4.5 s after boot, and a difference shows the button is
            // blinking rather than fixed.
            d.Wait(2.6f);
            float alpha = btn.GetComponent<Image>().color.a;
            d.Wait(0.4f);
            Assert.NotEqual(alpha, btn.GetComponent<Image>().color.a);
            d.Execute("click btnpressstart");
            // Last() shows the confirm sound is printed by the click itself, before any time
            // passes.
            Assert.Equal("sound: confirm", Play.Lines.Last());
            d.Wait(0.6f);
            Assert.Equal("Menu", Engine.ActiveScene);
        }

        /// <summary>
        /// Gathers the mode buttons in the order Driver.Walk yields them, skipping objects without
        /// a Menu.Model.
        /// </summary>
        private static List<Menu.Model> Modes()
        {
            return Driver.Walk().Select(e => e.Value.GetComponent<Menu.Model>()).Where(m => m != null).ToList();
        }

        [Fact]
        public void MenuPlaysMusicAndShowsOneButtonPerGameMode()
        {
            Play.Menu();
            Assert.Contains("sound: menu_music", Play.Lines);
            List<MapT<string, string>> models = XMLUtil.ReadGameModel();
            Assert.True(models.Count >= 2);
            // Buttons match the XML entries one for one and in order: name sets each label's text
            // and title names each button's sprite.
            Assert.Equal(models.Select(m => m.getValue("name")), Modes().Select(m => m.titleshow.text));
            Assert.Equal(models.Select(m => m.getValue("title")), Modes().Select(m => m.GetComponent<Image>().sprite.name));
        }

        [Fact]
        public void ExitButtonShowsPanelThatQuits()
        {
            Driver d = Play.Menu();
            d.Execute("click btnexit");
            d.Wait(0.1f);
            d.Execute("click btnquit");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void SettingButtonLoadsButtonSetting()
        {
            Driver d = Play.Menu();
            d.Execute("click btnsetting");
            d.Wait(0.6f);
            Assert.Equal("ButtonSetting", Engine.ActiveScene);
        }

        [Fact]
        public void ModeButtonStoresModeAndLoadsChooseOffline()
        {
            Driver d = Play.Menu();
            MapT<string, string> mode = XMLUtil.ReadGameModel().Last();
            // The last mode button is paired with the last XML entry, which relies on the shared
            // order checked in the test above.
            string path = Driver.Walk().Last(e => e.Value.GetComponent<Menu.Model>() != null).Key;
            d.Execute("click " + path);
            Assert.Equal(mode.getValue("value"), FrameMain.current.GameModel);
            Assert.Equal(FrameMain.changeStringtoInt(mode.getValue("type")), FrameMain.current.GameModelType);
            Assert.Equal(GameModel.OFFLine, OLFrameMain.current.GameModelCh);
            d.Wait(0.6f);
            Assert.Equal("Choose", Engine.ActiveScene);
        }

        [Fact]
        public void MapTPutOverwritesAndMissingKeyGivesDefault()
        {
            MapT<string, string> map = new MapT<string, string>();
            map.put("a", "1");
            map.put("a", "2");
            Assert.Equal("2", map.getValue("a"));
            Assert.Equal(1, map.getLength());
            Assert.False(map.containerKey("b"));
            // A missing key gives the type's default, so null for string here and 0 for int below.
            Assert.Null(map.getValue("b"));
            Assert.Equal(0, new MapT<string, int>().getValue("b"));
        }

        [Fact]
        public void GameModelValueAttributeOverwritesElementText()
        {
            Play.Boot().Frames(1);
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "gameModel.xml"),
                "<models><model name=\"a\" value=\"attr\">text</model><model name=\"b\">text</model></models>");
            // The private static bundle table is reached by reflection so the xml bundle can be
            // swapped for a directory holding only this test's file.
            MapT<string, AssetBundle> bundles = (MapT<string, AssetBundle>)typeof(StreamManager)
                .GetField("maptassetcenter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            AssetBundle xml = bundles.getValue("xml");
            bundles.put("xml", AssetBundle.LoadFromFile(dir));
            try
            {
                List<MapT<string, string>> models = XMLUtil.ReadGameModel();
                // A value attribute wins over the element text, and without one the text becomes
                // the value.
                Assert.Equal("attr", models[0].getValue("value"));
                Assert.Equal("text", models[1].getValue("value"));
            }
            finally
            {
                // Restores the real bundle so later tests read the game's own XML.
                bundles.put("xml", xml);
            }
        }

        [Fact]
        public void MissingBundleAssetGivesNullOrFailsForXml()
        {
            Play.Boot().Frames(1);
            // A missing picture or sound yields null, while a missing XML asset throws.
            Assert.Null(FileReadManager.readPicfile("pic/nosuch"));
            Assert.Null(FileReadManager.readaudio("nosuch"));
            Assert.ThrowsAny<Exception>(() => FileReadManager.readXML("xml/nosuch"));
        }
    }
}
