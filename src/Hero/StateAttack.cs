/*
 * Carries a state effect from the skill's sender: a transform, an effect type, a duration and an
 * amount, with plain properties. The transform, time and count constructor always gives the type
 * Slowly. The transform, type and time constructor leaves count at 0.
 */
using System;
using UnityEngine;

namespace Hero
{
    /// <summary>
    /// 状态效果数据
    /// </summary>
    public class StateAttack
    {
        private Transform transform;//技能发射方的坐标
        private StateAttackType type;//对应行为效果的类型
        private float time;//持续时间
        private float count;//作用的数量参数
        public StateAttack()
        {
        }

        public StateAttack(Transform transform, float time, float count)
        {
            this.transform = transform;
            this.time = time;
            this.count = count;
            this.type = StateAttackType.Slowly;
        }
        /// <summary>
        /// A None type returns before any assignment, leaving the transform null and the time and
        /// count at 0.
        /// </summary>
        public StateAttack(Transform transform, StateAttackType type, float time)
        {
            if (type == StateAttackType.None)
            {
                return;
            }
            this.transform = transform;
            this.type = type;
            this.time = time;
        }


        public Transform Transform
        {
            get
            {
                return transform;
            }

            set
            {
                transform = value;
            }
        }

        public StateAttackType Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public float Time
        {
            get
            {
                return time;
            }

            set
            {
                time = value;
            }
        }

        public float Count
        {
            get
            {
                return count;
            }

            set
            {
                count = value;
            }
        }
    }
}
