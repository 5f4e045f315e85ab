/*
 * A stationary variant of the timed bot unit: it forwards kills and flogs to its owner with the
 * same coin rewards and is destroyed after the given time. On its timers it only picks the nearest
 * enemy and attacks it when in reach, and it never issues walk commands. Unlike BotPersonFS, it
 * reads the online flag in Start, and removal is always a local Destroy.
 */
using System.Collections.Generic;
using Entity;
using Frame;
using Hero;
using UnityEngine;
namespace Bot
{
    public class BotPersonFSStop : MonoBehaviour
    {
        private OutSideEntrust outside;
        private Vector2 v2end;
        private Transform v2target;
        private InSideEntrust inside;
        private State state;
        private Util.DistanceManager distance;
        private float endy;
        private bool online;
        private HeroTBController heroTbController;
        /// <summary>
        /// Each call subscribes another pair of handlers, and a destroyed owner is skipped through
        /// the null check.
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
            addaction(animtran);
            // A negative time means the unit is never removed by timer.
            if (time < 0)
            {
                return;
            }
            // Removal is local even in online games; no server action is sent.
            Destroy(gameObject, time);
        }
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
        private void Awake()
        {
            state = GetComponent<State>();
            inside = GetComponent<InSideEntrust>();
        }
        private void Start()
        {
            // Read here rather than in setbotfsinit, so the order of setbotfsinit and Start does
            // not affect registration.
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            if (online)
            {
                OLFrameMain.current.addTran(transform, gameObject.name);
            }
            if (distance == null)
            {
                distance = GetComponent<Util.DistanceManager>();
            }
            // The spawn row fixes the y of the lane end point.
            endy = transform.position.y;
            v2target = null;
            InvokeRepeating("pdv2end", 0.0f, 1.0f);
            // play runs every 0.1 s but only attacks, so the unit holds its position.
            InvokeRepeating("play", 0.2f, 0.1f);
            InvokeRepeating("pdeffect", 0.2f, 0.2f);
        }
        /**v2end**/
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
        }
        /**Play**/
        /**v2targetget**/
        private void pdeffect()
        {
            List<Transform> tranauto = new List<Transform>();
            List<int> layerauto = state.getattackLayer(0);
            // A fixed box with attack layer set 0 is searched every 0.2 s; the nearest hit becomes
            // the target, and no hit clears it.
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
            // Uses the same 0.95 by 0.2 reach test and Turn.Turn as BotPersonFS; without a target,
            // it returns false.
            bool nattackpd = distance.PDXandYin(transform, v2target, new Vector2(0.95f, 0.2f), Util.Turn.Turn);
            return nattackpd;
        }

        /**North pd**/
    }
}
