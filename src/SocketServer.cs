/*
 * Runs a UDP server for online rooms. ServerInit binds the port, reports "1" through the callback
 * and starts Receive on a thread-pool thread. Receive reads length-prefixed UTF-8 datagrams, skips
 * repeated message keys and passes the sender's id and the body to ServerMethod, which dispatches
 * on the first '|' field. The handlers keep rooms, their players, bots and seat JSON in maps keyed
 * by room id and client id, and push updates to the stored endpoints of a room's players. All
 * handlers run on the receive thread, one message at a time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class SocketServer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by getInstance, so the server is reachable only after this
    /// component has woken.
    /// </summary>
    private static SocketServer instance = null;
    private Socket serverSocket; // 服务端socket 
    private SocketCallback serverCallback;//服务端回调方法
    /// <summary>
    /// Maps each client id to the endpoint its datagrams came from. It is filled on connect and
    /// used for every reply.
    /// </summary>
    private MapT<string, EndPoint> clientmapt;//当前连接的客户端列表
    /// <summary>
    /// Pool of ids still free to hand out; each connect takes the first one.
    /// </summary>
    private List<string> idlist;
    /// <summary>
    /// Lists the rooms that findroom reports to clients; roomsizesync keeps only rooms with free
    /// places in it.
    /// </summary>
    List<string> showroomids;//房间id列表
    /// <summary>
    /// Maps each client id to the id of the room it joined. It is written on join and cleared on
    /// leave.
    /// </summary>
    MapT<string, string> clientroom;//玩家加入的房间
    /// <summary>
    /// Maps each room id to its ServerRoom, which holds the players, bots, seat JSON and limit.
    /// </summary>
    MapT<string, ServerRoom> roommapT;//房间状态列表
    /// <summary>
    /// Set by close to end the Receive loop.
    /// </summary>
    bool closeclient = false;
    /// <summary>
    /// 标记key为key的数据已经传完
    /// </summary>
    private List<string> datas = new List<string>();
    /// <summary>
    /// Overwritten by each ReceiveFrom call with the sender's address.
    /// </summary>
    public EndPoint clientEnd;
    /// <summary>
    /// Counter placed in the key of each Send message, so consecutive messages get different keys.
    /// </summary>
    private int index;

    public static SocketServer getInstance()
    {
        return instance;
    }
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 初始化服务端
    /// </summary>
    public void ServerInit(int port, SocketCallback cb)
    {
        try
        {
            // Reset so that a server started again after close runs its receive loop.
            closeclient = false;
            //测试使用id
            idlist = new List<string>();
            string[] cnids = new string[] { "a", "b", "c", "d","e" ,"f","g","h","i","j"};
            // Builds 30 ids from the loop number plus a letter that cycles every ten, e.g. i = 12
            // gives "client12c".
            for (int i = 0; i < 30; i++)
            {

                int cnidindex = i % 10;

                idlist.Add("client" + i + cnids[cnidindex]);
            }
            serverCallback = cb;
            //1 实例化Socket
            //创建一个 socket  用于监听客户端的连接请求
            serverSocket = new Socket(AddressFamily.InterNetwork,
                                                   SocketType.Dgram, ProtocolType.Udp);
            //创建一个 侦听 端口对象
            IPEndPoint point = new IPEndPoint(IPAddress.Any, port);
            //让serverSocket监听叫做 point的端口对象
            serverSocket.Bind(point);
            // Success is reported only after Bind. If anything here throws, the failure is logged
            // and the callback is not called.
            serverCallback("1");
            Debug.Log("创建服务器成功");
            // Any address with port 0 is only a starting value; ReceiveFrom replaces it with each
            // sender's address.
            clientEnd = new IPEndPoint(IPAddress.Any, 0);

            clientmapt = new MapT<string, EndPoint>();
            // Starts the receive loop on a thread-pool thread; ServerMethod and all handlers run
            // on that thread.
            ThreadPool.QueueUserWorkItem(Receive);

            showroomids = new List<string>();
            roommapT = new MapT<string, ServerRoom>();
            clientroom = new MapT<string, string>();
        }
        catch
        {
            Debug.Log("创建服务器失败");
        }
    }
    long gettime()
    {
        // The tick count gives the connect reply a fresh key each time, much as Send's counter
        // does for other messages.
        return System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// 监听数据
    /// </summary>
    /// <param name="obj"></param>
    void Receive(object obj)
    {
        while (true)
        {
            // close sets this flag and then closes the socket. The blocking ReceiveFrom then
            // throws, the catch swallows it, and the next pass returns here.
            if (closeclient)
            {
                return;
            }
            try
            {
                byte[] buffer = new byte[1024 * 4];
                //远程客户端的网络地址对象
                int length = serverSocket.ReceiveFrom(buffer, ref clientEnd);
                // Datagrams of 4 bytes or fewer carry no body and are ignored.
                if (length > 4)
                {
                    //转换为字符串
                    int datalength = BitConverter.ToInt32(buffer, 0);
                    string str = Encoding.UTF8.GetString(buffer, 4, datalength);
                    // keys[0] is the message key and keys[1] the body. The key's first '|' field
                    // is the sender's client id.
                    string[] keys = str.Split('#');
                    //已经传过的数据不再传递
                    if (!datas.Contains(keys[0]))
                    {
                        datas.Add(keys[0]);
                        if (datas.Count > 30)
                        {
                            datas.RemoveAt(0);
                        }
                        string[] datekeys = keys[0].Split('|');
                        ServerMethod(clientEnd, datekeys[0], keys[1]);
                    }

                }
            }
            catch
            {

            }
        }
    }

   
    /// <summary>
    /// 发信
    /// </summary>
    /// <param name="msg"></param>
    void Send(EndPoint socket, string msg)
    {
        // The "server" prefix plus the counter becomes the key the receiver sees, e.g.
        // "server7#setroomseat|[...]".
        msg = "server" + index + "#" + msg;
        byte[] buffer = new byte[1024 * 4];
        try
        {
            // GetDataBytesWithLengthInfo builds the datagram. A failing SendTo is tried twice
            // more, and a third failure is dropped.
            buffer = OLFrameMain.GetDataBytesWithLengthInfo(msg);
            serverSocket.SendTo(buffer, socket);
        }
        catch
        {
            try
            {
                serverSocket.SendTo(buffer, socket);
            }
            catch
            {
                try
                {
                    serverSocket.SendTo(buffer, socket);
                }
                catch
                {
                }
            }
        }

        // The counter restarts at 0 once it passes 1000000.
        if (index > 1000000)
        {
            index = 0;
        }
        else
        {
            index = index + 1;
        }
    }
    /// <summary>
    /// Sends msg as given, without adding a key; the caller supplies its own key, as the connect
    /// reply does.
    /// </summary>
    void SendWithout(EndPoint socket, string msg)
    {
        byte[] buffer = new byte[1024 * 4];
        try
        {
            buffer = OLFrameMain.GetDataBytesWithLengthInfo(msg);
            serverSocket.SendTo(buffer, socket);
        }
        catch
        {
            try
            {
                serverSocket.SendTo(buffer, socket);
            }
            catch
            {
                try
                {
                    serverSocket.SendTo(buffer, socket);
                }
                catch
                {
                }
            }
        }
    }
    /// <summary>
    /// 服务端收信方法
    /// </summary>
    /// <param name="str"></param>
    private void ServerMethod(EndPoint socket, string rid, string str)
    {
        //从msg筛选消息
        string[] strs = str.Split('|');
        // strs[0] is the command and the following fields are its arguments, e.g.
        // "joinroom|roomid|clientid". rid is the sender's id taken from the message key. Unknown
        // commands are ignored.
        switch (strs[0])
        {
            case "connect":
                // An endpoint that is already registered gets no new id and no reply.
                if (clientmapt.containerValue(socket))
                {
                    return;
                }
                // Once all 30 ids are taken, this indexing throws and Receive's catch drops the
                // request.
                string id = idlist[0];
                idlist.RemoveAt(0);

                clientmapt.put(id, socket);
                // The reply key is the current tick count rather than the Send counter.
                SendWithout(socket, gettime() + "#" + "connect" + "|" + id);
                break;
            case "createroom":
                // strs[3] must be an integer limit; otherwise int.Parse throws and Receive's catch
                // drops the message.
                createroom(rid, strs[1], strs[2], int.Parse(strs[3]));
                break;
            case "joinroom":
                joinroom(rid, strs[1], strs[2]);
                break;
            case "findroom":
                findroom(rid);
                break;
            case "leftroom":
                leftroom(rid, strs[1], strs[2]);
                break;
            case "setroomseat":
                setroomseat(strs[1], strs[2], strs[3]);
                break;
            case "syncroomseat":
                // This overload answers only the sender, while the other handlers broadcast
                // through the single-argument overload.
                syncroomset(rid, strs[1]);
                break;
            case "addbotroom":
                addbotroom(strs[1], strs[2], strs[3]);
                break;
            case "removebotroom":
                removebotroom(strs[1], strs[2]);
                break;
            case "chooseperson":

                chooseperson(strs[1]);
                break;
            case "setroomseathero":
                setroomseathero(strs[1], strs[2], strs[3]);
                break;
            case "setroomseatnbot":
                setroomseatnbot(strs[1], strs[2], strs[3]);
                break;
            case "practiclechange":
                practiclechange(strs[1], strs[2]);
                break;
            case "personsync":
                personsync(strs[1], strs[2], strs[3]);
                break;
            case "personstatesync":
                personstatesync(strs[1], strs[2], strs[3]);
                break;
            case "scenesync":
                scenesync(strs[1], strs[2]);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 机器人同步
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="botid"></param>
    /// <param name="botmsg"></param>
    void addbotroom(string roomid, string botid, string botmsg)
    {
        // Stores the bot and its seat JSON, updates whether the room is listed, and sends the new
        // seat list to every player.
        ServerRoom room = roommapT.getValue(roomid);
        room.Bots.Add(botid);
        room.Botsseat.put(botid, botmsg);
        roomsizesync(room);
        syncroomset(roomid);
    }

    void removebotroom(string roomid, string botid)
    {
        ServerRoom room = roommapT.getValue(roomid);
        room.Bots.Remove(botid);
        room.Botsseat.remove(botid);
        // Removing a bot can bring the room back under its limit and so back into the lobby list.
        roomsizesync(room);
        syncroomset(roomid);
    }

    void setroomseatnbot(string roomid, string id, string msg)
    {
        ServerRoom room = roommapT.getValue(roomid);
        // Only the bot's seat JSON is replaced; the list then goes out under the setroomseathero
        // command.
        room.Botsseat.put(id, msg);
        syncroomsethero(roomid);
    }

    void scenesync(string roomid, string msg)
    {
        ServerRoom room = roommapT.getValue(roomid);
        // Relays the message to every id in Pls, with no check of which client sent it.
        List<string> plps = room.Pls;
        for (int i = 0; i < plps.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(plps[i]);
            Send(socket, "scenesync" + "|" + msg);
        }
    }
    void personstatesync(string roomid, string id, string msg)
    {
        ServerRoom room = roommapT.getValue(roomid);
        List<string> plps = room.Pls;
        for (int i = 0; i < plps.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(plps[i]);

            // Every player in the room receives the id and the state unchanged.
            Send(socket, "personstatesync" + "|" + id + "|" + msg);
        }
    }
    void personsync(string roomid, string id, string msg)
    {
        ServerRoom room = roommapT.getValue(roomid);
        List<string> plps = room.Pls;
        for (int i = 0; i < plps.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(plps[i]);

            // Every player in the room receives the person id and message unchanged.
            Send(socket, "personsync" + "|" + id + "|" + msg);
        }
    }
    /// <summary>
    /// 房间信息更新，方便添加房间
    /// </summary>
    /// <param name="room"></param>
    void roomsizesync(ServerRoom room)
    {
        // Players and bots both fill places. For example, with limit 4, two players and one bot
        // keep the room listed, and a second bot removes it.
        int size = room.Pls.Count + room.Bots.Count;
        int limit = room.Limit;
        string roomid = room.Roomid;
        if (size < limit)
        {
            if (!showroomids.Contains(roomid))
            {
                showroomids.Add(roomid);
            }
        }
        else
        {
            if (showroomids.Contains(roomid))
            {
                showroomids.Remove(roomid);
            }
        }
    }
    /// <summary>
    /// 设置房间人员位置信息
    /// </summary>
    /// <param name="roomid"></param>
    void syncroomset(string roomid)
    {
        ServerRoom room = roommapT.getValue(roomid);
        List<string> sns = new List<string>();
        // Players' seat JSON comes first, then the bots', all serialized as one JSON array of
        // strings.
        sns.AddRange(room.Plsseat.getValues());
        sns.AddRange(room.Botsseat.getValues());
        string msg = Newtonsoft.Json.JsonConvert.SerializeObject(sns);
        for (int i = 0; i < room.Pls.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(room.Pls[i]);
            Send(socket, "setroomseat" + "|" + msg);
        }
    }
    /// <summary>
    /// 设置房间人员位置信息
    /// </summary>
    /// <param name="rid"></param>
    /// <param name="roomid"></param>
    public void syncroomset(string rid, string roomid)
    {
        ServerRoom room = roommapT.getValue(roomid);
        List<string> sns = new List<string>();
        sns.AddRange(room.Plsseat.getValues());
        sns.AddRange(room.Botsseat.getValues());
        string msg = Newtonsoft.Json.JsonConvert.SerializeObject(sns);
        // No reply is sent when the sender id is unknown.
        if (clientmapt.containerKey(rid))
        {
            EndPoint socket = clientmapt.getValue(rid);
            Send(socket, "setroomseat" + "|" + msg);
        }
    }
    /// <summary>
    /// 设置房间人员位置信息
    /// </summary>
    /// <param name="roomid"></param>
    void syncroomsethero(string roomid)
    {
        ServerRoom room = roommapT.getValue(roomid);
        List<string> sns = new List<string>();
        sns.AddRange(room.Plsseat.getValues());
        sns.AddRange(room.Botsseat.getValues());
        string msg = Newtonsoft.Json.JsonConvert.SerializeObject(sns);
        for (int i = 0; i < room.Pls.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(room.Pls[i]);
            // Sends the same list as syncroomset, but under the setroomseathero command.
            Send(socket, "setroomseathero" + "|" + msg);
        }
    }
    /// <summary>
    /// 地图改变
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="mapid"></param>
    void practiclechange(string roomid, string mapid)
    {
        ServerRoom room = roommapT.getValue(roomid);
        for (int i = 0; i < room.Pls.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(room.Pls[i]);
            // mapid is passed through unchanged to every player.
            Send(socket, "practiclechange" + "|" + mapid);
        }
    }
    /// <summary>
    /// 修改人物选择
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="id"></param>
    /// <param name="msg"></param>
    void setroomseathero(string roomid, string id, string msg)
    {
        ServerRoom room = roommapT.getValue(roomid);
        // Replaces the player's seat JSON with the version carrying the hero, then broadcasts the
        // whole list.
        room.Plsseat.put(id, msg);
        syncroomsethero(roomid);
    }
    /// <summary>
    /// 选取人物
    /// </summary>
    /// <param name="roomid"></param>
    void chooseperson(string roomid)
    {
        ServerRoom room = roommapT.getValue(roomid);
        // Nothing is sent while no player holds a seat; otherwise every player receives
        // "chooseperson|1".
        if (room.Plsseat.getKeys().Count <= 0)
        {           
            return;
        }
        for (int i = 0; i < room.Pls.Count; i++)
        {
            EndPoint socket = clientmapt.getValue(room.Pls[i]);
            Send(socket, "chooseperson" + "|1");
        }
    }
    /// <summary>
    /// 修改位置
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="id"></param>
    /// <param name="msg"></param>
    void setroomseat(string roomid, string id, string msg)
    {
        Debug.Log("Server:" + msg);
        ServerRoom room = roommapT.getValue(roomid);
        // The client's seat JSON replaces its previous entry, and then every player receives the
        // new list.
        room.Plsseat.put(id, msg);
        syncroomset(roomid);
    }
    /// <summary>
    /// 离开房间
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="id"></param>
    void leftroom(string rid, string roomid, string id)
    {
        ServerRoom room = roommapT.getValue(roomid);
        //创建者离开则删除房间
        if (id.Equals(roomid))
        {
            // Room ids equal the creator's client id, so when the creator leaves, every player is
            // notified and has its room entry cleared, and the room is removed from the list and
            // the map.
            List<string> pls = room.Pls;
            for (int i = 0; i < pls.Count; i++)
            {
                clientroom.remove(pls[i]);
                EndPoint socketclient = clientmapt.getValue(pls[i]);
                Send(socketclient, "leftroom" + "|1");
            }
            showroomids.Remove(roomid);
            roommapT.remove(roomid);
        }
        else
        {
            //玩家离开
            room.Pls.Remove(id);
            room.Plsseat.remove(id);
            clientroom.remove(id);
            // Only the leaving client is told here; the remaining players receive the updated seat
            // list below.
            if (clientmapt.containerKey(rid))
            {
                EndPoint socketclient = clientmapt.getValue(rid);
                Send(socketclient, "leftroom" + "|1");
            }
            roomsizesync(room);
            syncroomset(roomid);
        }
    }
    /// <summary>
    /// 创建房间
    /// </summary>
    /// <param name="msg"></param>
    public void createroom(string rid, string roomid, string msg, int limit)
    {
        // The room is listed at once, with the limit taken from the message; the sender then
        // receives the room id.
        showroomids.Add(roomid);
        ServerRoom room = new ServerRoom();
        room.Roomid = roomid;
        room.Limit = limit;
        room.RoomMessage = msg;
        roommapT.put(roomid, room);
        if (clientmapt.containerKey(rid))
        {
            EndPoint socket = clientmapt.getValue(rid);
            Send(socket, "createroom" + "|" + roomid);
        }
    }
    /// <summary>
    /// 加入房间
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="id"></param>
    void joinroom(string rid, string roomid, string id)
    {
        ServerRoom room = roommapT.getValue(roomid);
        // Players and bots both count toward the limit, and a full room gets no reply at all.
        int size = room.Pls.Count + room.Bots.Count;
        int limit = room.Limit;
        if (size >= limit)
        {
            //房间已满
            return;
        }
        room.Pls.Add(id);
        // The joiner receives the room id and the stored room JSON. The room then leaves the lobby
        // list if it is now full.
        clientroom.put(id, roomid);
        string msg = room.RoomMessage;
        if (clientmapt.containerKey(rid))
        {
            EndPoint socket = clientmapt.getValue(rid);
            Send(socket, "joinroom" + "|" + roomid + "|" + msg);
        }
        roomsizesync(room);
    }
    /// <summary>
    /// 查找房间列表
    /// </summary>
    /// <param name="rid"></param>
    void findroom(string rid)
    {
        string str = string.Empty;
        // Ids are joined with commas, e.g. "client0a,client3d", or left as an empty string when no
        // room is listed; MainModel.flashroom splits on the same comma.
        if (showroomids.Count > 0)
        {
            for (int i = 0; i < showroomids.Count; i++)
            {
                str = str + showroomids[i];
                if (i < showroomids.Count - 1)
                {
                    str = str + ",";
                }
            }
        }
        if (clientmapt.containerKey(rid))
        {
            EndPoint socket = clientmapt.getValue(rid);
            Send(socket, "findroom" + "|" + str);
        }

    }
    private void OnApplicationQuit()
    {
        // Both OnApplicationQuit and OnDestroy close the socket, so the receive thread stops.
        close();
    }
    private void OnDestroy()
    {
        close();
    }
    public void close()
    {
        try
        {
            if (serverSocket != null)
            {
                // The flag is set before Close, so the loop exits instead of reading again after
                // the socket fails.
                closeclient = true;
                serverSocket.Close();
            }
            serverSocket = null;
        }
        catch
        {

        }
    }

}
