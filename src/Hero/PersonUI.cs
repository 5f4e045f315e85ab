/*
 * Shows a unit's health bar and floating number popups for damage, healing and coin gain.
 * Components are fetched in Awake and Start, and LoadPerson runs half a second after Start to
 * subscribe to hp, level and coin events. Damage and healing amounts are summed into hurtnumber
 * and impnumber. One pending Invoke per kind turns each total into a single popup through
 * showText, then resets it. Update reads Self every frame to refresh the slider.
 */
using UnityEngine;
using Hero;
using UnityEngine.UI;
using Frame;
using Util;

namespace Hero
{
    public class PersonUI : MonoBehaviour
    {

        private Slider Hpslider;//自己的
        private InSideEntrust inside;
        private Self self;
        private UIPersonForm uiPersonForm;
        private Color hpslidercolor;
        private State state;
        private UIEntrust uiEntrust;
        /// <summary>
        /// Set from FrameMain.current.PlayerTrans in LoadPerson and compared with this transform to
        /// tell whether this unit is the player; while it is null, healing popups are skipped.
        /// </summary>
        private Transform hpshowTran;//伤害拥有者的
        private GameObject txtshow;
        /// <summary>
        /// Damage, as a negative sum, gathered since the last showhurt and reset to 0 after each
        /// popup.
        /// </summary>
        private float hurtnumber;
        /// <summary>
        /// Healing gathered since the last showrecover and reset to 0 the same way.
        /// </summary>
        private float impnumber;

        private void Awake()
        {
            inside = GetComponent<InSideEntrust>();
            self = GetComponent<Self>();
            uiEntrust = GetComponent<UIEntrust>();
        }
        private void Start()
        {

            uiPersonForm = GetComponent<UIPersonForm>();
            state = GetComponent<State>();
            Hpslider = uiPersonForm.Hpslider.GetComponent<Slider>();
            txtshow = ResourcesManager.current.getGameObject("UIshow/TextUIshow");
            // Persontype and the player transform are read in LoadPerson half a second later, not
            // here.
            Invoke("LoadPerson", 0.5f);

        }
        /// <summary>
        /// Only a hero-type unit listens for hp and level changes; coin popups are shown only on
        /// the unit that is the current player.
        /// </summary>
        private void LoadPerson()
        {
            if (state.Persontype == Persontype.Hero)
            {
                uiEntrust.uiHPchange += HPchangeShow;
                inside.impLvcs += impLvcs;

            }
            // If FrameMain has no player transform at this moment, LoadPerson returns and no coin
            // handler is attached.
            if (hpshowTran == null)
            {
                if (FrameMain.current.PlayerTrans != null)
                {
                    hpshowTran = FrameMain.current.PlayerTrans;
                    if (hpshowTran == this.transform)
                    {
                        inside.impCoin += impCoin;
                    }
                }
                else
                {
                    return;
                }
                if (hpshowTran == null)
                {
                    LoadPerson();
                }
            }
        }

        /// <summary>
        /// The lvcs argument is not read; the label shows self.getLv() at the time of the event.
        /// </summary>
        private void impLvcs(int lvcs)
        {
            if (uiPersonForm.Tranlvshow == null)
            {
                return;
            }
            uiPersonForm.Tranlvshow.GetComponent<Text>().text = self.getLv() + string.Empty;
        }

        /// <summary>
        /// Red and Reds give cyan, and Blue and Blues give magenta; any other side leaves
        /// hpslidercolor as it was last assigned.
        /// </summary>
        public void setslidercolor()
        {
            if (state.Nowbelong == NowBelong.Red || state.Nowbelong == NowBelong.Reds)
            {
                hpslidercolor = Color.cyan;
            }
            else if (state.Nowbelong == NowBelong.Blue || state.Nowbelong == NowBelong.Blues)
            {
                hpslidercolor = Color.magenta;
            }
            uiPersonForm.Hpsliderfill.GetComponent<Image>().color = hpslidercolor;
        }
        public void setplayercolor()
        {
            hpslidercolor = Color.yellow;
            uiPersonForm.Hpsliderfill.GetComponent<Image>().color = hpslidercolor;
        }

