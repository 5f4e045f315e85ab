/*
 * Controls one seat tile in the room panel. init stores the seat number and resets the tile to an
 * empty seat; setroomseat fills it from a RoomSeat and hides the join and add-bot buttons. Joining
 * builds a type 1 RoomSeat with this client's online id, stores it as MyRoomSeat and sends it as
 * JSON. Only the room master sees add-bot, which builds a type 2 seat, records it in AiRoomseat
 * and sends it. Removing a bot drops the matching entries from AiRoomseat and calls removebotroom.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RoomseatModel : MonoBehaviour
{
    //id
    public Text txtid;
    //bot索引
    public Button btnbot;
    //加入
    public Button btnjoin;
    //退出bot
    public Button btnbotclose;

    //座位号
    private int seatno;
    //botId
    private string botId = string.Empty;
    void Start()
    {
        if (OLFrameMain.current.ismaster())
        {
            btnbot.gameObject.SetActive(true);
            btnbot.onClick.AddListener(btnbotaction);
            // The remove-bot listener is added only for the master, the only client for whom
            // setroomseat ever shows that button.
            btnbotclose.onClick.AddListener(btnbotcloseaction);
        }
        else
        {
            btnbot.gameObject.SetActive(false);
        }
        btnjoin.onClick.AddListener(btnjoinaction);
        // Starts hidden; setroomseat shows it for a bot seat when this client is the master.
        btnbotclose.gameObject.SetActive(false);
    }
    /**
    * 点击加入座位
    */
    void btnjoinaction()
    {

        RoomSeat roomSeat = new RoomSeat();
        roomSeat.Roomid = OLFrameMain.current.Room.Roomid;
        roomSeat.Seatno = seatno;
        roomSeat.Id = OLFrameMain.current.Olid;
        // Type 1 marks a player seat. btnbotaction uses 2 for bots, and setroomseat checks for 2
        // to offer removal.
        roomSeat.Type = 1;
        //替换座位
        OLFrameMain.current.MyRoomSeat = roomSeat;

        string roomSeatjson = JsonConvert.SerializeObject(roomSeat);

        ClientMethodController.current.setroomseat(roomSeat.Roomid,roomSeat.Id,roomSeatjson);
    }
    /**
     * 设置座位信息
     */
    public void setroomseat(RoomSeat seat)
    {
        txtid.text = seat.Id;
        btnbot.gameObject.SetActive(false);
        btnjoin.gameObject.SetActive(false);
        //chrck去除bot
        if(seat.Type==2&&OLFrameMain.current.ismaster())
        {
            botId = seat.Id;
            btnbotclose.gameObject.SetActive(true);
        }
    }
    /**
     * 点击添加bot
     * 
     */
    public void btnbotaction()
    {
        string roomid = OLFrameMain.current.Room.Roomid;
        // Seat 3, for example, gives the bot id "bot3"; btnbotcloseaction rebuilds the same id
        // from seatno for its removal call.
        string bid = "bot" + seatno;
        RoomSeat roomSeat = new RoomSeat();
        roomSeat.Roomid = roomid;
        roomSeat.Seatno = seatno;
        roomSeat.Id = bid;
        roomSeat.Type = 2;

        //服务器维护并备份bot
        OLFrameMain.current.AiRoomseat.Add(roomSeat);

        string roomSeatjson = JsonConvert.SerializeObject(roomSeat);

        ClientMethodController.current.addbotroom(roomid,bid,roomSeatjson);
    }
    public void btnbotcloseaction()
    {
        string roomid = OLFrameMain.current.Room.Roomid;
        string bid = "bot" + seatno;
        //服务器维护并备份bot
        List<RoomSeat> roomSeats = OLFrameMain.current.AiRoomseat;
        // From the back, so RemoveAt shifts no entry still to be checked.
        for(int i=roomSeats.Count-1;i>=0;i--)
        {
            RoomSeat roomSeat = roomSeats[i];
            // Matches on botId from setroomseat rather than on the rebuilt bid, and removes every
            // entry with that id, duplicates included.
            if(roomSeat.Id.Equals(botId)) {
                roomSeats.RemoveAt(i);
            }
        }
        ClientMethodController.current.removebotroom(roomid,bid);
    }
    public void init(int seatno)
    {
        this.seatno = seatno;
        // Resets the tile to the placeholder text and the empty-seat buttons, undoing whatever
        // setroomseat hid or showed.
        this.txtid.text = "id";
        if (OLFrameMain.current.ismaster())
        {
            btnbot.gameObject.SetActive(true);
        }
        else
        {
            btnbot.gameObject.SetActive(false);
        }
        btnjoin.gameObject.SetActive(true);
        btnbotclose.gameObject.SetActive(false);
    }

}
