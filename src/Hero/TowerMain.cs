/*
 * Sets up a tower unit in stages. Awake adds the shared components, initset adds more at once, and
 * after a 0.2 s delay a start step assigns the team tag, layer, State values, control components
 * and a minimap marker. FixedUpdate keeps the sprite's draw order tied to its height on screen.
 */
using UnityEngine;
using PersonForm;
using Practice;
using Hero;
using Action;
using Util;

namespace Hero
{
	public class TowerMain : MonoBehaviour
    {
        private State state;

        //小地图角色
        private Transform followmap;

        private SpriteRenderer sprite;

        /// <summary>
        /// Does nothing if no marker exists, for example before the delayed start step has run.
        /// </summary>
        public void destroyfollowmap()
        {
            if(followmap != null)
            {
                ShowMapCanvas.current.remove(followmap);
            }
        }

        private void Awake()
        {
            sprite = this.GetComponent<SpriteRenderer>();

            gameObject.AddComponent<InSideEntrust>();
            gameObject.AddComponent<OutSideEntrust>();
            gameObject.AddComponent<AttackEntrust>();
            gameObject.AddComponent<UIEntrust>();
            state = gameObject.AddComponent<State>();
            gameObject.AddComponent<Self>();
            gameObject.AddComponent<DistanceManager>();
            gameObject.AddComponent<AnimAction>();
            gameObject.AddComponent<CDTime>();
            gameObject.AddComponent<AttackAction>();

            gameObject.AddComponent<AudioAction>();
            gameObject.AddComponent<FlyerAction>();
            gameObject.AddComponent<CollectAttack>();
        }

        private void FixedUpdate()
        {

            float y = this.transform.position.y;
            // A lower y gives a higher order, so sprites lower on screen draw in front. y = 0.5
            // gives 500 and y = -1 gives 2000, and the cast truncates toward zero.
            int ny = (int)(-1000 * y + 1000);
            this.sprite.sortingOrder = ny;
        }

        public void init()
        {
            gameObject.AddComponent<InSide>();
            gameObject.AddComponent<OutSide>();
            gameObject.AddComponent<PersonUI>();
            gameObject.AddComponent<SkillAnimCenterAction>();
        }

        //服务器发起初始化
        public void initset(Belong belong, Controller controller, string path)
        {
            // Expects a SelfForm already on the object, because Awake does not add one.
            this.GetComponent<SelfForm>().init(path);
            state.Controller = controller;
            // Only Reds and Blues schedule a start step; any other value leaves team, tag and
            // layer unset.
            switch (belong)
            {
                case Belong.Reds:
                    Invoke("startReds", 0.2f);
                    break;
                case Belong.Blues:
                    Invoke("startBlues", 0.2f);
                    break;
            }
            // init runs now, before the delayed start step, so PersonUI already exists when that
            // step calls setslidercolor.
            init();
        }

        private void startReds()
        {
            tag = "reds";
            // Layer 21 is the one State.getattackLayer returns at level 3 for blue units.
            gameObject.layer = 21;
            state.Belong = Belong.Reds;
            state.Nowbelong = NowBelong.Reds;
            state.Persontype = Persontype.Tower;
            gameObject.AddComponent<ControllerAction>();
            gameObject.AddComponent<Bot.BotTankTS>();
            PersonUI personui = GetComponent<PersonUI>();
            personui.setslidercolor();
            followmap = ShowMapCanvas.current.inittower(transform, Color.red);
        }

        private void startBlues()
        {
            tag = "blues";
            // Layer 22 is the one State.getattackLayer returns at level 3 for red units.
            gameObject.layer = 22;
            state.Belong = Belong.Blues;
            state.Nowbelong = NowBelong.Blues;
            state.Persontype = Persontype.Tower;
            gameObject.AddComponent<ControllerAction>();
            gameObject.AddComponent<Bot.BotTankTS>();
            //设置滚动条的颜色 - 血条
            PersonUI personui = GetComponent<PersonUI>();
            personui.setslidercolor();
            followmap = ShowMapCanvas.current.inittower(transform, Color.blue);
        }
    }
}
