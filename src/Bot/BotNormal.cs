/*
 * Runs a bot character from repeating timers set up in Start instead of per frame. pdv2end
 * refreshes the lane end point, pdeffectheroaround picks the nearest enemy, and pdeffecthero drops
 * targets that are far away. play chooses between recovering, the TSS extra skill, attacking or
 * walking, and botchoose fires a random usable skill at the target. Offline, each decision is a
 * direct InSideEntrust call; online, it goes through HeroTBController.sendToServer as an action
 * string or walk coordinates, with oldv2 holding back repeated walk points. The bot also buys up
 * to four random shop items as coin changes, and follows TSS ownership through UIEntrust events.
 */
using System.Collections.Generic;
using Action;
using Entity;
using Frame;
using Hero;
using Person;
using UnityEngine;
using Util;
namespace Bot
{
    public class BotNormal : MonoBehaviour
    {
        /// <summary>
        /// Lane end point the bot marches to when it has neither a target nor a reason to go back.
        /// </summary>
        private Vector2 v2end;
        /// <summary>
        /// Current enemy, rewritten every 0.2 s by pdeffectheroaround and cleared by pdeffecthero
        /// when far.
        /// </summary>
        private Transform v2target;
        private InSideEntrust inside;
        private State state;
        /// <summary>
        /// Shop ids still to buy, bought strictly from the head of the list.
        /// </summary>
        private List<string> canbuyid = new List<string>();
        private MapT<string, Shop> shopmapt = new MapT<string, Shop>();
        private DistanceManager distance;
        private Vector2 startpos;
        private PersonBot botperson;
        private PersonMain personmain;
        private UIEntrust uiEntrust;
        private bool tssbool;
        private Self self;
        /// <summary>
        /// Cleared while a purchase attempt runs and set again on every exit path after that point.
        /// </summary>
        private bool canbuy = true;
        private HeroTBController heroTbController;
        private bool online;

        /// <summary>
        /// Last walk point sent to the server; a walk command is sent only when the new point
        /// differs from it.
        /// </summary>
        private Vector2 oldv2=new Vector2(0, 0);
        /// <summary>
        /// The controller is fetched on first use, so these senders work whenever the component
        /// exists, even before Start.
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
        private void Awake()
        {
            botperson = GetComponent<PersonBot>();
            state = GetComponent<State>();//init
            inside = GetComponent<InSideEntrust>();//init
            uiEntrust = GetComponent<UIEntrust>();
            // Awake initializes botperson and caches state and inside before any Start reads them.
            botperson.init();

        }
        private void Start()
        {
            online = OLFrameMain.current.GameModelCh == GameModel.ONLine;
            self = GetComponent<Self>();
            personmain = GetComponent<PersonMain>();
            if (distance == null)
            {
                distance = GetComponent<DistanceManager>();
            }
            startpos = transform.position;
            v2target = null;



            // Timers: buying starts after 0.5 s, the lane end every 1 s, play and botchoose every
            // 0.5 s, and both target checks every 0.2 s.
            Invoke("initbuy", 0.5f);
            InvokeRepeating("pdv2end", 0.0f, 1.0f);

            InvokeRepeating("play", 0.2f, 0.5f);
            InvokeRepeating("pdeffectheroaround", 0.2f, 0.2f);
            InvokeRepeating("pdeffecthero", 0.2f, 0.2f);
            InvokeRepeating("botchoose", 0.5f, 0.5f);
            // Every coin change triggers a purchase attempt until the buy list is empty.
            inside.impCoin += canbuytext;



            uiEntrust.addExskill += addExskill;
            uiEntrust.removeExskill += removeExskill;
        }
        private void addExskill(Exskill skill)
        {
            if (skill.Equals(Exskill.TSS))
            {
                tssbool = true;
            }
        }
        private void removeExskill(Exskill skill)
        {
            if (skill.Equals(Exskill.TSS))
            {
                tssbool = false;
            }
        }
        /// <summary>
        /// Picks four distinct random ids by removing each pick from the pool. The shop list needs
        /// at least four entries, or the index step throws.
        /// </summary>
        public void initbuy()
        {
            List<string> shopidlist = new List<string>();
            List<Shop> shoplist = ShopManager.current.Shoplist;
            //init shopidlist
            foreach (Shop shop in shoplist)
            {
                shopidlist.Add(shop.Id);
            }
            //pd shopidlist
            for (int i = 0; i < 4; i++)
            {
                int in_pos = Random.Range(0, shopidlist.Count);
                string in_id = shopidlist[in_pos];


                canbuyid.Add(in_id);//set
                shopidlist.RemoveAt(in_pos);
            }
            shopmapt = ShopManager.current.Shopmapt;
            // Three attempts right after setup, each still subject to the random and coin checks
            // in canbuytext.
            canbuytext(0);
            canbuytext(0);
            canbuytext(0);
        }
        /// <summary>
        /// The coin argument is unused; a purchase needs the gate flag, a personmain.Random value
        /// divisible by 3, at least 500 coins, and enough coins for the head item.
        /// </summary>
        public void canbuytext(int coin)
        {
            if (!canbuy)
            {
                return;
            }
            // For example, 9 continues to the coin checks and 10 returns at once.
            int ram = personmain.Random;
            if (ram % 3 != 0)
            {
                return;
            }
            canbuy = false;
            //no buy
            if (self.getCoin() < 500)
            {
                canbuy = true;
                return;
            }
            // Only the head item is considered, so an item that is too expensive blocks every
            // later one until the bot can afford it.
            string id = canbuyid[0];
            Shop shop = shopmapt.getValue(id);
            //no buy
            if (self.getCoin() < shop.Buy)
            {
                canbuy = true;
                return;
            }
            //buy al
            if (GetComponent<ShopPerson>().addzbs(id))
            {//加载装备栏中
                canbuyid.RemoveAt(0);
                inside.ASImpCoin(-1 * shop.Buy);
                canbuy = true;
                if (canbuyid.Count <= 0)
                {
                    // With all four items bought, the handler detaches itself from the coin event.
                    inside.impCoin -= canbuytext;
                }
            }
            else
            {
                canbuy = true;
            }



        }

