/*
 * Lets the player rearrange and resize the on-screen controls and keeps the layout in PlayerPrefs
 * as "key=value" strings built and read through FrameMain. Start applies a saved layout (btnsize,
 * btnpos) if there is one. Otherwise it records the scene's own layout as basesize and basepos,
 * which reset restores later. Selecting a control locks it, turns it blue and starts a repeating
 * poll that applies the typed sizes and moves the control to each tap; unlock stops the poll, and
 * confirm unlocks, saves the layout and returns to the menu.
 */
using System;
using System.Collections.Generic;
using Frame;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Setting
{
    public class ButtonSettingMain : MonoBehaviour
    {
        /// <summary>
        /// The joystick; its child btnjoycol has its own size, set from inputin.
        /// </summary>
        public Transform joystoc;
        public Transform btnnattack;
        public Transform btnrecover;
        public Transform btnTSS;
        public Transform btnskill1;
        public Transform btnskill2;
        public Transform btnskill3;
        public Transform btnskill4;
        public Canvas canvas;

        public Transform btnconfirm;
        /// <summary>
        /// Size field for the locked control; for the joystick it sets the outer size.
        /// </summary>
        public InputField inputout;
        /// <summary>
        /// Second size field, shown only for the joystick, for its btnjoycol child.
        /// </summary>
        public InputField inputin;
        public Transform btnreturn;

        public Transform btnunlock;

        public Transform btnreset;

        /// <summary>
        /// The control being edited, or null; only one can be locked at a time, and it must be
        /// unlocked before another is picked.
        /// </summary>
        private Transform tranlock = null;

        // Use this for initialization
        void Start()
        {
            // The default layout is captured only while nothing has been saved, so basesize and
            // basepos keep the first-visit values even after later saves.
            if (PlayerPrefs.HasKey("btnsize"))
            {
                startsize("btnsize");
            }
            else
            {
                PlayerPrefs.SetString("basesize", savedeffectsize());
            }

            if (PlayerPrefs.HasKey("btnpos"))
            {
                startpos("btnpos");
            }
            else
            {
                PlayerPrefs.SetString("basepos", savedeffectpos());
            }
            btnconfirm.GetComponent<Button>().onClick.AddListener(confirm);
            btnunlock.GetComponent<Button>().onClick.AddListener(unlock);
            btnreturn.GetComponent<Button>().onClick.AddListener(returnmenu);
            btnreset.GetComponent<Button>().onClick.AddListener(controllerreset);
        }

        /// <summary>
        /// Restores the first-run layout captured in Start; it is only applied, not saved, until
        /// confirm writes btnsize and btnpos.
        /// </summary>
        private void controllerreset()
        {
            if (PlayerPrefs.HasKey("basesize"))
            {
                startsize("basesize");
            }
            if (PlayerPrefs.HasKey("basepos"))
            {
                startpos("basepos");
            }
        }

        private void startsize(string path)
        {
            // Each size is a single number applied to both width and height, matching
            // savedeffectsize, which stores only sizeDelta.x.
            MapT<string, string> map = FrameMain.splitstring(PlayerPrefs.GetString(path));
            float joysize = FrameMain.changeStringtoFloat(map.getValue("joy"));
            joystoc.GetComponent<RectTransform>().sizeDelta = new Vector2(joysize, joysize);

            float joycol = FrameMain.changeStringtoFloat(map.getValue("joy2"));
            joystoc.Find("btnjoycol").GetComponent<RectTransform>().sizeDelta = new Vector2(joycol, joycol);

            float recover = FrameMain.changeStringtoFloat(map.getValue("recover"));
            btnrecover.GetComponent<RectTransform>().sizeDelta = new Vector2(recover, recover);

            float tss = FrameMain.changeStringtoFloat(map.getValue("tss"));

            // A tss value that parses to 0 or less, such as unreadable text, leaves that button at
            // its current size.
            if (tss > 0)
            {
                btnTSS.GetComponent<RectTransform>().sizeDelta = new Vector2(tss, tss);
            }

            float nattack = FrameMain.changeStringtoFloat(map.getValue("nattack"));
            btnnattack.GetComponent<RectTransform>().sizeDelta = new Vector2(nattack, nattack);

            float skill1 = FrameMain.changeStringtoFloat(map.getValue("skill1"));
            btnskill1.GetComponent<RectTransform>().sizeDelta = new Vector2(skill1, skill1);

            float skill2 = FrameMain.changeStringtoFloat(map.getValue("skill2"));
            btnskill2.GetComponent<RectTransform>().sizeDelta = new Vector2(skill2, skill2);

            float skill3 = FrameMain.changeStringtoFloat(map.getValue("skill3"));
            btnskill3.GetComponent<RectTransform>().sizeDelta = new Vector2(skill3, skill3);
            float skill4 = FrameMain.changeStringtoFloat(map.getValue("skill4"));
            btnskill4.GetComponent<RectTransform>().sizeDelta = new Vector2(skill4, skill4);
        }

        private void startpos(string path)
        {
            // Positions are local to each control's parent and are read back by the same keys
            // savedeffectpos writes.
            MapT<string, string> mapT = FrameMain.splitstring(PlayerPrefs.GetString(path));

            // Any value that fails to parse becomes 0, which puts that control at its parent's
            // origin on that axis.
            joystoc.localPosition = new Vector2(
                               FrameMain.changeStringtoFloat(mapT.getValue("joyx")),
                               FrameMain.changeStringtoFloat(mapT.getValue("joyy")));

            btnrecover.localPosition = new Vector2(
                         FrameMain.changeStringtoFloat(mapT.getValue("recoverx")),
                         FrameMain.changeStringtoFloat(mapT.getValue("recovery")));
            btnTSS.localPosition = new Vector2(
                        FrameMain.changeStringtoFloat(mapT.getValue("tssx")),
                        FrameMain.changeStringtoFloat(mapT.getValue("tssy")));

            btnnattack.localPosition = new Vector2(
                        FrameMain.changeStringtoFloat(mapT.getValue("nattackx")),
                        FrameMain.changeStringtoFloat(mapT.getValue("nattacky")));

            btnskill1.localPosition = new Vector2(
                        FrameMain.changeStringtoFloat(mapT.getValue("skill1x")),
                        FrameMain.changeStringtoFloat(mapT.getValue("skill1y")));
            btnskill2.localPosition = new Vector2(
                        FrameMain.changeStringtoFloat(mapT.getValue("skill2x")),
                        FrameMain.changeStringtoFloat(mapT.getValue("skill2y")));
            btnskill3.localPosition = new Vector2(
                       FrameMain.changeStringtoFloat(mapT.getValue("skill3x")),
                       FrameMain.changeStringtoFloat(mapT.getValue("skill3y")));
            btnskill4.localPosition = new Vector2(
                       FrameMain.changeStringtoFloat(mapT.getValue("skill4x")),
                       FrameMain.changeStringtoFloat(mapT.getValue("skill4y")));
        }

        /// <summary>
        /// Leaves without saving, so changes made since the last confirm are not kept when Menu
        /// loads.
        /// </summary>
        private void returnmenu()
        {
            AudioEffect.current.playmenueffec(MenuEffect.confirm);
            Invoke("returnbefore", 0.5f);
        }

        private string savedeffectsize()
        {
            // Only the x of each sizeDelta is stored; startsize applies it to both axes.
            float joysize = joystoc.GetComponent<RectTransform>().sizeDelta.x;
            float joycol = joystoc.Find("btnjoycol").GetComponent<RectTransform>().sizeDelta.x;

            float recover = btnrecover.GetComponent<RectTransform>().sizeDelta.x;
            float tss = btnTSS.GetComponent<RectTransform>().sizeDelta.x;

            float nattack = btnnattack.GetComponent<RectTransform>().sizeDelta.x;

            float skill1 = btnskill1.GetComponent<RectTransform>().sizeDelta.x;
            float skill2 = btnskill2.GetComponent<RectTransform>().sizeDelta.x;
            float skill3 = btnskill3.GetComponent<RectTransform>().sizeDelta.x;
            float skill4 = btnskill4.GetComponent<RectTransform>().sizeDelta.x;

            // Numbers are written with a decimal point on every device, so ',' only splits pairs.
            string str = FormattableString.Invariant($"joy={joysize},joy2={joycol},recover={recover},nattack={nattack}") +
                  FormattableString.Invariant($",skill1={skill1},skill2={skill2},skill3={skill3},skill4={skill4},tss={tss}");

            return str;
        }

        private string savedeffectpos()
        {
            // Written in the same invariant form as the sizes, so a joystick at (-300.5, -120)
            // gives "joyx=-300.5,joyy=-120"; the order does not matter because startpos reads by
            // key.
            float joyx = joystoc.localPosition.x;
            float joyy = joystoc.localPosition.y;

            float recoverx = btnrecover.localPosition.x;
            float recovery = btnrecover.localPosition.y;

            float tssx = btnTSS.localPosition.x;
            float tssy = btnTSS.localPosition.y;

            float nattackx = btnnattack.localPosition.x;
            float nattacky = btnnattack.localPosition.y;

            float skill1x = btnskill1.localPosition.x;
            float skill1y = btnskill1.localPosition.y;
            float skill2x = btnskill2.localPosition.x;
            float skill2y = btnskill2.localPosition.y;
            float skill3x = btnskill3.localPosition.x;
            float skill3y = btnskill3.localPosition.y;
            float skill4x = btnskill4.localPosition.x;
            float skill4y = btnskill4.localPosition.y;

            string str = FormattableString.Invariant($"joyx={joyx},joyy={joyy},recoverx={recoverx},recovery={recovery}") +
                 FormattableString.Invariant($",nattackx={nattackx},nattacky={nattacky}") +
                  FormattableString.Invariant($",skill1x={skill1x},skill1y={skill1y},skill2x={skill2x},skill2y={skill2y}") +
                  FormattableString.Invariant($",skill3x={skill3x},skill3y={skill3y},skill4x={skill4x}") +
                  FormattableString.Invariant($",skill4y={skill4y},tssx={tssx},tssy={tssy}");

            return str;
        }

        public void confirm()
        {
            // Unlocking first stops the running poll and clears the blue highlight before the
            // layout is read.
            unlock();
            // Saving overwrites btnsize and btnpos only; basesize and basepos stay as captured on
            // the first visit.
            PlayerPrefs.SetString("btnsize", savedeffectsize());
            PlayerPrefs.SetString("btnpos", savedeffectpos());
            AudioEffect.current.playmenueffec(MenuEffect.confirm);
            // The Menu load waits 0.5 s so the confirm effect starts first.
            Invoke("returnbefore", 0.5f);
        }

        private void returnbefore()
        {
            SceneManager.LoadScene("Menu");
        }
        public void unlock()
        {
            // Both polls are cancelled, because either may be running depending on whether the
            // joystick or a button was locked.
            if (IsInvoking("joyupdate"))
            {
                CancelInvoke("joyupdate");
            }

            if (IsInvoking("btnupdate"))
            {
                CancelInvoke("btnupdate");
            }

            if (tranlock != null)
            {
                tranlock.GetComponent<Image>().color = Color.white;
            }
            tranlock = null;

        }

        /// <summary>
        /// Locks the joystick only when nothing is locked yet; a call while something is locked
        /// does nothing. Both fields are shown and preset to 110 outer and 90 inner, which the
        /// first poll applies straight away.
        /// </summary>
        public void addjoy(Transform trans)
        {
            if (trans != tranlock && tranlock == null)
            {

                if (IsInvoking("joyupdate"))
                {
                    CancelInvoke("joyupdate");
                }

                if (IsInvoking("btnupdate"))
                {
                    CancelInvoke("btnupdate");
                }

                if (tranlock != null)
                {
                    tranlock.GetComponent<Image>().color = Color.white;
                }
                tranlock = trans;
                tranlock.GetComponent<Image>().color = Color.blue;
                inputout.gameObject.SetActive(true);
                inputin.gameObject.SetActive(true);
                inputin.text = "90";
                inputout.text = "110";

                // Polls at once and then every Time.deltaTime seconds as measured at this call, so
                // roughly once a frame.
                InvokeRepeating("joyupdate", 0.0f, Time.deltaTime);
            }
        }

        /// <summary>
        /// Same locking rule as addjoy, for a single button: only the outer field is shown, preset
        /// to 70, which becomes the button's size on the first poll.
        /// </summary>
        public void addskill(Transform tran)
        {
            if (tran != tranlock && tranlock == null)
            {
                if (IsInvoking("joyupdate"))
                {
                    CancelInvoke("joyupdate");
                }

                if (IsInvoking("btnupdate"))
                {
                    CancelInvoke("btnupdate");
                }

                if (tranlock != null)
                {
                    tranlock.GetComponent<Image>().color = Color.white;
                }
                tranlock = tran;
                tranlock.GetComponent<Image>().color = Color.blue;
                inputout.gameObject.SetActive(true);
                inputin.gameObject.SetActive(false);
                inputout.text = "70";

                InvokeRepeating("btnupdate", 0.0f, Time.deltaTime);
            }
        }

        /// <summary>
        /// True when the pointer is over one of the screen's own widgets, so a tap on them does not
        /// move the selected control there.
        /// </summary>
        private bool CheckGuiRaycastObjects()
        {
            // Looks up the scene object named EventSystem and raycasts the pointer position
            // against this canvas only.
            PointerEventData eventData = new PointerEventData(GameObject.Find("EventSystem").GetComponent<EventSystem>())
            {
                pressPosition = Input.mousePosition,
                position = Input.mousePosition
            };
            List<RaycastResult> list = new List<RaycastResult>();
            canvas.GetComponent<GraphicRaycaster>().Raycast(eventData, list);
            if (list.Count > 0)
            {
                foreach (var v in list)
                {
                    // Only these six widgets block a move; a tap on any other graphic, another
                    // control included, still moves the locked one there.
                    if (v.gameObject == btnreset.gameObject
                        || v.gameObject == inputout.gameObject
                        || v.gameObject == btnunlock.gameObject
                        || v.gameObject == btnreturn.gameObject
                        || v.gameObject == inputin.gameObject
                        || v.gameObject == btnconfirm.gameObject)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        void btnupdate()
        {

            if (tranlock == null)
            {
                return;
            }

            // A field that is empty, unparsable or not above 0 leaves the size unchanged.
            if (FrameMain.changeStringtoFloat(inputout.text) > 0)
            {
                float btnsize = FrameMain.changeStringtoFloat(inputout.text);

                tranlock.GetComponent<RectTransform>().sizeDelta = new Vector2(btnsize, btnsize);
            }

            // Moves the control only on the poll that sees the primary mouse button go down.
            if (Input.GetMouseButtonDown(0))
            {
                if (CheckGuiRaycastObjects())
                {
                    return;
                }
                Vector2 postion = Vector2.one;

                // The tap is converted into the canvas's local space, using the canvas camera, and
                // assigned as the control's localPosition.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out postion);

                tranlock.localPosition = postion;
            }
        }

        void joyupdate()
        {
            if (tranlock == null)
            {
                return;
            }

            // Outer size comes from inputout and the btnjoycol size from inputin; each is applied
            // only when it parses above 0.
            if (FrameMain.changeStringtoFloat(inputout.text) > 0)
            {
                float joysize = FrameMain.changeStringtoFloat(inputout.text);

                tranlock.GetComponent<RectTransform>().sizeDelta = new Vector2(joysize, joysize);
            }

            if (FrameMain.changeStringtoFloat(inputin.text) > 0)
            {
                float joysizeC = FrameMain.changeStringtoFloat(inputin.text);

                tranlock.Find("btnjoycol").GetComponent<RectTransform>().sizeDelta = new Vector2(joysizeC, joysizeC);
            }

            // Same tap-to-move step as btnupdate, ignoring taps on the screen's own widgets.
            if (Input.GetMouseButtonDown(0))
            {

                if (CheckGuiRaycastObjects())
                {
                    return;
                }

                Vector2 postion = Vector2.one;

                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out postion);

                tranlock.localPosition = postion;
            }
        }

    }

}
