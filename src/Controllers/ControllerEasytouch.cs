/*
 * Touch-screen control built on the EasyTouch controls ETCJoystick and ETCButton. Awake only
 * caches components. controllerinit must then run: it finds controls by name, applies saved sizes
 * and positions from PlayerPrefs, binds buttons to handlers, and subscribes HUD refreshers to hero
 * events. Update reads the joystick through etcjoy and the online flag, both set by
 * controllerinit. Online, input goes to HeroTBController as strings or quantized moves; offline,
 * it goes to InSideEntrust. HUD refreshes run on 0.5 s timers or 0.2 to 0.3 s after an event, and
 * read current values from Self, CDTime and CollectAttack rather than the event arguments.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Frame;
namespace Controllers
{
    public class ControllerEasytouch : MonoBehaviour
    {
        private float movex, movey;
        private Hero.InSideEntrust inside;
        private PersonForm.SelfForm selfForm;
        private Hero.Self self;
        private Hero.CDTime cdtime;
        private Action.AnimAction anim;
        private Hero.UIEntrust ui;
        private Hero.CollectAttack collect;
        private Hero.State state;

        private ETCJoystick etcjoy;
        private ETCButton btnnattack;
        private ETCButton btnskill1;
        private ETCButton btnskill2;
        private ETCButton btnskill3;
        private ETCButton btnskill4;
        private ETCButton btnrecover;
        private ETCButton btnTSS;

        /// <summary>
        /// Only the four skill animations get entries, so setSkillbtn has a button only for Skill1
        /// to Skill4.
        /// </summary>
        private MapT<Action.Anim, ETCButton> etcbtnmap;//技能动画名->技能按钮的映射。
        /// <summary>
        /// Reloaded from selfForm.Uiskillmap on every init.
        /// </summary>
        private MapT<string, string> btnskillmap;//constrols->持有exskillid-skillicon的映射。
        private Hero.OutSideEntrust outside;//hero 某属性的外部入口；
        void Awake()
        {
            inside = GetComponent<Hero.InSideEntrust>();
            ui = GetComponent<Hero.UIEntrust>();
            selfForm = GetComponent<PersonForm.SelfForm>();
            anim = GetComponent<Action.AnimAction>();
            outside = GetComponent<Hero.OutSideEntrust>();
            collect = GetComponent<Hero.CollectAttack>();
            state = GetComponent<Hero.State>();
        }

        /// <summary>
        /// Must be called before Update can run usefully, because etcjoy is first assigned here.
        /// </summary>
        public void controllerinit()
        {
            self = GetComponent<Hero.Self>();
            cdtime = GetComponent<Hero.CDTime>();
            collect = GetComponent<Hero.CollectAttack>();
            etcjoy = ETCInput.GetControlJoystick("Move");
            btnnattack = ETCInput.GetControlButton("Nattack");
            btnskill1 = ETCInput.GetControlButton("Skill1");
            btnskill2 = ETCInput.GetControlButton("Skill2");
            btnskill3 = ETCInput.GetControlButton("Skill3");
            btnskill4 = ETCInput.GetControlButton("Skill4");
            btnrecover = ETCInput.GetControlButton("Recover");
            btnTSS = ETCInput.GetControlButton("TSS");

            // The saved string is split into a key map. Each size is used for both width and
            // height, and a skill's slider child gets the same size as its button.
            if (PlayerPrefs.HasKey("btnsize"))
            {
                MapT<string, string> btnmap = FrameMain.splitstring(PlayerPrefs.GetString("btnsize"));
                float joy = FrameMain.changeStringtoFloat(btnmap.getValue("joy"));
                etcjoy.GetComponent<RectTransform>().sizeDelta = new Vector2(joy, joy);
                float joy2 = FrameMain.changeStringtoFloat(btnmap.getValue("joy2"));
                etcjoy.thumb.GetComponent<RectTransform>().sizeDelta = new Vector2(joy2, joy2);//单独设置一级摇杆按钮的超过图片大小

                float recover = FrameMain.changeStringtoFloat(btnmap.getValue("recover"));
                btnrecover.GetComponent<RectTransform>().sizeDelta = new Vector2(recover, recover);
                btnrecover.transform.Find("RecoverSlider").GetComponent<RectTransform>().sizeDelta = new Vector2(recover, recover);

                float tss = FrameMain.changeStringtoFloat(btnmap.getValue("tss"));
                // A stored tss of zero or less leaves the TSS button and its slider at their scene
                // size; the other buttons have no such check.
                if (tss > 0f)
                {
                    btnTSS.GetComponent<RectTransform>().sizeDelta = new Vector2(tss, tss);
                    btnTSS.transform.Find("TSSSlider").GetComponent<RectTransform>().sizeDelta = new Vector2(tss, tss);
                }
                float nattack = FrameMain.changeStringtoFloat(btnmap.getValue("nattack"));
                btnnattack.GetComponent<RectTransform>().sizeDelta = new Vector2(nattack, nattack);

                float skill = FrameMain.changeStringtoFloat(btnmap.getValue("skill1"));
                btnskill1.GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                btnskill1.transform.Find("Skill1Slider").GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                skill = FrameMain.changeStringtoFloat(btnmap.getValue("skill2"));
                btnskill2.GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                btnskill2.transform.Find("Skill2Slider").GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                skill = FrameMain.changeStringtoFloat(btnmap.getValue("skill3"));
                btnskill3.GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                btnskill3.transform.Find("Skill3Slider").GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                skill = FrameMain.changeStringtoFloat(btnmap.getValue("skill4"));
                btnskill4.GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
                btnskill4.transform.Find("Skill4Slider").GetComponent<RectTransform>().sizeDelta = new Vector2(skill, skill);
            }


            // Positions are local, and each control reads a key pair ending in x and y, for
            // example "skill1x" and "skill1y".
            if (PlayerPrefs.HasKey("btnpos"))
            {
                MapT<string, string> btnmap = FrameMain.splitstring(PlayerPrefs.GetString("btnpos"));
                etcjoy.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("joyx")), FrameMain.changeStringtoFloat(btnmap.getValue("joyy")));
                btnrecover.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("recoverx")), FrameMain.changeStringtoFloat(btnmap.getValue("recovery")));
                btnTSS.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("tssx")), FrameMain.changeStringtoFloat(btnmap.getValue("tssy")));
                btnnattack.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("nattackx")), FrameMain.changeStringtoFloat(btnmap.getValue("nattacky")));
                btnskill1.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("skill1x")), FrameMain.changeStringtoFloat(btnmap.getValue("skill1y")));
                btnskill2.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("skill2x")), FrameMain.changeStringtoFloat(btnmap.getValue("skill2y")));
                btnskill3.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("skill3x")), FrameMain.changeStringtoFloat(btnmap.getValue("skill3y")));
                btnskill4.transform.localPosition = new Vector2(FrameMain.changeStringtoFloat(btnmap.getValue("skill4x")), FrameMain.changeStringtoFloat(btnmap.getValue("skill4y")));
            }

            // Built before init runs below, because setSkillbtn reads this map.
            etcbtnmap = new MapT<Action.Anim, ETCButton>();
            etcbtnmap.put(Action.Anim.Skill1, btnskill1);
            etcbtnmap.put(Action.Anim.Skill2, btnskill2);
            etcbtnmap.put(Action.Anim.Skill3, btnskill3);
            etcbtnmap.put(Action.Anim.Skill4, btnskill4);

            // The normal attack uses onPressed and onUp, while the skill and extra-skill buttons
            // react only to onDown.
            btnnattack.onPressed.AddListener(() =>
            {
                nattackon();
            });
            btnnattack.onUp.AddListener(() =>
            {
                nattackup();
            });
            btnskill1.onDown.AddListener(() =>
            {
                skillon(Hero.Skill.Skill1);
            });

            btnskill2.onDown.AddListener(() =>
            {
                skillon(Hero.Skill.Skill2);
            });
            btnskill3.onDown.AddListener(() =>
            {
                skillon(Hero.Skill.Skill3);
            });
            btnskill4.onDown.AddListener(() =>
            {
                skillon(Hero.Skill.Skill4);
            });
            btnrecover.onDown.AddListener(() =>
            {
                exskillon(Action.Exskill.Recover);
            });
            btnTSS.onDown.AddListener(() =>
            {
                exskillon(Action.Exskill.TSS);
            });
            // init needs both etcbtnmap and selfForm ready, which is why it comes after the map is
            // built.
            init();
            InvokeRepeating("upcd", 0.1f, 0.5f);
            InvokeRepeating("upckl", 0.1f, 0.5f);
            // These calls draw the HUD once at start; the handlers ignore their arguments, so
            // placeholder values are passed.
            this.upkdtxt(0f, transform);
            upLv(0);
            upmoney(0);
            upHp(new Hero.InSideEntity());
            // From here on, hero events trigger the delayed HUD refreshes below.
            inside.impLvcs += upLv;
            inside.impCoin += upmoney;
            inside.impHP += upHp;
            outside.hurtForSkill += upHp;
            outside.hurtForNattack += upHp;
            outside.senddeadmethod += upkdtxt;
            outside.sendkillmethod += upkdtxt;
            ui.setDeadbg += changebg;
            inside.init += init;
            ui.setSkillbtn += setSkillbtn;
            ui.setSkillbtnbystring += setSkillbtnbystring;
            // The TSS button stays hidden until addExskill is called with TSS.
            btnTSS.gameObject.SetActive(false);
            ui.addExskill += addExskill;
            ui.removeExskill += removeExskill;
            // The button handlers and Update branch on this flag, and it is read once here.
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
        }

        /// <summary>
        /// Only TSS has a button to show; other extra skills are ignored.
        /// </summary>
        void addExskill(Action.Exskill skill)
        {
            if (skill == Action.Exskill.TSS)
            {
                btnTSS.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Mirrors addExskill: only TSS is hidden, and other values change nothing.
        /// </summary>
        void removeExskill(Action.Exskill skill)
        {
            if (skill == Action.Exskill.TSS)
            {
                btnTSS.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 初始化头像与技能按钮
        /// </summary>
        void init()
        {
            // Sets the title image, then reloads the icon map before redrawing all four skill
            // buttons.
            Practice.CanvasShower.current.settitleImage(selfForm.getuititle());
            btnskillmap = selfForm.Uiskillmap;
            setSkillbtn(Action.Anim.Skill1);
            setSkillbtn(Action.Anim.Skill2);
            setSkillbtn(Action.Anim.Skill3);
            setSkillbtn(Action.Anim.Skill4);
        }
        /// <summary>
        /// 通过技能英文变量名，重绘技能按钮。
        /// </summary>
        /// <param name="anims">英文变量名</param>
        void setSkillbtn(Action.Anim anims)
        {
            // The icon lookup chain runs animation value to animation string via the AnimAction
            // component, then to a key in btnskillmap, then to a picture file read as a sprite.
            Sprite sprite = FileReadManager.readPicfile(btnskillmap.getValue(anim.getAnimString(anims)));
            etcbtnmap.getValue(anims).gameObject.GetComponent<Image>().sprite = sprite;
            // Normal and pressed sprites are both set to the same icon, so pressing does not swap
            // the picture.
            etcbtnmap.getValue(anims).normalSprite = etcbtnmap.getValue(anims).pressedSprite = sprite;
        }
        /// <summary>
        /// Same redraw as setSkillbtn, but the map key is the given skill id instead of the
        /// animation's string.
        /// </summary>
        void setSkillbtnbystring(Action.Anim anims, string skillid)
        {
            Sprite sprite = FileReadManager.readPicfile(btnskillmap.getValue(skillid));
            etcbtnmap.getValue(anims).gameObject.GetComponent<Image>().sprite = sprite;
            etcbtnmap.getValue(anims).normalSprite = etcbtnmap.getValue(anims).pressedSprite = sprite;
        }



        HeroTBController heroTbController;
        bool online;
        /// <summary>
        /// The HeroTBController is fetched lazily on first use, as in the bot.
        /// </summary>
        void OLAddController(string action)
        {
            if (heroTbController == null)
            {
                heroTbController = GetComponent<HeroTBController>();
            }
            heroTbController.sendToServer(action);
        }
        void OLAddController(float walkx, float walky)
        {
            if (heroTbController == null)
            {
                heroTbController = GetComponent<HeroTBController>();
            }
            heroTbController.sendToServer(walkx, walky);
        }
        /// <summary>
        /// Online, nothing is sent while state.canskill(0) refuses; offline, ASNattack is called on
        /// every press event.
        /// </summary>
        private void nattackon()
        {
            if (online)
            {
                if (state.canskill(0))
                {
                    OLAddController("nattack");
                }
            }
            else
            {
                inside.ASNattack();
            }
        }
        private void nattackup()
        {
            if (online)
            {
                // The server gets "renattack" for a release, the counterpart of "nattack".
                OLAddController("renattack");
            }
            else
            {
                inside.ASReNattack();
            }
        }
        private void skillon(Hero.Skill skill)
        {
            if (!online)
            {
                inside.ASPlaySkill(skill);
            }
            else if (online)
            {
                // The enum name is lowercased, so Hero.Skill.Skill2 is sent as "skill2".
                string skillstr = System.Enum.GetName(skill.GetType(), skill);
                OLAddController(skillstr.ToLower());
            }
        }
        private void exskillon(Action.Exskill exskill)
        {
            if (!online)
            {
                inside.ASPlayexSkill(exskill);
            }
            else if (online)
            {
                // Unlike skill names, "TSS" is sent in upper case; other extra skills send nothing
                // online.
                if (exskill == Action.Exskill.Recover)
                {
                    OLAddController("recover");
                }
                else if (exskill == Action.Exskill.TSS)
                {
                    OLAddController("TSS");
                }
            }
        }
        /// <summary>
        /// 发送行走给角色.
        /// </summary>
        void Update()
        {
            // Raw joystick axis values, read every frame.
            movex = etcjoy.axisX.axisValue;
            movey = etcjoy.axisY.axisValue;
            if (online)//联网
            {
                // The sign is taken before snapping, and snapping is then applied to the
                // magnitude. For axis values in [-1, 1], each axis becomes -1, -0.5, 0, 0.5 or 1.
                // For example, -0.3 becomes 0.5 × -1 = -0.5, and 0.7 becomes 1 × 1 = 1. Zero stays
                // zero.
                float xpn = movex > 0 ? 1 : -1;
                float ypn = movey > 0 ? 1 : -1;
                if (Mathf.Abs(movex) <= 0.5 && Mathf.Abs(movex) > 0) movex = 0.5f;
                else if (Mathf.Abs(movex) > 0.5 && Mathf.Abs(movex) <= 1) movex = 1;
                if (Mathf.Abs(movey) <= 0.5 && Mathf.Abs(movey) > 0) movey = 0.5f;
                else if (Mathf.Abs(movey) > 0.5 && Mathf.Abs(movey) <= 1) movey = 1;
                movex = xpn * movex;
                movey = ypn * movey;
                // Only a change in the quantized pair is sent, so holding the joystick steady
                // sends one message.
                if (oldmovex != movex || oldmovey != movey)
                {
                    OLAddController(movex, movey);
                    oldmovex = movex;
                    oldmovey = movey;
                }
            }
            else if (!online)
            {
                // Offline, a centred joystick makes no walk call at all.
                if (movex == 0 && movey == 0)//先判定为零
                {
                    return;
                }
                if (inside != null)
                {
                    inside.ASWalk(new Vector2(movex, movey));
                }
            }
        }
        /// <summary>
        /// Last quantized move sent online; both start at 0, so an idle joystick sends nothing at
        /// start.
        /// </summary>
        private float oldmovex;
        private float oldmovey;

        /// <summary>
        /// One overload per event signature lets this handler subscribe to both InSideEntrust and
        /// OutSideEntrust events; both ignore their argument and schedule the same refresh.
        /// </summary>
        private void upHp(Hero.InSideEntity inSideEntity)
        {
            Invoke("upHplater", 0.2f);
        }
        private void upHp(Hero.HealthAttack attack)
        {
            Invoke("upHplater", 0.2f);
        }
        /// <summary>
        /// Reads current and total HP from Self when the delayed call fires; each event schedules
        /// its own call.
        /// </summary>
        private void upHplater()
        {
            Practice.CanvasShower.current.setHp(self.getHp(), self.getHpT());
        }

        private void upLv(int lvcs)
        {
            Invoke("upLvlater", 0.2f);
        }
        /// <summary>
        /// Shows level and the two level-related values from Self.
        /// </summary>
        private void upLvlater()
        {
            Practice.CanvasShower.current.setLvcs(self.getLv(), self.getLvcs(), self.getLvcsB());
        }

        private void upmoney(int coin)
        {
            Invoke("upcoinlater", 0.2f);
        }
        private void upcoinlater()
        {
            Practice.CanvasShower.current.setMoney(self.getCoin());
        }
        /// <summary>
        ///  CDTime->UISkillUpe
        /// </summary>
        private void upcd()
        {
            // Only Skill1 to Skill3 are listed; the fourth skill's display comes from getCKL in
            // upckl.
            MapT<Hero.Skill, float> cdtimelist = new MapT<Hero.Skill, float>();
            cdtimelist.put(Hero.Skill.Skill1, cdtime.getCDTime(Hero.Skill.Skill1));
            cdtimelist.put(Hero.Skill.Skill2, cdtime.getCDTime(Hero.Skill.Skill2));
            cdtimelist.put(Hero.Skill.Skill3, cdtime.getCDTime(Hero.Skill.Skill3));
            MapT<Hero.Skill, float> cdtotallist = new MapT<Hero.Skill, float>();
            cdtotallist.put(Hero.Skill.Skill1, cdtime.getCDtotal(Hero.Skill.Skill1));
            cdtotallist.put(Hero.Skill.Skill2, cdtime.getCDtotal(Hero.Skill.Skill2));
            cdtotallist.put(Hero.Skill.Skill3, cdtime.getCDtotal(Hero.Skill.Skill3));
            Practice.CanvasShower.current.setcdtime(cdtimelist, cdtotallist);
        }
        /// <summary>
        /// Runs every 0.5 s and pushes the fourth skill's values plus the recover and TSS
        /// cooldowns.
        /// </summary>
        private void upckl()
        {
            Practice.CanvasShower.current.setskill4ckl(cdtime.getCKL(), cdtime.getCKLB());
            Practice.CanvasShower.current.setrecover(cdtime.Recovercdtime, cdtime.Recovercdtotal);
            Practice.CanvasShower.current.setTSS(cdtime.TsScdtime, cdtime.TsScdtotal);
        }
        /// <summary>
        /// Both parameters are ignored, and the transform parameter hides the component's own
        /// transform inside this method; the kill and death counts are read 0.3 s later.
        /// </summary>
        private void upkdtxt(float time, Transform transform)
        {
            Invoke("upkdtxtover", 0.3f);
        }
        private void upkdtxtover()
        {
            Practice.CanvasShower.current.setkdtxt(collect.getkillcount(), collect.getdeadcount());
        }
        /// <summary>
        /// The given time is passed straight on to the HUD's setneedRecover.
        /// </summary>
        private void changebg(float time)
        {
            Practice.CanvasShower.current.setneedRecover(time);
        }

    }
}
