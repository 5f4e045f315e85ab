/*
 * Drives a character's skill animation frame by frame. Each frame's SkillModel reaches
 * FrameCHangeController, which dispatches on its Effectid string either to a handler here or to
 * SkillAnimDateAction, with "loop" going to SkillAnimCenterAction. Start caches sibling components
 * and loads the character's sprites into a name-keyed map so "anim" frames can swap sprites by
 * name. It also records the vertical gap between the animation transform and the HP bar's parent.
 * FixedUpdate then keeps draw order tied to world y and keeps the HP bar moving with the animation
 * transform. Handlers read their parameters as strings from model.Values and convert them with
 * FrameMain helpers.
 */
using System.Collections.Generic;
using Frame;
using Hero;
using Person;
using PersonForm;
using UnityEngine;
namespace Action
{
    public class SkillAnimFrameAction : MonoBehaviour
    {
        private SpriteRenderer sprite;
        /// <summary>
        /// Sprites keyed by sprite.name, filled once in Start; "anim" frames look up the frame's
        /// value string here.
        /// </summary>
        private MapT<string, Sprite> spritemapT;
        private SelfForm selfForm;
        private SkillAnimCenterAction CenterAction;
        private SkillAnimDateAction dataAction;
        private AudioAction audioAction;
        //Person
        private InSideEntrust inside;
        private State state;
        private CDTime cdtime;
        private Self self;
        private Util.DistanceManager distance;
        private SpriteRenderer sprshower;
        private UIPersonForm uiform;
        /// <summary>
        /// Initial vertical offset of Trananim above the HP bar's parent, taken in Start and kept
        /// constant by FixedUpdate.
        /// </summary>
        private float transformy;
        //List
        private List<Sprite> sprites;
        // Use this for initialization
        private void Start()
        {
            selfForm = GetComponent<SelfForm>();
            uiform = GetComponent<UIPersonForm>();
            sprite = uiform.Trananim.GetComponent<SpriteRenderer>();
            sprshower = uiform.Transhower.GetComponent<SpriteRenderer>();
            inside = GetComponent<InSideEntrust>();
            state = GetComponent<State>();
            cdtime = GetComponent<CDTime>();
            self = GetComponent<Self>();
            distance = GetComponent<Util.DistanceManager>();
            CenterAction = GetComponent<SkillAnimCenterAction>();
            // Data-side effects are routed to the SkillAnimDateAction owned by the center action,
            // so Dataaction must already be set when this Start runs.
            dataAction = CenterAction.Dataaction;
            audioAction = GetComponent<AudioAction>();
            string name = selfForm.Animname;
            
            sprites = FileReadManager.readAnim(name);
            
            spritemapT = new MapT<string, Sprite>();
            // The loop variable hides the sprite field inside this loop; the field is not touched
            // here.
            foreach (Sprite sprite in sprites)
            {
                spritemapT.put(sprite.name, sprite);
            }

            // Example: Trananim at local y 1.2 and the HP bar parent at 0.8 give 0.4; when a jump
            // lifts Trananim to 2.0, FixedUpdate places the parent at 1.6.
            transformy = uiform.Trananim.localPosition.y - uiform.Hpslider.parent.localPosition.y;
        }
        private void FixedUpdate()
        {
            float y = transform.position.y;
            // Lower characters get higher sorting orders and draw in front: y = 0.5 gives 500, y =
            // -1 gives 2000. The cast truncates toward zero, so y = 0.0015 gives 998.
            int layer = (int)((-1000) * y + 1000);
            sprite.sortingOrder = layer;
            // The second renderer stays one order below the main sprite so it always draws just
            // behind it.
            sprshower.sortingOrder=layer-1;
            // X is forced to 0 and y follows Trananim minus the stored offset, so the bar rises
            // and falls with animation moves such as jump.
            uiform.Hpslider.parent.localPosition = new Vector2(0, uiform.Trananim.localPosition.y - transformy);
        }
        /// <summary>
        /// Entry point for one animation frame. An Effectid that matches no case is ignored, since
        /// the switch has no default.
        /// </summary>
        public void FrameCHangeController(Hero.SkillModel model)
        {
            switch (model.Effectid)
            {
                case "renattack":
                    renattack(model);
                    break;
                case "reskill":
                    reskill(model);
                    break;
                case "delay":
                    delay(model);
                    break;
                case "anim":
                    anim(model);
                    break;
                case "audio":
                    audio(model);
                    break;
                case "ddp":
                    ddp(model);
                    break;
                case "recover":
                    dataAction.recover(model);
                    break;
                case "recoverhero":
                    dataAction.recoverhero(model);
                    break;
                case "ctchoose":
                    ctchoose(model);
                    break;
                case "hidden":
                    hidden(model);
                    break;
                case "attack":
                    dataAction.attack(model);
                    break;
                case "speed":
                    speed(model);
                    break;
                case "ad":
                    ad(model);
                    break;
                case "ap":
                    ap(model);
                    break;
                case "loop":
                    CenterAction.loop();
                    break;
                case "cdreset":
                    dataAction.cdreset(model);
                    break;
                case "attackmove":
                    dataAction.attackmove(model);
                    break;
                case "rotation":
                    rotation(model);
                    break;
                case "move":
                    move(model);
                    break;
                case "flash":
                    dataAction.flash(model);
                    break;
                case "flyer":
                    dataAction.flyer(model);
                    break;
                case "suit":
                    dataAction.suit(model);
                    break;
                case "skillchange":
                    dataAction.skillchange(model);
                    break;
                case "setbothone":
                    dataAction.setbothone(model);
                    break;
                case "jump":
                    jump(model);
                    break;
                case "skillmethod":
                    dataAction.skillmethod(model);
                    break;
                case "flydata":
                    dataAction.flydata(model);
                    break;
                case "flyerpos":
                    dataAction.flyerpos(model);
                    break;
                case "flyerchange":
                    dataAction.flyerchange(model);
                    break;
                case "cdlose":
                    dataAction.cdlose(model);
                    break;
                case "flyerskill":
                    dataAction.flyerskill(model);
                    break;
                case "addckl":
                dataAction.addckl(model);
                break;
                case "rehidden":
                    rehidden();
                break;
            }
        }
        private void rehidden(){
            state.skillrehidden();
        }
      
