/*
 * Drives the practice match scene. It adds the map, hero, tank, tower, kill-feed and audio
 * managers to its own object, keeps a match clock, rotates background music, and opens the pause
 * or result panel. btnmenuaction and btnmenuover both hide the top bar, fill GameOvershow and show
 * it. Only the result path shows a win or loss image and always stops time, and btnresumeaction
 * undoes the pause.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Entity.Audio;
using Frame;
using Model;

namespace Practice
{
    public class SceneMain : MonoBehaviour
    {
        public Transform showtimetxt;

        public Button btnmenu;

        /// <summary>
        /// Top-bar objects, hidden while the panel is open.
        /// </summary>
        public List<Transform> transtops;

        public Transform personover;

        private AudioManager audioManager;
        private AudioSource audioSource;

        /// <summary>
        /// Seconds since the scene started, accumulated from scaled deltaTime, so the clock stops
        /// while timeScale is 0.
        /// </summary>
        private float nowtime;

        private List<AudioClip> audioclips;
        public static SceneMain current = null;

        public void showstops(bool isshow)
        {
            foreach (Transform tran in transtops)
            {
                tran.gameObject.SetActive(isshow);
            }
        }

        void Awake()
        {
            // Set in Awake so other components can reach it from their Start.
            current = this;
            audioSource = Camera.main.GetComponent<AudioSource>();
        }

        void Update()
        {
            nowtime += Time.deltaTime;
        }

        public float getnowtime()
        {
            return nowtime;
        }

        /// <summary>
        /// Formats the clock as mm:ss: 125.7 seconds gives 5 seconds and 2 minutes, shown as
        /// "02:05". Past 99 minutes, the minute part has three digits.
        /// </summary>
        void showtime()
        {
            int times = (int)(nowtime % 60);
            int minutes = (int)(nowtime / 60);
            string s = times > 9 ? times + string.Empty : "0" + times;
            string m = minutes > 9 ? minutes + string.Empty : "0" + minutes;
            showtimetxt.GetComponent<Text>().text = m + ":" + s;
        }

        // Use this for initialization
        void Start()
        {
            btnmenu.gameObject.SetActive(true);
            personover.gameObject.SetActive(false);
            // MapSize and MapLoader are added before the managers; MapLoad runs at 0.25 seconds,
            // and PersonManager reads MapSize spawn points at 0.75 seconds.
            gameObject.AddComponent<MapSize>();
            gameObject.AddComponent<MapLoader>();
            Invoke("BG_Music", 0.15f);
            Invoke("MapLoad", 0.25f);
            gameObject.AddComponent<PersonManager>();
            gameObject.AddComponent<TankManager>();
            gameObject.AddComponent<TowerManager>();
            gameObject.AddComponent<KDShowerManager>();

            audioManager = gameObject.AddComponent<AudioManager>();
            InvokeRepeating("showtime", 0.1f, 1.0f);
            btnmenu.onClick.AddListener(btnmenuaction);
            // Music volume lives on the camera's AudioSource, which the background music also
            // plays through; the Chatons setting controls this object's own AudioSource.
            if (!VOLMain.current.Musicons)
            {
                Camera.main.GetComponent<AudioSource>().volume = 0;
            }
            if (!VOLMain.current.Chatons)
            {
                GetComponent<AudioSource>().volume = 0;
            }
        }

        public void Chatonschange()
        {
            if (!VOLMain.current.Chatons)
            {
                GetComponent<AudioSource>().volume = 0;
            }
            else
            {
                GetComponent<AudioSource>().volume = 1;
            }
        }
        void MapLoad()
        {
            MapLoader.current.Load();
        }


        /// <summary>
        /// Loads the clip list once, plays a random clip, and reschedules itself every 120 seconds;
        /// the list must hold at least one clip. Invoke uses scaled time, so this timer also stops
        /// while paused.
        /// </summary>
        void BG_Music()
        {
            if (audioclips == null || audioclips.Count <= 0)
            {
                audioclips = FileReadManager.readbgmusics();
            }
            int random = Random.Range(0, audioclips.Count);
            Entity.Audio.Audio audiobg = new Entity.Audio.Audio(audioclips[random], audioSource);
            AudioManager.current.PlayAudioAroundClip(audiobg);
            Invoke("BG_Music", 120f);
        }
        void btnmenuaction()
        {
            btnmenu.gameObject.SetActive(false);
            showstops(false);

            GameOvershow.current.showpersonover(PersonManager.current.Redtrans, PersonManager.current.Bluetrans);
            personover.gameObject.SetActive(true);
            // Only offline matches pause; online, the game keeps running behind the panel.
            if (OLFrameMain.current.GameModelCh == GameModel.OFFLine)
            {
                Time.timeScale = 0;
            }
        }
        /// <summary>
        /// delname is "red" or "blue" and names the losing side. If it matches the side of the
        /// camera's follow target, the loss image is shown; otherwise the win image is shown.
        /// </summary>
        public void btnmenuover(string delname)
        {
            audioManager.PlayAudioOneShot(new Entity.Audio.Audio("battle_over", "Menu", audioSource));
            btnmenu.gameObject.SetActive(false);
            showstops(false);
            personover.gameObject.SetActive(true);
            GameOvershow.current.gameover();
            GameOvershow.current.showpersonover(PersonManager.current.Redtrans, PersonManager.current.Bluetrans);
            Transform player = Camera.main.GetComponent<CameraFollow>().getfollowtran();
            if (player.GetComponent<Hero.State>().Belong == Belong.Red)
            {
                if (delname.Equals("red"))
                {
                    showresult(-1);
                }
                else if (delname.Equals("blue"))
                {
                    showresult(0);
                }
            }
            else if (player.GetComponent<Hero.State>().Belong == Belong.Blue)
            {
                if (delname.Equals("red"))
                {
                    showresult(0);
                }
                else if (delname.Equals("blue"))
                {
                    showresult(-1);
                }
            }
            Time.timeScale = 0;
        }
        /// <summary>
        /// 0 shows the winner image and -1 the loser image; any other value sets a null sprite.
        /// </summary>
        private void showresult(int type)
        {
            personover.Find("showresult").gameObject.SetActive(true);
            Sprite sp = null;
            if (type == 0)
            {
                sp = ResourcesManager.current.getObjBytype<Sprite>("UIshow/winner");
            }
            else if (type == -1)
            {
                sp = ResourcesManager.current.getObjBytype<Sprite>("UIshow/loster");
            }
            personover.Find("showresult").GetComponent<Image>().sprite = sp;
        }
        public void btnresumeaction()
        {
            showstops(true);
            btnmenu.gameObject.SetActive(true);
            personover.gameObject.SetActive(false);
            Time.timeScale = 1;
        }
        public void btnmaction()
        {
            AudioEffect.current.playmenueffec(MenuEffect.cancel);
            menuscene();
        }
        /// <summary>
        /// Opens the return-to-menu dialog under the scene's Canvas, centred and at the prefab's
        /// own local scale.
        /// </summary>
        void menuscene()
        {
            GameObject game = ResourcesManager.current.getGameObject("UIshow/returnmenu");
            GameObject rule = GameObject.Instantiate(game, GameObject.Find("Canvas").transform, true);
            rule.transform.localPosition = Vector3.zero;
            rule.transform.localScale = game.transform.localScale;
        }

    }
}
