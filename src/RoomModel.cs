/*
 * Runs the room waiting screen. setroommessage reads OLFrameMain.current.Room, shows the matching
 * game mode, builds the seats and shows the start button only to the room owner. setroomseats
 * redraws the seats from OLFrameMain.current.Roomseats. roomseats maps seat numbers to seat
 * objects, so seats must be built before they can be filled. Start resets this player's seat and
 * the bot seat list for the new room.
 */
using Frame;
using Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class RoomModel : MonoBehaviour
{
    public Image modelpic;//游戏模式
    public Text modelmsg;//简介信息
    public Transform redch;
    public Transform bluech;
    public Button btnexit;
    public Button btnstart;
    /// <summary>
    /// Maps each seat number to its seat object and is filled by initseats. Numbers below half the
    /// limit sit on the red side, the rest on the blue side.
    /// </summary>
    MapT<int, Transform> roomseats = new MapT<int, Transform>();
    public static RoomModel current = null;
    void Awake()
    {
        current = this;
    }

    void Start()
    {
        btnexit.onClick.AddListener(btnexitaction);
        OLFrameMain.current.MyRoomSeat = new RoomSeat();
        OLFrameMain.current.AiRoomseat = new List<RoomSeat>();
    }
    /// <summary>
    /// 设置房间信息
    /// </summary>
    public void setroommessage()
    {
        try
        {
            Room room = OLFrameMain.current.Room;
            //根据模式名称选择模式显示
            //图片
            //描述
            List<MapT<string, string>> yxml = XMLUtil.ReadGameModel();
            foreach (MapT<string, string> map in yxml)
            {
                string modelname = map.getValue("value");
                // Every mode whose value equals Modelname updates the picture and text, so if
                // several match, the last one wins.
                if (modelname.Equals(room.Modelname))
                {
                    string picname = map.getValue("title");
                    string msg = map.getValue("name");
                    Debug.Log(picname);
                    Debug.Log(msg);
                    modelpic.sprite = FileReadManager.readPicfile(picname);
                    modelmsg.text = msg;
                }
            }
            initseats(room.Length);
            //判断是否是开房间的人,只有开房间的人能开始
            if (OLFrameMain.current.ismaster())
            {
                btnstart.gameObject.SetActive(true);
                btnstart.onClick.AddListener(btnstartaction);
            }
            else
            {
                btnstart.gameObject.SetActive(false);
            }
        }
        catch
        {
            // Tried again a moment later, when the room may be set.
            Invoke("setroommessage", 0.1f);
        }
    }
    /// <summary>
    /// 房主选择人物
    /// </summary>
    void btnstartaction()
    {
        // Start does nothing while no seat data has arrived. Otherwise the server is asked to move
        // every player to character selection.
        if (OLFrameMain.current.Roomseats.Count <= 0)
        {
            return;
        }
        AudioEffect.current.playmenueffec(MenuEffect.cancel);
        string roomid = OLFrameMain.current.Room.Roomid;
        ClientMethodController.current.chooseperson(roomid);
    }
    /// <summary>
    /// 初始化人物坐位
    /// </summary>
    /// <param name="limit"></param>
    public void initseats(int limit)
    {
        //红方
        for (int i = 0; i < limit / 2; i++)
        {
            // With limit 6, seats 0 to 2 go under redch and seats 3 to 5 under bluech. An odd
            // limit such as 5 puts 2 seats on red and 3 on blue.
            GameObject viewseatr = ResourcesManager.current.getGameObject("UIshow/online/roomseat");
            GameObject roomseatr = GameObject.Instantiate(viewseatr, redch, true);
            // The instance keeps its world position under its new parent, so the prefab's local
            // scale is copied back.
            roomseatr.transform.localScale = viewseatr.transform.localScale;
            roomseatr.GetComponent<RoomseatModel>().init(i);
            roomseats.put(i, roomseatr.transform);
        }
        for (int i = limit / 2; i < limit; i++)
        {
            GameObject viewseatb = ResourcesManager.current.getGameObject("UIshow/online/roomseat");
            GameObject roomseatb = GameObject.Instantiate(viewseatb, bluech, true);
            roomseatb.transform.localScale = viewseatb.transform.localScale;
            roomseatb.GetComponent<RoomseatModel>().init(i);
            roomseats.put(i, roomseatb.transform);
        }

    }
    /// <summary>
    /// 显示人物
    /// </summary>
    public void setroomseats()
    {
        try
        {
            //初始化
            List<int> sets = roomseats.getKeys();
            // Every seat is first reset to its empty state, so seats vacated since the last update
            // are cleared.
            for (int i = 0; i < sets.Count; i++)
            {
                roomseats.getValue(sets[i]).GetComponent<RoomseatModel>().init(sets[i]);
            }
            List<RoomSeat> rss = OLFrameMain.current.Roomseats;
            for (int i = 0; i < rss.Count; i++)
            {
                RoomSeat rs = rss[i];
                // Each RoomSeat lands on the seat keyed by its Seatno. An exception stops the
                // filling part-way and is only logged.
                roomseats.getValue(rs.Seatno).GetComponent<RoomseatModel>().setroomseat(rs);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// 离开房间
    /// </summary>
    void btnexitaction()
    {
        // Sends this client's id together with the room id; the server deletes the whole room when
        // the two are equal.
        string roomid = OLFrameMain.current.Room.Roomid;
        string id = OLFrameMain.current.Olid;
        ClientMethodController.current.leftroom(roomid, id);
    }
}
