/*
 * Places, moves and removes minimap marker images for towers, minions and heroes by converting
 * world positions into local positions under this canvas object. Start derives a scale factor for
 * each axis from the minimap size, the world bounds and the parent's scale, and init loads the
 * three marker prefabs 0.3 seconds later. The spawn methods need those prefabs, so callers must
 * wait until init has run. Each spawn returns the marker's transform, which callers later pass to
 * changepos to follow the unit and to remove to destroy it.
 */
using Entity;
using UnityEngine;

namespace Practice
{
    public class ShowMapCanvas : MonoBehaviour
    {
        //所有UI对象的父类
        private Transform mapParent;
        //人物
        private GameObject mapPerson;
        //士兵
        private GameObject mapTank;
        //实例化的 防御塔
        private GameObject mapTower;

        //该地图最左下角的坐标
        public Vector2 v2left;
        //该地图最右上角的坐标
        public Vector2 v2right;
        //小地图的尺寸
        public float mapx;
        public float mapy;
        //小地图的零点
        public Vector2 mapzero;
        /// <summary>
        /// World-to-minimap scale for each axis, set once in Start.
        /// </summary>
        private float xlose;
        private float ylose;
        public static ShowMapCanvas current = null;

        private void Awake()
        {
            current = this;
        }


        // Start is called before the first frame update
        void Start()
        {
            mapParent = transform;
            float xm = mapParent.localScale.x;
            float ym = mapParent.localScale.y;
            // Example: with mapx 300, world x from -50 to 50 and a parent x scale of 1.5, xlose =
            // 300 / 100 * (1.5 / 1.5) = 3.
            xlose = mapx / Mathf.Abs(v2left.x - v2right.x) * (xm / 1.5f);
            ylose = mapy / Mathf.Abs(v2left.y - v2right.y) * (ym / 1.5f);

            Invoke("init", 0.3f);
        }

        //初始化数据

        private void init()
        {
            mapTank = Util.ResourcesManager.current.getGameObject("UIshow/Map/flog");
            mapTower = Util.ResourcesManager.current.getGameObject("UIshow/Map/tower");
            mapPerson = Util.ResourcesManager.current.getGameObject("UIshow/Map/person");
        }
        //实例化防御塔
        public Transform inittower(Transform tran, Color color)
        {
            // Instantiating with worldPositionStays true makes Unity adjust the local scale for
            // the parent, so the prefab's own local scale is restored right after.
            GameObject inittower = Instantiate(mapTower, mapParent.transform, true);
            inittower.transform.localPosition = changeworldtomap(tran);
            inittower.transform.localScale = mapTower.transform.localScale;
            inittower.GetComponent<UnityEngine.UI.Image>().color = color;
            return inittower.transform;
        }

        //实例化士兵
        public Transform initflog(Transform tran, Color color)
        {
            GameObject initflog = Instantiate(mapTank, mapParent.transform, true);
            initflog.transform.localPosition =  changeworldtomap(tran);
            initflog.transform.localScale = mapTank.transform.localScale;
            initflog.GetComponent<UnityEngine.UI.Image>().color = color;
            return initflog.transform;
        }

        //实例化英雄
        public Transform inithero(Transform tran, Color color)
        {
            GameObject inithero = Instantiate(mapPerson, mapParent.transform, true);
            inithero.transform.localPosition = changeworldtomap(tran);
            inithero.transform.localScale = mapPerson.transform.localScale;
            inithero.GetComponent<UnityEngine.UI.Image>().color = color;
            return inithero.transform;
        }


        /// <summary>
        /// 地图对象
        /// </summary>
        public void changepos(Transform mine, Transform map)
        {
            map.localPosition=changeworldtomap(mine);
        }

        //删除地图对象
        public void remove(Transform trans)
        {
            if (trans != null)
            {
                Destroy(trans.gameObject);
            }
        }


        //根据世界坐标获取小地图坐标
        public Vector2 changeworldtomap(Transform tran)
        {
            // The z coordinate is dropped, and the world origin lands on mapzero. With xlose 3, a
            // unit at world x 10 sits 30 units right of mapzero.x.
            var tranzf = (Vector2)tran.position;
            return new Vector2(mapzero.x + tranzf.x * xlose, mapzero.y + tranzf.y * ylose);
        }
    }
}
