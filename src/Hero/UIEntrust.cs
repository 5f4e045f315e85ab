/*
 * Relays UI requests from gameplay code to listeners. Each AS method raises its event only when it
 * has subscribers, otherwise it does nothing. FlyerAnimData calls ASShowskillbg after each attack
 * with the rectangle it searched.
 */
using UnityEngine;
using Entity;
namespace Hero
{
    public class UIEntrust : MonoBehaviour
    {

        /*
         * 血条改变委托
         */
        public event UIHPchange uiHPchange;
        /// <summary>
        /// Passes the new HP together with the Transform and a skill id.
        /// </summary>
        public void ASUIHPchange(Transform tran, string skillid,float Hp)
        {
            if (uiHPchange != null)
            {
                uiHPchange(tran,skillid,Hp);
            }
        }
        public delegate void UIHPchange(Transform tran,string skillid,float Hp);


        /*
         * 技能按钮改变委托
         */
        public event SetSkillbtn setSkillbtn;
        public void ASSetSkillbtn(Action.Anim anim)
        {
            if (setSkillbtn != null)
            {
                setSkillbtn(anim);
            }
        }
        public delegate void SetSkillbtn(Action.Anim anim);

        /*
         * 技能按钮改变委托
         */
        public event SetSkillbtnbystring setSkillbtnbystring;
        /// <summary>
        /// Works like ASSetSkillbtn, but also passes a skill id.
        /// </summary>
        public void ASSetSkillbtnbystring(Action.Anim anim,string skillid)
        {
            if (setSkillbtnbystring != null)
            {
                setSkillbtnbystring(anim, skillid);
            }
        }
        public delegate void SetSkillbtnbystring(Action.Anim anim,string skillid);

        /*
         * 设置死亡背景的委托类
         */
        public event SetDeadbg setDeadbg;
        /// <summary>
        /// The time value is passed through unchanged.
        /// </summary>
        public void ASSetDeadbg(float time)
        {
            if (setDeadbg != null)
            {
                setDeadbg(time);
            }
        }
        public delegate void SetDeadbg(float time);

        /*
         * 显示发光按钮的委托类
         */
        public event Showskillbg showskillbg;
        /// <summary>
        /// Receives the same Distance used for the target search, so a listener gets the rectangle
        /// that was checked.
        /// </summary>
        public void ASShowskillbg(Distance distance)
        {
            if (showskillbg != null)
            {
                showskillbg(distance);
            }
        }
        public delegate void Showskillbg(Distance distance);









        /*
         * 增加额外技能委托
         */
        public event AddExskill addExskill;
        /// <summary>
        /// Adding and removing an extra skill use separate events, each taking the Exskill.
        /// </summary>
        public void ASAddExskill(Action.Exskill skill)
        {
            if (addExskill != null)
            {
                addExskill(skill);
            }
        }
        public delegate void AddExskill(Action.Exskill skill);


        /*
         * 删除额外技能委托
         */
        public event RemoveExskill removeExskill;
        public void ASRemoveExskill(Action.Exskill skill)
        {
            if (removeExskill != null)
            {
                removeExskill(skill);
            }
        }
        public delegate void RemoveExskill(Action.Exskill skill);

    }
}
