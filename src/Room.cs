/*
 * Room information that arrives as JSON in the joinroom reply and is deserialized by Newtonsoft
 * into the public properties. SocketClientMethod copies Modelname and Type into the frame's game
 * model settings. OLFrameMain compares Roomid with the local id to decide whether this client is
 * master.
 */
using System;
using UnityEngine;
/// <summary>
/// 房间信息
/// </summary>
public class Room
{
    string roomid;//房间ID
    string modelname;//场景实例ID
    int length;//场景长度
    int type;//0 ,1
    int maplength;//目标长度
    public Room()
    {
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

    public string Modelname
    {
        get
        {
            return modelname;
        }

        set
        {
            modelname = value;
        }
    }

    public int Length
    {
        get
        {
            return length;
        }

        set
        {
            length = value;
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

    public int Maplength
    {
        get
        {
            return maplength;
        }

        set
        {
            maplength = value;
        }
    }
}
