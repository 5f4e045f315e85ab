/*
 * Drives the main menu. Start plays the menu music, wires the exit, settings and online buttons,
 * and builds one Model entry per item from XMLUtil.ReadGameModel. Each entry's button writes its
 * mode value and type into FrameMain.current and then calls btntranaction, which marks the game
 * offline and loads Choose. Each scene change follows its button sound after a 0.5 second Invoke.
 */
using Entity.Audio;
using Frame;
using Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Util;

namespace Menu
{
    public class MenuMainAll : MonoBehaviour
    {
        public static MenuMainAll current=null;

        public Button btnexit;//推出游戏
        public Button btnsetting;//设置
        public Button btnolgame;//在线游戏
        public Transform modelchoose;//模式选择
        private AudioSource audioSource;
        private void Awake()
        {
            current = this;
        }
        void Start()
        {
            audioSource = Camera.main.GetComponent<AudioSource>();
            AudioManager.current.PlayAudioAround(new Audio("menu_music", "scenemusic", audioSource));
            btnexit.onClick.AddListener(btnexitaction);
            btnsetting.onClick.AddListener(btnsetaction);
            btnolgame.onClick.AddListener(btnolgameaction);
            initmodel();
            // The music is started before the switch is checked, so a muted setting silences it by
            // zeroing the camera AudioSource volume.
            if (!VOLMain.current.Musicons)
            {
                Camera.main.GetComponent<AudioSource>().volume = 0;
            }
        }
        /// <summary>
        /// 初始化模式界面
        /// </summary>
        private void initmodel()
        {
            // Destroy takes effect at the end of the frame, so childCount stays stable during this
            // loop and the old entries vanish only after the new ones are added.
            for (int i = 0; i < modelchoose.childCount; i++)
            {
                Destroy(modelchoose.GetChild(i).gameObject);
            }
            List<MapT<string, string>> models = XMLUtil.ReadGameModel();
            GameObject repmodel = ResourcesManager.current.getGameObject("UIshow/model");
            foreach (MapT<string, string> map in models)
            {
                GameObject g = Instantiate(repmodel, modelchoose, true);
                // Copies the template's scale, since instantiating with worldPositionStays true
                // under the container can change the local scale.
                g.transform.localScale = repmodel.transform.localScale;
                g.GetComponent<Model>().init(map);
            }
        }
        /// <summary>
        /// 设置界面
        /// </summary>
        private void btnsetaction()
        {
            global::Model.AudioEffect.current.playmenueffec(MenuEffect.confirm2);
            // Invoke calls nextsetscene by name, so the string must match the method name.
            Invoke("nextsetscene", 0.5f);
        }
        //转入设置界面
        private void nextsetscene()
        {
            SceneManager.LoadScene("ButtonSetting");//加载下一个场景
        }

        //游戏开始按钮处理
        public void btntranaction()
        {
            global::Model.AudioEffect.current.playmenueffec(MenuEffect.confirm2);
            // Every mode chosen from this list is marked OFFLine; only btnolgameaction sets
            // ONLine.
            OLFrameMain.current.GameModelCh = GameModel.OFFLine;
            Invoke("nextscene", 0.5f);
        }
        //转入选择地图界面
        private void nextscene()
        {
            SceneManager.LoadScene("Choose");//加载下一个场景
        }
        //退出按钮处理
        private void btnexitaction()
        {
            global::Model.AudioEffect.current.playmenueffec(MenuEffect.exit);
            GameObject panel = ResourcesManager.current.getGameObject("UIshow/exitgame");
            GameObject g = Instantiate(panel, btnexit.transform.parent, true);
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = panel.transform.localScale;
        }
        //联机
        private bool olgame;
        private void btnolgameaction()
        {
            // The olgame flag lets only the first click spawn the online manager and schedule the
            // scene change; later clicks return at once.
            if (olgame)
            {
                return;
            }
            olgame = true;
            global::Model.AudioEffect.current.playmenueffec(MenuEffect.confirm);
            GameObject g = ResourcesManager.current.getGameObject("UIshow/online/olgameManager");
            Instantiate(g);
            OLFrameMain.current.GameModelCh = GameModel.ONLine;
            Invoke("olgameaction", 0.5f);
        }
        //转入联机界面
        private void olgameaction()
        {
            SceneManager.LoadScene("olConnect");
        }

    }
    //模式选择处理
    public class Model : MonoBehaviour
    {
        public Button btnon;//开启处理
        public Text titleshow;//模式名称
        private String gamemodel;
        private int type;
        /// <summary>
        /// Reads name, title, value and type from the config map; title is a picture path passed to
        /// FileReadManager.readPicfile.
        /// </summary>
        public void init(MapT<string, string> map)
        {
            titleshow.text = map.getValue("name");
            String titleimg = map.getValue("title");
            gamemodel = map.getValue("value");
            GetComponent<Image>().sprite = FileReadManager.readPicfile(titleimg);
            type =FrameMain.changeStringtoInt( map.getValue("type"));
            // AddListener adds rather than replaces, so each init call on the same entry adds one
            // more btnonevent call per click.
            btnon.onClick.AddListener(btnonevent);
        }
        /// <summary>
        /// 按钮事件处理
        /// </summary>
        private void btnonevent()
        {
            // These two writes pick the config that MapSize.readMapxml loads, and type 1 decides
            // whether it loads at all.
            FrameMain.current.GameModel = gamemodel;
            FrameMain.current.GameModelType = type;
            MenuMainAll.current.btntranaction();
        }
    }
}
