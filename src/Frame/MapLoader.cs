/*
 * Builds the battle background when the game model type is 1. It picks a map entry from the XML
 * list, by the online room's value or at random offline, and instantiates the base map with its
 * wall and floor sprites. It then places each extra decoration piece from its position and size
 * and hands the two tower names to TowerManager.
 */
using System.Collections.Generic;
using Model;
using Practice;
using UnityEngine;
using Util;

namespace Frame
{
    public class MapLoader : MonoBehaviour
    {
        /// <summary>
        /// Only the first MapLoader to wake is stored.
        /// </summary>
        public static MapLoader current = null;
        // Use this for initialization
        void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        public void Load()
        {
            // Any other game model type loads nothing here.
            if (FrameMain.current.GameModelType == 1)
            {
                LoadAutoMap();
            }
        }

        private void LoadAutoMap()
        {
            //读取随机的背景地图
            List<MapT<string, object>> listmap = XMLUtil.readAllMap();

            MapT<string, object> mapselect = null;

            if (OLFrameMain.current.GameModelCh == GameModel.ONLine)
            {
                int roomnumber = OLFrameMain.current.Room.Maplength;
                // Online, the index comes from the room's Maplength instead of a random draw.
                mapselect = listmap[roomnumber];
            }
            else
            {
                // The int overload of Random.Range excludes the upper bound, so the index runs
                // from 0 to Count - 1.
                mapselect = listmap[Random.Range(0, listmap.Count)];
            }

            // Each map entry holds a normal section of string values and an ex list of extra
            // pieces; these casts depend on XMLUtil.readAllMap building them with exactly these
            // types.
            MapT<string, string> normalmap = (MapT<string, string>)mapselect.getValue("normal");

            List<MapT<string, string>> exlist = (List<MapT<string, string>>)mapselect.getValue("ex");


            string wall = normalmap.getValue("wall");
            string floor = normalmap.getValue("floor");

            string towerleft = normalmap.getValue("towerleft");
            string towerright = normalmap.getValue("towerright");


            GameObject mapletfright = ResourcesManager.current.getGameObject("BaseModel/Map");
            GameObject map = GameObject.Instantiate(mapletfright);
            MapModel mapModel = map.GetComponent<MapModel>();
            mapModel.setWall(FileReadManager.readPicfile(wall));
            mapModel.setFloor(FileReadManager.readPicfile(floor));

            // A map with no ex list, or an empty one, gets only the wall and floor.
            if (exlist != null && exlist.Count > 0)
            {
                GameObject mapex = ResourcesManager.current.getGameObject("BaseModel/MapEx");

                foreach (MapT<string, string> mapx in exlist)
                {
                    string expic = mapx.getValue("pic");

                    // Position and size are text parsed with the invariant culture; an unparsable
                    // value becomes 0.
                    float pox = FrameMain.changeStringtoFloat(mapx.getValue("x"));
                    float poy = FrameMain.changeStringtoFloat(mapx.getValue("y"));
                    float width = FrameMain.changeStringtoFloat(mapx.getValue("width"));
                    float height = FrameMain.changeStringtoFloat(mapx.getValue("height"));

                    GameObject mapexchild = GameObject.Instantiate(mapex, new Vector3(pox, poy, 0f), Quaternion.identity);

                    Sprite spritemapex = FileReadManager.readPicfile(expic);

                    mapexchild.GetComponent<SpriteRenderer>().sprite = spritemapex;
                    // width and height are applied as scale factors on the prefab rather than as
                    // sizes, so 2 and 1 double its width.
                    mapexchild.transform.localScale = new Vector3(width, height, 1f);

                    mapModel.addex(mapexchild);
                }

            }

            // Towers are set up last, after the map and its pieces exist.
            TowerManager.current.initTower(towerleft, towerright);
        }

    }

}
