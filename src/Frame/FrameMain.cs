/*
 * Keeps one persistent object across scenes that holds shared session state: the roster names, the
 * picked character, the game mode and the player transform. On Start it attaches the resource,
 * audio, online and volume managers and requests the asset bundles. It also offers static helpers
 * that parse numbers with 0 as the fallback, convert between a map and a "key=value,key=value"
 * string, and trim or format floats to a number of decimals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Util;

namespace Frame
{
    public class FrameMain : MonoBehaviour
    {
        /// <summary>
        /// Points at the first FrameMain to wake; later instances still survive scene loads but do
        /// not replace it.
        /// </summary>
        public static FrameMain current = null;
        private Transform playerTrans;
        private bool skillbgshow = false;

        /// <summary>
        /// Roster names in display order, set by the character select screen.
        /// </summary>
        private List<string> maperson;
        /// <summary>
        /// Name of the character picked on the select screen; it is overwritten each time a preview
        /// is shown.
        /// </summary>
        private string personchoose;
        private string gameModel;
        private int gameModelType;
        public Transform PlayerTrans
        {
            get
            {
                return playerTrans;
            }

            set
            {
                playerTrans = value;
            }
        }

        public bool Skillbgshow
        {
            get
            {
                return skillbgshow;
            }

            set
            {
                skillbgshow = value;
            }
        }

        public List<string> Maperson
        {
            get
            {
                return maperson;
            }

            set
            {
                maperson = value;
            }
        }

        public string Personchoose
        {
            get
            {
                return personchoose;
            }
            set
            {
                personchoose = value;
            }
        }

        public string GameModel
        {
            get
            {
                return gameModel;
            }

            set
            {
                gameModel = value;
            }
        }

        public int GameModelType
        {
            get
            {
                return gameModelType;
            }

            set
            {
                gameModelType = value;
            }
        }

        void Awake()
        {
            // Not destroyed on scene load, so this object and the components added to it in Start
            // last for the whole session.
            DontDestroyOnLoad(gameObject);
            if (current == null)
            {
                current = this;
            }
            Application.targetFrameRate = 60;
        }

        void Start()
        {
            // The managers are added in Start, after every Awake in the scene has run, and before
            // the bundles are requested.
            this.gameObject.AddComponent<ResourcesManager>();
            this.gameObject.AddComponent<AudioManager>();
            this.gameObject.AddComponent<global::Model.AudioEffect>();
            this.gameObject.AddComponent<OLFrameMain>();
            this.gameObject.AddComponent<VOLMain>();

            loadAssset();
        }

        public void loadAssset()
        {
            StreamManager.getAssetBundle("xml");
            StreamManager.getAssetBundle("audio");
            StreamManager.getAssetBundle("picfile");
            StreamManager.getAssetBundle("bgmusic");
            StreamManager.getAssetBundle("anim");
        }

        /// <summary>
        /// Trims and parses; any failure (null, bad format, overflow) is logged and gives 0, so "
        /// 42 " yields 42 and "4.5" yields 0, and a real 0 cannot be told apart from a failure.
        /// </summary>
        public static int changeStringtoInt(string str)
        {
            try
            {
                return int.Parse(str.Trim());
            }
            catch (Exception e)
            {
                Debug.Log("stringtoint:" + e);
                return 0;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads as 1.5 on every device; failures are
        /// logged and give 0, which callers such as the layout screen treat as no value.
        /// </summary>
        public static float changeStringtoFloat(string str)
        {
            try
            {
                return float.Parse(str.Trim(), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Debug.Log("stringtoint:" + e);
                return 0;
            }
        }

        /// <summary>
        /// Builds a map from "a=1,b=2" (a to 1, b to 2). A pair without '=' makes kv[1] throw, and
        /// then the whole result is null rather than a partial map; an empty string also gives
        /// null. Text after a second '=' in a pair is dropped, so "a=1=2" stores a as 1.
        /// </summary>
        public static MapT<string, string> splitstring(string str)
        {
            MapT<string, string> mapT = new MapT<string, string>();
            try
            {
                string[] strs = str.Split(',');
                foreach (string p in strs)
                {
                    string[] kv = p.Split('=');
                    mapT.put(kv[0], kv[1]);
                }
                return mapT;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return null;
            }
        }

        /// <summary>
        /// Reverse of splitstring: appends "k=v," for each key in getKeys order, then cuts the
        /// trailing comma. An empty map makes Substring get length -1, which throws and is caught,
        /// so the result is an empty string.
        /// </summary>
        public static string mapttostring(MapT<string, string> mapT)
        {
            try
            {
                string str = string.Empty;
                List<string> keys = mapT.getKeys();
                foreach (string k in keys)
                {
                    string v = mapT.getValue(k);
                    str += k + "=" + v + ",";
                }

                str = str.Substring(0, str.Length - 1);
                return str;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Truncates toward zero to size decimals rather than rounding: size 2 and 3.14159 give
        /// 100, then 314, then 3.14; -1.239 gives -1.23. tmpx / num divides an int by a float, so
        /// the fraction is kept.
        /// </summary>
        public static float showfloattoformatnolong(int size, float x)
        {
            try
            {
                float num = Mathf.Pow(10, size);

                int tmpx = (int)(x * num);

                return tmpx / num;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Rounds through the fixed-point format, so size 2 and 3.14159 give "3.14"; no culture is
        /// passed, so the decimal separator follows the device.
        /// </summary>
        public static string showfloattoformat(int size, float x)
        {
            try
            {
                return string.Format("{0:f" + size + "}", x);
            }
            catch
            {
                return string.Empty;
            }
        }
    }

}
