/***
* PersonMain 
* 在这里进行Person各种控制器的添加，把各种组件都挂在这个上面
* 
*/
using UnityEngine;
using Action;
using Util;
using Practice;
using Frame;
using HotfixActive.Hotfix;
namespace Hero
{
    /// <summary>
    /// Builds a character by attaching its components in two stages. Awake adds the shared
    /// controllers and action components. An outside caller must then call initset, which loads the
    /// form, schedules team setup and control setup on short delays, and starts minimap marker
    /// updates.
    /// </summary>
    public class PersonMain : MonoBehaviour
    {

        /// <summary>
        /// The State component added in Awake. Team, person type and controller kind are written
        /// into it, and addController later reads them.
        /// </summary>
        private State state;
        /// <summary>
        /// Assigned in initset. The delayed StartRed/StartBlue/StartReds/StartBlues methods use it,
        /// so those must not run before initset reaches that line.
        /// </summary>
        private PersonUI personui;
        /// <summary>
        /// Marker that ShowMapCanvas created for this character, or null when none exists.
        /// Changemappos, setfollowmap and destroyfollowmap do nothing while it is null.
        /// </summary>
        private Transform followmap;
        /// <summary>
        /// 随机数
        /// </summary>
        private int random;
        /// <summary>
        /// Cached in Start from the game mode. addController reads it to decide whether to add
        /// HeroTBController and HeroStateController.
        /// </summary>
        private bool online;
        /// <summary>
        /// Exposes the value setRandom refreshes every second. It lies between 0 and 9 unless a
        /// caller assigns another value through the setter.
        /// </summary>
        public int Random
        {
            get { return random; }
            set { random = value; }
        }


        /// <summary>
        /// Shows or hides the marker without destroying it. Self hides it when a hero dies and
        /// shows it again in recover.
        /// </summary>
        public void setfollowmap(bool isactive)
        {
            if (followmap != null)
            {
                followmap.gameObject.SetActive(isactive);
            }
        }
        /// <summary>
        /// Removes the marker from ShowMapCanvas and clears the reference, so the repeating
        /// Changemappos call stops touching a removed object.
        /// </summary>
        public void destroyfollowmap()
        {
            if (followmap != null)
            {
                ShowMapCanvas.current.remove(followmap);
                followmap = null;
            }
        }


