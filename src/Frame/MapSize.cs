/*
 * Holds the current level's settings, read from a level config: hero level bounds, horizontal map
 * bounds, camera zoom bounds, one string value, two string maps, a starting coin count, and
 * string-map lists under keys such as redTowers, blueflog, redperson, coilders, recwaters and exs.
 * Awake publishes the instance in the static current field. Start schedules readMapxml 0.1 seconds
 * later, but only when FrameMain.current.GameModelType is 1. That method fills every field from
 * XMLUtil.ReadConfigXMl, keyed by FrameMain.current.GameModel. Other scripts read the values
 * through the properties, which hand out the stored references and can also overwrite them. Until
 * readMapxml has run, numbers stay zero and lists and maps stay null.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Util;

namespace Frame
{
    //关卡信息模块
    public class MapSize : MonoBehaviour
    {
        /// <summary>
        /// Static handle to the instance whose Awake ran last; the Current property reads and
        /// writes this same field.
        /// </summary>
        public static MapSize current=null;
        /// <summary>
        /// 左边界
        /// </summary>
        private float Min_x;
        /// <summary>
        /// 右边界
        /// </summary>
        private float Max_x;
        /// <summary>
        /// 摄像机缩放最小值
        /// </summary>
        private float Camera_min;
        /// <summary>
        /// 摄像机缩放最大值
        /// </summary>
        private float Camera_max;
        /// <summary>
        /// 英雄等级最小值
        /// </summary>
        private int LV_min;
        /// <summary>
        /// 英雄等级最大值
        /// </summary>
        private int Lv_max;
        /// <summary>
        /// 红方气球
        /// </summary>
        private List<MapT<string,string>> redTowers;
        /// <summary>
        /// 蓝方气球
        /// </summary>
        private List<MapT<string,string>> blueTowers;
        /// <summary>
        /// 红方旗子
        /// </summary>
        private List<MapT<string,string>> redflog;
        /// <summary>
        /// 蓝方旗子
        /// </summary>
        private List<MapT<string,string>> blueflog;
        /// <summary>
        /// 红方旗子名称
        /// </summary>
        private List<MapT<string,string>> redflogname;
        /// <summary>
        /// 蓝方旗子名称
        /// </summary>
        private List<MapT<string,string>> blueflogname;
        /// <summary>
        /// 红方随从
        /// </summary>
        private List<MapT<string,string>> redperson;
        /// <summary>
        /// 蓝方随从
        /// </summary>
        private List<MapT<string,string>> blueperson;

        /// <summary>
        /// Like the lists above, each entry is a string-to-string map from the config. readMapxml
        /// casts the config value directly, so a key holding another type throws
        /// InvalidCastException.
        /// </summary>
        private List<MapT<string,string>> coilders;//金币产生器

        private List<MapT<string, string>> recwaters;//回城泉水

        private List<MapT<string, string>> exs;//监狱

        /// <summary>
        /// A single string map rather than a list; getbotend looks values up in it by tag.
        /// </summary>
        private MapT<string,string> botend;//机器人终点

        /// <summary>
        /// Kept as the raw config string; nothing here converts it, so readers of Flogdelay parse
        /// it themselves.
        /// </summary>
        private string flogdelay;//旗子转移延迟时间
        private MapT<string, string> lvcss;//英雄升级成长速度
        /// <summary>
        /// 初始化获得金币
        /// </summary>
        private int startcoin;

        /// <summary>
        /// Unity calls Awake before Start, so other components can find MapSize.current early,
        /// though its fields are filled only later by readMapxml.
        /// </summary>
        private void Awake()
        {
            current = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            // Only game model type 1 loads a level config; for any other type every field keeps
            // its default until a setter writes it.
            if (FrameMain.current.GameModelType == 1)
            {
                // Invoke finds the method by its name string, so renaming readMapxml breaks this
                // call without a compile error. The 0.1 second delay means the values are absent
                // during the first frames.
                Invoke("readMapxml",0.1f);
            }
            
        }
        /// <summary>
        /// Public, so it can also be called directly; each call replaces every field with fresh
        /// values from the config.
        /// </summary>
        public void readMapxml()
        {
            // The config is chosen by FrameMain.current.GameModel, which Model.btnonevent sets
            // from the menu entry the player clicked.
            Map map = XMLUtil.ReadConfigXMl(FrameMain.current.GameModel);
            //获得等级
            MapT<string, string> _Lv = (MapT<string, string>)map.getValue("Lv");
            // int.Parse throws on a missing or non-integer value, and the cast above throws if Lv
            // is not a string map. Either way, the fields after the failing step keep their old
            // values.
            LV_min = int.Parse(_Lv.getValue("min"));
            Lv_max = int.Parse(_Lv.getValue("max"));
            //获得地图长度
            MapT<string, string> _MapSize = (MapT<string, string>)map.getValue("Mapsize");
            // The level file writes decimals with a point on every device.
            Min_x = float.Parse(_MapSize.getValue("min"), CultureInfo.InvariantCulture);
            Max_x = float.Parse(_MapSize.getValue("max"), CultureInfo.InvariantCulture);
            //摄像机可见距离
            MapT<string, string> _Camera = (MapT<string, string>)map.getValue("Camera");
            // Parsed with the same invariant culture as the map bounds, so the text 12.5 gives
            // 12.5 on every device. These become the zoom range read through CameraMin and
            // CameraMax.
            Camera_min = float.Parse(_Camera.getValue("min"), CultureInfo.InvariantCulture);
            Camera_max = float.Parse(_Camera.getValue("max"), CultureInfo.InvariantCulture);
            //气球信息
            redTowers = (List<MapT<string, string>>)map.getValue("redTowers");
            // Red and blue are separate keys; nothing here checks that the two lists have the same
            // number of entries.
            blueTowers= (List<MapT<string, string>>)map.getValue("blueTowers");
            //旗子信息
            redflog = (List<MapT<string, string>>)map.getValue("redflog");
            blueflog= (List<MapT<string, string>>)map.getValue("blueflog");
            //旗子名称
            redflogname = (List<MapT<string, string>>)map.getValue("redflogname");
            blueflogname = (List<MapT<string, string>>)map.getValue("blueflogname");
            //随从信息
            redperson = (List<MapT<string, string>>)map.getValue("redperson");
            blueperson = (List<MapT<string, string>>)map.getValue("blueperson");
            //机器人终点
            botend = (MapT<string, string>)map.getValue("botend");
            //金币产生器
            coilders = (List<MapT<string, string>>)map.getValue("coilders");
            //回城泉水
            recwaters = (List<MapT<string, string>>)map.getValue("recwaters");
            //监狱
            exs = (List<MapT<string, string>>)map.getValue("exs");
            //旗子转移延迟
            flogdelay = (string)map.getValue("flogdelay");
            //英雄等级
            lvcss = (MapT<string, string>)map.getValue("lvcss");
            //获得初始化金币
            startcoin =FrameMain.changeStringtoInt((string)map.getValue("startcoin"));
        }
        //获取金币初始货物
        public int Startcoin
        {
            // These setters overwrite values loaded by readMapxml, and a later readMapxml call
            // overwrites them again.
            get { return startcoin; }
            set { startcoin = value; }
        }
        /// <summary>
        /// 当前实例
        /// </summary>
        public static MapSize Current
        {
            get { return current; }
            set { current = value; }
        }
        /// <summary>
        /// 最小坐标
        /// </summary>
        public float MinX
        {
            get { return Min_x; }
            set { Min_x = value; }
        }
        /// <summary>
        /// 最大坐标
        /// </summary>
        public float MaxX
        {
            get { return Max_x; }
            set { Max_x = value; }
        }
        /// <summary>
        /// 摄像机缩放最小值
        /// </summary>
        public float CameraMin
        {
            get { return Camera_min; }
            set { Camera_min = value; }
        }

        /// <summary>
        /// 摄像机缩放最大值
        /// </summary>
        public float CameraMax
        {
            get { return Camera_max; }
            set { Camera_max = value; }
        }
        /// <summary>
        /// 等级最小值
        /// </summary>
        public int LvMin
        {
            get { return LV_min; }
            set { LV_min = value; }
        }

        /// <summary>
        /// 等级最大值
        /// </summary>
        public int LvMax
        {
            get { return Lv_max; }
            set { Lv_max = value; }
        }
        /// <summary>
        /// 红方气球
        /// </summary>
        public List<MapT<string, string>> RedTowers
        {
            // Returns the stored list itself, so changes a caller makes to it are seen by every
            // other reader.
            get { return redTowers; }
            set { redTowers = value; }
        }
        /// <summary>
        /// 蓝方气球
        /// </summary>
        public List<MapT<string, string>> BlueTowers
        {
            get { return blueTowers; }
            set { blueTowers = value; }
        }

        /// <summary>
        /// 红方旗子
        /// </summary>
        public List<MapT<string, string>> Redflog
        {
            get { return redflog; }
            set { redflog = value; }
        }
        /// <summary>
        /// 蓝方旗子
        /// </summary>
        public List<MapT<string, string>> Blueflog
        {
            get { return blueflog; }
            set { blueflog = value; }
        }

        /// <summary>
        /// 红方随从
        /// </summary>
        public List<MapT<string, string>> Redperson
        {
            get { return redperson; }
            set { redperson = value; }
        }
        /// <summary>
        /// 蓝方随从
        /// </summary>
        public List<MapT<string, string>> Blueperson
        {
            get { return blueperson; }
            set { blueperson = value; }
        }



        /// <summary>
        /// 红方旗子名称
        /// </summary>
        public List<MapT<string, string>> Redflogname
        {
            get { return redflogname; }
            set { redflogname = value; }
        }

        /// <summary>
        /// 蓝方旗子名称
        /// </summary>
        public List<MapT<string, string>> Blueflogname
        {
            get { return blueflogname; }
            set { blueflogname = value; }
        }
        //金币产生器集合
        public List<MapT<string, string>> Coilders
        {
            get { return coilders; }
            set { coilders = value; }
        }
        //回城泉水集合
        public List<MapT<string, string>> Recwaters
        {
            get { return recwaters; }
            set { recwaters = value; }
        }
        //监狱
        public List<MapT<string, string>> Exs
        {
            get { return exs; }
            set { exs = value; }
        }
        //旗子回收延迟
        public string Flogdelay
        {
            get { return flogdelay; }
            set { flogdelay = value; }
        }
        //英雄成长速度
        public MapT<string, string> Lvcss
        {
            get { return lvcss; }
            set { lvcss = value; }
        }
        /// <summary>
        /// 获得机器人终点
        /// </summary>
        public float getbotend(string tag)
        {
            // Looks up tag in botend and converts it with FrameMain.changeStringtoFloat. botend is
            // null until readMapxml has run, so a call before then throws NullReferenceException.
            return FrameMain.changeStringtoFloat(botend.getValue(tag));
        }
    }
}
