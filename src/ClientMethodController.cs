/*
 * Builds the pipe-delimited command strings the client sends to the server and hands each one to
 * SocketClient.instance.Send, which adds the sender prefix and the length header. Arguments are
 * joined as given, so a value containing '|' reaches the receiver as extra fields. Awake publishes
 * the instance through the static current, which the socket and hero sync code use to reach these
 * methods; SocketClient adds this component to its own GameObject. Only setroomseat is throttled,
 * by a flag that a delayed Invoke reopens.
 */
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// ClientMethodController 
/// </summary>
public class ClientMethodController : MonoBehaviour
{
    public static ClientMethodController current = null;
    /// <summary>
    /// Gate for setroomseat: true means a send is allowed; it stays false for 0.2 s after each
    /// accepted send.
    /// </summary>
    bool setroomseatlock = true;
    void Awake()
    {
        current = this;
    }
    public void findroom() {
        SocketClient.instance.Send("findroom|1");
    }
    //createroom|roomid|msg
    public void createroom(string roomid,string msg,int length)
    {
        SocketClient.instance.Send("createroom|"+roomid+"|"+msg+"|"+length);
    }
    //joinroom|roomid|olid
    public void joinroom(string roomid)
    {
        // The local id comes from OLFrameMain, which the connect reply fills; before that reply
        // Olid is null and concatenates as an empty field.
        SocketClient.instance.Send("joinroom|" + roomid + "|"+OLFrameMain.current.Olid); 
    }
    //leftroom|roomid|id
    public void leftroom(string roomid,string id)
    {
        SocketClient.instance.Send("leftroom|" + roomid + "|" + id);
    }
    //setroomseat|roomid|id|msg
    public void setroomseat(string roomid, string id,string msg)
    {
        if (setroomseatlock)
        {
            SocketClient.instance.Send("setroomseat|" + roomid + "|"+id+"|" + msg);
            setroomseatlock = false;
            // Calls made while the gate is closed are dropped, not queued: with calls at 0, 0.1
            // and 0.25 s only the first and third are sent. Invoke counts the delay in scaled game
            // time.
            Invoke("resetroomseat",0.2f);
        }
    }
    void resetroomseat()
    {
        setroomseatlock = true;
    }
    //addbotroom|roomid|botname|botmsg
    public void addbotroom(string roomid, string botname,string botmsg)
    {
        SocketClient.instance.Send("addbotroom|" + roomid + "|" + botname + "|" + botmsg);
    }
    //removebotroom|roomid|botname
    public void removebotroom(string roomid, string botname)
    {
        SocketClient.instance.Send("removebotroom|" + roomid + "|" + botname);
    }
    //syncroomseat|roomid
    public void syncroomseat(string roomid)
    {
        SocketClient.instance.Send("syncroomseat|" + roomid);
    }
    //chooseperson|roomid
    public void chooseperson(string roomid)
    {
        SocketClient.instance.Send("chooseperson|" + roomid);
    }

    //setroomseathero|roomid|id|msg
    public void setroomseathero(string roomid, string id,string msg)
    {
        SocketClient.instance.Send("setroomseathero|" + roomid + "|" + id+"|"+ msg);
    }
    //setroomseatnbot|roomid|id|msg
    public void setroomseatbot(string roomid, string id,string msg)
    {
        SocketClient.instance.Send("setroomseatnbot|" + roomid + "|" + id + "|" + msg);
    }
    //practiclechange|roomid|0
    public void practiclechange(string roomid)
    {
        SocketClient.instance.Send("practiclechange|" + roomid+"|0");
    }
    //personsync|roomid|id|msg
    public void personsync(string roomid,string id,string msg)
    {
        SocketClient.instance.Send("personsync|" + roomid + "|" + id+"|"+msg);
    }
    //personstatesync|roomid|id|msg
    public void personstatesync(string roomid, string id, string msg)
    {
        SocketClient.instance.Send("personstatesync|" + roomid + "|" + id + "|" + msg);
    }
    //scenesync|roomid|msg
    //scenesync|initflog
    public void scenesync(string roomid,string msg)
    {
        SocketClient.instance.Send("scenesync|" + roomid +"|"+ msg);
    }
}
