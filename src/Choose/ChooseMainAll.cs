/*
 * Drives the character select screen. Start reads the roster from XML, publishes the name list on
 * the persistent FrameMain and, 0.2 s later, builds one Personbtn per entry, previewing the first
 * entry by default. showbigpic fills the preview with portrait, title, voice clip, stats and skill
 * icons. It also stores the chosen name on FrameMain and caches the stat and skill-text maps that
 * changeskillshow reads afterwards. The start and exit buttons play an effect and then load the
 * Practice or Menu scene.
 */
using System.Collections.Generic;
using Entity.Audio;
using Frame;
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
namespace Choose
{
    public class ChooseMainAll : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; in offline mode Personbtn reaches the screen through it to show a preview.
        /// The last instance to wake replaces it, unlike FrameMain, which keeps the first.
        /// </summary>
        public static ChooseMainAll current = null;
        GameObject persons;
        public Transform personchtran;
        public Transform bigpictran;
        public Text textbase;
        public Text textspeed;
        public Text textskill;
        public Transform btnskills;
        /// <summary>
        /// One map per roster entry from XMLUtil.ReadChooseMessage; its name, pic, bigpic, title
        /// and music values are read here and by Personbtn.
        /// </summary>
        List<MapT<string, string>> personlist;
        AudioSource audioSource;
        List<Transform> btnpersons;
        /// <summary>
        /// Stats and skill ids of the previewed character, filled by showbigpic; changeskillshow
        /// needs showbigpic to have run first, or this is still null.
        /// </summary>
        MapT<string, string> personxml;
        /// <summary>
        /// Skill descriptions keyed by skill id, from the same character file as personxml.
        /// </summary>
        MapT<string, string> personskills;
        public Button start;
        public Button exit;
        private int index;
        private int length;
        List<string> personframe;
        void Awake()
        {
            current = this;
            start.onClick.AddListener(btnstarteffect);
            exit.onClick.AddListener(btnreturnaction);
        }

        // Use this for initialization
        void Start()
        {
            audioSource = Camera.main.GetComponent<AudioSource>();
            // Hidden until initbtn previews the first entry; with an empty roster it stays hidden.
            bigpictran.gameObject.SetActive(false);
            AudioManager.current.PlayAudioAround(new Audio("select_music", "scenemusic", audioSource));
            personlist = XMLUtil.ReadChooseMessage();
            length = personlist.Count % 12 == 0 ? personlist.Count / 8 : personlist.Count / 12 + 1;
            personframe = new List<string>();
            foreach (MapT<string, string> value in personlist)
            {
                // Only the name is kept, in roster order, for FrameMain.Maperson.
                personframe.Add(value.getValue("name"));
            }
            FrameMain.current.Maperson = personframe;

            persons = ResourcesManager.current.getGameObject("UIshow/btnPerson");
            btnpersons = new List<Transform>();
            // Buttons are built 0.2 s later through Invoke, so btnpersons stays empty and no
            // preview is shown until then.
            Invoke("initbtn", 0.2f);

            // With music switched off, the camera source is muted by setting its volume to 0
            // rather than by stopping it.
            if (!VOLMain.current.Musicons)
            {
                Camera.main.GetComponent<AudioSource>().volume = 0;
            }
        }

        private void initbtn()
        {
            //销毁旧的子物体，防止重复生成

            for (int i = 0; i < personchtran.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount does not shrink
                // while this loop walks forward.
                Destroy(personchtran.GetChild(i).gameObject);
            }
            for (int i = 0; i < personlist.Count; i++)
            {
                MapT<string, string> mapc = personlist[i];
                // The last argument keeps the prefab's world position when parenting;
                // Personbtn.init then sets the local scale to 0.8.
                GameObject child = Instantiate(persons, personchtran, true);
                child.name = "personchoose" + i;
                Personbtn personbtn = child.AddComponent<Personbtn>();
                personbtn.init(mapc);
                btnpersons.Add(child.transform);
                // The first roster entry is previewed by default, which also sets
                // FrameMain.Personchoose before the player taps anything.
                if (i == 0)
                {
                    showbigpic(mapc);
                }
            }
        }

