/*
 * Runs a flyer's frame commands, each a SkillModel picked by its Effectid. Commands that touch
 * only this object (sprite swap, sound, delay, move, stop, scale, flip, timed destroy) are handled
 * here; the rest go to FlyerAnimData or FlyerAnimCenter. Start caches the sibling components and
 * fills a name-keyed sprite table, using the "animname" life value that FlyerForm must already
 * have loaded. FixedUpdate sets the sprite's draw order from its height, so objects lower on
 * screen draw in front.
 */
using Action;
using FlyerModel;
using Frame;
using Hero;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FlyerModel
{
    public class FlyerAnimFrame : MonoBehaviour
    {
        private SpriteRenderer sprite;
         
        /// <summary>
        /// Sprites keyed by Sprite.name, so the inner text of an "anim" frame must equal the name
        /// of a sprite in this flyer's animation set.
        /// </summary>
        private MapT<string, Sprite> spritemapT;
        private AudioAction audioAction;
        private Util.DistanceManager distance;
        private FlyerForm flyerForm;

        private FlyerAnimCenter flyerAnimCenter;
        private FlyerMain flyerMain;

        private FlyerAnimData animdata;

        private string animname;
        private void Start()
        {
            flyerForm =GetComponent<FlyerForm>();
            sprite = GetComponent<SpriteRenderer>();
            distance = GetComponent<Util.DistanceManager>();
            flyerAnimCenter = GetComponent<FlyerAnimCenter>();
            flyerMain = GetComponent<FlyerMain>();
            animdata = GetComponent<FlyerAnimData>();
            audioAction = GetComponent<Action.AudioAction>();
            // The name comes from FlyerForm's life table, so FlyerForm.init must have parsed the
            // flyer XML before this Start runs.
            animname = flyerForm.getlife("animname");
           List<Sprite> arr = FileReadManager.readAnim(animname);

            spritemapT = new MapT<string, Sprite>();
           
            foreach (Sprite item in arr)
            {
                spritemapT.put(item.name, item);
            }

            
        }

        private void FixedUpdate()
        {
            float y = transform.position.y;
            // Lower y gives a higher sorting order and draws on top: y = 0.5 gives 500, and y = -1
            // gives 2000.
            int m = (int)(-1000 * y + 1000);
            sprite.sortingOrder = m;
        }
        /// <summary>
        ///  (※)环背景切换框架
        ///  delay 框架延迟
        ///  anim 播放animname动画的第几桢
        /// </summary>
        /// <param name="model"></param>
        public void FrameCHangeController( Hero.SkillModel model)
        {
            // There is no default branch, so a frame whose element name matches no case does
            // nothing.
            switch (model.Effectid)
            {
                case "delay":
                    delay(model);
                    break;
                case "anim":
                    anim(model);
                    break;

                case "audio":
                    audio(model);
                    break;

                case "attack":
                    
                    animdata.attack(model);
                    break;

                case "loop":
                    flyerAnimCenter.loop();
                    break;

                case "attackmove":
                    animdata.attackmove(model);
                    break;

                case "rotation":
                    rotation(model);
                    break;
                case "move":
                    move(model);
                    break;
                case "skillchange":
                    animdata.skillchange(model);
                    break;
                case "stopmove":
                    stopmove(model);
                    break;

                
                case "size":
                    size(model);
                    break;
                case "destory":
                    destory(model);
                    break;
                case "backtobelong":
                    animdata.backtobelong(model);
                    break;
                case "find":
                    animdata.find(model);
                    break;
                case "movetarget":
                    animdata.movetarget(model);
                    break; 
                case "movetran":
                    animdata.movetran(model);
                    break;
                case "transkill":
                    animdata.transkill(model);
                    break;
            }
        }

        private void destory(SkillModel model)
        {
            // The frame's text is a delay in seconds; "1.5" removes the flyer 1.5 seconds after
            // this frame runs.
            float basetime = FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            Destroy(gameObject, basetime);
        }

        private void size(SkillModel model)
        {
            string str =model.Values.getValue("value").Trim();

            // Expects "x,y": "2,0.5" gives a local scale of (2, 0.5, 1), and text without a comma
            // throws IndexOutOfRangeException at strarr[1].
            string[] strarr = str.Split(',');
            float x =FrameMain.changeStringtoFloat(strarr[0]);
            float y = FrameMain.changeStringtoFloat(strarr[1]);
            transform.localScale = new Vector3(x, y, 1);
        }

        private void stopmove(SkillModel model)
        {
            // Only removes the running MoveAction, so the flyer stops where it is.
            if (GetComponent<MoveAction>() != null)
            {
                Destroy(GetComponent<MoveAction>());
            }
        }
      
       

        private void rotation(SkillModel model)
        {
            // This reads the y component of the quaternion, not an angle: it is 0 for Euler(0,0,0)
            // and 1 for Euler(0,180,0), so each call toggles facing between those two.
            float rot = transform.rotation.y;
            if (rot == 0)
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }

        private void move(SkillModel model)
        {
            // Removes any running MoveAction first, so only one move drives the transform at a
            // time.
            if (GetComponent<MoveAction>() != null)
            {
                Destroy(GetComponent<MoveAction>());
            }

            float speed = FrameMain.changeStringtoFloat(model.Values.getValue("speed"));
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            int change = FrameMain.changeStringtoInt(model.Values.getValue("change"));
            int turn = FrameMain.changeStringtoInt(model.Values.getValue("turn"));

            // change = 1 calls moveflyer and change = 2 calls moveflyerB with the flyer's tags.
            // Any other value only removes the old MoveAction, which stops the flyer.
            if (change == 1)
            {

                gameObject.AddComponent<MoveAction>().moveflyer(transform, turn, speed, time);
            }
            else if(change == 2)
            {
                gameObject.AddComponent<MoveAction>().moveflyerB(transform, turn, speed, time, flyerMain.Flyer.Tags);
            }

        }


        private void delay(SkillModel model)
        {
           string str=model.Values.getValue("value");
            // The text is converted to an int and passed to FlyerAnimCenter, which owns the timing
            // between frames.
            flyerAnimCenter.adddelay(FrameMain.changeStringtoInt(str));
        }
        private void anim(SkillModel model)
        {
             
            string str = model.Values.getValue("value");

            // Shows the sprite whose name matches the frame text, looked up in the table built in
            // Start.
            sprite.sprite = spritemapT.getValue(str);
        }

        private void audio(SkillModel model)
        {
            string str = model.Values.getValue("value");
            // Adds an AudioAction on first use if Start found none on this object.
            if (audioAction == null)
            {
                audioAction = gameObject.AddComponent<AudioAction>();
            }
            audioAction.audioplay(str);
        }
    }
}