        private void jump(SkillModel model)
        {//number move
            // Each call adds a new MoveActionStrongY to the animation child, so only the sprite's
            // transform moves and the character's root position stays put.
            float height = FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float wait = FrameMain.changeStringtoFloat(model.Values.getValue("wait"));

            uiform.Trananim.gameObject.AddComponent<MoveActionStrongY>().move2way(uiform.Trananim, height, time, wait);
        }
        private void move(SkillModel model)
        {//number move
            float speed = FrameMain.changeStringtoFloat(model.Values.getValue("speed"));
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            int change = FrameMain.changeStringtoInt(model.Values.getValue("change"));
            int type = FrameMain.changeStringtoInt(model.Values.getValue("type"));
            int turn = FrameMain.changeStringtoInt(model.Values.getValue("turn"));
            // Type 1 uses speed as an absolute value. Type 2 scales the character's own speed, for
            // example speed 1.5 with self speed 4 gives 6. Any other type leaves 0.
            float realspeed = 0;
            if (type == 1)
            {
                realspeed = speed;
            }
            else if (type == 2)//turple with player self speed
            {
                realspeed = self.getspeed() * speed;
            }

            // Change 1 calls move and change 2 calls moveB with the current attack tags. Any other
            // change value adds no MoveAction.
            if (change == 1)
            {
                gameObject.AddComponent<MoveAction>().move(transform, turn, realspeed, time);
            }
            else if (change == 2)
            {
                gameObject.AddComponent<MoveAction>().moveB(transform, turn, realspeed, time,state.getattackTags());
            }
        }
        private void rotation(SkillModel model)
        {
            // This reads the quaternion's y component, not an angle: it is 0 facing 0° and 1 after
            // Euler(0,180,0), so the method toggles between the two facings. Any non-zero y resets
            // the facing to 0°.
            float rot=transform.rotation.y;
            if(rot==0){
                transform.rotation=Quaternion.Euler(0,180f,0);
            }else{
                transform.rotation=Quaternion.Euler(0,0,0);
            }
        }
        private void delay(SkillModel model)
        {
            string values = model.Values.getValue("value");
            // The value is parsed as an integer and queued on the center action, which holds the
            // frame sequence back.
            CenterAction.adddelay(FrameMain.changeStringtoInt(values));
        }
        private void anim(SkillModel model)
        {
            string sprite = model.Values.getValue("value");
            // The local string hides the sprite field, so this.sprite names the renderer.
            this.sprite.sprite = spritemapT.getValue(sprite);
        }
        private void audio(SkillModel model)
        {
            string values = model.Values.getValue("value");
            audioAction.audioplay(values);
        }
        private void ddp(SkillModel model)
        {
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float value = FrameMain.changeStringtoFloat(model.Values.getValue("value"));

            inside.ASChangeDDP(new InSideEntity(transform, value, time));
        }
        private void ctchoose(SkillModel model)
        {
            float value = FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            state.becomectchoose(value);
        }


        private void hidden(SkillModel model)
        {
            float value = FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            state.becomehidden(value);
        }
        private void speed(SkillModel model)
        {
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float value = FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            // Target is parsed as an int and stored as a float. Only exactly 2 sets the target
            // flag on the InSideEntity.
            float target = FrameMain.changeStringtoInt(model.Values.getValue("target"));
            bool istarget = target == 2;
            inside.ASChangeSpeed(new InSideEntity(transform, value, time, istarget));
        }
        private void ad(SkillModel model)
        {
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float value = FrameMain.changeStringtoFloat(model.Values.getValue("value"));
            float target = FrameMain.changeStringtoInt(model.Values.getValue("target"));
            float lv = FrameMain.changeStringtoFloat(model.Values.getValue("lv"));


            bool istarget = target == 2;


            // The bonus grows with character level: value 20, lv 5 at level 3 gives 20 + 2 × 5 =
            // 30, and level 1 gets the base value.
            inside.ASChangeAD(new InSideEntity(transform, value + (self.getLv() - 1) * lv, time, istarget));
        }
        private void ap(SkillModel model)
        {
            float time = FrameMain.changeStringtoFloat(model.Values.getValue("time"));
            float value = FrameMain.changeStringtoFloat(model.Values.getValue("value"));

            float lv = FrameMain.changeStringtoFloat(model.Values.getValue("lv"));
            // Same level scaling as ad, but the target flag is always false.
            inside.ASChangeAP(new InSideEntity(transform, value + (self.getLv() - 1) * lv, time, false));
        }

        private void renattack(SkillModel model)
        {
            // Only a CtMove state is ended here; any other state, such as Skill or Down, is left
            // as it is.
            if (state.Nowstate.Equals(Nowstate.CtMove))
            {
                state.Nowstate = Nowstate.Normal;
            }
        }
        private void reskill(SkillModel model)
        {
            // Only a Skill state is cleared back to Normal.
            if (state.Nowstate.Equals(Nowstate.Skill))
            {
                state.Nowstate = Nowstate.Normal;
            }
        }
    }
}
