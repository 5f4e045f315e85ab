/*
 * Applies stat and cooldown changes, sent as InSideEntrust events, to the Self and CDTime
 * components on the same object. A timed change (Time > 0) is applied at once and its absolute
 * amount is pushed onto a per-stat list. An Invoke scheduled for Time seconds later then removes
 * the oldest entry and applies its negative. Percentage changes (Bfb) are turned into an absolute
 * amount from the current value when they are applied, so the revert subtracts exactly what was
 * added. Stat handlers are subscribed in Start. Coin, level, cooldown and rage handlers are
 * subscribed 0.2 s later, and only for Hero types.
 */
using Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hero
{
    public class InSide : MonoBehaviour
    {
        InSideEntrust inSideEntrust;
        CDTime cdtime;
        Self self;
        State state;
        /// <summary>
        /// These lists act as first-in-first-out queues of applied amounts awaiting reversal,
        /// created on first timed use.
        /// </summary>
        List<float> impADList;
        List<float> impAPList;
        List<float> impSpeedList;
        List<float> impHPTList;
        List<float> changeDDPList;
        List<float> delCDtotallist;

        private void Awake()
        {
            inSideEntrust = GetComponent<InSideEntrust>();
            state = GetComponent<State>();
        }
        private void Start()
        {          
            inSideEntrust.changeAD += changeAD;
            inSideEntrust.changeAP += changeAP;
            inSideEntrust.changeSpeed += changeSpeed;
            inSideEntrust.impHP += impHP;
            inSideEntrust.changeHPT += changeHPT;
            inSideEntrust.changeDDP += changeDDP;
            // Coin, level, cooldown and rage handlers are subscribed 0.2 s late, so that the State
            // type has been set before it is checked.
            Invoke("starthero", 0.2f);
        }

        void starthero()
        {
            if (state.Persontype == Persontype.Hero)
            {
                inSideEntrust.impCoin += impCoin;
                inSideEntrust.impLvcs += impLvcs;
                inSideEntrust.delCDTime += delCDTime;
                inSideEntrust.changeCDtotal += changeCDtotal;
                inSideEntrust.addCKL += addckl;
            }
        }
        /// <summary>
        /// Caches Self on first use; if the object has no Self, the field stays null and the
        /// callers below return without effect.
        /// </summary>
        void selfbefore()
        {
            if (GetComponent<Self>() == null)
                return;
            if (self != null)
                return;
            self = GetComponent<Self>();
        }
        public void impLvcs(int Lvcs)
        {
            selfbefore();
            if (self == null)
                return;
            self.impLvcs(Lvcs);
        }
        public void impCoin(int Coin)
        {
            selfbefore();
            if (self == null)
                return;
            self.impCoin(Coin);
        }
        public void changeAD(InSideEntity inside)
        {
            selfbefore();
            if (self == null)
                return;
            // Example: with AD 200 and a percentage Count of 0.1 for 5 s, 20 is added and queued,
            // and 5 s later rechangeAD subtracts 20.
            if (inside.Time > 0)//是持续增减
            {
                if (impADList == null)
                    impADList = new List<float>();
                if (inside.Bfb)//是比分比
                {
                    float newcount = self.getAD() * inside.Count;
                    impADList.Add(newcount);
                    self.changeAD(newcount);
                }
                else
                {
                    self.changeAD(inside.Count);
                    impADList.Add(inside.Count);
                }
                Invoke("rechangeAD", inside.Time);
            }
            else
            {
                if (inside.Bfb)
                {
                    self.changeAD(self.getAD() * inside.Count);
                }
                else
                {
                    self.changeAD(inside.Count);
                }
            }
        }
        /// <summary>
        /// Reverts the oldest queued amount, not necessarily the one whose timer fired; an empty or
        /// null queue makes it a no-op.
        /// </summary>
        void rechangeAD()
        {
            if (impADList == null || impADList.Count <= 0)
                return;
            float change = impADList[0];
            impADList.RemoveAt(0);
            self.changeAD(-1*change);
        }
        public void changeAP(InSideEntity inside)
        {
            selfbefore();
            if (self == null)
                return;
            // Unlike AD, AP ignores Bfb: Count is applied as an absolute amount in both branches.
            if (inside.Time > 0)//是持续增减
            {
                if (impAPList == null)
                    impAPList = new List<float>();

                self.changeAP(inside.Count);
                impAPList.Add(inside.Count);
                Invoke("rechangeAP", inside.Time);
            }
            else
            {         
                self.changeAP(inside.Count);
            }
        }
        void rechangeAP()
        {
            if (impAPList == null || impAPList.Count <= 0)
                return;
            float change = impAPList[0];
            impAPList.RemoveAt(0);
            self.changeAP(-1 * change);
        }
        public void changeSpeed(InSideEntity inside)
        {
            selfbefore();
            if (self == null)
                return;
            if (inside.Time > 0)//是持续增减
            {
                if (impSpeedList == null)
                    impSpeedList = new List<float>();
                if (inside.Bfb)//是比分比
                {
                    float newcount = self.getspeed() * inside.Count;
                    impSpeedList.Add(newcount);
                    self.changespeed(newcount);
                }
                else
                {
                    self.changespeed(inside.Count);
                    impSpeedList.Add(inside.Count);
                }
                Invoke("rechangespeed", inside.Time);
            }
            else
            {
                if (inside.Bfb)
                {
                    self.changespeed(inside.Count * self.getspeed());
                }
                else
                {
                    self.changespeed(inside.Count);
                }
            }
        }
        void rechangespeed()
        {
            if (impSpeedList == null || impSpeedList.Count <= 0)
                return;
            float change = impSpeedList[0];
            impSpeedList.RemoveAt(0);
            self.changespeed(-1 * change);
        }
        public void impHP(InSideEntity inside)
        {
            selfbefore();
            if (self == null)
                return;
            // HP gain is never timed; a percentage gain is Count times getHpT, e.g. 0.2 × 1500 =
            // 300.
            if (inside.Bfb)
            {
                self.impHP(self.getHpT() * inside.Count);
            }
            else
            {
                self.impHP(inside.Count);
            }
        }
        public void changeHPT(InSideEntity inside)
        {
            selfbefore();
            if (self == null)
                return;
            if (inside.Time > 0)//是持续增减
            {
                if (impHPTList == null)
                    impHPTList = new List<float>();
                if (inside.Bfb)//是比分比
                {
                    float newcount = self.getHpT() * inside.Count;
                    impHPTList.Add(newcount);
                    self.changeHPT(newcount);
                }
                else
                {
                    self.changeHPT(inside.Count);
                    impHPTList.Add(inside.Count);
                }
                Invoke("reimpHPT", inside.Time);
            }
            else
            {
                if (inside.Bfb)
                {
                    self.changeHPT(self.getHpT() * inside.Count);
                }
                else
                {
                    self.changeHPT(inside.Count);
                }
            }
        }
        void reimpHPT()
        {
            if (impHPTList == null || impHPTList.Count <= 0)
                return;
            float change = impHPTList[0];
            impHPTList.RemoveAt(0);
            self.changeHPT(-1 * change);
        }
        public void changeDDP(InSideEntity inside)
        {
            selfbefore();
            if (self == null)
                return;
            if (inside.Time > 0)//是持续增减
            {
                // Defence changes take Count as an absolute amount whether or not Bfb is set.
                if (changeDDPList == null)
                    changeDDPList = new List<float>();

                self.changeddp(inside.Count);
                changeDDPList.Add(inside.Count);
                Invoke("rechangeddp", inside.Time);
            }
            else
            {
                self.changeddp(inside.Count);
            }
        }
        void rechangeddp()
        {
            if (changeDDPList == null || changeDDPList.Count <= 0)
                return;
            float change = changeDDPList[0];
            self.changeddp(-1 * change);
            changeDDPList.RemoveAt(0);
        }

        /// <summary>
        /// Caches CDTime on first use, the same way selfbefore caches Self.
        /// </summary>
        void cdtimebefore()
        {
            if (GetComponent<CDTime>() == null)
                return;
            if (cdtime != null)
                return;
            cdtime = GetComponent<CDTime>();
        }
        public void delCDTime(Skill skill, InSideEntity inside)
        {
            cdtimebefore();
            // Bfb selects the percentage variant of the cooldown reduction; otherwise Count is
            // passed as a flat reduction.
            if (inside.Bfb)
            {
                cdtime.delCDTimeB(skill, inside.Count);
            }
            else
            {
                cdtime.delCDTime(skill, inside.Count);
            }
        }
        public void changeCDtotal(InSideEntity inside)
        {
            cdtimebefore();
            // A timed cooldown-rate change is queued and undone after Time, like the stat changes
            // above.
            if (inside.Time > 0 )
            {
                if (delCDtotallist == null)
                    delCDtotallist = new List<float>();
                delCDtotallist.Add(inside.Count);
                cdtime.changecdlose(inside.Count);
                Invoke("redelCDtotal", inside.Time);
            }
            else
            {
                cdtime.changecdlose(inside.Count);
            }
        }
        void redelCDtotal()
        {
            if (delCDtotallist == null || delCDtotallist.Count <= 0)
                return;
            float change = delCDtotallist[0];
            delCDtotallist.RemoveAt(0);
            cdtime.changecdlose(-1 * change);
        }
        public void addckl(InSideEntity inside)
        {
            cdtimebefore();
            if (inside.Bfb)
            {
                // A percentage rage gain is taken from the rage maximum.
                cdtime.addckl(cdtime.getCKLB()*inside.Count);
            }
            else
            {
                cdtime.addckl(inside.Count);
            }
        }
    }
}
