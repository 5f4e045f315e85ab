/*
 * One seat of a room, deserialized from the per-seat JSON strings in setroomseat and
 * setroomseathero replies; each reply's full list replaces OLFrameMain.Roomseats.
 */
using System;
using UnityEngine;
/// <summary>
/// 角色位置
/// </summary>
public class RoomSeat
{
    int seatno;//角色位置
    string id;//身份信息
    int type;//0 上线1 未上先2 AI3
    string roomid;
    string hero;//材料ID
    public RoomSeat()
    {
        // Starts as string.Empty, so a reply without a Hero key leaves an empty string rather than
        // null.
        hero = string.Empty;
        
    }
    public int Seatno
    {
        get
        {
            return seatno;
        }

        set
        {
            seatno = value;
        }
    }

    public string Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    public int Type
    {
        get
        {
            return type;
        }

        set
        {
            type = value;
        }
    }

    public string Roomid
    {
        get
        {
            return roomid;
        }

        set
        {
            roomid = value;
        }
    }

    public string Hero
    {
        get
        {
            return hero;
        }

        set
        {
            hero = value;
        }
    }
}
