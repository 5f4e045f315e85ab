/*
 * Drives the online entry menu. Start clears the right-hand panel and shows the left menu. It then
 * starts the menu music, muted when global music is off, and wires the four buttons. Hosting
 * starts a socket server and joins it as a client over loopback: on success it loads the olMenu
 * scene, and on failure it tears the server down. The server and client buttons each swap the left
 * menu for a prefab panel under modleparent. Exit tells the online game to close and loads the
 * Menu scene half a second later.
 */
using Entity.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OLMenuMain : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the instance, which lets ServerModel call CloseServer without holding a
    /// reference.
    /// </summary>
    public static OLMenuMain current = null;
    private AudioSource audioSource;
    public Button btnexit;
    public Button btnhost;
    public Button btnclent;
    public Button btnserver;

    public Transform leftmenu;
    public Transform modleparent;

    void Awake()
    {
        current = this;
    }
    private void Start()
    {
        cleanright();
        leftmenu.gameObject.SetActive(true);
        audioSource = Camera.main.GetComponent<AudioSource>();
        Util.AudioManager.current.PlayAudioAround(new Audio("menu_music", "scenemusic", audioSource));
        btnexit.onClick.AddListener(btnexitaction);
        btnserver.onClick.AddListener(btnserveraction);
        btnclent.onClick.AddListener(btnclentaction);
        btnhost.onClick.AddListener(btnhostaction);
        //判断音量是否全局关闭
        if (!Frame.VOLMain.current.Musicons)
        {
            Camera.main.GetComponent<AudioSource>().volume = 0;
        }
    }

    void btnhostaction()
    {
        // The port here must match the port hostaction uses to connect.
        SocketServer.getInstance().ServerInit(OLStatic.Port,hostaction);
    }

    /// <summary>
    /// This is the callback from ServerInit. Only the message "1" moves on; any other message
    /// leaves the menu as it is.
    /// </summary>
    void hostaction(string msg)
    {
        if (msg.Equals("1"))
        {
            cleanright();
            leftmenu.gameObject.SetActive(false);
            // The host joins its own server over loopback; if that connection fails, hostconnectaction
            // shuts the server down again.
            SocketClient.instance.ClientConnect("127.0.0.1",OLStatic.Port, hostconnectaction);
        }
    }

     /// <summary>
     /// Any message other than "1" counts as a failed join and runs CloseServer, which also clears
     /// the panel and shows the left menu again.
     /// </summary>
     void hostconnectaction(string msg)
    {
        if (msg.Equals("1"))
        {
            btnmainaction();
        }
        else
        {
            CloseServer();
        }
    }

    void btnserveraction()
    {
        SocketServer.getInstance().ServerInit(OLStatic.Port,serveraction);
    }

    /**
     *清理右侧界面 
     */
    void cleanright()
    {
        // Destroy removes objects only at the end of the frame, so childCount stays fixed during
        // the loop and every index i stays valid.
        for (int i = 0; i < modleparent.childCount; i++)
        {
            Destroy(modleparent.GetChild(i).gameObject);
        }
    }


    void serveraction(string msg)
    {
        if (msg.Equals("1"))
        {
            Model.AudioEffect.current.playmenueffec(Model.MenuEffect.change);
            cleanright();
            leftmenu.gameObject.SetActive(false);
            GameObject btnpref = Util.ResourcesManager.current.getGameObject("UIshow/online/btnServer");
            // Passing true keeps the prefab's world transform when parenting, so the next two
            // lines reset the scale to 1 and the local position to the prefab's own.
            GameObject gameObject = Instantiate(btnpref, modleparent, true);
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            gameObject.transform.localPosition = btnpref.transform.localPosition;

        }
    }

    void btnclentaction()
    {
        Model.AudioEffect.current.playmenueffec(Model.MenuEffect.change);
        cleanright();
        leftmenu.gameObject.SetActive(false);
        GameObject btnpref = Util.ResourcesManager.current.getGameObject("UIshow/online/btnclient");
        GameObject gameObject = Instantiate(btnpref, modleparent, true);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        gameObject.transform.localPosition = btnpref.transform.localPosition;
    }
    /**
     * 返回主界面
     */
    public void btnmainaction()
    {
        SceneManager.LoadScene("olMenu");
    }

    /**
     * 关闭服务器的连接
     */
    public void CloseServer()
    {
        // Closes the server and then the client, and shows the left menu again so another mode can
        // be picked.
        cleanright();
        SocketServer.getInstance().close();
        SocketClient.instance.close();
        leftmenu.gameObject.SetActive(true);
    }


    void btnexitaction()
    {
        Model.AudioEffect.current.playmenueffec(Model.MenuEffect.cancel);
        SocketClient.instance.closeOLgame();
        // Invoke finds exitevent by its name string, so renaming the method silently stops the
        // delayed scene load.
        Invoke("exitevent", 0.5f);
    }

    void exitevent()
    {
        SceneManager.LoadScene("Menu");
    }




}
