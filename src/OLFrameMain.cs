/*
 * Holds the client's online session state behind the static current set in Awake: the game mode,
 * the local id assigned by the server, and the current room and its seats. It also keeps a two-way
 * registry between names and Transforms in two maps that addTran and removeTran update together.
 * It supplies the fixed-point conversion used for positions in sync messages and the
 * length-prefixed byte framing that SocketClient uses for every datagram.
 */
using UnityEngine;
using System.Collections.Generic;
using Frame;
using System;
using System.Linq;
using System.Text;
/// <summary>
/// OLFrameMain 保存联机状态:本机ID,房间,座位
/// UDP发送包体标准
///1.ID#methodcontroller|XXX|XXX
///2.每个方法长度
///3.SocketClient 接收
///   methodcontroller: type|msg
/// </summary>
public class OLFrameMain:MonoBehaviour
{
    public static OLFrameMain current = null;
    void Awake()
    {
        current = this;
    }
    GameModel gameModelCh;//游戏模式
    /// <summary>
    /// Filled from the connect reply; SocketClient.Send prefixes every command with it, and
    /// ismaster compares it with Room.Roomid.
    /// </summary>
    string olid;//本机ID
    
    Room room;
    List<RoomSeat> roomseats;
    RoomSeat myroomseat;

    /// <summary>
    /// Raw room list text from the findroom reply, stored without parsing.
    /// </summary>
    string rooms;
    List<RoomSeat> aiRoomseat = new List<RoomSeat>();
    MapT<string, Transform> mapnametran = new MapT<string, Transform>();
    MapT<Transform, string> maptranname = new MapT<Transform, string>();
    


    public GameModel GameModelCh
    {
        get
        {
            return gameModelCh;
        }

        set
        {
            gameModelCh = value;
        }
    }

    public string Olid
    {
        get
        {
            return olid;
        }

        set
        {
            olid = value;
        }
    }

    public Room Room
    {
        get
        {
            return room;
        }

        set
        {
            room = value;
        }
    }

    public List<RoomSeat> Roomseats
    {
        get
        {
            return roomseats;
        }

        set
        {
            roomseats = value;
        }
    }

    public RoomSeat MyRoomSeat
    {
        get
        {
            return myroomseat;
        }

        set
        {
            myroomseat = value;
        }
    }

    public List<RoomSeat> AiRoomseat
    {
        get
        {
            return aiRoomseat;
        }

        set
        {
            aiRoomseat = value;
        }
    }

    public string Rooms
    {
        get
        {
            return rooms;
        }

        set
        {
            rooms = value;
        }
    }

    //判断是不是房主
    public bool ismaster()
    {
        // Offline no one is master; otherwise master means the local Olid equals the room id.
        // Throws if room is null.
        if(GameModelCh==GameModel.OFFLine)return false;
         return olid == room.Roomid;
    }
    //注册
    public void addTran(Transform trans,string name)
    {
        mapnametran.put(name,trans);
        maptranname.put(trans, name);
    }
    //移除
    public void removeTran(Transform trans, string name)
    {
        // Any exception from either map is swallowed; if the first removal throws, the second is
        // not attempted.
        try
        {
            mapnametran.remove(name);
            maptranname.remove(trans);
        }
        catch
        {
        }
        
    }
    //根据Transform取名称
    public string TrantoString(Transform tran)
    {
        if (maptranname.containerKey(tran))
        {
            return maptranname.getValue(tran);
        }
        // An unregistered Transform yields string.Empty, while StringtoTran returns null for an
        // unknown name.
        return string.Empty;
        
    }
    //根据名称取Transform
    public Transform StringtoTran(string name)
    {
        if (mapnametran.containerKey(name))
        {
            return mapnametran.getValue(name);
        }
        return null;
    }
    public static int floattoint(float z)
    {
        // Scales by 100 and truncates toward zero: 1.237 gives 123, and -0.005 gives 0.
        return (int)(z * 100);
    }
    public static float inttofloat(int x)
    {
        
        // Inverse of floattoint at a resolution of 0.01: 123 gives 1.23.
        return x * 0.01f;
    }
    //转成BYTE数组
    public static byte[] GetDataBytesWithLengthInfo(string data)
    {
        // The length counts UTF-8 bytes, not characters, so text with multi-byte characters gives
        // a larger length than string.Length.
        byte[] dataBytes = Encoding.UTF8.GetBytes(data);
        int contentLength = dataBytes.Length;
        // BitConverter writes the 4-byte length in the machine's byte order, and
        // SocketClient.Received reads it back with BitConverter.ToInt32 at offset 0. For "ab" the
        // result is 6 bytes: four length bytes holding 2, then the two UTF-8 bytes.
        byte[] lengthBytes = BitConverter.GetBytes(contentLength);
        return Enumerable.Concat(lengthBytes, dataBytes).ToArray();
    }
}
/// <summary>
/// 静态类,保存olgame参数信息
/// </summary>
public class OLStatic
{
    public const int Port = 7778;
    public OLStatic()
    {
    }
}
