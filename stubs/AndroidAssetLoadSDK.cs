// Stand-in for the AndroidAssetLoadSDK plug-in (not its code): opens a bundle under the streaming assets folder.
using UnityEngine;

public static class AndroidAssetLoadSDK
{
    public static AssetBundle LoadAssetBundle(string path) => AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + path);
}
