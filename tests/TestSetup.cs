using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frame;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the game on a fresh settings file and keeps every printed line.</summary>
    public static class Play
    {
        public static List<string> Lines = new List<string>();

        public static Driver Boot()
        {
            GameHost.Boot(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
            List<string> lines = Lines = new List<string>();
            Engine.Out = l => { lock (lines) lines.Add(l); };
            return new Driver(false);
        }

        /// <summary>Loads Practice as the menu and choose screens leave it (mode, hero list, chosen hero), then lets
        /// the given game time pass; settings a test saves before the load go in setup.</summary>
        public static Driver Match(string hero, float seconds, string level = "level_classic", System.Action setup = null)
        {
            Driver d = Boot();
            d.Frames(1);
            setup?.Invoke();
            FrameMain.current.GameModel = level;
            FrameMain.current.GameModelType = 1;
            FrameMain.current.Maperson = XMLUtil.ReadChooseMessage().Select(m => m.getValue("name")).ToList();
            FrameMain.current.Personchoose = hero;
            SceneManager.LoadScene("Practice");
            d.Wait(seconds);
            return d;
        }

        /// <summary>Runs the action as on a device whose culture writes decimals with a comma.</summary>
        public static void OnDecimalCommaDevice(System.Action action)
        {
            System.Globalization.CultureInfo was = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { action(); }
            finally { System.Globalization.CultureInfo.CurrentCulture = was; }
        }

        /// <summary>Boots and goes from the title to the main menu.</summary>
        public static Driver Menu()
        {
            Driver d = Boot();
            d.Wait(1.5f);
            d.Execute("click btnpressstart");
            d.Wait(1);
            return d;
        }
    }
}
