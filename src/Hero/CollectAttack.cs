/*
 * Keeps a fighter's recent-attacker record, its kill, death, attack and flag tallies, its
 * kill-streak coin rewards and its respawn delay. Start subscribes the four tally handlers to the
 * OutSideEntrust events, and the damage code calls attackBytransform on each hit. The attacker
 * record is wiped 8 s after the last hit. The streak counter resets 10 s after the last streak
 * kill, or at once when it equals the blue team's size. senddeadmethod checks the attacker record,
 * so a death with no recent hit counts differently from one with an attacker.
 */
using Practice;
using System.Collections.Generic;
using UnityEngine;

namespace Hero
{
    public class CollectAttack:MonoBehaviour
    {
        /// <summary>
        /// Every distinct attacker since the last 8 s quiet spell, with no duplicates.
        /// </summary>
        List<Transform> translist = new List<Transform>();
        Transform translast;
        State state;
        OutSideEntrust outside;
        InSideEntrust inside;
        Transform mapytran;
        /// <summary>
        /// Kill-streak length that drives the bonus coin and the negative streak value sent to the
        /// kill display.
        /// </summary>
        int countkillnumber = 0;
        int killnumber = 0;//记录击杀次数
        int deadnumber = 0;//记录死亡次数
        float excoin = 0;
        int flogsize = 0;
        MapT<float, Transform> mapkilllist = new MapT<float, Transform>();
        MapT<float, Transform> mapdeadlist = new MapT<float, Transform>();
        MapT<float, Transform> mapattacklist = new MapT<float, Transform>();

        public Transform Translast { get { return translast; } }
        public List<Transform> Translist { get { return translist; }}

        private void Start()
        {
            outside = GetComponent<OutSideEntrust>();
            state = GetComponent<State>();
            inside = GetComponent<InSideEntrust>();
            outside.sendkillmethod += sendkillmethod;
            outside.senddeadmethod += senddeadmethod;
            outside.sendattackmethod += sendattackmethod;
            outside.sendflogmethod += sendflogmethod;
        }

        public void attackBytransform(Transform transform, string skillid)
        {
            if (skillid.Contains("Tank"))
                return;
            // A repeat attacker only restarts the 8 s timer and becomes the latest attacker, so
            // the list is never given a duplicate.
            if (translast == transform ||translist.Contains(transform))
            {
                CancelInvoke("losetransform");
                translast = transform;
                Invoke("losetransform", 8);
                return;
            }
            CancelInvoke("losetransform");
            translast = transform;
            translist.Add(transform);
            Invoke("losetransform", 8);
        }
        void losetransform()
        {
            translast = null;
            translist.Clear();
        }
        public float getrecovertime()
        {
            float nowtime = SceneMain.current.getnowtime();
            float fz =  nowtime/ 60f;
            // Example: at 300 s, fz is 5 and the base is 5 + 10 = 15; 4 kills add 2 and 2 deaths
            // subtract 3, giving 14 s, and the result is capped at 60.
            float spantime = 5 + fz * 2+ killnumber*0.5f - deadnumber*1.5f;
            if (spantime > 60)
                spantime = 60;
            return spantime;
        }
        public float Excoin {get { return excoin; } }
        public int getkillcount()
        {
            return mapkilllist.getLength();
        }
        public int getdeadcount()
        {
            return mapdeadlist.getLength();
        }
        public int getattackcount()
        {
            return mapattacklist.getLength();
        }
        public int getflogcount()
        {
            return flogsize;
        }
        public void sendkillmethod(float time,Transform tran)
        {
            if (state.Persontype == Persontype.Normal)
                return;
            // Each streak kill restarts the 10 s window and grants 50 × (streak − 1) coin: 0 for
            // the first kill, 50 for the second, 100 for the third.
            if(countkillnumber<= PersonManager.current.Bluetrans.Count)
            {
                if(IsInvoking("losekillnumber"))
                {
                    CancelInvoke("losekillnumber");
                }
                countkillnumber++;
                inside.ASImpCoin(50 * (countkillnumber -1)) ;
                Invoke("losekillnumber", 10);
            }
            deadnumber = 0;
            killnumber++;
            excoin += 50 ;
            // From a streak of 2 on, the display gets the streak as a negative number (for example
            // −3); otherwise it gets the running kill total.
            if (countkillnumber >= 2)
            {
                KDShowerManager.current.addshortkd(this.transform, tran, countkillnumber * -1);
            }
            else
            {
                KDShowerManager.current.addshortkd(this.transform, tran, killnumber);
            }
            mapkilllist.put(time, tran);
            // A streak that reaches the blue team's size ends there, and the next kill starts
            // again from 1.
            if(countkillnumber == PersonManager.current.Bluetrans.Count)
            {
                countkillnumber = 0;
                CancelInvoke("losekillnumber");
            }
        }
        void losekillnumber()
        {
            countkillnumber = 0;
        }
        public void senddeadmethod(float time, Transform tran)
        {
            // A death with no attacker in the last 8 s is shown with a null killer and leaves the
            // kill and death counters alone.
            if (translast == null)
            {
                KDShowerManager.current.addshortkd(null, tran, 1);
            }
            else
            {
                killnumber = 0;
                deadnumber++;
            }
            mapdeadlist.put(time, tran);
            // Keeps half of each full hundred: 350 becomes 150 and 150 becomes 50, while 100 or
            // less drops to 0.
            if (excoin > 100)
                excoin = ((int)excoin/100)*50;
            else
                excoin = 0;
        }
        public void sendattackmethod(float time, Transform tran)
        {
            if (state.Persontype == Persontype.Normal)
                return;
            // Taking part in an attack clears the death count used by getrecovertime.
            deadnumber = 0;
            mapattacklist.put(time, tran);
        }
        public void sendflogmethod()
        {
            flogsize++;
        }
    }
}
