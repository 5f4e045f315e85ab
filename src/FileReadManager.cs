using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the game's files from the asset bundles FrameMain.loadAssset loads, through StreamManager.
/// Only the last '/' segment of a path names the asset.
/// </summary>
public static class FileReadManager
{
    public static byte[] readXML(string path)
    {
        return StreamManager.readxml(path);
    }

    public static Sprite readPicfile(string path)
    {
        return StreamManager.readpic(path, "picfile");
    }

    public static AudioClip readaudio(string path)
    {
        return StreamManager.readaudio(path, "audio");
    }

    //全部背景音乐
    public static List<AudioClip> readbgmusics()
    {
        return new List<AudioClip>(StreamManager.readaudios("bgmusic"));
    }

    //动画分解图
    public static List<Sprite> readAnim(string name)
    {
        return new List<Sprite>(StreamManager.Readanim(name, "anim"));
    }
}
