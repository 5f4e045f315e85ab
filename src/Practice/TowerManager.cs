/*
 * Builds the fixed parts of a match from Frame.MapSize (collider blocks, water recovery zones and
 * both teams' towers) and then tracks how many towers each team has left. Another script starts it
 * with initTower, which loads the two tower sprites and runs initnow 0.35 seconds later. initnow
 * spawns colliders and water, loads the tower prefab and goes through initpos and init to place
 * the towers, and one second later initddpadd attaches a TowerDDPManager to each. losetower either
 * ends the game or upgrades the opposing team's minions through TankManager.
 */
using Entity;
using Person.Towers;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Practice
{
    public class TowerManager : MonoBehaviour
    {
        private List<MapT<string, string>> redmap;
        private List<MapT<string, string>> bluemap;
        private GameObject towermodel;
        private Sprite lefttower;
        private Sprite righttower;
        /// <summary>
        /// Shared name counter for both teams, so red towers take the first names and blue towers
        /// continue after them.
        /// </summary>
        private int towerindex = 0;
        /// <summary>
        /// Starting values only; initpos replaces them with the configured tower counts.
        /// </summary>
        private int towerred = 3;
        private int towerblue = 3;
        public static TowerManager current = null;

        private List<Transform> trans = new List<Transform>();
        // Start is called before the first frame update
        void Start()
        {
            // current is set in Start rather than Awake, so it stays null for any script that
            // reads it before this component's Start has run.
            current = this;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="lefttower"></param>
        /// <param name="righttower"></param>
        public void initTower(string lefttower, string righttower)
        {
            // Both arguments are picture file paths for FileReadManager.readPicfile. The left
            // sprite goes to red towers and the right one to blue.
            this.lefttower =FileReadManager.readPicfile(lefttower);
            this.righttower =FileReadManager.readPicfile(righttower);
            Invoke("initnow", 0.35f);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void initnow()
        {
            List<MapT<string, string>> colider = Frame.MapSize.current.Coilders;
            // A null or empty collider or water list is skipped, so a map without them still gets
            // its towers.
            if (colider != null && colider.Count > 0)
            {
                GameObject cole = ResourcesManager.current.getGameObject("UIshow/MapEx/colider");
                foreach (MapT<string, string> item in colider)
                {
                    float x = Frame.FrameMain.changeStringtoFloat(item.getValue("x"));
                    float y = Frame.FrameMain.changeStringtoFloat(item.getValue("y"));
                    float width = Frame.FrameMain.changeStringtoFloat(item.getValue("width"));
                    float height = Frame.FrameMain.changeStringtoFloat(item.getValue("height"));
                    GameObject game = Instantiate(cole);
                    game.transform.position = new Vector3(x, y, 0);
                    // Width and height become the scale, so the block's size is the prefab's own
                    // size multiplied by them.
                    game.transform.localScale = new Vector3(width, height, 1);
                }
            }

            List<MapT<string, string>> water = Frame.MapSize.current.Recwaters;
            if (water != null && water.Count > 0)
            {
                GameObject wat = ResourcesManager.current.getGameObject("UIshow/MapEx/water");
                foreach (MapT<string, string> item in water)
                {
                    float x = Frame.FrameMain.changeStringtoFloat(item.getValue("x"));
                    float y = Frame.FrameMain.changeStringtoFloat(item.getValue("y"));
                    int type = Frame.FrameMain.changeStringtoInt(item.getValue("type"));
                    GameObject game = Instantiate(wat);
                    game.transform.position = new Vector3(x, y, 0);
                    // Type 1 marks a red zone, and any other value gives blue.
                    if (type == 1)
                    {
                        game.GetComponent<WaterRecover>().watertype = watertype.red;
                    }
                    else
                    {
                        game.GetComponent<WaterRecover>().watertype = watertype.blue;
                    }
                }
            }


            towermodel = ResourcesManager.current.getGameObject("BaseModel/Tower");
            initpos();
        }

        private void initpos()
        {
            redmap = Frame.MapSize.current.RedTowers;
            bluemap = Frame.MapSize.current.BlueTowers;
            // Remaining counts start at the number of configured towers. losetower later subtracts
            // them from redmap.Count and bluemap.Count to get the minion level.
            towerred = redmap.Count;
            towerblue = bluemap.Count;

            init();
        }


        private void init()
        {
            foreach (MapT<string, string> item in redmap)
            {
                float x = Frame.FrameMain.changeStringtoFloat(item.getValue("x"));
                float y = Frame.FrameMain.changeStringtoFloat(item.getValue("y"));
                int index = Frame.FrameMain.changeStringtoInt(item.getValue("index"));
                // The configured index picks the model path tower/towerN, independent of the
                // object name set in towershow.
                towershow(new Vector2(x, y), new Vector3(0, 0, 0), Belong.Reds, "tower" + index);
            }
            foreach (MapT<string, string> item in bluemap)
            {
                float x = Frame.FrameMain.changeStringtoFloat(item.getValue("x"));
                float y = Frame.FrameMain.changeStringtoFloat(item.getValue("y"));
                int index = Frame.FrameMain.changeStringtoInt(item.getValue("index"));
                towershow(new Vector2(x, y), new Vector3(0, 180, 0), Belong.Blues, "tower" + index);
            }
            // TowerDDPManager is attached one second after all towers exist, not inside towershow.
            Invoke("initddpadd",1f);
        }

        private void towershow(Vector2 v2position, Vector3 rotation, Belong belong, string path)
        {
            GameObject ga = Instantiate(towermodel, v2position, Quaternion.Euler(rotation));
            ga.GetComponent<Hero.TowerMain>().initset(belong, Controller.Tank, "tower/" + path);
            // Online, this name is both the key given to OLFrameMain.addTran and the id that
            // HeroStateController reads from gameObject.name in its Start.
            ga.name = "tower" + (towerindex);
            if (OLFrameMain.current.GameModelCh == GameModel.ONLine)
            {
                OLFrameMain.current.addTran(ga.transform, ga.name);
                // Online towers also get the sync components, so their state is sent and read in
                // the same way as a hero's.
                ga.AddComponent<HeroTBController>();
                ga.AddComponent<HeroStateController>();
            }
            if (belong == Belong.Reds)
            {
                ga.GetComponent<SpriteRenderer>().sprite = lefttower;
            }
            else if (belong == Belong.Blues)
            {
                ga.GetComponent<SpriteRenderer>().sprite = righttower;
            }
            towerindex++;
            trans.Add(ga.transform);
        }

        private void initddpadd()
        {
            foreach (Transform item in trans)
            {
                item.gameObject.AddComponent<TowerDDPManager>();
            }
        }

        /// <summary>
        /// 阵营-1 防御塔数量
        /// </summary>
        /// <param name="belong"></param>
        public void losetower(Belong belong)
        {
            // belong is the team whose tower fell. Reaching zero ends the game with that team's
            // name; otherwise the count sets the level for improveflog, which upgrades the other
            // team.
            switch (belong)
            {
                case Belong.Reds:
                    towerred--;
                    if (towerred <= 0)
                    {
                        gameover("red");
                    }
                    else
                    {
                        KDShowerManager.current.addlongkd("红方防御塔已被摧毁","red");
                        // The level is 1 plus the towers lost. Starting from 3 towers, losing the
                        // first gives level 2 and losing the second gives level 3.
                        TankManager.current.improveflog(belong,redmap.Count-towerred+1);
                    }
                    break;
                case Belong.Blues:
                    towerblue--;
                    if (towerblue <= 0)
                    {
                        gameover("blue");
                    }
                    else
                    {
                        KDShowerManager.current.addlongkd("蓝方防御塔已被摧毁", "blue");
                        TankManager.current.improveflog(belong, bluemap.Count - towerblue +1);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 游戏结束
        /// </summary>
        public void gameover(string delname)
        {
            // Receives the losing team's name, "red" or "blue" as passed by losetower.
            SceneMain.current.btnmenuover(delname);
        }
    }
}
