/*
 * Runs the lobby screen. Once per second it asks the server for the open rooms, and flashroom
 * rebuilds the list from the comma-separated ids in OLFrameMain.current.Rooms, one RoomListModel
 * row per id. Its buttons either open the room-creation panel on the canvas or close both sockets
 * and return to the connection scene.
 */
using Model;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;
public class MainModel : MonoBehaviour
{

    public static MainModel current = null;
    public Button btnclose,btncreate;
    public Transform roomlists;
    private void Awake()
    {
        current = this;
    }
    void Start()
    {
        btnclose.onClick.AddListener(btncloseaction);
        btncreate.onClick.AddListener(btncreateaction);
        // The first request goes out after one second, then another every second while this
        // behaviour exists.
        InvokeRepeating("sendroomflash", 1f, 1f);
    }

    private void btncloseaction()
    {
        AudioEffect.current.playmenueffec(MenuEffect.cancel);
        //关闭连接
        SocketServer.getInstance().close();
        SocketClient.instance.close();
        SceneManager.LoadScene("olConnect");
    }


    void btncreateaction()
    {
        AudioEffect.current.playmenueffec(MenuEffect.cancel);
        GameObject prefabcr = ResourcesManager.current.getGameObject("UIshow/online/createroom");
        // The panel is parented to the object named Canvas. Its local scale and position are then
        // reset to the prefab's layout.
        GameObject go = GameObject.Instantiate(prefabcr, GameObject.Find("Canvas").transform, true);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = prefabcr.transform.localPosition;
    }


    public void sendroomflash()
    {
        // Any exception from the request is dropped, so a failed poll simply waits for the next
        // tick.
        try
        {
            ClientMethodController.current.findroom();
        }
        catch
        {

        }
    }
    /// <summary>
    /// 刷新房间信息
    /// </summary>
    public void flashroom()
    {
        string rooms = OLFrameMain.current.Rooms;
        for (int i = 0; i < roomlists.childCount; i++)
        {
            Destroy(roomlists.GetChild(i).gameObject);
        }
        // An empty string means there are no open rooms, so the list stays cleared. Otherwise, for
        // example, "a,b" gives two rows.
        if (rooms.Length <= 0)
        {
            return;
        }
        string[] roomls = rooms.Split(',');

        for (int i = 0; i < roomls.Length; i++)
        {
            GameObject obj = ResourcesManager.current.getGameObject("UIshow/online/roomlist");
            GameObject o = GameObject.Instantiate(obj, roomlists, true);
            o.transform.localScale = new Vector3(1, 1, 1);
            o.GetComponent<RoomListModel>().init(roomls[i]);
        }
    }
}
