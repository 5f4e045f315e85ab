/*
 * Owns the UDP socket for online play. ClientConnect opens the socket, starts a background receive
 * loop on the thread pool and sends the initial connect message. Send frames each command with the
 * local id and a running counter, then adds the length header from OLFrameMain. The receive loop
 * decodes each datagram and passes the text to SocketClientMethod.ClientMethod on that background
 * thread. Closing sets a flag and closes the socket, which ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// SocketClient
/// </summary>
public class SocketClient : MonoBehaviour
{
    public static SocketClient instance = null;

    private bool closeclient = false;
    private EndPoint serverEnd; //服务端Ip
    private IPEndPoint serveripend; //服务端Ip
    private SocketClientMethod clientmethod; //消息解析
    Socket clientSocket;//客户端Socket
    SocketCallback clientCallback;//回调函数
    bool clientconnect = false;
    /// <summary>
    /// Running counter added to every Send so each outgoing message carries a distinct prefix; it
    /// counts up to 1000001 and then restarts at 0.
    /// </summary>
    int inindex = 0;
    void Awake()
    {
        instance = this;
        // DontDestroyOnLoad keeps the connection and its two helper components alive across scene
        // loads; runInBackground keeps frames, and so the queued handlers, running while the
        // window is unfocused.
        DontDestroyOnLoad(this.gameObject);
        Application.runInBackground = true;
        this.gameObject.AddComponent<ClientMethodController>();
        clientmethod = this.gameObject.AddComponent<SocketClientMethod>();
    }
    //获取时间
    long gettime()
    {
        return DateTime.Now.Ticks;
    }
    /// <summary>
    /// 连接到服务端
    /// </summary>
    /// <param name="serverIp"></param>
    /// <param name="serverPort"></param>
    public void ClientConnect(string serverIp, int serverPort, SocketCallback cb)
    {
        try
        {
            closeclient = false;
            clientCallback = cb;
            clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            serveripend = new IPEndPoint(IPAddress.Parse(serverIp), serverPort);
            clientSocket.Connect(serveripend);
            
            // The callback gets "1" as soon as the socket is bound to the endpoint; Connect on a
            // datagram socket sends nothing, so this does not mean the server has answered.
            clientCallback("1");
            serverEnd = serveripend;
            ThreadPool.QueueUserWorkItem(new WaitCallback(Received), null);
            Debug.Log("连接成功");
            // The connect message has no id prefix because the id is only known from the server's
            // connect reply, which sets OLFrameMain.Olid.
            SendConnect(gettime()+"#connect");
        }
        catch
        {
            Debug.Log("IP或者端口号错误...");
        }
    }

    /// <summary>
    /// 　接受消息 
    /// </summary> 
    void Received(object obj)
    {
        while (true)
        {
            // Checked once per pass; a blocking ReceiveFrom is released when close() closes the
            // socket, and the resulting exception is caught before the flag is seen.
            if (closeclient) return;
            try
            {
                byte[] result = new byte[4096];

                // ReceiveFrom blocks this pool thread until a datagram arrives; only results
                // longer than the 4-byte length header are decoded. A stated length larger than
                // the bytes received throws, and the catch below drops that datagram and keeps
                // looping.
                int receive = clientSocket.ReceiveFrom(result, ref serverEnd);
 
                //有长度说明是接受到消息了
                if (receive > 4)
                {
                    //读取四个字节转int32为字符串长度
                    int messageLength = BitConverter.ToInt32(result, 0);

                    //读取对应长度字节码并解码做该结束
                    string str = Encoding.UTF8.GetString(result, 4, messageLength);
                    // Handling runs on this pool thread, not on Unity's main thread;
                    // SocketClientMethod defers Unity work to its Update.
                    Debug.Log("client:" + str);

                    //调用接受委托
                    clientmethod.ClientMethod(str);
                }
            }
            catch
            {
                 
            }
        }
    }

    /// <summary>
    /// 发送消息体
    /// </summary>
    /// <param name="str"></param>
    public void Send(string str)
    {
        // With Olid "7" and inindex 3, "findroom|1" becomes "7|3#findroom|1". Incoming messages
        // use the same shape, and SocketClientMethod uses the text before '#' for duplicate
        // checks.
        str = OLFrameMain.current.Olid+'|'+inindex+"#" + str;
        if (inindex > 1000000)
        {
            inindex = 0;
        }
        else
        {
            inindex++;
        }
        byte[] result = new byte[4096];
        // A failed SendTo is tried twice more with the same bytes; a third failure is dropped
        // silently.
        try
        {
            result = OLFrameMain.GetDataBytesWithLengthInfo(str);

            clientSocket.SendTo(result, serverEnd);
        }
        catch
        {
            try
            {
                clientSocket.SendTo(result, serverEnd);
            }
            catch {
                try
                {
                    clientSocket.SendTo(result, serverEnd);
                }
                catch { }
            }
        }
    }
    /// <summary>
    /// 发送消息体
    /// </summary>
    /// <param name="str"></param>
    public void SendConnect(string str)
    {
        byte[] result = new byte[4096];
        try
        {
            result = OLFrameMain.GetDataBytesWithLengthInfo(str);

            clientSocket.SendTo(result, serverEnd);
        }
        catch
        {
            try
            {
                clientSocket.SendTo(result, serverEnd);
            }
            catch
            {
                try
                {
                    clientSocket.SendTo(result, serverEnd);
                }
                catch { }
            }
        }
    }
    /// <summary>
    /// 关闭联机
    /// </summary>
    public void closeOLgame()
    {
        // Destroying the GameObject runs OnDestroy, which closes the socket, and also removes the
        // two components added in Awake.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 离开
    /// </summary>
    void OnApplicationQuit()
    {
        close();
    }
    /// <summary>
    /// 离开
    /// </summary>
    void OnDestroy()
    {
        close();
    }
    /// <summary>
    /// 离开
    /// </summary>
    public void close()
    {
        try
        {
            if (clientSocket != null)
            {
                
                // The flag is set before the socket closes, so the receive loop returns on its
                // next pass instead of waiting again.
                this.closeclient = true;

                clientSocket.Close();
                CancelInvoke("clientclose");
            }
            // Clearing the reference turns the second call, when both OnApplicationQuit and
            // OnDestroy run, into a no-op.
            clientSocket = null;
        }
        catch
        {

        }

    }
}
