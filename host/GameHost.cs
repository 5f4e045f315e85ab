// Stand-in for the Unity player (not Unity's code): the start program that boots the game and runs its frames.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Host
{
    /// <summary>Boots the game as the Unity player would: data path, settings file, scenes, first scene.</summary>
    public static class GameHost
    {
        public static void Boot(string prefsFile = null)
        {
            Engine.Reset();
            string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? FindRoot(SourceDir());
            Application.streamingAssetsPath = Path.Combine(root, "StreamingAssets");
            PlayerPrefs.FilePath = prefsFile ?? Path.Combine(root, "player.prefs");
            StartScene.Register();
            MenuScene.Register();
            ButtonSettingScene.Register();
            ChooseScene.Register();
            PracticeScene.Register();
            OnlineScenes.Register();
            Engine.LoadFirst("Start");
        }

        // Where this file was built from: finds the repo when the build output is outside it.
        private static string SourceDir([CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        // The repo root: the first folder upwards that holds StreamingAssets.
        private static string FindRoot(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets"))) return d.FullName;
            }
            return null;
        }
    }
}
