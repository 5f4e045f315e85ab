/*
 * Receives attack events from the sibling AttackEntrust and forwards them to each hit target. The
 * four handlers share one pattern. Null or empty target lists do nothing. Each target is skipped
 * if it has no OutSideEntrust or is tagged "dead". Otherwise the event goes to the matching
 * OutSideEntrust method: normal-attack damage, skill damage, a state change, or a push.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Action
{
    public class AttackAction : MonoBehaviour
    {

        private Util.DistanceManager distance;

        private Hero.AttackEntrust attackEntrust;


        public AttackAction()
        {

        }

        // Use this for initialization
        void Awake()
        {
            attackEntrust = this.GetComponent<Hero.AttackEntrust>();
        }

        /// <summary>
        /// attackEntrust is fetched in Awake, so it exists here; the handlers are only subscribed
        /// from Start onward.
        /// </summary>
        void Start()
        {
            distance = this.GetComponent<Util.DistanceManager>();
            attackEntrust.doNattack += AttackNattack;
            attackEntrust.doSkill += AttackSkill;
            attackEntrust.doChangeState += AttackchangeState;
            attackEntrust.doChangePosition += AttackchangePos;
        }

        /// <summary>
        /// 普通攻击
        /// </summary>
        /// <param name="trans"></param>
        private void AttackNattack(List<Transform> trans, Hero.HealthAttack attack)
        {
            // The "dead" check happens per target, so a target tagged dead mid-list is skipped
            // while the others still take the hit.
            if(trans!=null && trans.Count > 0)
            {
                foreach (Transform t in trans)
                {

                    if (t.GetComponent<Hero.OutSideEntrust>() != null)
                    {

                        if (t.CompareTag("dead"))
                        {
                            continue;
                        }
                        t.GetComponent<Hero.OutSideEntrust>().ASHurtForNattack(attack);

                    }
                }
            }
        }



        private void AttackSkill(List<Transform> trans, Hero.HealthAttack attack)
        {
            if (trans != null && trans.Count > 0)
            {
                foreach (Transform t in trans)
                {

                    if (t.GetComponent<Hero.OutSideEntrust>() != null)
                    {

                        if (t.CompareTag("dead"))
                        {
                            continue;
                        }
                        t.GetComponent<Hero.OutSideEntrust>().ASHurtForSkill(attack);

                    }
                }
            }

        }


        private void AttackchangeState(List<Transform> trans, Hero.StateAttack stateattack)
        {
            if (trans != null && trans.Count > 0)
            {
                foreach (Transform t in trans)
                {

                    if (t.GetComponent<Hero.OutSideEntrust>() != null)
                    {

                        if (t.CompareTag("dead"))
                        {
                            continue;
                        }
                        t.GetComponent<Hero.OutSideEntrust>().ASChangestate(stateattack);

                    }
                }
            }

        }



        private void AttackchangePos(List<Transform> trans, int turn, float speed, float yspeed, float time, float wait)
        {

            if (trans != null && trans.Count > 0)
            {


                // rotation.y is the quaternion component, which is non-zero after the 180-degree
                // yaw that ControllerAction applies when moving toward negative x. For a turned
                // attacker, turn 1 and turn 2 are swapped so the push direction follows the
                // facing. Any other turn value passes through unchanged.
                if (transform.rotation.y != 0)
                {
                    if (turn == 1)
                    {
                        turn = 2;
                    }
                    else if (turn == 2)
                    {
                        turn = 1;
                    }
                }

                foreach (Transform t in trans)
                {
                    // Targets on layers 21 and 22, dead ones and those without OutSideEntrust are
                    // never pushed.
                    if(t.gameObject.layer==21|| t.gameObject.layer == 22 || t.GetComponent<Hero.OutSideEntrust>() == null || t.CompareTag("dead"))
                    {
                         continue;
                    }
                    t.GetComponent<Hero.OutSideEntrust>().ASPositionChange(turn, speed, yspeed, time ,wait);
                }
            }
        }



    }
}
