using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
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
