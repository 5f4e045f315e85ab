/*
 * Plays a flyer's skill animation frame by frame. playSkillAnim loads a skill's data map and frame
 * list from the sibling FlyerForm and hands the data to FlyerAnimData to set up the attack values.
 * It then schedules skillplay every 0.05 seconds, which passes the frames one at a time to
 * FlyerAnimFrame. Frame handlers can pause the sequence with adddelay or restart it with loop,
 * through the shared index and delay fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;
namespace FlyerModel {
    public class FlyerAnimCenter : MonoBehaviour{

        private string skillid;
        private int index;
        private int length;
        private MapT<string,string> skilldatamap=new MapT<string, string>();
        private List<Hero.SkillModel> skillframemap=new List<Hero.SkillModel>();
        private FlyerAnimData dataaction;
        private FlyerAnimFrame frameaction;
        private FlyerForm flyerForm;

        private bool isawake = false;
        private int delay = 0;

        void Awake()
        {
            flyerForm = GetComponent <FlyerForm>();
            dataaction = gameObject.AddComponent<FlyerAnimData>();
            frameaction = gameObject.AddComponent<FlyerAnimFrame>();
            isawake = true;
        }
        /// <summary>
        /// Does nothing until Awake has added the helper components.
        /// </summary>
        public void playSkillAnim(string skillid)
        {
            if (!isawake)
            {
                return;
            }
            // A request for the id that is already current is ignored, so restarting the same
            // skill goes through loop().
            if (this.skillid != null && this.skillid.Equals(skillid))
            {
                return;
            }
            this.skillid = skillid;
            skilldatamap = flyerForm.getskilldatamap(skillid);
            if (dataaction.dataformatJudge(skilldatamap))
            {
                skillframemap = flyerForm.getskillframemap(skillid);
                if (IsInvoking("skillplay"))
                {
                    CancelInvoke("skillplay");
                }
                index = -1;
                length = skillframemap.Count;
                delay = 0;
                // The first tick fires at once but only moves index from -1 to 0, so frame 0 is
                // passed about 0.05 s later.
                InvokeRepeating("skillplay", 0, 0.05f);
            }

        }

        private void skillplay()
        {
            if (delay > 0)
            {
                delay--;
                return;
            }
            if (index <0)
            {
               index = 0;
            }
            else if (index >= 0) 
            {
                try
                {
                    Hero.SkillModel model = skillframemap[index];
                    frameaction.FrameCHangeController(model);
                }
                catch 
                {
                }
                // After the last frame, index stays at length-1, so that frame is passed again on
                // every tick until loop() or another skill. An empty frame list throws on index 0,
                // the empty catch swallows it, and nothing is passed.
                if (index < length-1)
                {
                    index++;
                }
            }
            
        }

        public Turn getTurn(int turn)
        {
            Turn en = Turn.NoMod;
            if (turn == 1)
            {
                en = Turn.Turn;

            }
            else if (turn == 2)
            {
                en = Turn.FTurn;
            }
            return en;
        }

        /// <summary>
        /// 给时延叠加
        /// </summary>
        /// <param name="delay"></param>
        public void adddelay(int delay)
        {
            // Each unit skips one 0.05 s tick. For example, adddelay(4) holds playback for about
            // 0.2 s.
            this.delay += delay;
        }

        /// <summary>
        /// 循环
        /// </summary>
        public void loop()
        {
            // The next tick only sets index to 0, and frame 0 plays on the tick after that.
            index = -1;
        }
    }
}
