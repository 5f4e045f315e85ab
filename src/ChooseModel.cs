/*
 * Runs the character-selection screen for an online room. Start loads the character list, builds
 * one button per character, plays the selection music and schedules the bot picks. choosePerson
 * records the picked name in FrameMain.current.Personchoose, and btnlockaction later sends that
 * name to the server as this player's hero. personstateinit redraws one status row per room seat
 * from OLFrameMain.current.Roomseats. Once every seat has a hero, it lets the room owner request
 * the map change.
 */
using Entity.Audio;
using Frame;
using Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class ChooseModel : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other scripts can reach the active selection screen through it.
    /// </summary>
    public static ChooseModel current = null;
    public Transform chooseview;
    public Transform transelect;
    public Transform tranpersonstate;
    public Button btnlock;
    private AudioSource audioSource;
    /// <summary>
    /// Holds character names in list order. initperson fills it, and lockboteffect draws random bot
    /// heroes from it.
    /// </summary>
    List<string> personname = new List<string>();

    List<MapT<string, string>> personlist = new List<MapT<string, string>>();
    private void Awake()
    {
        current = this;
    }

    private void Start()
    {
        personlist = XMLUtil.ReadChooseMessage();
        initperson();
        audioSource = Camera.main.GetComponent<AudioSource>();
        AudioManager.current.PlayAudioAround(new Audio("select_music", "scenemusic", audioSource));
        // Cleared so that a choice from an earlier visit cannot be locked before the player picks
        // again; btnlockaction ignores an empty value.
        FrameMain.current.Personchoose = string.Empty;
        personstateinit();
        btnlock.onClick.AddListener(btnlockaction);
        // Bot heroes are assigned one second after the screen starts; Invoke finds the method by
        // its name.
        Invoke("lockboteffect", 1f);
    }
    /// <summary>
    /// 显示被选择的人物
    /// </summary>
    void initperson()
    {
        GameObject personbtn = ResourcesManager.current.getGameObject("UIshow/btnPerson");
        for (int i = 0; i < personlist.Count; i++)
        {
            MapT<string, string> map = personlist[i];
            personname.Add(map.getValue("name"));
            GameObject perb = Instantiate(personbtn, chooseview, true);
            // The index suffix gives each button a distinct name, e.g. personchoose0,
            // personchoose1.
            perb.name = "personchoose" + i;
            perb.AddComponent<Personbtn>().init(map);
        }
    }
    /// <summary>
    /// 人物状态
    /// </summary>
    public void personstateinit()
    {
        GameObject personstate = ResourcesManager.current.getGameObject("UIshow/online/personstate");
        //清除原来的人物状态
        for (int i = 0; i < tranpersonstate.childCount; i++)
        {
            Destroy(tranpersonstate.GetChild(i).gameObject);
        }
        List<RoomSeat> rss = OLFrameMain.current.Roomseats;
        int choosen = 0;
        for (int i = 0; i < rss.Count; i++)
        {
            RoomSeat rs = rss[i];
            GameObject gj = Instantiate(personstate, tranpersonstate, true);
            gj.transform.localScale = new Vector3(1, 1, 1);
            gj.GetComponentInChildren<Text>().text = rs.Id;
            // A seat counts as chosen only when Hero is neither null nor empty. Red marks a seat
            // still waiting and green a seat that has chosen.
            if (rs.Hero == null || rs.Hero.Equals(string.Empty))
            {
                gj.GetComponent<Image>().color = Color.red;
            }
            else
            {
                choosen++;
                gj.GetComponent<Image>().color = Color.green;
            }
        }
        //当所有成员人物已选择，由房主切换到游戏地图
        if (choosen == rss.Count)
        {
            if (OLFrameMain.current.ismaster())
            {
                string roomid = OLFrameMain.current.Room.Roomid;
                ClientMethodController.current.practiclechange(roomid);
            }
        }
    }
    /// <summary>
    /// 被选择的人物
    /// </summary>
    /// <param name="map"></param>
    public void choosePerson(MapT<string, string> map)
    {
        // Stop then Play restarts the camera's audio source from the beginning on every pick.
        audioSource.Stop();
        audioSource.Play();
        this.transelect.GetComponent<Image>().sprite = FileReadManager.readPicfile(map.getValue("bigpic"));
        this.transelect.GetComponentInChildren<Text>().text = map.getValue("title");
        AudioClip audez = FileReadManager.readaudio(map.getValue("music"));
        AudioManager.current.PlayAudioOneShotClip(new Audio(audez, audioSource));
        // Only the name is stored here; nothing reaches the server until the lock button is
        // pressed.
        FrameMain.current.Personchoose = map.getValue("name");
    }
    /// <summary>
    /// 房主添加机器人后设置人物
    /// </summary>
    public void lockboteffect()
    {
        //不是房主退出
        if (!OLFrameMain.current.ismaster())
        {
            return;
        }
        //房主随机选择角色
        List<RoomSeat> rss = OLFrameMain.current.AiRoomseat;
        for (int i = 0; i < rss.Count; i++)
        {
            RoomSeat rs = rss[i];
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // personname.Count - 1.
            rs.Hero = personname[Random.Range(0, personname.Count)];
            string clientid = rs.Id;
            string roomid = rs.Roomid;
            string msg = JsonConvert.SerializeObject(rs);
            ClientMethodController.current.setroomseatbot(roomid, clientid, msg);
            // Blocks the calling thread for 100 ms between the messages for successive bot seats.
            Thread.Sleep(100);
        }
    }
    /// <summary>
    /// 锁定人物
    /// </summary>
    public void btnlockaction()
    {
        string hero = FrameMain.current.Personchoose;
        AudioEffect.current.playmenueffec(MenuEffect.confirm);
        // The confirm sound plays even when no character is picked; in that case nothing is sent.
        if (hero == null || hero.Equals(string.Empty))
        {
            return;
        }
        RoomSeat rs = OLFrameMain.current.MyRoomSeat;
        rs.Hero = hero;
        string rid = OLFrameMain.current.Room.Roomid;
        string cid = OLFrameMain.current.Olid;
        string msg = JsonConvert.SerializeObject(rs);
        ClientMethodController.current.setroomseathero(rid, cid, msg);
        // Hiding the button keeps the hero from being locked a second time from this screen.
        btnlock.gameObject.SetActive(false);
    }
}
