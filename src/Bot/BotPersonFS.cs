/*
 * Controls a timed bot unit that works for an owner transform passed to setbotfsinit. Kills and
 * flog events of this unit are forwarded to the owner along with 100 and 18 coins, and the unit is
 * removed after the given time. Timers refresh the lane end point, pick the nearest enemy in a
 * fixed box, and every 0.1 s attack when in reach, walk toward the target, or march along the
 * lane. Online, actions go to the server through HeroTBController instead of being performed
 * locally. online is set only in setbotfsinit, so that call must come before Start runs.
 */
using System.Collections.Generic;
using Entity;
using Frame;
using Hero;
using UnityEngine;
namespace Bot
{
    public class BotPersonFS : MonoBehaviour
    {
        private OutSideEntrust outside;
        private Vector2 v2end;
        private Transform v2target;
        private InSideEntrust inside;
        private State state;
        private Util.DistanceManager distance;
        private float endy;
        /// <summary>
        /// Set by setbotfsinit, not in Start; if Start runs first, it sees false and skips
        /// registering with OLFrameMain.
        /// </summary>
        private bool online;
        private bool master;
        private HeroTBController heroTbController;
        private HeroStateController heroStateController;
        /// <summary>
        /// Last walk point sent to the server, used to skip repeat sends.
        /// </summary>
        private Vector2 oldv2 = new Vector2(0, 0);
        private void OLAddController(string action)
        {
            if (heroTbController == null)
            {
                heroTbController = GetComponent<HeroTBController>();
            }
            heroTbController.sendToServer(action);
        }
        private void OLAddController(float walkx, float walky)
        {
            if (heroTbController == null)
            {
                heroTbController = GetComponent<HeroTBController>();
            }
            heroTbController.sendToServer(walkx, walky);
        }
        private void OLController(HeroState state)
        { //init controller
            if (heroStateController == null)
            {
                heroStateController = GetComponent<HeroStateController>();
            }
            heroStateController.OLStateController(state);
        }
        private void Awake()
        {
            state = GetComponent<State>();
            inside = GetComponent<InSideEntrust>();
        }
        private void Start()
        {
            if (online)
            {
                OLFrameMain.current.addTran(transform, gameObject.name);
            }
            if (distance == null)
            {
                distance = GetComponent<Util.DistanceManager>();
            }
            endy = transform.position.y;
            v2target = null;
            InvokeRepeating("pdv2end", 0.0f, 1.0f);
            InvokeRepeating("play", 0.2f, 0.1f);
            InvokeRepeating("pdeffect", 0.2f, 0.2f);
        }
        /// <summary>
        /// The handlers capture animtran and check it on each event, so an owner destroyed later is
        /// skipped. Each call adds another pair of handlers.
        /// </summary>
        public void addaction(Transform animtran)
        {
            outside = GetComponent<OutSideEntrust>();
            outside.sendkillmethod += (time, tran) =>
            {
                if (animtran != null)
                {
                    animtran.GetComponent<OutSideEntrust>().ASSendkillmethod(time, tran);
                    animtran.GetComponent<InSideEntrust>().ASImpCoin(100);
                }
            };
            outside.sendflogmethod += () =>
            {
                if (animtran != null)
                {
                    animtran.GetComponent<OutSideEntrust>().ASSendflogmethod();
                    animtran.GetComponent<InSideEntrust>().ASImpCoin(18);
                }
            };
        }
        public void setbotfsinit(Transform animtran, float time)
        {
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            master = OLFrameMain.current.ismaster();
            addaction(animtran);
            // A negative time leaves the unit alive indefinitely.
            if (time < 0)
            {
                return;
            }
            // Online, only the master schedules removal, sent as a "destory" state action; online
            // non-masters never schedule it, and offline the object is destroyed locally.
            if (online && master)
            {
                Invoke("desttc", time);
            }
            else if(!online)
            {
                Destroy(gameObject, time);
            }
        }
        private void desttc()
        {
            HeroState heroState = new HeroState();
            heroState.Actionid = "destory";
            OLController(heroState);
        }
        private void pdv2end()
        {
            if (state.Nowbelong.Equals(NowBelong.Reds) || state.Nowbelong.Equals(NowBelong.Red))
            {
                v2end = new Vector2(MapSize.current.getbotend("red"), endy);
            }
            else if (state.Nowbelong.Equals(NowBelong.Blues) || state.Nowbelong.Equals(NowBelong.Blue))
            {
                v2end = new Vector2(MapSize.current.getbotend("blue"), endy);
            }
        }
        /**v2end**/
        /**Play**/
        private void play()
        {
            if (pdnattack())
            {//normal attack
                // When online but skill 0 is unavailable, control falls through to the local
                // ASNattack.
                if (online && state.canskill(0))
                {
                    OLAddController("nattack");
                }
                else
                {
                    inside.ASNattack();
                }
            }
            else if (v2target != null)
            {
                if (online)
                {
                    // The walk point comes from AImoveTarget with a 0.9 horizontal offset from the
                    // target, not from the target position itself.
                    Vector2 v2 = distance.AImoveTarget(v2target, new Vector2(0.9f, 0));
                    if (v2 != oldv2)
                    {
                        OLAddController(v2.x, v2.y);
                        oldv2 = v2;
                    }
                }
                else
                {
                    inside.ASWalkAI(distance.AImoveTarget(v2target, new Vector2(0.9f, 0)));//walkAI
                }
            }
            else
            {
                if (online)
                {
                    if (oldv2 != v2end)
                    {
                        OLAddController(v2end.x, v2end.y);
                        oldv2 = v2end;
                    }
                }
                else
                {
                    inside.ASWalkAI(v2end);
                }
            }
        }
        /**Play**/
        /**v2targetget**/
        private void pdeffect()
        {
            List<Transform> tranauto = new List<Transform>();
            List<int> layerauto = state.getattackLayer(0);
            // One box with attack layer set 0; the nearest hit becomes the target, and an empty
            // result clears it.
            tranauto = distance.getTransformByLayer(new Distance(transform, new Vector2(-3.0f, 6f), new Vector2(3.0f, -6f), layerauto));
            if (tranauto == null || tranauto.Count <= 0)
            {
                v2target = null;
            }
            else
            {
                Transform target = distance.getTransformNearly(transform, tranauto);
                v2target = target;
            }
        }

        /**v2targetget**/
        /**North pd**/
        private bool pdnattack()
        {
            if (v2target == null)
            {
                return false;
            }
            // The reach test is delegated to PDXandYin with 0.95 by 0.2 and Turn.Turn; no target
            // means no attack.
            bool nattackpd = distance.PDXandYin(transform, v2target, new Vector2(0.95f, 0.2f), Util.Turn.Turn);
            return nattackpd;
        }

        /**North pd**/
        private void OnDestroy()
        {
            // Cleanup runs whenever the object is destroyed, whether by the timer or by the server
            // action.
            GetComponent<PersonMain>().destroyfollowmap();
        }
    }
}
