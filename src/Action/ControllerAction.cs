/*
 * Drives movement, facing, basic attacks and skill animations from events raised by the sibling
 * InSideEntrust. Controllers of type Man and OLHero move by physics in FixedUpdate along the
 * direction stored in v2. Tank, Bot and FenS controllers move in Update toward v2 as a target
 * point. Walk and WalkAI set v2 and the walk flags, and the update loops pick walk or idle
 * animations while State.canwalk allows it. Basic attacks for Man and OLHero clear the CtMove
 * state after a 0.3 second delay that a new attack cancels.
 */
using UnityEngine;

namespace Action
{
    public class ControllerAction : MonoBehaviour
    {
        private Hero.InSideEntrust inside;

        private Hero.State state;

        private bool canwalk;

        private bool canwalkAI;



        /// <summary>
        /// Shared by both movement modes: Walk stores a direction, while WalkAI stores a world
        /// position to reach.
        /// </summary>
        private Vector2 v2;

        private Hero.Self self;

        private ExSkillAction exskill;
        private Rigidbody2D rigidbody2D;

        public ControllerAction()
        {
        }

        // Use this for initialization
        void Awake()
        {
            inside = this.GetComponent<Hero.InSideEntrust>();
            state = this.GetComponent<Hero.State>();
            self = this.GetComponent<Hero.Self>();
            rigidbody2D = this.GetComponent<Rigidbody2D>();

        }
        void Start()
        {
            exskill = GetComponent<ExSkillAction>();
            inside.idle += Idle;
            inside.walk += Walk;
            inside.walkAI += WalkAI;
            inside.nattack += Nattack;
            inside.reNattack += reNattack;
            inside.playSkill += PlaySkill;
            inside.playexSkill += PlayexSkill;
        }

        //移动
        private void FixedUpdate()
        {
            if (state.Controller == Controller.Man || state.Controller == Controller.OLHero)
            {
                if (canwalk && state.canwalk())
                {
                    Vector2 vector = transform.position;
                    // Example: v2 (1,0), speed 3 and a 0.02 step move the body 0.06 units; the
                    // walk animation is requested on every physics step while moving.
                    rigidbody2D.MovePosition(vector + new Vector2(v2.x * self.getspeed() * Time.deltaTime, v2.y * self.getspeed() * Time.deltaTime));
                    inside.ASPlayAnim(Hero.Skill.Normal, Anim.Walk);

                }
                else
                {
                    if (!canwalk && state.canwalk())
                    {
                        inside.ASPlayAnim(Hero.Skill.Normal, Anim.Idle);
                    }
                }
            }
        }
        private void Update()
        {
            if (state.Controller == Controller.Tank || state.Controller == Controller.Bot || state.Controller == Controller.FenS)
            {
                if (canwalkAI && state.canwalk())
                {
                    // MoveTowards never overshoots the target, so the object stops exactly at v2
                    // while canwalkAI stays true.
                    transform.position = Vector2.MoveTowards(transform.position, v2, self.getspeed() * Time.deltaTime);
                    inside.ASPlayAnim(Hero.Skill.Normal, Anim.Walk);

                }
                else
                {
                    if (!canwalk && state.canwalk())
                    {
                        inside.ASPlayAnim(Hero.Skill.Normal, Anim.Idle);
                    }
                }
            }
        }


        public void Idle()
        {
            canwalkAI = false;
            inside.ASPlayAnim(Hero.Skill.Normal, Anim.Idle);
        }

        public void Walk(Vector2 v2)
        {
            // A zero vector clears canwalk, which makes FixedUpdate request the idle animation.
            // Facing changes only for a non-zero x, and only when State.canroute allows it.
            if (System.Math.Abs(v2.x) > 0 || System.Math.Abs(v2.y) > 0)
            {

                if (v2.x > 0)
                {
                    if (state.canroute())
                    {
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                }
                else if (v2.x < 0)
                {
                    if (state.canroute())
                    {
                        transform.rotation = Quaternion.Euler(0, 180, 0);
                    }
                }
                canwalk = true;
                this.v2 = v2;
            }
            else
            {

                canwalk = false;
                this.v2 = v2;
            }


        }

        public void WalkAI(Vector2 v2)
        {
            if (state.canroute())
            {
                // A target with the same x as the object turns it to the 180-degree facing.
                if (transform.position.x >= v2.x)
                {
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                else if (transform.position.x < v2.x)
                {
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                }
            }
            canwalkAI = true;
            this.v2 = v2;

        }



        public void Nattack()
        {
            if (state.Controller == Controller.Man || state.Controller == Controller.OLHero)
            {
                // For Man and OLHero, cancelling the pending reNattackevent lets chained attacks
                // within 0.3 seconds keep the CtMove state.
                CancelInvoke("reNattackevent");
            }
            if (state.canskill((int)Hero.Skill.Normal))
            {
                inside.ASPlayAnim(Hero.Skill.Normal, Anim.Nattack);
            }
        }

        public void reNattack()
        {
            if (state.Controller == Controller.Man || state.Controller == Controller.OLHero)
            {
                // AI controllers reset immediately, while Man and OLHero wait 0.3 seconds so the
                // next Nattack can cancel the reset.
                Invoke("reNattackevent", 0.3f);
            }
            else
            {
                reNattackevent();
            }
        }

        void reNattackevent()
        {
            // Only CtMove is cleared; any other state set meanwhile is left as it is.
            if (state.Nowstate == Nowstate.CtMove)
            {
                state.Nowstate = Nowstate.Normal;
            }
        }

        public void PlaySkill(Hero.Skill skill)
        {
            // Each skill plays the animation slot with the same name; Normal and other values play
            // nothing.
            switch (skill)
            {
                case Hero.Skill.Skill1:
                    inside.ASPlayAnim(Hero.Skill.Skill1, Anim.Skill1);
                    break;
                case Hero.Skill.Skill2:
                    inside.ASPlayAnim(Hero.Skill.Skill2, Anim.Skill2);
                    break;
                case Hero.Skill.Skill3:
                    inside.ASPlayAnim(Hero.Skill.Skill3, Anim.Skill3);
                    break;
                case Hero.Skill.Skill4:
                    inside.ASPlayAnim(Hero.Skill.Skill4, Anim.Skill4);
                    break;
            }
        }


        public void PlayexSkill(Exskill skill)
        {
            // exskill is fetched in Start, so this relies on an ExSkillAction on the same object.
            exskill.init(skill);
        }

    }
}
