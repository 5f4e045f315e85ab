/*
 * Manages the online room scene's btnchose area, which holds one panel at a time. init shows the
 * main panel, initRoom the room panel and initchoose the choose panel, and each first destroys
 * whatever is already there. initRoom also fills its panel through RoomModel and asks
 * ClientMethodController to sync the seats of the current room. Start plays the menu music, mutes
 * it when music is off globally, wires the close button and shows the main panel. Closing tells
 * the online game to close and returns to the Menu scene after half a second.
 */
using Entity.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

public class OLMenuRoom : MonoBehaviour
{
    public static OLMenuRoom current = null;
    public Transform btnchose;
    public Button btnclose;
    private AudioSource audioSource;

    void Awake()
    {
        current = this;
    }
    void Start()
    {
        audioSource = Camera.main.GetComponent<AudioSource>();
        Util.AudioManager.current.PlayAudioAround(new Audio("menu_music", "scenemusic", audioSource));
        //判断音量是否全局关闭
        if (!Frame.VOLMain.current.Musicons)
        {
            Camera.main.GetComponent<AudioSource>().volume = 0;
        }
        btnclose.onClick.AddListener(btncloseaction);
        init();
    }

    public void init()
    {
        for (int i = 0; i < btnchose.childCount; i++)
        {
            Destroy(btnchose.GetChild(i).gameObject);
        }
        // Destroy takes effect only at frame end, so until then the new panel sits beside the old
        // children in btnchose.
        GameObject btnpref = ResourcesManager.current.getGameObject("UIshow/online/btnmain");
        GameObject gameObject = Instantiate(btnpref, btnchose, true);
        gameObject.transform.localScale = btnpref.transform.localScale;
        gameObject.transform.localPosition = btnpref.transform.localPosition;
    }
    public void initRoom()
    {
        for (int i = 0; i < btnchose.childCount; i++)
        {
            Destroy(btnchose.GetChild(i).gameObject);
        }
        GameObject btnpref = ResourcesManager.current.getGameObject("UIshow/online/btnroom");
        GameObject gameObject = Instantiate(btnpref, btnchose, true);
        gameObject.transform.localScale = btnpref.transform.localScale;
        gameObject.transform.localPosition = btnpref.transform.localPosition;
        gameObject.GetComponent<RoomModel>().setroommessage();
        // Reads the room id from OLFrameMain.current.Room, so that room must be set before
        // initRoom runs.
        ClientMethodController.current.syncroomseat(OLFrameMain.current.Room.Roomid);
    }

    public void initchoose()
    {
        for (int i = 0; i < btnchose.childCount; i++)
        {
            Destroy(btnchose.GetChild(i).gameObject);
        }
        GameObject btnpref = ResourcesManager.current.getGameObject("UIshow/online/btnchoose");
        GameObject gameObject = Instantiate(btnpref, btnchose, true);
        gameObject.transform.localScale = btnpref.transform.localScale;
        gameObject.transform.localPosition = btnpref.transform.localPosition;
    }

    void btncloseaction()
    {
        Model.AudioEffect.current.playmenueffec(Model.MenuEffect.cancel);
        SocketClient.instance.closeOLgame();
        // Invoke finds exitevent by its name string, so the method name must stay as it is.
        Invoke("exitevent", 0.5f);
    }


    void exitevent()
    {
        SceneManager.LoadScene("Menu");
    }

}
