/*
 * Keeps a hero's list of up to four shop item ids and applies or reverses each item's stat effects
 * on the hero's own components. Offline, addzbs and removezbs change the list and the effects at
 * once. Online they only send an "addshop" or "removeshop" request through HeroTBController, and
 * the list changes when oladdzbs or olremovezbs is called; those two also redraw ShopManager's
 * view. addbzevent and removebzevent share one rule: effects inside a Contains check apply once
 * per item id, and the rest stack per copy, so each must run on the correct side of the list
 * update.
 */
using System.Collections.Generic;
using UnityEngine;
using Manager;
using Action;
using PersonForm;
using Util;
using Practice;
using Hero;

namespace Hero
{
    public class ShopPerson : MonoBehaviour
    {
        /// <summary>
        /// Item ids held now, one entry per copy, so the same id can appear more than once. It is
        /// created in Start, so adding or removing must wait until Start has run.
        /// </summary>
        private List<string> shopbzlist;

        private InSideEntrust inside;

        private Self self;

        private CDTime cdtime;

        private OutSideEntrust outside;

        /// <summary>
        /// Set once in Start from the frame's game model. It decides whether adding and removing
        /// send a request or change the list locally.
        /// </summary>
        private bool online;

        /// <summary>
        /// Fetched lazily by OLAddController the first time a request is sent.
        /// </summary>
        private HeroTBController heroTbController;


        private static Dictionary<string, int> cs;
        private static Dictionary<string, int> ct;


        /// <summary>
        /// Sends an action name and an item id to the server controller. The list is not touched
        /// here, so a caller's true result only means the request went out.
        /// </summary>
        private void OLAddController(string action,string actionid)
        {
            if (heroTbController == null)
            {
                heroTbController = GetComponent<HeroTBController>();
            }

            heroTbController.sendToServer(action, actionid);
        }

        /// <summary>
        /// Caches the sibling components that the effect methods use without null checks, so they
        /// must sit on the same object.
        /// </summary>
        void Start()
        {
            shopbzlist = new List<string>();

            inside = GetComponent<InSideEntrust>();
            self = GetComponent<Self>();
            cdtime = GetComponent<CDTime>();
            outside = GetComponent<OutSideEntrust>();

            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
        }
        /// <summary>
        /// Exposes the live list, not a copy. Replacing it through the setter drops the record of
        /// applied items without calling removebzevent.
        /// </summary>
        public List<string> Shopbzlist
        {
            get
            {
                return shopbzlist;
            }
            set
            {
                shopbzlist = value;
            }
        }

        /// <summary>
        /// Returns false only when four or more ids are held. The cap counts copies, so four of one
        /// item fill it. Online it returns true as soon as the request is sent, before the list
        /// grows.
        /// </summary>
        public bool addzbs(string id)
        {
            if (shopbzlist.Count >= 4)
                return false;

            if (online)
            {
                //发送选择商店技能
                OLAddController("addshop", id);
            }
            else
            {
                // Effects run before Add so that the Contains checks in addbzevent can tell
                // whether this is the first copy.
                addbzevent(id);
                shopbzlist.Add(id);
            }

            return true;
        }

        /// <summary>
        /// Applies a confirmed add in online play, in the same order as the offline path, then
        /// redraws the shop view.
        /// </summary>
        public void oladdzbs(string id)
        {
            addbzevent(id);
            shopbzlist.Add(id);

            ShopManager.current.Showbodys();
        }

        /// <summary>
        /// An empty list returns early with no request sent and no effect reversed.
        /// </summary>
        public void removezbs(string id)
        {
            //减少时出错
            if (shopbzlist.Count <= 0)
                return;


            if (online)
            {
                //发送删除商店技能
                OLAddController("removeshop", id);
            }
            else
            {
                // Remove takes out one copy before removebzevent runs, so the once-only effects
                // are reversed only when the last copy leaves. Example: two item1 copies give
                // Nattackignore +0.30 and speed +0.2. Removing one subtracts only 0.15, and
                // removing the second subtracts 0.15 and the 0.2 speed.
                shopbzlist.Remove(id);
                removebzevent(id);
            }
        }

        /// <summary>
        /// Online counterpart of the offline removal branch, with the same order, followed by a
        /// redraw of the shop view.
        /// </summary>
        public void olremovezbs(string id)
        {
            shopbzlist.Remove(id);
            removebzevent(id);

            ShopManager.current.Showbodys();
        }