        private void Update()
        {
            // Example: 250 hp of 1000 gives 0.25; a negative hp gives a negative ratio, which the
            // next line clamps to 0.
            float hb = self.getHp() / self.getHpT();
            Hpslider.value = hb < 0 ? 0 : hb;
        }

        //------------Hp改变数字------------
        public void HPchangeShow(Transform tran, string skillid, float Hp)
        {
            // Changes from skill ids containing "Tank" and changes of zero show no popup.
            if (skillid.Contains("Tank"))
            {
                return;
            }
            else if (Hp == 0)
            {
                return;
            }

            // Hits that arrive within the half second before showhurt runs are merged: -30 then
            // -80 give one popup of 110.
            if (Hp < 0)
            {
                hurtnumber += Hp;
                if (IsInvoking("showhurt") == false)
                {
                    Invoke("showhurt", 0.5f);
                }

            }
            else if (Hp > 0)
            {
                // Healing is shown only on the player's own unit, and only while it is below full
                // hp.
                if (hpshowTran != transform)
                {
                    return;
                }
                if (self.getHp() / self.getHpT() >= 1)
                {
                    return;
                }
                impnumber += Hp;
                if (IsInvoking("showrecover") == false)
                {
                    Invoke("showrecover", 0.5f);
                }
            }
        }
        public void showhurt()
        {
            int number = (int)Mathf.Abs(hurtnumber);
            int txtsize = 10;
            // Text size grows with the total: up to 100 gives 10, 101 to 500 gives 11, and above
            // 500 gives 12; a total of 110 gives 11.
            if (number <= 100)
            {
                txtsize = 10;
            }
            else if (number > 100 && number <= 500)
            {
                txtsize = 11;
            }
            else
            {
                txtsize = 12;
            }
            // The player's own damage is shown in magenta and other units' damage in red.
            if (hpshowTran == transform)
            {
                showText(string.Empty + number, Color.magenta, txtsize);
            }
            else
            {
                showText(string.Empty + number, Color.red, txtsize);
            }
            hurtnumber = 0;
        }
        public void showrecover()
        {
            int number = (int)Mathf.Abs(impnumber);
            int txtsize = 9;
            if (number <= 100)
            {
                txtsize = 9;
            }
            else
            {
                txtsize = 10;
            }
            showText(string.Empty + number, Color.green, txtsize);
            impnumber = 0;

        }
        public void impCoin(int coin)
        {
            if (coin > 0)
            {
                showTextCoin(string.Empty + coin, Color.yellow, 12);
            }
        }
        public void showText(string message, Color color, int size)
        {
            // The popup spawns at a random x offset of up to 0.1 either side of the unit and is
            // given a target 0.5 higher on the same x. Its layer is copied from this unit.
            float ptc = Random.Range(-0.1f, 0.1f);
            Vector3 ptl = this.transform.position;
            Vector2 pt = ptl + new Vector3(ptc, 0.5f, 0);
            GameObject go = Instantiate(txtshow, ptl + new Vector3(ptc, 0, 0), txtshow.transform.rotation);
            go.GetComponent<TextUIShow>().init(pt, message, color, size, 0.5f);
            go.layer = this.gameObject.layer;

        }
        public void showTextCoin(string message, Color color, int size)
        {
            // Same as showText, but the x spread is up to 0.3 either side.
            float ptc = Random.Range(-0.3f, 0.3f);
            Vector3 ptl = this.transform.position;
            Vector2 pt = ptl + new Vector3(ptc, 0.5f, 0);
            GameObject go = Instantiate(txtshow, ptl + new Vector3(ptc, 0, 0), txtshow.transform.rotation);
            go.GetComponent<TextUIShow>().init(pt, message, color, size, 0.5f);
            go.layer = this.gameObject.layer;

        }

    }
}
