/*
 * Runs a computer-controlled tank hero on three timers started in Start. Once a second it picks an
 * end point from the hero's side. Every 0.2 s it picks the nearest attackable transform in a box
 * around itself. Every 0.1 s it acts: it attacks when that target is in reach, walks toward the
 * target when there is one, or otherwise walks to the end point at its starting height. Online,
 * actions go to HeroTBController and a move is sent only when it differs from the last one sent.
 * Offline, they go straight to InSideEntrust.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Bot
{
    /// <summary>
    /// 坦克机器人
    /// </summary>
    public class BotTankTS : MonoBehaviour
    {

        /// <summary>
        /// Walk goal written by pdv2end; it keeps its previous value when the hero's side matches
        /// neither branch there.
        /// </summary>
        Vector2 v2end;
        /// <summary>
        /// Last move vector sent to the server. The target-chasing branch and the end-point branch
        /// share it, so a switch between them always counts as a change.
        /// </summary>
        Vector2 oldv2 = new Vector2(0, 0);
        /// <summary>
        /// Nearest attackable transform chosen by pdeffect, or null when nothing is in range; play
        /// and pdnattack both branch on it.
        /// </summary>
        Transform v2target;

        private Hero.InSideEntrust inside;
        private Hero.State state;
        private Util.DistanceManager distance;

        /// <summary>
        /// Starting height, so the walk to the end point keeps the y the hero spawned at.
        /// </summary>
        private float endy;

        bool online;
        HeroTBController heroTbController;
        /// <summary>
        /// The controller is fetched on the first online send rather than in Awake.
        /// </summary>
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
        void Awake()
        {
            state = GetComponent<Hero.State>();
            inside = GetComponent<Hero.InSideEntrust>();
        }

        void Start()
        {
            // Read once; a later change of game model does not affect this bot.
            this.online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            if (distance == null)
            {
                distance = GetComponent<Util.DistanceManager>();
            }
            this.endy = transform.position.y;
            this.v2target = null;
            // pdv2end first runs at time 0, ahead of play's first call at 0.2 s, so v2end is set
            // before the first walk when the side matches a branch.
            InvokeRepeating("pdv2end", 0f, 1f);
            InvokeRepeating("play", 0.2f, 0.1f);
            InvokeRepeating("pdeffect", 0.2f, 0.2f);
        }
        /// <summary>
        /// 判断需要走到的终点
        /// </summary>
        void pdv2end()
        {
            // Reds and Red share the red end point, and Blues and Blue share the blue one.
            if (state.Nowbelong == NowBelong.Reds || state.Nowbelong == NowBelong.Red)
            {
                v2end = new Vector2(Frame.MapSize.current.getbotend("red"), endy);
            }
            else if (state.Nowbelong == NowBelong.Blues || state.Nowbelong == NowBelong.Blue)
            {
                v2end = new Vector2(Frame.MapSize.current.getbotend("blue"), endy);
            }
        }
        void play()
        {

            if (pdnattack())
            {
                // Online, "nattack" is sent only when state.canskill(0) allows it.
                if (online&&state.canskill(0))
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
                    // The offset (0.5, 0) is passed to AImoveTarget. The result is compared with
                    // oldv2 so that the same move is not resent on every 0.1 s tick.
                    Vector2 v2 = distance.AImoveTarget(v2target,
                   new Vector2(0.5f, 0f));
                    if (v2 != oldv2)
                    {
                        OLAddController(v2.x, v2.y);
                        oldv2 = v2;
                    }
                }
                else
                {
                    inside.ASWalkAI(distance.AImoveTarget(v2target,
                   new Vector2(0.5f, 0f)));
                }
            }//如果有目标则走近
            else //不存在攻击对象则走向终点，保持出发时的高度不变；
            {
                if (online)
                {
                    // The end point is sent once and not again until oldv2 holds something else.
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

        void pdeffect()
        {
            List<Transform> lists = new List<Transform>();//事先生成一个用于存储距离范围内攻击对象transform的列表；
            List<int> layers = state.getattackLayer(0);//结合角色阵营信息，得到可被角色攻击的碰撞层；
            // The box runs from (-3, 6) to (3, -6) relative to this transform, limited to the
            // layers from state.getattackLayer(0). The list created above is replaced by this
            // result.
            lists = distance.getTransformByLayer(new Entity.Distance(transform, new Vector2(-3, 6), new Vector2(3, -6), layers));
            //得到transform位置(-3,6)到(3,-6)矩形范围内的对应碰撞层的transform列表；
            if (lists == null || lists.Count <= 0)
            {
                // With no target, play falls back to walking to v2end on its next tick.
                v2target = null;//没有攻击对象时将攻击目标设为空；
                return;
            }
            Transform trans = distance.getTransformNearly(this.transform, lists);
            //通过列表，和本身坐标，可以得到一个距离自身最近的transform
            v2target = trans;
        }
        /// <summary>
        /// 判断目标是否在普通攻击距离内
        /// </summary>
        bool pdnattack()//判定是否应该停止前进
        {
            if (v2target == null)
            {
                return false;
            }
            // In reach means PDXandYin accepts the pair with the size (0.95, 0.2) and
            // Util.Turn.Turn; play then attacks instead of moving.
            return distance.PDXandYin(transform, v2target, new Vector2(0.95f, 0.2f), Util.Turn.Turn);
        }
    }
}
