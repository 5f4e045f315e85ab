/*
 * Carries a hit from the attacker to the victim: the attacker's transform, the skill id, four hurt
 * amounts, an ignore value and a suit name. The three-argument constructor fills only the
 * transform, skill id and adhurt, so the other amounts stay 0 and the suit name stays null.
 * Everything else is set through plain properties with no checks.
 */
using UnityEngine;
namespace Hero
{
    /// <summary>
    /// 伤害模型
    /// </summary>
    public class HealthAttack//技能发起方
    {
        private Transform transform;//技能发起方的坐标
        private string SkillID;//发起方的技能id
        private float adhurt;//技能发起方对技能受害方发送的伤害
        private float pphurt;//技能发起方对技能受害方发送的附加伤害
        private float mphurt;//技能发起方对技能受害方发送的魔法伤害
        private float truehurt;//技能发起方对技能受害方发送的真实伤害
        /// <summary>
        /// Explicitly 0, which is also the default for a float field.
        /// </summary>
        private float ignoreDpp = 0;
        private string suitname;
        /// <summary>
        /// Leaves every field at its default; callers fill values through the properties.
        /// </summary>
        public HealthAttack()
        {
        }

        public HealthAttack(Transform transform, string skillId, float adhurt)
        {
            this.transform = transform;
            // Goes through the SkillId property, which writes the SkillID field.
            this.SkillId = skillId;
            this.adhurt = adhurt;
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

        public string SkillId
        {
            get
            {
                return SkillID;
            }

            set
            {
                SkillID = value;
            }
        }

        public float Adhurt
        {
            get
            {
                return adhurt;
            }

            set
            {
                adhurt = value;
            }
        }

        public float Pphurt
        {
            get
            {
                return pphurt;
            }

            set
            {
                pphurt = value;
            }
        }

        public float Mphurt
        {
            get
            {
                return mphurt;
            }

            set
            {
                mphurt = value;
            }
        }

        public float Truehurt
        {
            get
            {
                return truehurt;
            }

            set
            {
                truehurt = value;
            }
        }

        /// <summary>
        /// No range check, so any value passed is kept.
        /// </summary>
        public float IgnoreDpp
        {
            get
            {
                return ignoreDpp;
            }

            set
            {
                ignoreDpp = value;
            }
        }

        public string Suitname
        {
            get
            {
                return suitname;
            }

            set
            {
                suitname = value;
            }
        }
    }
}