        /**v2end**/
        private void pdv2end()
        {
            // Any other side leaves v2end at its last value.
            if (state.Nowbelong.Equals(NowBelong.Reds) || state.Nowbelong.Equals(NowBelong.Red))
            {
                // Y stays at the spawn row, so the bot walks straight along its lane toward its
                // side's end x.
                v2end = new Vector2(MapSize.current.getbotend("red"), startpos.y);
            }
            else if (state.Nowbelong.Equals(NowBelong.Blues) || state.Nowbelong.Equals(NowBelong.Blue))
            {
                v2end = new Vector2(MapSize.current.getbotend("blue"), startpos.y);
            }
        }
        /**v2end**/
        /**Play**/
        private void play()
        {
            // Recover and TSS are checked independently each tick and can both fire before the
            // attack or walk choice.
            if (botperson.canrecover(transform))
            {
                if (online)
                {
                    OLAddController("recover");
                }
                else
                {
                    inside.ASPlayexSkill(Exskill.Recover);
                }
            }
            if (tssbool)
            {
                // TSS is only used while the bot is down or hurt.
                if (state.Nowstate.Equals(Nowstate.Down) || state.Nowstate.Equals(Nowstate.Hurt))
                {
                    if (online)
                    {
                        OLAddController("TSS");
                    }
                    else
                    {
                        inside.ASPlayexSkill(Exskill.TSS);
                    }
                }

            }
            // Attack takes priority whenever a target is in reach and skill 0 is available.
            // Walking is only considered when the bot can both walk and route.
            if (v2target != null && state.canskill(0) && botperson.cannattack(v2target))
            {
                if (online && state.canskill(0))
                {
                    OLAddController("nattack");
                }
                else
                {
                    inside.ASNattack();
                }
            }
            else if (state.canwalk() && state.canroute())
            {
                if (botperson.canback(v2target))
                {
                    // Going back walks to the spawn point until within 0.1 of it, then idles;
                    // online, idling is sent as "renattack".
                    if (distance.TwoPointDistance2D(transform.position, startpos) > 0.1f)
                    {
                        if (online)
                        {
                            if (startpos != oldv2)
                            {
                                OLAddController(startpos.x, startpos.y);
                                oldv2 = startpos;
                            }
                        }
                        else
                        {
                            inside.ASWalkAI(startpos);
                        }
                    }
                    else
                    {
                        if (online)
                        {
                            OLAddController("renattack");
                        }
                        else
                        {
                            inside.ASIdle();
                        }
                    }
                }
                else if (v2target != null)
                {
                    // Chases the target's current position; online, a new point is sent only after
                    // the target has moved.
                    Vector2 v2 = v2target.position;
                    if (online)
                    {
                        if (v2 != oldv2)
                        {
                            OLAddController(v2.x, v2.y);
                            oldv2 = v2;
                        }
                    }
                    else
                    {
                        inside.ASWalkAI(v2);
                    }
                }
                else
                {
                    if (online)
                    {
                        if (v2end != oldv2)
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
        }
        /// <summary>
        /// Does nothing without a target or while a skill is already playing. Otherwise it picks
        /// uniformly among the skills that canskill1–4 allow for the target.
        /// </summary>
        public void botchoose()
        {
            if (v2target == null)
            {
                return;
            }
            if (state.Nowstate.Equals(Nowstate.Skill))
            {
                return;
            }
            List<Skill> skilllist = new List<Skill>();
            if (botperson.canskill1(v2target))
            {
                skilllist.Add(Skill.Skill1);
            }
            if (botperson.canskill2(v2target))
            {
                skilllist.Add(Skill.Skill2);
            }
            if (botperson.canskill3(v2target))
            {
                skilllist.Add(Skill.Skill3);
            }
            if (botperson.canskill4(v2target))
            {
                skilllist.Add(Skill.Skill4);
            }
            if (skilllist.Count > 0)
            {
                if (!online)
                {
                    inside.ASPlaySkill(skilllist[Random.Range(0, skilllist.Count)]);
                }
                else
                {
                    Skill s = skilllist[Random.Range(0, skilllist.Count)];
                    // The enum name is lowercased for the server, for example Skill.Skill2 becomes
                    // "skill2".
                    string jname = System.Enum.GetName(s.GetType(), s);//获取对应的string
                    OLAddController(jname.ToLower());
                }
            }

        }
        private void pdeffecthero()
        {
            if (v2target == null)
            {
                return;
            }
            if (v2target != null)
            {
                // Between 5 and 10 units the target is dropped only when personmain.Random is
                // even; beyond 10 it is always dropped. At distance 7 with Random 3, the target is
                // kept.
                if (distance.TwoPointDistance2D(transform.position, v2target.position) > 5)
                {
                    int ram = personmain.Random;
                    if (ram % 2 == 0)
                    {
                        v2target = null;
                        return;
                    }
                }
                if (distance.TwoPointDistance2D(transform.position, v2target.position) > 10)
                {
                    v2target = null;
                }
            }
        }
        private void pdeffectheroaround()
        {
            List<Transform> tranauto = new List<Transform>();
            // First searches the smaller box with attack layer set 1; only if that finds nothing
            // does it search the wider box with layer set 0. The nearest hit becomes the target,
            // and no hit clears it.
            List<int> layerauto = state.getattackLayer(1);
            tranauto = distance.getTransformByLayer(new Distance(transform, new Vector2(-4.0f, 6f), new Vector2(2.0f, -6f), layerauto));
            if (tranauto == null || tranauto.Count <= 0)
            {
                layerauto = state.getattackLayer(0);
                tranauto = distance.getTransformByLayer(new Distance(transform, new Vector2(-8.0f, 6f), new Vector2(4.0f, -6f), layerauto));
            }
            if (tranauto != null && tranauto.Count > 0)
            {
                Transform target = distance.getTransformNearly(transform, tranauto);
                v2target = target;
            }
            else
            {
                v2target = null;
            }
        }
    }
}
