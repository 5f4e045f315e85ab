/*
 * Maps each animation slot to an animation name, plays it by name, and can swap a name for a
 * limited time before restoring it. Two maps are built when the sibling InSideEntrust raises init:
 * map keeps the names read from PersonForm.SelfForm, and skillmap holds the names currently used
 * for playback. PlayByID is wired to InSideEntrust.playAnim and plays through
 * InSideEntrust.ASPlaySkillAnim. Timed swaps queue their slot in animsetlist and schedule
 * reAnimStringtime through Unity's Invoke. When a swap ends, reAnimStringtime copies the name back
 * from map, refreshes the UI skill button, and may reset the skill's cooldown through CDTime.
 */
using Frame;
using Frame.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Action
{
    public class AnimAction : MonoBehaviour
    {

        /// <summary>
        /// skillmap is the map read at playback and changed by setAnimString; map is only written
        /// by init and is the source resetAnimString restores from.
        /// </summary>
        private MapT<Anim, string> skillmap = null;
        private MapT<Anim, string> map = null;

        private PersonForm.SelfForm selfForm;
        private Hero.InSideEntrust inside;
        private Hero.UIEntrust ui;
        private Hero.CDTime cdtime;

        public AnimAction() { }

        /// <summary>
        /// Slots with a pending timed restore, oldest first; reAnimStringtime always handles index
        /// 0, whichever scheduled call fired.
        /// </summary>
        private List<Anim> animsetlist = new List<Anim>();

        /// <summary>
        /// Holds one entry per re-swap of a slot that was already pending; each entry makes one
        /// later reAnimStringtime skip its restore.
        /// </summary>
        private List<Anim> ctanim = new List<Anim>();
        /// <summary>
        /// Replacing this map changes what playback and getAnimString read, but resetAnimString
        /// still restores from map.
        /// </summary>
        public MapT<Anim, string> Skillmap
        {
            get { return skillmap; }
            set { skillmap = value; }
        }
        // Use this for initialization
        void Awake()
        {
            inside = this.GetComponent<Hero.InSideEntrust>();
            selfForm = this.GetComponent<PersonForm.SelfForm>();
            // Both maps stay null until init is raised, so playback and name changes depend on it
            // having run first.
            inside.init += init;
        }

        void Start()
        {
            ui = this.GetComponent<Hero.UIEntrust>();
            // ui is fetched here, not in Awake, so setAnimString for skill slots needs Start to
            // have run.
            inside.playAnim += PlayByID;
            cdtime = this.GetComponent<Hero.CDTime>();
        }


        private void init()
        {
            skillmap = new MapT<Anim, string>();
            map = new MapT<Anim, string>();
            init(Anim.Idle, selfForm.Idle);
            init(Anim.Walk, selfForm.Walk);
            init(Anim.Nattack, selfForm.Nattack);
            init(Anim.Skill1, selfForm.Skill1);
            init(Anim.Skill2, selfForm.SKill2);
            init(Anim.Skill3, selfForm.Skill3);
            init(Anim.Skill4, selfForm.Skill4);
            init(Anim.Float, selfForm.Floats);
            init(Anim.Air, selfForm.Air);
            init(Anim.Knock, selfForm.Knock);
            init(Anim.Knock2, selfForm.Knock2);
            init(Anim.Die, selfForm.Die);
            init(Anim.Hurt, selfForm.Hurt);


        }

        /// <summary>
        /// 初始化动画,把动画key 以及动画字符串分别放入skillmap 以及map
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="skillname"></param>
        public void init(Anim anim, string skillname)
        {
            skillmap.put(anim, skillname);
            map.put(anim, skillname);
        }

        /// <summary>
        /// 获得动画名称
        /// </summary>
        /// <param name="anim"></param>
        /// <returns></returns>
        public string getAnimString(Anim anim)
        {
            return skillmap.getValue(anim);
        }

        /// <summary>
        /// 设置动画名称
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="skillname"></param>
        public void setAnimString(Anim anim, string skillname)
        {
            skillmap.put(anim, skillname);
        }

        /// <summary>
        /// 设置动画名称
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="skillname"></param>
        public void setAnimString(Anim anim, string skillname, float time)
        {
            // The string passed to Invoke must match the method name reAnimStringtime exactly.
            // With time of zero or less, a slot that is not already pending keeps the new name
            // with no restore.
            if (anim == Anim.Skill1 || anim == Anim.Skill2 || anim == Anim.Skill3 || anim == Anim.Skill4)
            {
                ui.ASSetSkillbtnbystring(anim, skillname);
            }
            if (animsetlist.Contains(anim))
            {
                ctanim.Add(anim);
                setAnimString(anim, skillname);
                Invoke("reAnimStringtime", time);
            }
            else
            {

                setAnimString(anim, skillname);
                if (time > 0)
                {

                    animsetlist.Add(anim);
                    Invoke("reAnimStringtime", time);
                }
            }
           
        }

        //reset
        void reAnimStringtime()
        {
            // Example: set Skill1 with time 3 at t=0, which queues it. Set it again with time 3 at
            // t=1, which adds a ctanim entry and schedules another call. At t=3 the head is in
            // ctanim, so that entry is removed and the name is kept. At t=4 the name is restored
            // and the slot is dequeued.
            if(animsetlist!=null && animsetlist.Count > 0)
            {
                Anim anim = animsetlist[0];
                if (ctanim.Contains(anim))
                {
                    ctanim.Remove(anim);
                }
                else
                {
                    resetAnimString(anim);
                    animsetlist.RemoveAt(0);
                    // Only the restored slot's own skill is considered, and reskill runs only when
                    // canskill returns true.
                    if(anim==Anim.Skill1 && cdtime.canskill(Hero.Skill.Skill1))
                    {
                        cdtime.reskill(Hero.Skill.Skill1);
                    }
                    else
                    {
                        if (anim == Anim.Skill2 && cdtime.canskill(Hero.Skill.Skill2))
                        {
                            cdtime.reskill(Hero.Skill.Skill2);
                        } 
                        else
                        {
                            if (anim == Anim.Skill3 && cdtime.canskill(Hero.Skill.Skill3))
                            {
                                cdtime.reskill(Hero.Skill.Skill3);
                            }
                            else
                            {
                                if(anim== Anim.Skill4 && cdtime.canskill(Hero.Skill.Skill4))
                                {
                                    cdtime.reskill(Hero.Skill.Skill4);
                                }
                            }
                        }
                    }
                }
            }
               

        }

        void resetAnimString(Anim anim)
        {
            string s = map.getValue(anim);
            skillmap.put(anim, s);

            if (anim == Anim.Skill1 || anim == Anim.Skill2 || anim == Anim.Skill3 || anim == Anim.Skill4)
            {
                ui.ASSetSkillbtnbystring(anim, s);
            }
        }

        /// <summary>
        /// 根据动画id播放动画
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="anim"></param>
        public void PlayByID(Hero.Skill skill, Anim anim)
        {
            string s = getAnimString(anim);
            // Slots with no name or an empty name are skipped silently instead of being forwarded.
            if (s == null || s.Equals(string.Empty))
            {
                return;
            }
            else
            {
                Play(skill, s);
            }
        }

        private void Play(Hero.Skill skill, string id)
        {
            inside.ASPlaySkillAnim(skill, id);
        }
    }
}
