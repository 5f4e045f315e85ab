/*
 * Drives the program from the menu into the ButtonSetting scene, edits the joystick and skill
 * button layout, and confirms it. It then boots again on the same PlayerPrefs file to check that
 * the layout was saved and that reset brings back the base values. Open expects the menu to be
 * showing, and Restart ends on the menu, so the two can be chained. The last two tests check the
 * parsing helpers the saved strings go through.
 */
using System.IO;
using System.Linq;
using Frame;
using Host;
using Setting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ButtonSettingTests
    {
        // From the menu into the settings screen; the screen's controller.
        private static ButtonSettingMain Open(Driver d)
        {
            // The scene change is not immediate, so it waits 0.6 s and one more frame before
            // checking the scene and looking up the controller by object name.
            d.Execute("click btnsetting");
            d.Wait(0.6f);
            d.Frames(1);
            Assert.Equal("ButtonSetting", Engine.ActiveScene);
            return Driver.Find<ButtonSettingMain>("ButtonSettingMain");
        }

        // A new start of the program on the same settings file, up to the menu.
        private static Driver Restart(string prefs)
        {
            // Booting on the given prefs path starts over with whatever that file holds, then it
            // waits 1.5 s and presses start to reach the menu.
            GameHost.Boot(prefs);
            Driver d = new Driver(false);
            d.Wait(1.5f);
            d.Execute("click btnpressstart");
            d.Wait(1);
            return d;
        }

        private static RectTransform Rt(Transform t) => (RectTransform)t;

        [Fact]
        public void EditedLayoutIsSavedShownOnNextStartAndResetToBase()
        {
            Driver d = Play.Menu();
            // The path is kept so Restart can boot from the same file later.
            string prefs = PlayerPrefs.FilePath;
            ButtonSettingMain s = Open(d);
            // After a normal start both base keys exist, unlike the hand-written file in
            // ResetWithNoBaseStoredKeepsSavedLayout.
            Assert.True(PlayerPrefs.HasKey("basesize") && PlayerPrefs.HasKey("basepos"));

            // Selecting the joystick shows its outer size 110 and inner size 90. Typing 50 as the
            // inner size resizes btnjoycol to 50×50 one frame later.
            d.Execute("click joystoc");
            Assert.Equal(("110", "90"), (s.inputout.text, s.inputin.text));
            d.Execute("type inputin 50");
            d.Frames(1);
            Assert.Equal(new Vector2(50, 50), Rt(s.joystoc.Find("btnjoycol")).sizeDelta);
            d.Execute("click btnunlock");

            d.Execute("click btnskill1");
            Assert.Equal(Color.blue, s.btnskill1.GetComponent<Image>().color);
            Assert.Equal("70", s.inputout.text);
            // Only the first value sticks: 90 is applied, while 0 and the non-number "abc" leave
            // the button at 90×90.
            d.Execute("type inputout 90");
            d.Frames(1);
            d.Execute("type inputout 0");
            d.Frames(1);
            d.Execute("type inputout abc");
            d.Frames(1);
            Assert.Equal(new Vector2(90, 90), Rt(s.btnskill1).sizeDelta);
            // A tap on an empty screen point moves the selected button there, which here is local
            // position 100,200.
            d.Execute("tap 740 560");
            Assert.Equal(new Vector3(100, 200, 0), s.btnskill1.localPosition);
            // Taps that land on the confirm, reset and size controls do not move the selected
            // button, so it stays at 100,200.
            d.Execute("tap 1140 660"); // btnconfirm
            d.Execute("tap 800 660"); // btnreset
            d.Execute("tap 540 560"); // inputout
            Assert.Equal(new Vector3(100, 200, 0), s.btnskill1.localPosition);
            // Clicking btnunlock again deselects the button, and it turns back to white.
            d.Execute("click btnunlock");
            Assert.Equal(Color.white, s.btnskill1.GetComponent<Image>().color);
            d.Execute("click btnconfirm");
            Assert.Equal("sound: confirm", Play.Lines.Last());
            d.Wait(0.6f);
            Assert.Equal("Menu", Engine.ActiveScene);

            // After a restart, all three edits come back from the prefs file.
            d = Restart(prefs);
            s = Open(d);
            Assert.Equal(new Vector2(90, 90), Rt(s.btnskill1).sizeDelta);
            Assert.Equal(new Vector3(100, 200, 0), s.btnskill1.localPosition);
            Assert.Equal(new Vector2(50, 50), Rt(s.joystoc.Find("btnjoycol")).sizeDelta);
            // Reset brings back the base values: size 70 and position 400,-290.
            d.Execute("click btnreset");
            Assert.Equal(new Vector2(70, 70), Rt(s.btnskill1).sizeDelta);
            Assert.Equal(new Vector3(400, -290, 0), s.btnskill1.localPosition);
            d.Execute("click btnreturn");
            d.Wait(0.6f);
            Assert.Equal("Menu", Engine.ActiveScene);
            // Leaving by btnreturn after a reset does not overwrite the saved size, which is still
            // 90.
            Assert.Contains("skill1=90", PlayerPrefs.GetString("btnsize"));
        }

        [Fact]
        public void FractionalSizeIsSavedAndShownAgainOnADecimalCommaDevice()
        {
            // With a comma as the decimal separator, the typed "90.5" must still parse and
            // round-trip through the prefs file as 90.5.
            Play.OnDecimalCommaDevice(() =>
            {
                Driver d = Play.Menu();
                string prefs = PlayerPrefs.FilePath;
                ButtonSettingMain s = Open(d);
                d.Execute("click btnskill1");
                d.Execute("type inputout 90.5");
                d.Frames(1);
                Assert.Equal(new Vector2(90.5f, 90.5f), Rt(s.btnskill1).sizeDelta);
                d.Execute("tap 740 560");
                d.Execute("click btnunlock");
                d.Execute("click btnconfirm");
                d.Wait(0.6f);
                s = Open(Restart(prefs));
                Assert.Equal(new Vector2(90.5f, 90.5f), Rt(s.btnskill1).sizeDelta);
                Assert.Equal(new Vector3(100, 200, 0), s.btnskill1.localPosition);
            });
        }

        [Fact]
        public void ResetWithNoBaseStoredKeepsSavedLayout()
        {
            // The file has btnsize and btnpos but no basesize or basepos. Each key holds
            // comma-separated name=value pairs.
            string prefs = Path.GetTempFileName();
            File.WriteAllText(prefs, "btnsize=joy=120,joy2=80,recover=60,nattack=90,skill1=50,skill2=70,skill3=70,skill4=70\n"
                + "btnpos=joyx=-400,joyy=-100,skill1x=10,skill1y=20\n");
            Driver d = Restart(prefs);
            ButtonSettingMain s = Open(d);
            Assert.False(PlayerPrefs.HasKey("basesize") || PlayerPrefs.HasKey("basepos"));
            // With no base stored, reset falls back to the saved layout, here skill1 at size 50
            // and position 10,20.
            d.Execute("click btnreset");
            Assert.Equal(new Vector2(50, 50), Rt(s.btnskill1).sizeDelta);
            Assert.Equal(new Vector3(10, 20, 0), s.btnskill1.localPosition);
            Assert.Equal(new Vector2(70, 70), Rt(s.btnTSS).sizeDelta); // no "tss": scene size kept
            Assert.Equal(Vector3.zero, s.btnTSS.localPosition); // no "tssx"/"tssy": parent's origin
        }

        [Fact]
        public void SplitstringNeedsEqualsInEveryPieceAndKeepsFirstValue()
        {
            Play.Boot();
            // In "a=1=2" only the text between the first and second '=' is kept, so a maps to "1".
            MapT<string, string> map = FrameMain.splitstring("a=1=2,b=3");
            Assert.Equal(("1", "3"), (map.getValue("a"), map.getValue("b")));
            // A single piece without '=' makes the whole result null, and so does an empty string.
            Assert.Null(FrameMain.splitstring("a=1,b"));
            Assert.Null(FrameMain.splitstring(""));
        }

        [Fact]
        public void ChangeStringtoFloatGivesZeroForBadText()
        {
            Play.Boot();
            // Surrounding spaces are ignored, and bad, empty or null text all give 0.
            Assert.Equal(7f, FrameMain.changeStringtoFloat(" 7 "));
            Assert.Equal(0f, FrameMain.changeStringtoFloat("abc"));
            Assert.Equal(0f, FrameMain.changeStringtoFloat(""));
            Assert.Equal(0f, FrameMain.changeStringtoFloat(null));
        }
    }
}