        /// <summary>
        /// 在这里进行各个组件的添加和初始化
        /// 包括各种控制器，动作控制器，攻击加载器等等
        /// </summary>
        void Awake()
        {
            //第一步，添加各种控制器
            addcompent<InSideEntrust>();
            // Every component goes through addcompent, so one already on the prefab is reused
            // rather than duplicated.
            addcompent<OutSideEntrust>();
            addcompent<AttackEntrust>();
            addcompent<UIEntrust>();
            // The returned State is kept because initset and the team setup methods write into it.
            state = addcompent<State>();
            addcompent<Self>();
            addcompent<Action.AnimAction>();
            addcompent<CDTime>();
            addcompent<DistanceManager>();
            //添加动作组件
            addcompent<AttackAction>();
            addcompent<AudioAction>();
            addcompent<FlyerAction>();
            addcompent<ExSkillAction>();
            addcompent<CollectAttack>();
            // First call after one second, then once per second, invoked by method name.
            InvokeRepeating("setRandom", 1f, 1f);
        }
        void Start()
        {
            // addController runs at least 0.15 s after initset and depends on this flag being set
            // by then.
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
        }
        private void setRandom()
        {
            // Unity's integer Range excludes the upper bound, so the result is 0 to 9.
            Random = UnityEngine.Random.Range(0, 10);
        }
        /// <summary>
        /// Returns the existing component of type T if there is one, otherwise adds a new one.
        /// Calling it twice for the same type therefore yields the same instance.
        /// </summary>
        private T addcompent<T>() where T : Component
        {
            T ac = null;
            if (GetComponent<T>() == null)
            {
                ac = gameObject.AddComponent<T>();
            }
            else
            {
                ac = GetComponent<T>();
            }
            return ac;
        }
        /// <summary>
        /// 这里才是真正的初始化代码
        /// </summary>
        public void initset(Belong belong, Controller controller, string path)
        {
            // The form is initialised from path first; Self.init later copies its base stats from
            // this SelfForm.
            GetComponent<PersonForm.SelfForm>().init(path);
            switch (belong)//要先决定是什么形式的，之后才能确认控制器和阵营
            {
                case Belong.Red:
                    // Team setup is delayed 0.1 s so that personui, assigned further down, is set
                    // before StartRed uses it. A belong value outside these four cases gets no
                    // tag, layer or team.
                    Invoke("StartRed", 0.1f);
                    break;
                case Belong.Blue:
                    Invoke("StartBlue", 0.1f);
                    break;
                case Belong.Reds:
                    Invoke("StartReds", 0.1f);
                    break;
                case Belong.Blues:
                    Invoke("StartBlues", 0.1f);
                    break;
            }
            addcompent<InSide>();
            addcompent<OutSide>();
            personui = addcompent<PersonUI>();
            //添加技能动画组件（用于播放正中间的动画）
            addcompent<SkillAnimCenterAction>();
            //添加商店组件
            addcompent<ShopPerson>();
            if (controller == Controller.Man)
            {
                state.Controller = Controller.Man;
                if (Camera.main != null)
                {
                    // Only a human-controlled character makes the main camera follow it, and each
                    // such call adds another CameraFollow to the camera.
                    Camera.main.gameObject.AddComponent<CameraFollow>().setFollow(transform, belong);
                }
            }
            else
            {
                state.Controller = controller;
            }
            // Runs at 0.15 s, after the 0.1 s team setup, so state.Belong is already set when
            // addController picks a marker colour.
            Invoke("addController", 0.15f);
            // Keeps the marker on the character every half second, starting at 0.1 s.
            InvokeRepeating("Changemappos", 0.1f, 0.5f);
        }
        /// <summary>
        /// Adds control components according to state.Controller. Every branch adds
        /// ControllerAction, and when online every branch also adds HeroTBController and
        /// HeroStateController. Other controller values get nothing.
        /// </summary>
        public void addController()
        {
            if (state.Controller == Controller.Man)
            {
                // For the human player, the game canvas is initialised before the touch
                // controller's controllerinit runs, and the marker is green.
                GameCanvasLoad.current.init();
                addcompent<ControllerAction>();
                addcompent<Controllers.Controller>();
                addcompent<Controllers.ControllerEasytouch>().controllerinit();
                personui.setplayercolor();
                followmap = ShowMapCanvas.current.inithero(transform, Color.green);//可以给个默认颜色
                if (online)
                {
                    addcompent<HeroTBController>();
                    addcompent<HeroStateController>();
                }
            }
            else if (state.Controller == Controller.Tank)//塔防模式给自己加个默认的AI
            {
                addcompent<ControllerAction>();
                if (online && OLFrameMain.current.ismaster())
                {
                    addcompent<Bot.BotTankTS>();
                }
                else
                {
                    addcompent<Bot.BotTankTS>();
                }
                if (online)
                {
                    addcompent<HeroTBController>();
                    addcompent<HeroStateController>();
                }


            }
            else if (state.Controller == Controller.Bot)
            {
                addcompent<ControllerAction>();
                if (online && OLFrameMain.current.ismaster())
                {
                    addcompent<Bot.BotNormal>();
                }
                else
                {
                    addcompent<Bot.BotNormal>();
                }
                // Only Red and Blue get a marker here. Reds and Blues get their flag marker from
                // StartReds or StartBlues instead.
                if (state.Belong == Belong.Red)
                {

                    followmap = ShowMapCanvas.current.inithero(transform, Color.red);//可以给个默认颜色
                }
                else if (state.Belong == Belong.Blue)
                {
                    followmap = ShowMapCanvas.current.inithero(transform, Color.blue);//可以给个默认颜色
                }
                if (online)
                {
                    addcompent<HeroTBController>();
                    addcompent<HeroStateController>();
                }
            }
            else if (state.Controller == Controller.OLHero)
            {

                addcompent<ControllerAction>();
                if (state.Belong == Belong.Red)
                {

                    followmap = ShowMapCanvas.current.inithero(transform, Color.red);//可以给个默认颜色
                }
                else if (state.Belong == Belong.Blue)
                {
                    followmap = ShowMapCanvas.current.inithero(transform, Color.blue);//可以给个默认颜色
                }
                if (online)
                {
                    addcompent<HeroTBController>();
                    addcompent<HeroStateController>();
                }
            }
            else if (state.Controller == Controller.FenS)
            {
                addcompent<ControllerAction>();
                if (state.Belong == Belong.Red)
                {

                    followmap = ShowMapCanvas.current.inithero(transform, Color.red);//可以给个默认颜色
                }
                else if (state.Belong == Belong.Blue)
                {
                    followmap = ShowMapCanvas.current.inithero(transform, Color.blue);//可以给个默认颜色
                }
                if (online)
                {
                    addcompent<HeroTBController>();
                    addcompent<HeroStateController>();
                }
            }
            
        }
        /// <summary>
        /// 作用：初始化红方
        /// </summary>
        private void StartRed()
        {
            // Tag, layer, Belong, Nowbelong and person type are set together for the red hero,
            // followed by the slider colour and rehidden.
            tag = "red";
            gameObject.layer = 11;
            state.Belong = Belong.Red;
            state.Persontype = Persontype.Hero;
            state.Nowbelong = NowBelong.Red;
            //对应着角色红蓝方要不同的颜色
            personui.setslidercolor();
            state.rehidden();
        }
        /// <summary>
        /// 作用：初始化蓝方
        /// </summary>
        private void StartBlue()
        {
            tag = "blue";
            gameObject.layer = 12;
            state.Belong = Belong.Blue;
            state.Persontype = Persontype.Hero;
            state.Nowbelong = NowBelong.Blue;
            //对应着角色红蓝方要不同的颜色
            personui.setslidercolor();
            state.rehidden();
        }
        /// <summary>
        /// 作用：初始化红方
        /// </summary>
        private void StartReds()
        {
            // Reds and Blues are typed as Tank rather than Hero and get a flag marker through
            // initflog; Self.jgdie destroys that marker when a Tank dies.
            tag = "reds";
            gameObject.layer = 13;
            state.Belong = Belong.Reds;
            state.Nowbelong = NowBelong.Reds;
            state.Persontype = Persontype.Tank;
            //对应着角色红蓝方要不同的颜色
            personui.setslidercolor();
            state.rehidden();
            followmap = ShowMapCanvas.current.initflog(transform, Color.red);//可以给个默认颜色
        }
        /// <summary>
        /// 作用：初始化蓝方
        /// </summary>
        private void StartBlues()
        {
            tag = "blues";
            gameObject.layer = 14;
            state.Belong = Belong.Blues;
            state.Nowbelong = NowBelong.Blues;
            state.Persontype = Persontype.Tank;
            //对应着角色红蓝方要不同的颜色
            personui.setslidercolor();
            state.rehidden();
            followmap = ShowMapCanvas.current.initflog(transform, Color.blue);//可以给个默认颜色
        }
        /// <summary>
        /// Moves the marker to this transform through ShowMapCanvas; without a marker it returns at
        /// once.
        /// </summary>
        private void Changemappos()
        {
            if (followmap == null)
            {
                return;
            }
            ShowMapCanvas.current.changepos(transform, followmap);
        }

    }
}
