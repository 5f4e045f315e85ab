/*
 * Parses each incoming message text, records the resulting state, and defers Unity UI or scene
 * work to the main thread. ClientMethod runs on SocketClient's receive thread. It drops repeated
 * message ids, splits the body on '|', updates OLFrameMain or the per-hero buffers directly, and
 * enqueues the command name. Update, on the main thread, dequeues at most one name per frame and
 * calls the matching menu, room or scene handler. personsync and personstatesync are not queued;
 * their entries wait in per-id lists until a reader drains them with getheromm or getheromstm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
///  SocketClientMethod 
/// </summary>
public class SocketClientMethod : MonoBehaviour
{
    public static SocketClientMethod current = null;
    
    /// <summary>
    /// Concurrent queue that hands command names from the receive thread to Update.
    /// </summary>
    ConcurrentQueue<string> methodquery= new ConcurrentQueue<string>();
    /// <summary>
    /// Per-hero buffers keyed by hero id; each list is also the lock object guarding its contents
    /// between the receive thread and the reader.
    /// </summary>
    MapT<string, List<HeroTB>> heromapt = new MapT<string, List<HeroTB>>();
    MapT<string, List<HeroState>> herostmapt = new MapT<string, List<HeroState>>();
    /// <summary>
    /// The last ten message ids seen, oldest first, used to drop repeated datagrams.
    /// </summary>
    List<string> udpids = new List<string>();
    void Awake()
    {
        current = this;
    }
    public List<HeroTB> getheromm(string id)
    {
        List<HeroTB> newht=new List<HeroTB> ();
        List<HeroTB> stored = heromapt.getValue(id);
        // Copying and clearing under the same lock the writer takes means no entry is lost or
        // returned twice between the copy and the clear.
        lock (stored)
        {
            newht.AddRange(stored);
            stored.Clear();
        }
        return newht;
    }
    public List<HeroState> getheromstm(string id)
    {
        List<HeroState> newht = new List<HeroState>();
        List<HeroState> stored = herostmapt.getValue(id);
        lock (stored)
        {
            newht.AddRange(stored);
            stored.Clear();
        }
        return newht;
    }
    /// <summary>
    /// Drops both buffers for an id; a later message for that id creates a fresh list.
    /// </summary>
    public void clean(string id)
    {
        herostmapt.remove(id);
        heromapt.remove(id);
    }
    public void ClientMethod(string str)
    {
        // "5|12#joinroom|5|{...}" gives the id "5|12" and the body "joinroom|5|{...}". Text
        // without '#' makes ss[1] throw, and SocketClient's receive loop catches the exception.
        string[] ss = str.Split(new char[] { '#' });
        string realid = ss[0];
        // A match against the last ten ids drops the message. The id is recorded before parsing,
        // so a message that later fails to parse still blocks its repeats.
        if (udpids.Contains(realid))
        {
            Debug.Log("客户端存在"+realid);
            return; }
        else {
            udpids.Add(realid);
            if (udpids.Count > 10)
            {
                udpids.RemoveAt(0);
            }
        }
         
        string[] strs =ss[1].Split(new char[]{'|' });
        switch (strs[0])
        {
            case "connect":
                // The connect reply's first field becomes the local id used in every later Send
                // prefix.
                OLFrameMain.current.Olid = strs[1];
                methodquery.Enqueue(strs[0]);
                break;
            case "createroom":
                // The server's createroom reply is answered at once with a joinroom for the
                // returned room id.
                ClientMethodController.current.joinroom(strs[1]);
                methodquery.Enqueue(strs[0]);
                break;
            case "joinroom":
                Debug.Log("cc");
                // Room is replaced when the joining id differs from the local Olid or no Room is
                // stored; otherwise the stored Room is reused.
                if (!strs[1].Equals(OLFrameMain.current.Olid) || OLFrameMain.current.Room == null)
                {
                    string jsonstr = strs[2];
                    
                    Room room = JsonConvert.DeserializeObject<Room>(jsonstr);
                    OLFrameMain.current.Room = room;
                }
                // The frame's game model and type come from whichever Room is now stored.
                Frame.FrameMain.current.GameModel = OLFrameMain.current.Room.Modelname;
                Frame.FrameMain.current.GameModelType = OLFrameMain.current.Room.Type;
                methodquery.Enqueue(strs[0]);
                break;
            case "findroom":
                OLFrameMain.current.Rooms = strs[1];
                methodquery.Enqueue(strs[0]);
                break;
            case "leftroom":
                OLFrameMain.current.Room=null;
                methodquery.Enqueue(strs[0]);
                break;
            case "setroomseat":
                string jsonstr2 = strs[1];
                // The payload is double-encoded: a JSON array of strings, each of which is itself
                // a RoomSeat JSON object, so each element is deserialized again. The new list
                // replaces Roomseats entirely.
                List<string> seatjsons = JsonConvert.DeserializeObject<List<string>>(jsonstr2);
                List<RoomSeat> myroomseats = new List<RoomSeat>();
                for (int j = 0; j < seatjsons.Count; j++)
                {
                    RoomSeat myroomseat = JsonConvert.DeserializeObject<RoomSeat>(seatjsons[j]);
                    myroomseats.Add(myroomseat);
                }
                OLFrameMain.current.Roomseats = myroomseats;
                methodquery.Enqueue(strs[0]);
                break;
            case "chooseperson":
                methodquery.Enqueue(strs[0]);
                break;
            case "setroomseathero":
                string jsonstr3 = strs[1];
                List<string> heroseatjsons = JsonConvert.DeserializeObject<List<string>>(jsonstr3);
                List<RoomSeat> myroomseats1 = new List<RoomSeat>();
                for (int j = 0; j < heroseatjsons.Count; j++)
                {
                    RoomSeat myroomseat = JsonConvert.DeserializeObject<RoomSeat>(heroseatjsons[j]);
                    myroomseats1.Add(myroomseat);
                }
                OLFrameMain.current.Roomseats = myroomseats1;
                methodquery.Enqueue(strs[0]);
                break;
            case "practiclechange":
                methodquery.Enqueue(strs[0]);
                break;
            case "personsync":
                // The id field strs[1] is not read; routing uses the Id inside the JSON.
                string jsonstr4 = strs[2];
                // Creating the list on first sight lets getheromm find it; entries accumulate
                // until drained.
                HeroTB heroTB = JsonConvert.DeserializeObject<HeroTB>(jsonstr4);
                if (!heromapt.containerKey(heroTB.Id))
                {
                    heromapt.put(heroTB.Id, new List<HeroTB>());
                }
                lock (heromapt.getValue(heroTB.Id)) heromapt.getValue(heroTB.Id).Add(heroTB);
                 
                break;
            case "personstatesync":
                string jsonstr5 = strs[2];
                HeroState heroState = JsonConvert.DeserializeObject<HeroState>(jsonstr5);
                if (!herostmapt.containerKey(heroState.Id))
                {
                    herostmapt.put(heroState.Id, new List<HeroState>());
                }
                lock (herostmapt.getValue(heroState.Id)) herostmapt.getValue(heroState.Id).Add(heroState);
                break;
            case "scenesync":
                // Only the initflog sub-command is recognised; other scenesync values are ignored.
                switch (strs[1])
                {
                    case "initflog":
                        methodquery.Enqueue("initflog");
                        break;
                }
                break;
             
        }
    }
    void Update()
    {
        try
        {
            string methodname;
            // At most one queued name is handled per frame, and the rest wait for later frames.
            // Names such as connect and createroom have no case here and are dequeued without
            // effect.
            if (methodquery.TryDequeue(out methodname))
            {
                switch (methodname)
                {
                    case "practiclechange":
                        SceneManager.LoadScene("olPractice");
                        
                        break;
                    case "joinroom":
                        OLMenuRoom.current.initRoom();
                        break;
                    case "leftroom":
                        OLMenuRoom.current.init();
                        break;
                    case "setroomseat":
                        RoomModel.current.setroomseats();
                        break;
                    case "chooseperson":
                        OLMenuRoom.current.initchoose();
                        break;
                    case "setroomseathero":
                        ChooseModel.current.personstateinit();
                        break;
                    case "findroom":
                        MainModel.current.flashroom();
                        break;
                    case "initflog":
                        Practice.TankManager.current.initflog();
                        break;
                }
            }
        }
        catch (System.Exception e)
        {
            // A handler exception is logged; the name is already dequeued, so it is not retried.
            Debug.Log(e);
        }
        
    }

    
}
