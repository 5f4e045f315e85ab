/*
 * Runs one row of the lobby room list: it shows a room id with a room label and sends joinroom for
 * that id when clicked.
 */
using Frame;
using UnityEngine;
using UnityEngine.UI;

public class RoomListModel : MonoBehaviour
{
    public Text title;
    public Button btnjoin;
    private string roomid;
    public void init(string roomid)
    {
        this.roomid = roomid;
        title.text = roomid + "的房间";
        btnjoin.onClick.AddListener(btnjoinaction);
    }

    private void btnjoinaction()
    {
        ClientMethodController.current.joinroom(roomid);
    }
}
