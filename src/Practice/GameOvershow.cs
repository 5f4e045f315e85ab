/*
 * Fills the pause and end-of-match panel with a kill/death row for every hero, the player's
 * portrait, level and stats, the four skill icons with one description at a time, and a toggle for
 * the skill-range display. SceneMain calls showpersonover when the menu opens or the match ends.
 * That call rebuilds the rows and then calls showperson, which caches the player's transform in
 * controllerman; changeskillshow reads that cache on every skill click. The continue and menu
 * buttons hand control back to SceneMain, and the range toggle writes a flag on FrameMain that
 * initskillbg also reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

namespace Practice
{
    public class GameOvershow : MonoBehaviour
    {

        public Transform showcontent;

        public Text textbase;
        public Text textspeed;
        public Text textskill;

        public Transform skillsgroup;

        public Transform bigpictran;

        public Transform btncontieun;
        public Transform btnbtm;
        public Transform skillbgshow;

        /// <summary>
        /// Player hero transform, set only in showperson and read by changeskillshow; it is null
        /// until the panel has been filled once.
        /// </summary>
        private Transform controllerman;

        /// <summary>
        /// The GameOvershow whose Start ran last; SceneMain reaches the panel through it.
        /// </summary>
        public static GameOvershow current = null;

        // Use this for initialization
        void Start()
        {
            current = this;
            skillsgroup.Find("skill1").GetComponent<Button>().onClick.AddListener(showskill1);
            skillsgroup.Find("skill2").GetComponent<Button>().onClick.AddListener(showskill2);
            skillsgroup.Find("skill3").GetComponent<Button>().onClick.AddListener(showskill3);
            skillsgroup.Find("skill4").GetComponent<Button>().onClick.AddListener(showskill4);
            skillbgshow.GetComponent<Button>().onClick.AddListener(btnskillbgshow);
            btncontieun.GetComponent<Button>().onClick.AddListener(contieun);
            btnbtm.GetComponent<Button>().onClick.AddListener(btm);
            // Delayed one second so that FrameMain's PlayerTrans is in place, since PersonManager
            // spawns the player's hero 0.75 seconds after its own Start.
            Invoke("initskillbg", 1);
        }
        /// <summary>
        /// Brings the range button and the player's DistanceManager in line with the stored
        /// Skillbgshow flag without changing the flag. The label names what a click will do: "hide
        /// skill range" while the range is shown, "show skill range" while it is hidden.
        /// </summary>
        void initskillbg() {
            if (Frame.FrameMain.current.Skillbgshow)
            {
                Frame.FrameMain.current.PlayerTrans.GetComponent<Util.DistanceManager>().addevent();
                skillbgshow.GetChild(0).GetComponent<Text>().text = "隐藏技能范围";
            }
            else
            {
                Frame.FrameMain.current.PlayerTrans.GetComponent<Util.DistanceManager>().removeevent();
                skillbgshow.GetChild(0).GetComponent<Text>().text = "显示技能范围";
            }
        }
        void showskill1()
        {
            changeskillshow("skill1");
        }
        void showskill2()
        {
            changeskillshow("skill2");
        }
        void showskill3()
        {
            changeskillshow("skill3");
        }
        void showskill4()
        {
            changeskillshow("skill4");
        }
        /// <summary>
        /// Resume goes through SceneMain so the top bar, menu button and time scale are restored
        /// together.
        /// </summary>
        public void contieun()
        {
            AudioEffect.current.playmenueffec(MenuEffect.cancel);
            SceneMain.current.btnresumeaction();
        }
        public void btm()
        {
            SceneMain.current.btnmaction();
        }
        /// <summary>
        /// Flips Skillbgshow and then applies the same add/remove call and label as initskillbg for
        /// the new value, so the flag, the listener and the label stay in step.
        /// </summary>
        public void btnskillbgshow() {
            AudioEffect.current.playmenueffec(MenuEffect.cancel);
            if (Frame.FrameMain.current.Skillbgshow)
            {
                Frame.FrameMain.current.Skillbgshow = false;
                Frame.FrameMain.current.PlayerTrans.GetComponent<Util.DistanceManager>().removeevent();
                skillbgshow.GetChild(0).GetComponent<Text>().text = "显示技能范围";
            }
            else {
                Frame.FrameMain.current.Skillbgshow = true;
                Frame.FrameMain.current.PlayerTrans.GetComponent<Util.DistanceManager>().addevent();
                skillbgshow.GetChild(0).GetComponent<Text>().text = "隐藏技能范围";
            }
        }
        /// <summary>
        /// Clears the old rows, adds one personkd row per hero (red team first, then blue) and
        /// finally refreshes the player's own section.
        /// </summary>
        public void showpersonover(List<Transform> tranred, List<Transform> tranblue)
        {
            GameObject game = Util.ResourcesManager.current.getGameObject("UIshow/personkd");
            Transform parent = showcontent;
            if (parent.childCount > 0)
            {
                // Destroy takes effect only at the end of the frame, so childCount stays the same
                // during this loop and every old row is visited.
                for (int i = 0; i < parent.childCount; i++)
                {
                    Destroy(parent.GetChild(i).gameObject);
                }
            }
            foreach (Transform tran in tranred)
            {
                // worldPositionStays is true, so the copy keeps its world scale under the scaled
                // canvas; the next line resets it to unit local scale.
                GameObject games = Instantiate(game, parent, true);
                games.GetComponent<KDBar>().showkdtext(tran);
                games.transform.localScale = new Vector3(1, 1, 1);
            }
            foreach (Transform tran in tranblue)
            {
                GameObject games = Instantiate(game, parent, true);
                games.GetComponent<KDBar>().showkdtext(tran);
                games.transform.localScale = new Vector3(1, 1, 1);
            }
            showperson();
        }
        /// <summary>
        /// Hides continue so that a finished match can only be left through the menu button.
        /// </summary>
        public void gameover()
        {
            btncontieun.gameObject.SetActive(false);
        }
        public void showperson()
        {
            // Cached here for changeskillshow, which the skill buttons call later.
            controllerman = Frame.FrameMain.current.PlayerTrans;
            Hero.Self self = controllerman.GetComponent<Hero.Self>();
            Action.AnimAction ai = controllerman.GetComponent<Action.AnimAction>();
            PersonForm.SelfForm sf = controllerman.GetComponent<PersonForm.SelfForm>();
            MapT<string, string> map = Util.XMLUtil.ReadChooseMessageOne(sf.getpersonName());
            bigpictran.Find("pic").GetComponent<Image>().sprite = FileReadManager.readPicfile(map.getValue("bigpic"));
            bigpictran.Find("name").GetComponent<Text>().text = map.getValue("title") + " Lv：" + self.getLv();
            string keys = "生命值:<color=green>" + (int)self.getHp() + "</color>/<color=green>" + (int)self.getHpT() + "</color>";
            // AP is printed as a percentage: an AP of 0.35 gives "35%".
            keys += "\n体术:<color=yellow>" + (int)self.getAD() + "</color> 忍术:<color=yellow>" + (int)(self.getAP() * 100) + "%</color>";
            // The cooldown figure is the two-decimal formatted cooldown reduction multiplied by
            // 100 and followed by "%".
            string keys2 = "移速:<color=blue>" + Frame.FrameMain.showfloattoformatnolong(2, self.getspeed()) + "</color> 冷却:<color=blue>" + Frame.FrameMain.showfloattoformatnolong(2, controllerman.GetComponent<Hero.CDTime>().getcdLose()) * 100 + "%</color>";
            textbase.text = keys;
            textspeed.text = keys2;

            MapT<string, string> map2 = sf.Uiskillmap;

            // Each icon is found in two steps: AnimAction gives the animation name for the skill
            // slot, and that name is the key into the hero's Uiskillmap for the image path.
            skillsgroup.Find("skill1").GetComponent<Image>().sprite = FileReadManager.readPicfile(map2.getValue(ai.getAnimString(Action.Anim.Skill1)));
            skillsgroup.Find("skill2").GetComponent<Image>().sprite = FileReadManager.readPicfile(map2.getValue(ai.getAnimString(Action.Anim.Skill2)));
            skillsgroup.Find("skill3").GetComponent<Image>().sprite = FileReadManager.readPicfile(map2.getValue(ai.getAnimString(Action.Anim.Skill3)));
            skillsgroup.Find("skill4").GetComponent<Image>().sprite = FileReadManager.readPicfile(map2.getValue(ai.getAnimString(Action.Anim.Skill4)));
            // The panel opens with the first skill selected and described.
            changeskillshow("skill1");
        }
        /// <summary>
        /// Needs showperson to have run first, since it reads controllerman. Resets every icon to
        /// white, marks the chosen one cyan, and builds the description from the skill's text in
        /// Skilltextmap.
        /// </summary>
        public void changeskillshow(string skills)
        {
            Hero.CDTime ct = controllerman.GetComponent<Hero.CDTime>();
            MapT<Action.Anim, string> mapanim = controllerman.GetComponent<Action.AnimAction>().Skillmap;
            PersonForm.SelfForm sf = controllerman.GetComponent<PersonForm.SelfForm>();
            MapT<string, string> mapskill = sf.Skilltextmap;
            for (int i = 0; i < skillsgroup.childCount; i++)
            {
                skillsgroup.GetChild(i).GetComponent<Image>().color = Color.white;
            }
            skillsgroup.Find(skills).GetComponent<Image>().color = Color.cyan;
            AudioEffect.current.playmenueffec(MenuEffect.cancel);
            string temp = string.Empty;
            // The fourth skill shows its chakra cost from getCKLB instead of a cooldown.
            if (skills.Equals("skill4"))
            {
                temp = mapskill.getValue(mapanim.getValue(Action.Anim.Skill4));
                temp += "<size=20>（查克拉:" + ct.getCKLB() + "）</size>";
            }
            else
            {
                // Stays Normal for any name other than skill1 to skill3; in that case the text is
                // empty and only the cooldown of Skill.Normal is shown.
                Hero.Skill s = Hero.Skill.Normal;
                if (skills.Equals("skill1"))
                {
                    temp = mapskill.getValue(mapanim.getValue(Action.Anim.Skill1));
                    s = Hero.Skill.Skill1;
                }
                else if (skills.Equals("skill2"))
                {
                    temp = mapskill.getValue(mapanim.getValue(Action.Anim.Skill2));
                    s = Hero.Skill.Skill2;
                }
                else if (skills.Equals("skill3"))
                {
                    temp = mapskill.getValue(mapanim.getValue(Action.Anim.Skill3));
                    s = Hero.Skill.Skill3;
                }
                temp += "<size=20>（冷却时间:" + ct.getCDtotal(s) + "）</size>";
            }
            textskill.text = temp;
        }
    }
}
