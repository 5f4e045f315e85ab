/*
 * General carrier of a transform, an amount, a time and a flag named bfb, with plain properties.
 * The constructors differ only in what they fill. The two-argument one sets time to -1 and bfb to
 * false, while the parameterless one leaves time at 0 and trans at null. ControllerEasytouch
 * passes a parameterless one to upHp only to trigger a HUD refresh, ignoring its contents.
 */
using UnityEngine;
namespace Hero
{
    /// <summary>
    /// Send框架内实体类，一个通用的实体，可以表示非功能上的特殊英雄的部分属性操作。power，speed，Amp（了解）
    /// </summary>
    public class InSideEntity
    {
        private Transform trans;
        private float count;
        private float time;
        private bool bfb;

        public InSideEntity()
        {

        }
        public InSideEntity(Transform trans, float count)
        {
            this.trans = trans;
            this.count = count;
            // -1 here, unlike the 0 left by the parameterless constructor; code telling the two
            // apart must check both values.
            this.time = -1;
            this.bfb = false;
        }
        public InSideEntity(Transform trans, float count, float time)
        {
            this.trans = trans;
            this.count = count;
            this.time = time;
            this.bfb = false;
        }

        /// <summary>
        /// The only constructor that takes bfb; the others force it to false.
        /// </summary>
        public InSideEntity(Transform trans, float count, float time, bool bfb)
        {
            this.trans = trans;
            this.count = count;
            this.time = time;
            this.bfb = bfb;
        }

        public Transform Trans
        {
            get
            {
                return trans;
            }

            set
            {
                trans = value;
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

        public bool Bfb
        {
            get
            {
                return bfb;
            }

            set
            {
                bfb = value;
            }
        }
    }
}
