/*
 * Loads Unity AssetBundles into a static cache keyed by bundle name, then reads XML bytes,
 * sprites, audio clips and sprite sub-assets out of the cached bundles. getAssetBundle must run
 * for a bundle name before the read methods use it, because they take the bundle from the cache
 * without loading it. Sprites and single audio clips are also cached by their full path, so later
 * reads of the same path return the first loaded object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StreamManager
{
    public StreamManager(){}

    //读取xml   
    public static byte[] readxml(string path)
    {

        //读取assetbundle
        AssetBundle assetbundle = maptassetcenter.getValue("xml");
        // The asset name is the last '/' segment, so "ui/icons/star" loads "star", and a path with
        // no '/' is used whole.
        string[] arr = path.Split('/');
        //读取资源
        byte[] bytes = assetbundle.LoadAsset<TextAsset>(arr[arr.Length - 1]).bytes;

        return bytes;
    }


    //获取AssetBunle包
    public static void getAssetBundle(String file)
    {
        if(Application.platform==RuntimePlatform.Android)
        {
            // A bundle is loaded only when its name is absent or stored as null, so a null entry
            // is loaded again on the next call.
            if (!maptassetcenter.containerKey(file) || maptassetcenter.getValue(file) == null)
            {
                // On Android a relative path is passed to AndroidAssetLoadSDK instead of
                // AssetBundle.LoadFromFile.
                string assetpath = "AssetsBundle/Android/" + file + ".assetbundle";
                AssetBundle bundle= AndroidAssetLoadSDK.LoadAssetBundle(assetpath);
                //将包存起来
                maptassetcenter.put(file, bundle);

            }
        }
        else
        {
            // Other platforms read from streamingAssetsPath, using the same Android folder name.
            if (!maptassetcenter.containerKey(file) || maptassetcenter.getValue(file) == null)
            {
                //进入方法就通过路径读取AssetBundle包，并存放到maptassetcenter中
                string path = Application.streamingAssetsPath + "/AssetsBundle/Android/" + file + ".assetbundle";

                AssetBundle bundle = AssetBundle.LoadFromFile(path);
                //将包存起来
                maptassetcenter.put(file, bundle);
            }
        }
        

    }

    //读取图片资源
    public static Sprite readpic(string path, string file)
    {

        //当前path路径下的图片对象是否存在内存中  
        if (maptpic.containerKey(path))//如果已经存在，判断容器的key里有没有path（注意：容器里不会包含有重复的key）
        {
            //就从容器里拿出这个value，并返回图片对象
            return maptpic.getValue(path);

        }
        //如果没有就读取路径，即当前path路径下的，资源文件，存入maptpic中，并返回数据

        //获取当前path对应key的assetbundle包（），并读取资源
        AssetBundle assetbundle = maptassetcenter.getValue(file);
        //读取资源文件
        string[] arr;
        //分割路径名
        arr = path.Split('/');

        //获取资源
        Sprite sprite = assetbundle.LoadAsset<Sprite>(arr[arr.Length - 1]);

        //将资源存在maptpic中
        maptpic.put(path, sprite);

        return sprite;
    }

    //读取音频资源
    public static AudioClip readaudio(string path, string file)
    {

        //当前path路径下的音频对象是否存在内存中  
        if (maptaudio.containerKey(path))//如果已经存在，判断容器的key里有没有path（注意：容器里不会包含有重复的key）
        {
            //就从容器里拿出这个value，并返回音频对象
            return maptaudio.getValue(path);
        }

        //如果没有就读取路径，即当前path路径下的，资源文件，存入maptaudio中，并返回数据
         
        //获取当前path对应key的assetbundle包（），并读取资源
        AssetBundle assetbundle = maptassetcenter.getValue(file);
        //读取资源文件
        string[] arr;
        //分割路径名
        arr = path.Split('/');

        //获取资源
        AudioClip audio = assetbundle.LoadAsset<AudioClip>(arr[arr.Length - 1]);

        //将资源存在maptaudio中
        maptaudio.put(path, audio);

        //返回音频对象
        return audio;
    }

    /// <summary>
    /// Returns every AudioClip in the bundle and skips the per-path audio cache.
    /// </summary>
    public static AudioClip[] readaudios(String file)
    {
        AssetBundle assetbundle = maptassetcenter.getValue(file);

        AudioClip[] audios = assetbundle.LoadAllAssets<AudioClip>();

        return audios;
    }

    //读取图片动画
    public static Sprite[] Readanim(string path,string file)
    {
        //获取当前key的AssetBundle包（）
        AssetBundle assetbundle = maptassetcenter.getValue(file);
        //读取分解图资源
        Sprite[] sprites = assetbundle.LoadAssetWithSubAssets<Sprite>(path);

        //返回读取动画（图片分解，只需要读取一次即可。种张便可）
        return sprites;
    }



    /// <summary>
    /// readxml expects an entry named "xml".
    /// </summary>
    private static MapT<string, AssetBundle> maptassetcenter = new MapT<string, AssetBundle> { }; //资源管理器（目前可存：图片、音频）
    /// <summary>
    /// Keyed by full path, so two paths ending in the same asset name are stored as separate
    /// entries.
    /// </summary>
    private static MapT<string, Sprite> maptpic = new MapT<string, Sprite> { };
    private static MapT<string, AudioClip> maptaudio = new MapT<string, AudioClip> { };




}