        /// <summary>
        /// Applies one copy's effects for a known item id, and unknown ids fall through the switch
        /// with no change. It must run before the id is added, because a Contains test that finds
        /// no copy marks this as the first one and triggers the once-only part.
        /// </summary>
        public void addbzevent(string id)
        {
            switch (id)
            {
                case "item1":
                    // item1: the first copy gives +0.15 Nattackignore and +0.2 speed, and a second
                    // copy adds only another 0.15.
                    self.Nattackignore += 0.15f;
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASChangeSpeed(new InSideEntity(this.transform, 0.2f));
                    }
                    break;
                case "item2":
                    // item2 has no once-only part, so every copy adds its full 0.1 and 1000 again.
                    self.Apignore += 0.1f;
                    inside.ASChangeHPT(new InSideEntity(this.transform, 1000));
                    break;
                case "item3":
                    self.Nattackignore += 0.12f;
                    self.Apignore += 0.12f;
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASDelCDTotal(new InSideEntity(this.transform, 0.1f));
                        inside.ASChangeSpeed(new InSideEntity(this.transform, 0.2f));
                    }
                    break;
                case "item4":
                    self.Apignore += 0.2f;
                    inside.ASChangeHPT(new InSideEntity(this.transform, 500));
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASChangeSpeed(new InSideEntity(this.transform, 0.2f));
                    }
                    break;
                case "item5":
                    inside.ASChangeHPT(new InSideEntity(this.transform, 800));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattacktruehurt += 0.03f;
                    }
                    break;
                case "item6":
                    self.Apignore += 0.15f;
                    inside.ASChangeHPT(new InSideEntity(this.transform, 500));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackmore += 0.25f;
                        self.Nattackrecover += 0.1f;
                    }
                    break;
                case "item7":
                    self.Apignore += 0.15f;
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASDelCDTotal(new InSideEntity(this.transform, 0.1f));
                        cdtime.exactckl(0.4f);
                    }
                    break;
                case "item8":
                    inside.ASChangeHPT(new InSideEntity(this.transform, 400));
                    if (!shopbzlist.Contains(id))
                    {
                        self.ExLvcs += 0.25f;
                    }
                    break;
                case "item9":
                    inside.ASChangeAP(new InSideEntity(this.transform, 0.25f));
                    inside.ASChangeAD(new InSideEntity(this.transform, 25));
                    if (!shopbzlist.Contains(id))
                    {
                        // Subscribes item9action to both the kill and attack events for the first
                        // copy only, so extra copies do not make it fire more than once per event.
                        outside.sendkillmethod += new OutSideEntrust.Sendkillmethod(item9action);
                        outside.sendattackmethod += new OutSideEntrust.Sendattackmethod(item9action);
                    }
                    break;
                case "item10":
                    inside.ASChangeAP(new InSideEntity(this.transform, 0.3f));
                    if (!shopbzlist.Contains(id))
                    {
                        cdtime.exactckl(0.15f);
                        inside.ASChangeSpeed(new InSideEntity(this.transform, 0.2f));
                    }
                    break;
                case "item11":
                    inside.ASChangeAP(new InSideEntity(this.transform, 0.4f));
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASDelCDTotal(new InSideEntity(this.transform, 0.1f));
                        self.Aprecover += 0.15f;
                    }
                    break;
                case "item12":
                    inside.ASChangeHPT(new InSideEntity(this.transform, 1000));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Recoverymore += 0.2f;
                    }
                    break;
                case "item13":
                    inside.ASChangeAD(new InSideEntity(this.transform, 60));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackrecover += 0.1f;
                    }
                    break;
                case "item14":
                    inside.ASChangeAD(new InSideEntity(this.transform, 50));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackignore += 0.15f;
                        cdtime.exactckl(0.3f);
                    }
                    break;
                case "item15":
                    inside.ASChangeAD(new InSideEntity(this.transform, 40));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackmore += 0.25f;
                    }
                    break;
                case "item16":
                    inside.ASChangeSpeed(new InSideEntity(this.transform, 0.4f));
                    if (!shopbzlist.Contains(id))
                    {
                        // The extra skill is granted once, by the first item16 copy.
                        this.GetComponent<UIEntrust>().ASAddExskill(Exskill.TSS);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handler for both item9 events. It ignores its arguments, and on every event it passes 30
        /// to ASImpCoin and a 0.1 InSideEntity to ASImpHP.
        /// </summary>
        private void item9action(float t, Transform tran)
        {
            inside.ASImpCoin(30);
            inside.ASImpHP(new InSideEntity(transform, 0.1f, -1, true));
        }

        /// <summary>
        /// Reverses one copy's effects using the same values negated. It must run after the id is
        /// removed from the list, so the once-only part is undone only when Contains finds no copy
        /// left.
        /// </summary>
        public void removebzevent(string id)
        {
            switch (id)
            {
                case "item1":
                    self.Nattackignore -= 0.15f;
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASChangeSpeed(new InSideEntity(this.transform, -0.2f));
                    }
                    break;
                case "item2":
                    self.Apignore -= 0.1f;
                    // Full reversal on every copy, matching item2's add.
                    inside.ASChangeHPT(new InSideEntity(this.transform, -1000));
                    break;
                case "item3":
                    self.Nattackignore -= 0.12f;
                    self.Apignore -= 0.12f;
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASDelCDTotal(new InSideEntity(this.transform, -0.1f));
                        inside.ASChangeSpeed(new InSideEntity(this.transform, -0.2f));
                    }
                    break;
                case "item4":
                    self.Apignore -= 0.2f;
                    inside.ASChangeHPT(new InSideEntity(this.transform, -500));
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASChangeSpeed(new InSideEntity(this.transform, -0.2f));
                    }
                    break;
                case "item5":
                    inside.ASChangeHPT(new InSideEntity(this.transform, -800));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattacktruehurt -= 0.03f;
                    }
                    break;
                case "item6":
                    self.Apignore -= 0.15f;
                    inside.ASChangeHPT(new InSideEntity(this.transform, -500));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackmore -= 0.25f;
                        self.Nattackrecover -= 0.1f;
                    }
                    break;
                case "item7":
                    self.Apignore -= 0.15f;
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASDelCDTotal(new InSideEntity(this.transform, -0.1f));
                        cdtime.exactckl(-0.4f);
                    }
                    break;
                case "item8":
                    inside.ASChangeHPT(new InSideEntity(this.transform, -400));
                    if (!shopbzlist.Contains(id))
                    {
                        self.ExLvcs -= 0.25f;
                    }
                    break;
                case "item9":
                    inside.ASChangeAP(new InSideEntity(this.transform, -0.25f));
                    inside.ASChangeAD(new InSideEntity(this.transform, -25));
                    if (!shopbzlist.Contains(id))
                    {
                        // A new delegate for the same method and instance removes the earlier
                        // subscription, because C# delegate removal matches on method and target.
                        outside.sendkillmethod -= new OutSideEntrust.Sendkillmethod(item9action);
                        outside.sendattackmethod -= new OutSideEntrust.Sendattackmethod(item9action);
                    }
                    break;
                case "item10":
                    inside.ASChangeAP(new InSideEntity(this.transform, -0.3f));
                    if (!shopbzlist.Contains(id))
                    {
                        cdtime.exactckl(-0.15f);
                        inside.ASChangeSpeed(new InSideEntity(this.transform, -0.2f));
                    }
                    break;
                case "item11":
                    inside.ASChangeAP(new InSideEntity(this.transform, -0.4f));
                    if (!shopbzlist.Contains(id))
                    {
                        inside.ASDelCDTotal(new InSideEntity(this.transform, -0.1f));
                        self.Aprecover -= 0.15f;
                    }
                    break;
                case "item12":
                    inside.ASChangeHPT(new InSideEntity(this.transform, -1000));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Recoverymore -= 0.2f;
                    }
                    break;
                case "item13":
                    inside.ASChangeAD(new InSideEntity(this.transform, -60));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackrecover -= 0.1f;
                    }
                    break;
                case "item14":
                    inside.ASChangeAD(new InSideEntity(this.transform, -50));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackignore -= 0.15f;
                        cdtime.exactckl(-0.3f);
                    }
                    break;
                case "item15":
                    inside.ASChangeAD(new InSideEntity(this.transform, -40));
                    if (!shopbzlist.Contains(id))
                    {
                        self.Nattackmore -= 0.25f;
                    }
                    break;
                case "item16":
                    inside.ASChangeSpeed(new InSideEntity(this.transform, -0.4f));
                    if (!shopbzlist.Contains(id))
                    {
                        // Takes the extra skill away only once the last item16 copy is gone.
                        this.GetComponent<UIEntrust>().ASRemoveExskill(Exskill.TSS);
                    }
                    break;
            }
        }
    }
}
