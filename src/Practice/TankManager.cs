/*
 * Spawns waves of minions for both teams from the map configuration in Frame.MapSize. Start
 * schedules initFlog at 0.3 seconds to load the prefab, the level-to-name tables and the wave
 * delay, then initpos at 0.5 seconds to read the spawn points, and the first wave 15 seconds in.
 * Offline, initflog spawns a wave and reschedules itself every flogdelay seconds. Online, only the
 * master runs initflogol, which sends an initflog scene-sync message on the same period instead of
 * spawning. improveflog changes the minion name that later waves use.
 */
using Entity;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Practice
{
    public class TankManager : MonoBehaviour
    {
        private GameObject flog;
        /// <summary>
        /// Level-to-minion-name tables from the map configuration; improveflog looks levels up
        /// here, and level 1 gives the starting name.
        /// </summary>
        private MapT<int, string> flogintred;
        private MapT<int, string> flogintblue;
        private List<Vector2> redpos = new List<Vector2>();
        private List<Vector2> bluepos = new List<Vector2>();
        private string redflogname;
        private string blueflogname;

        /// <summary>
        /// Counter appended to minion names; it wraps back to 0 after passing 1000.
        /// </summary>
        private int count;

        private bool online;
        /// <summary>
        /// Default wave period in seconds, replaced by the configured Flogdelay in initFlog.
        /// </summary>
        private float flogdelay=25f;
        public static TankManager current = null;

        private void Awake()
        {
            current = this;
        }
        // Start is called before the first frame update
        void Start()
        {

            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            // Invoke finds methods by name and the match is case-sensitive: "initFlog" loads the
            // data while "initflog" spawns a wave.
            Invoke("initFlog", 0.3f);
            Invoke("initpos", 0.5f);
            if (online)
            {
                if (OLFrameMain.current.ismaster())
                {
                    Invoke("initflogol", 15f);
                }
            }
            else
            {
                Invoke("initflog", 15f);
            }
        }


        private void initFlog()
        {
            flog = ResourcesManager.current.getGameObject("BaseModel/Person/Tank");
            List<MapT<string, string>> redlist = Frame.MapSize.current.Redflogname;
            flogintred = new MapT<int, string>();
            foreach (MapT<string, string> item in redlist)
            {
                int index = Frame.FrameMain.changeStringtoInt(item.getValue("index"));
                string name = item.getValue("name");
                flogintred.put(index, name);
            }
            List<MapT<string, string>> bluelist = Frame.MapSize.current.Blueflogname;
            flogintblue = new MapT<int, string>();
            foreach (MapT<string, string> item in bluelist)
            {
                int index = Frame.FrameMain.changeStringtoInt(item.getValue("index"));
                string name = item.getValue("name");
                flogintblue.put(index, name);
            }

            // Both teams start with the level 1 entry, so each table is expected to contain index
            // 1.
            redflogname = flogintred.getValue(1);
            blueflogname = flogintblue.getValue(1);
            flogdelay =Frame.FrameMain.changeStringtoFloat(Frame.MapSize.current.Flogdelay);
        }

        /// <summary>
        /// 对于小兵加强
        /// </summary>
        /// <param name="belong"></param>
        /// <param name="level"></param>
        public void improveflog(Belong belong, int level)
        {
            // belong is the team that lost a tower, so the opposite team's minions are upgraded: a
            // red loss changes blueflogname. A level missing from the table keeps the current
            // name, so once the table runs out, waves keep their last upgrade.
            switch (belong)
            {
                case Belong.Reds:
                    KDShowerManager.current.addlongkd("蓝方小兵单位得到加强", "blue");
                    if (flogintblue.containerKey(level))
                    {
                        blueflogname = flogintblue.getValue(level);
                    }
                    break;
                case Belong.Blues:
                    KDShowerManager.current.addlongkd("红方小兵单位得到加强", "red");
                    if (flogintred.containerKey(level))
                    {
                        redflogname = flogintred.getValue(level);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化小兵坐标
        /// </summary>
        private void initpos()
        {
            List<MapT<string, string>> redreal = Frame.MapSize.current.Redflog;
            foreach (MapT<string, string> item in redreal)
            {
                float x = Frame.FrameMain.changeStringtoFloat(item.getValue("x"));
                float y = Frame.FrameMain.changeStringtoFloat(item.getValue("y"));
                Vector2 v2 = new Vector2(x, y);
                redpos.Add(v2);
            }
            List<MapT<string, string>> bluereal = Frame.MapSize.current.Blueflog;
            foreach (MapT<string, string> item in bluereal)
            {
                float x = Frame.FrameMain.changeStringtoFloat(item.getValue("x"));
                float y = Frame.FrameMain.changeStringtoFloat(item.getValue("y"));
                Vector2 v2 = new Vector2(x, y);
                bluepos.Add(v2);
            }
        }
        /// <summary>
        /// 联网的初始化逻辑
        /// </summary>
        private void initflogol()
        {
            string roomid = OLFrameMain.current.Room.Roomid;
            string method = "initflog";
            // Only the method name "initflog" is sent for the room; nothing is spawned here.
            // Rescheduling itself keeps the messages going every flogdelay seconds.
            ClientMethodController.current.scenesync(roomid, method);
            Invoke("initflogol",flogdelay);
        }

        /// <summary>
        /// 初始化小兵
        /// </summary>
        public void initflog()
        {
            foreach (Vector2 item in redpos)
            {
                flogshow(redflogname, item, new Vector3(0, 0, 0), Belong.Reds);
            }
            foreach (Vector2 item in bluepos)
            {
                // Blue minions are turned 180 degrees about Y, as blue towers are in TowerManager.
                flogshow(blueflogname, item, new Vector3(0, 180, 0), Belong.Blues);
            }
            // Online, initflogol sets the period, so initflog does not reschedule itself there.
            if (!online)
            {
                Invoke("initflog", flogdelay);
            }
        }

        /// <summary>
        /// 显示小兵
        /// </summary>
        /// <param name="v2position"></param>
        /// <param name="rotation"></param>
        /// <param name="belong"></param>
        private void flogshow(string name, Vector2 v2position, Vector3 rotation, Belong belong)
        {
            GameObject ga = Instantiate(flog, v2position, Quaternion.Euler(rotation));
            ga.GetComponent<Hero.PersonMain>().initset(belong, Controller.Tank, "flog/" + name);
            // Online, this name is the key passed to OLFrameMain.addTran.
            ga.name = "flog" + count;
            if (OLFrameMain.current.GameModelCh == GameModel.ONLine)
            {
                OLFrameMain.current.addTran(ga.transform, ga.name);
            }
            count++;
            // Names cycle from flog0 to flog1000: after flog1000 the counter reaches 1001 and is
            // reset to 0.
            if (count > 1000) { count = 0; }
        }
    }
}
