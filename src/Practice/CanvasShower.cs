/*
 * Updates the in-game HUD from values pushed by other scripts: health and level-growth bars,
 * level, coins, kills and deaths, skill and cooldown overlays, side kill totals, a kill
 * notification bar and a return countdown. Each setter writes its widgets directly and keeps no
 * state, except the countdown, which setneedRecover drives with Invoke and InvokeRepeating and
 * recoverover stops. The kill bar has two layouts on one transform: setkdbarshort shows images and
 * names and hides longtype, while setkdbarlong does the reverse. Start hides the kill bar and the
 * countdown until they are needed.
 */
using Frame;
using Hero;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Practice
{
    //在Canvas下!
    public class CanvasShower : MonoBehaviour
    {
        public static CanvasShower current=null;

        public Image titleImage;//头像
        public Transform skill1tran;
        public Transform skill2tran;
        public Transform skill3tran;
        public Transform skill4tran;
        public Transform recovertran;
        public Transform Tsstran;
        public Slider hpslider;//血量Slider
        public Slider Lvcsslider;//等级成长Slider
        public Text hpText;//血量
        public Text lvcsText;//等级成长
        public Text lvText;//等级

        public Text moneyText;//金币
        public Text killtxt;//击杀数
        public Text deadtxt;//死亡数

        public Transform groupkd;//阵营击杀
        public Transform recoverTime;//回城倒计时

        public Transform trankdbar;//击杀通知条
        private float recovertimelose;//回城剩余倒计时
        // Start is called before the first frame update
        private void Awake()
        {
            current = this;
        }
        void Start()
        {
            trankdbar.gameObject.SetActive(false);
            recoverTime.gameObject.SetActive(false);
        }
        //设置头像
        public void settitleImage(string path)
        {
            titleImage.sprite = FileReadManager.readPicfile(path);
        }

        //设置血量
        public void setHp(float Hp, float HPT)
        {
            hpText.text = (int)Hp + "";
            // The slider takes the health fraction: 150 of 200 gives 0.75, while the text shows
            // 150.
            hpslider.value = Hp / HPT;
        }
        //设置等级
        public void setLvcs(int Lv, int LVcs, int LvscB)
        {
            // Multiplying by 1.0f forces float division: LVcs 30 of LvscB 120 shows 25% and puts
            // 0.25 on the slider below.
            lvcsText.text = (int)((LVcs * 1.0f / (LvscB) * 100)) + "%";
            // The cap comes from MapSize.current.LvMax, so the level config must already be
            // loaded; at or above the cap the label reads MAX.
            if (Lv >= MapSize.current.LvMax)
            {
                lvText.text = "MAX";
            }
            else
            {
                lvText.text = Lv + "";
            }
            Lvcsslider.value = LVcs * 1.0f / LvscB;
        }
        //设置金币
        public void setMoney(int money)
        {
            moneyText.text = money + "";
        }

        //设置技能
        public void setcdtime(MapT<Skill,float> cdtime,MapT<Skill,float> cdt)
        {
            float bl1= cdtime.getValue(Skill.Skill1);
            float bl2= cdtime.getValue(Skill.Skill2);
            float bl3= cdtime.getValue(Skill.Skill3);

            float bl1cd = cdt.getValue(Skill.Skill1);
            float bl2cd = cdt.getValue(Skill.Skill2);
            float bl3cd= cdt.getValue(Skill.Skill3);
            // cdtime holds elapsed time and cdt the full cooldown. The overlay hides once less
            // than one second remains: 7.5 of 10 shows slider 0.25 and counter 2, while 9.2 of 10
            // hides it.
            if (bl1 + 1.0f >= bl1cd)
            {
                skill1tran.gameObject.SetActive(false);
            }
            else
            {
                skill1tran.gameObject.SetActive(true);
                skill1tran.GetComponent<Slider>().value = 1-bl1 / bl1cd;
                skill1tran.Find("skillcd").GetComponent<Text>().text = (int)(bl1cd - bl1) + "";
            }
            // Same one-second rule as Skill1.
            if (bl2 + 1.0f >= bl2cd)
            {
                skill2tran.gameObject.SetActive(false);
            }
            else
            {
                skill2tran.gameObject.SetActive(true);
                skill2tran.GetComponent<Slider>().value = 1-bl2 / bl2cd;
                skill2tran.Find("skillcd").GetComponent<Text>().text = (int)(bl2cd - bl2) + "";
            }
            if (bl3 + 1.0f >= bl3cd)
            {
                skill3tran.gameObject.SetActive(false);
            }
            else
            {
                skill3tran.gameObject.SetActive(true);
                skill3tran.GetComponent<Slider>().value = 1-bl3 / bl3cd;
                skill3tran.Find("skillcd").GetComponent<Text>().text = (int)(bl3cd - bl3) + "";
            }
        }
        /// <summary>
        /// 设置召唤随从技能
        /// </summary>
        public void setskill4ckl(float ckl, float cklB)
        {
            // There is no one-second margin here and the test is strictly greater, so when ckl
            // equals cklB the overlay is still shown, with value 0.
            if (ckl > cklB)
            {
                skill4tran.gameObject.SetActive(false);
            }
            else
            {
                skill4tran.gameObject.SetActive(true);
                skill4tran.GetComponent<Slider>().value = 1-ckl / cklB;
            }

        }

        /// <summary>
        /// 设置击杀文字
        /// </summary>
        public void setkdtxt(int kill,int dead)
        {
            killtxt.text = kill + "";
            deadtxt.text = dead + "";
        }
        /// <summary>
        /// 设置回血CD
        /// </summary>
        public void setrecover(float cd, float cdtotal)
        {
            // The overlay hides as soon as cd reaches cdtotal; with 3 of 12 seconds passed, the
            // slider is 0.75.
            if (cd >= cdtotal)
            {
                recovertran.gameObject.SetActive(false);
            }
            else
            {
                recovertran.gameObject.SetActive(true);
                recovertran.GetComponent<Slider>().value = 1 - cd/cdtotal;
            }
        }
        /// <summary>
        /// 设置TSS CD
        /// </summary>
        public void setTSS(float cd,float cdtotal)
        {
            // Same rule as setrecover, applied to the Tsstran overlay.
            if (cd >= cdtotal)
            {
                Tsstran.gameObject.SetActive(false);
            }
            else
            {
                Tsstran.gameObject.SetActive(true);
                Tsstran.GetComponent<Slider>().value = 1 - cd/cdtotal;
            }
        }

        /// <summary>
        /// 改变阵营击杀数
        /// </summary>
        public void changegroupkd(float red,float blue)
        {
            // The values are floats, so 5 prints as 5 and a fractional total keeps its decimals.
            groupkd.Find("redtxt").GetComponent<Text>().text = red + "";
            groupkd.Find("bluetxt").GetComponent<Text>().text = blue + "";
        }

        /// <summary>
        /// 修改kdbar活跃状态
        /// </summary>
        public void changekdbar(bool show)
        {
            trankdbar.gameObject.SetActive(show);
        }
        /// <summary>
        /// 击杀条短信息
        /// </summary>
        public void setkdbarshort(MapT<string,string> map)
        {
            // killimg and kdtype are optional keys whose objects are hidden when absent; deadimg,
            // killertxt, deadertxt, killshow and color are read every time.
            if (map.containerKey("killimg"))
            {
                trankdbar.Find("killimg").gameObject.SetActive(true);
                trankdbar.Find("killimg").GetComponent<Image>().sprite = FileReadManager.readPicfile(map.getValue("killimg"));
            }
            else
            {
                trankdbar.Find("killimg").gameObject.SetActive(false);

            }
            trankdbar.Find("deadimg").gameObject.SetActive(true);
            trankdbar.Find("deadimg").GetComponent<Image>().sprite = FileReadManager.readPicfile(map.getValue("deadimg"));
            trankdbar.Find("killertxt").gameObject.SetActive(true);
            trankdbar.Find("killertxt").GetComponent<Text>().text = map.getValue("killertxt");
            trankdbar.Find("deadertxt").gameObject.SetActive(true);
            trankdbar.Find("deadertxt").GetComponent<Text>().text = map.getValue("deadertxt");
            trankdbar.Find("killshow").gameObject.SetActive(true);
            trankdbar.Find("killshow").GetComponent<Text>().text = map.getValue("killshow");
            if (map.containerKey("kdtype"))
            {
                trankdbar.Find("kdtype").gameObject.SetActive(true);
                trankdbar.Find("kdtype").GetComponent<Image>().sprite = FileReadManager.readPicfile(map.getValue("kdtype"));
            }
            else
            {
                trankdbar.Find("kdtype").gameObject.SetActive(false);
            }
            //隐藏不需要显示的
            trankdbar.Find("longtype").gameObject.SetActive(false);
            // The outline colours pair opposite sides: red puts red on the killer and blue on the
            // dead name, and blue swaps them. Any other colour leaves the previous outlines in
            // place.
            if (map.getValue("color").Equals("red"))
            {
                trankdbar.Find("killertxt").GetComponent<Outline>().effectColor = Color.red;
                trankdbar.Find("deadertxt").GetComponent<Outline>().effectColor = Color.blue;
            }
            else if(map.getValue("color").Equals("blue"))
            {
                trankdbar.Find("killertxt").GetComponent<Outline>().effectColor = Color.blue;
                trankdbar.Find("deadertxt").GetComponent<Outline>().effectColor = Color.red;
            }

        }
        /// <summary>
        /// 击杀条长信息
        /// </summary>
        public void setkdbarlong(MapT<string,string> message)
        {
            // Hides every short-layout object so that only longtype is visible.
            trankdbar.Find("killimg").gameObject.SetActive(false);
            trankdbar.Find("deadimg").gameObject.SetActive(false);
            trankdbar.Find("killertxt").gameObject.SetActive(false);
            trankdbar.Find("deadertxt").gameObject.SetActive(false);
            trankdbar.Find("killshow").gameObject.SetActive(false);
            trankdbar.Find("kdtype").gameObject.SetActive(false);
            trankdbar.Find("longtype").gameObject.SetActive(true);
            string dc =message.getValue("message");
            string shows = string.Empty;
            // Appends a space after each character, and the Substring below drops the last one, so
            // KILL becomes K I L L.
            for (int i = 0; i < dc.Length; i++)
            {
                shows += dc[i] + " ";
            }
            trankdbar.Find("longtype").gameObject.GetComponent<Text>().text = shows.Substring(0,shows.Length-1);
            // Unlike the short layout, any colour other than red or blue falls back to green, so
            // this outline is set on every call.
            if (message.getValue("color").Equals("red"))
            {
                trankdbar.Find("longtype").GetComponent<Outline>().effectColor = Color.red;
            }
            else if (message.getValue("color").Equals("blue"))
            {
                trankdbar.Find("longtype").GetComponent<Outline>().effectColor = Color.blue;
            }
            else
            {
                trankdbar.Find("longtype").GetComponent<Outline>().effectColor = Color.green;
            }
            
        }

        /// <summary>
        /// 设置回城状态
        /// </summary>
        public void setneedRecover(float time)
        {
            // A countdown still running is replaced by the new one.
            CancelInvoke("recoverover");
            CancelInvoke("recoverruntime");
            // The label starts at time truncated to whole seconds, so 5.7 shows 5.
            recoverTime.Find("showtime").GetComponent<Text>().text = (int)time + "";
            recoverTime.gameObject.SetActive(true);
            recovertimelose = time;
            // recoverover runs once after time seconds and stops the repeating tick; both are
            // found by name, so the strings must match the method names.
            Invoke("recoverover",time);
            // Ticks every half second on recovertimelose; for time 3 the label goes 3, 2, 2, 1, 1,
            // 0 until recoverover hides it at 3 seconds.
            InvokeRepeating("recoverruntime", 0.5f, 0.5f);
        }
        private void recoverruntime()
        {
            recovertimelose -= 0.5f;
            int dc = (int)recovertimelose;
            // The cast truncates toward zero, so any remainder under one second shows 0, and this
            // branch also shows 0 for a negative remainder.
            if (dc <= 0)
            {
                recoverTime.Find("showtime").GetComponent<Text>().text = "0";
            }
            else
            {
                recoverTime.Find("showtime").GetComponent<Text>().text = dc + "";
            }
        }

        /// <summary>
        /// 回城结束
        /// </summary>
        private void recoverover()
        {
            // Hiding recoverTime does not stop invokes on this component, so the repeating tick is
            // cancelled explicitly.
            recoverTime.gameObject.SetActive(false);
            CancelInvoke("recoverruntime");
        }
    }
}
