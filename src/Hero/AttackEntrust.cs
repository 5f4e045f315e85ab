/*
 * Relays a flyer's hits to listeners. Each AS method raises its event only when it has
 * subscribers, so with none the call does nothing. FlyerAnimData uses all four methods to send
 * damage, state changes and position changes for a target list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hero
{
    public class AttackEntrust : MonoBehaviour
    {
        /*
         * 近战委托
         */
        public event DoNattack doNattack;
        /// <summary>
        /// Nattack and skill damage use separate events, but both receive the same target list and
        /// HealthAttack.
        /// </summary>
        public void ASDoNattack(List<Transform> trans, HealthAttack attack)
        {
            if (doNattack != null)
            {
                doNattack(trans, attack);
            }
        }
        public delegate void DoNattack(List<Transform> trans, HealthAttack attack);

        /*
         * 技能委托
         */
        public event DoSkill doSkill;
        public void ASDoSkill(List<Transform> trans, HealthAttack attack)
        {
            if (doSkill != null)
            {
                doSkill(trans, attack);
            }
        }
        public delegate void DoSkill(List<Transform> trans, HealthAttack attack);

        /*
         * 修改攻击状态委托
         */
        public event DoChangeState doChangeState;
        /// <summary>
        /// Called after the damage events, with the same target list.
        /// </summary>
        public void ASDoChangeState(List<Transform> trans, StateAttack stateAttack)
        {
            if (doChangeState != null)
            {
                doChangeState(trans, stateAttack);
            }
        }
        public delegate void DoChangeState(List<Transform> trans, StateAttack stateAttack);

        /*
         * 修改攻击移动状态委托
         */
        public event DoChangePosition doChangePosition;
        /// <summary>
        /// Passes the movement values through unchanged, in the order attackmove reads them.
        /// </summary>
        public void ASDoChangePosition(List<Transform> trans, int turn, float speed, float yspeed, float time, float wait)
        {
            if (doChangePosition != null)
            {
                doChangePosition(trans, turn, speed, yspeed, time, wait);
            }
        }
        public delegate void DoChangePosition(List<Transform> trans, int turn, float speed, float yspeed, float time, float wait);

    }
}