        public void showbigpic(MapT<string, string> map)
        {
            bigpictran.gameObject.SetActive(true);
            // Stopping and playing the camera source restarts its current clip from the beginning
            // on every pick.
            audioSource.Stop();
            audioSource.Play();
            bigpictran.gameObject.SetActive(true);
            bigpictran.Find("pic").GetComponent<Image>().sprite = FileReadManager.readPicfile(map.getValue("bigpic"));
            bigpictran.Find("name").GetComponent<Text>().text = map.getValue("title");
            AudioClip bgm = FileReadManager.readaudio(map.getValue("music"));
            // The character's clip is played one-shot on the same camera source.
            AudioManager.current.PlayAudioOneShotClip(new Audio(bgm, audioSource));


            // FrameMain survives scene loads, so the picked name is still there after Practice is
            // loaded.
            FrameMain.current.Personchoose = map.getValue("name");
            // The character file is a map of sections; life, uiskill and skilltext are used here.
            MapT<string, MapT<string, string>> personmap = XMLUtil.readpersonxml(map.getValue("name"));
            personxml = personmap.getValue("life");
            // Each line shows two values joined by a plus sign, hptoptal with hpimp and then ad
            // with adimp, wrapped in Unity rich-text colour tags.
            string basetext = "生命值:<color=green>" + personxml.getValue("hptoptal") + "</color>+<color=green>" + personxml.getValue("hpimp") + "</color>";
            basetext += "\n体术:<color=yellow>" + personxml.getValue("ad") + "</color>+<color=yellow>" + personxml.getValue("adimp") + "</color>";

            string textspeed1 = "移速:<color=blue>" + personxml.getValue("speed") + "</color>";

            this.textbase.text = basetext;
            this.textspeed.text = textspeed1;

            MapT<string, string> uiskills = personmap.getValue("uiskill");
            // Icons use two lookups: the life section maps a slot name such as skill1 to a skill
            // id, and uiskill maps that id to the picture file name.
            btnskills.Find("skill1").GetComponent<Image>().sprite = FileReadManager.readPicfile(uiskills.getValue(personxml.getValue("skill1")));
            btnskills.Find("skill2").GetComponent<Image>().sprite = FileReadManager.readPicfile(uiskills.getValue(personxml.getValue("skill2")));
            btnskills.Find("skill3").GetComponent<Image>().sprite = FileReadManager.readPicfile(uiskills.getValue(personxml.getValue("skill3")));
            btnskills.Find("skill4").GetComponent<Image>().sprite = FileReadManager.readPicfile(uiskills.getValue(personxml.getValue("skill4")));
            personskills = personmap.getValue("skilltext");
            // The first skill is selected by default, and this call has to come after personskills
            // is set.
            changeskillshow("skill1");
        }

        public void changeskillshow(string skills)
        {
            // Every icon is reset to white first, so only the chosen slot stays cyan.
            for (int i = 0; i < btnskills.childCount; i++)
            {
                btnskills.GetChild(i).GetComponent<Image>().color = Color.white;
            }
            btnskills.Find(skills).GetComponent<Image>().color = Color.cyan;
            AudioEffect.current.playmenueffec(MenuEffect.cancel);
            // Same two-step lookup as the icons: slot name to skill id in personxml, then id to
            // description in personskills.
            string skillstext = personskills.getValue(personxml.getValue(skills));

            // The fourth slot shows its chakra cost from cklB; the others show the cooldown stored
            // under the slot name plus cd, so skill2 reads skill2cd.
            if (skills.Equals("skill4"))
            {
                skillstext = skillstext + "<size=20>（查克拉:" + personxml.getValue("cklB") + "）</size>";
            }
            else
            {
                skillstext = skillstext + "<size=20>（冷却时间:" + personxml.getValue(skills + "cd") + "）</size>";
            }

            textskill.text = skillstext;
        }

        void btnstarteffect()
        {
            AudioEffect.current.playmenueffec(MenuEffect.confirm2);
            // The scene load waits 0.7 s through Invoke, so the confirm effect starts before the
            // scene changes.
            Invoke("nextsence", 0.7f);
        }
        void nextsence()
        {
            SceneManager.LoadScene("Practice");
        }
        void btnreturnaction()
        {
            AudioEffect.current.playmenueffec(MenuEffect.cancel);
            // Same 0.7 s delay as the start button, this time back to the Menu scene.
            Invoke("beforesence", 0.7f);
        }
        void beforesence()
        {
            SceneManager.LoadScene("Menu");
        }
    }

}
