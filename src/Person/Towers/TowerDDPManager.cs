/*
 * Keeps a +0.8 DDP change on the tower through InSideEntrust.ASChangeDDP while at most one
 * attacker is hitting it. Each normal-attack hit uses up one of 20 hits. A second distinct
 * attacker, or using up all 20, takes the change off with -0.8. Two seconds without a hit clear
 * the attacker list, restore the change and refill the count.
 */
using System.Collections.Generic;
using UnityEngine;
using Hero;

namespace Person.Towers
{
    public class TowerDDPManager : MonoBehaviour
    {
        private OutSideEntrust outside;
        private InSideEntrust inside;
        private Self self;
        /// <summary>
        /// True while the +0.8 entry is applied, so repeated add or remove calls never apply the
        /// same change twice.
        /// </summary>
        private bool ddpstate;
        private List<Transform> translist = new List<Transform>();
        private int attackddp = 20;

        private void Start()
        {
            outside = this.GetComponent<OutSideEntrust>();
            inside = this.GetComponent<InSideEntrust>();
            self = this.GetComponent<Self>();
            outside.hurtForNattack += hurt;
            ddpstate = false;
            addtowerddp();
        }
        private void hurt(HealthAttack attack)
        {
            attackddp--;
            // Cancelling first makes the two-second reset count from the latest hit.
            if (IsInvoking("clearlist"))
            {
                CancelInvoke("clearlist");
            }
            Transform tran = attack.Transform;
            if (!translist.Contains(tran))
            {
                translist.Add(tran);
            }
            // Example: a lone attacker keeps the change on for 19 hits; the 20th makes attackddp 0
            // and removes it.
            if (attackddp > 0)
            {
                if (translist.Count <= 1)
                {
                    addtowerddp();
                }
                else
                {
                    removetowerddp();
                }
            }
            else
            {
                removetowerddp();
            }
            Invoke("clearlist", 2f);
        }
        private void clearlist()
        {
            translist.Clear();
            addtowerddp();
            attackddp = 20;
        }
        private void addtowerddp()
        {
            if (ddpstate == false)
            {
                ddpstate = true;
                inside.ASChangeDDP(new InSideEntity(this.transform, 0.8f));
            }
        }
        private void removetowerddp()
        {
            if (ddpstate == true)
            {
                ddpstate = false;
                inside.ASChangeDDP(new InSideEntity(this.transform, -0.8f));
            }
        }
    }
}
