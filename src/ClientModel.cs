/*
 * Runs the connection panel for joining a host. One button connects to a typed IP on the fixed
 * OLStatic.Port, a second to a typed IP and port, and a third closes the server connection. A
 * reply of "1" hides the panel and opens the main menu.
 */
using Frame;
using UnityEngine;
using UnityEngine.UI;

public class ClientModel : MonoBehaviour
{
    public Button btnjyconnect, btngyconnect, btndisconnect;
    public InputField inputipjy, inputgyip, inputgyport;
    public Transform connecttran;



    private void Start()
    {
        btnjyconnect.onClick.AddListener(btnjyconnectaction);
        btngyconnect.onClick.AddListener(btngyconnectaction);
        btndisconnect.onClick.AddListener(btndisconnectaction);
    }
    /// <summary>
    /// 用真实ip连接
    /// </summary>
    private void btnjyconnectaction()
    {
        string ip = inputipjy.text;
        //连接
        SocketClient.instance.ClientConnect(ip, OLStatic.Port, connectionaction);
    }
    private void connectionaction(string msg)
    {
        // Any other reply leaves the panel open, so the player can try again.
        if (msg.Equals("1"))
        {
            connecttran.gameObject.SetActive(false);
            OLMenuMain.current.btnmainaction();
        }
    }
    /// <summary>
    /// 用虚拟ip连接
    /// </summary>
    private void btngyconnectaction()
    {
        string ip = inputgyip.text;
        // int.Parse throws if the port field is not a whole number, and then no connection is
        // attempted.
        string portstr = inputgyport.text;
        //连接
        SocketClient.instance.ClientConnect(ip, int.Parse(portstr), connectionaction);
    }
    /// <summary>
    /// 关闭服务器连接
    /// </summary>
    private void btndisconnectaction()
    {
        OLMenuMain.current.CloseServer();
    }
}
