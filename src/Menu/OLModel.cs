/*
 * Runs one game-mode tile in the room-creation panel. init shows the mode's name and picture from
 * its XML entry. The button builds a Room from that entry, stores it as OLFrameMain.current.Room,
 * sends it to the server and closes the panel.
 */
using Frame;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Menu
{
    public class OLModel : MonoBehaviour
    {
        public Button btnon;
        public Text titleshow;
        MapT<string, string> map;
        string gamemodel;
        int type;
        public void init(MapT<string, string> map)
        {
            this.map = map;
            titleshow.text = map.getValue("name");
            string titlepic = map.getValue("title");
            gamemodel = map.getValue("value");
            this.gameObject.GetComponent<Image>().sprite = FileReadManager.readPicfile(titlepic);

            type = FrameMain.changeStringtoInt(map.getValue("type"));
            btnon.onClick.AddListener(btnonevent);
        }

        private void btnonevent()
        {
            // The room id is this client's own id; the server relies on this to recognise the
            // creator when someone leaves.
            Room room = new Room();
            //房间号
            room.Roomid = OLFrameMain.current.Olid;
            //模式
            room.Modelname = map.getValue("value");
            //方向
            room.Type = FrameMain.changeStringtoInt(map.getValue("type"));
            //限制人数
            room.Length = 2 * FrameMain.changeStringtoInt(map.getValue("limit"));
            // Maplength becomes a random index from 0 to the map count minus one, since
            // Random.Range excludes the upper int bound.
            int mapsize = Util.XMLUtil.readAllMap().Count;
            //地图
            room.Maplength = Random.Range(0, mapsize);
            OLFrameMain.current.Room = room;
            string ms = JsonConvert.SerializeObject(room);
            // The seat count is twice limit. For example, limit 3 gives 6 seats, which
            // RoomModel.initseats splits into 3 red and 3 blue; the same count is sent as the
            // server's room limit.
            ClientMethodController.current.createroom(room.Roomid, ms, room.Length);
            CreateRoomModel.current.DES();
        }
    }
}
