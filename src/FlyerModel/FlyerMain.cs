/*
 * Sets up a flyer object and starts its playback. Awake caches FlyerForm and adds UIEntrust, and
 * Start adds the distance, audio and attack components. init stores the Flyer, parses its XML
 * through FlyerForm and adds FlyerAnimCenter. It then schedules three steps for 0.2 s later: play
 * the "init" skill, apply the life settings for layer, scale and lifetime, and register the skill
 * background event. init uses flyerform, so it must run after Awake.
 */
using Action;
using FlyerModel;
using Frame;
using Hero;
using System;
using UnityEngine;

namespace FlyerModel
{
    public class FlyerMain : MonoBehaviour
    {
        private Hero.Flyer flyer;
        /// <summary>
        /// 动画中心
        /// </summary>
        private FlyerAnimCenter centeranim;

        private SpriteRenderer spriteRender;

        private Util.DistanceManager distance;
         
        public Hero.Flyer Flyer    //属性
        {
            get
            {
                return flyer;
            }
        }

        private FlyerForm flyerform;
        private void Awake()
        {
            gameObject.AddComponent<UIEntrust>();
            flyerform = GetComponent<FlyerForm>();
           
        }
        private void Start()
        {
            spriteRender = GetComponent<SpriteRenderer>();
            distance = gameObject.AddComponent<Util.DistanceManager>();
             
            gameObject.AddComponent<Util.AudioManager>();
            gameObject.AddComponent<AudioAction>();
            gameObject.AddComponent<AttackEntrust>();
            gameObject.AddComponent<AttackAction>();
        }

        public  void init(Flyer flyer)
        {
           
            this.flyer = flyer;
            flyerform.init(flyer.Path);

            centeranim = gameObject.AddComponent<FlyerAnimCenter>();
            // By 0.2 s Start has run, so spriteRender and distance, which are assigned there, are
            // set when destorypd and addskillbg use them.
            Invoke("play", 0.2f);
            Invoke("destorypd",0.2f);
            Invoke("addskillbg", 0.2f);
        }


        private void addskillbg()
        {
            // The background event is added only for a flyer on the current player's transform,
            // and only while FrameMain.current.Skillbgshow is true.
            if (flyer.Transform == FrameMain.current.PlayerTrans&&FrameMain.current.Skillbgshow)
            {
                distance.addevent();
            }
        }

        private void play()
        {
            centeranim.playSkillAnim("init");
        }



        /// <summary>
        /// 销毁判定 layer
        /// </summary>
        private void destorypd()
        {
            // The life value "over" picks the sorting layer: 0 gives bgSkill, 1 gives Player, 2
            // gives Skill, and any other value keeps the current layer.
            int basecenter = FrameMain.changeStringtoInt(flyerform.getlife("over"));
            if (basecenter == 0)
            {
                spriteRender.sortingLayerName = "bgSkill";
            }
            else if (basecenter == 1)
            {
                spriteRender.sortingLayerName = "Player";
            }
            else if (basecenter == 2)
            {
                spriteRender.sortingLayerName = "Skill";
            }


            string size = flyerform.getlife("size").Trim();
            // Life "size" must be "x,y", as in FlyerAnimFrame.size; text without a comma throws at
            // strarr[1].
            string[] strarr = size.Split(',');
            float sizex = FrameMain.changeStringtoFloat(strarr[0]);
            float sizey = FrameMain.changeStringtoFloat(strarr[1]);

            transform.localScale = new Vector3(sizex, sizey, 1);

            float destory = FrameMain.changeStringtoFloat(flyerform.getlife("destory"));
            // A negative life "destory" value, such as -1, leaves removal to frame commands; 0 or
            // more destroys the flyer after that many seconds.
            if (destory >= 0)
            {
                Destroy(gameObject, destory);
            }

        }

    }
}
