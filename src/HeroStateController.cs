/*
 * Mirrors a networked unit's state between this client and the server. OLStateController packs
 * local hit points, level data, coins and the current Nowstate into a HeroState, serializes it
 * with Json.NET and sends it for the room. In the other direction, Update calls ReadFormServer
 * every frame to pull the queued HeroState messages for this unit and apply them. Both directions
 * key the unit by its GameObject name, which is the same name TowerManager registers with
 * OLFrameMain.
 */
using Hero;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 英雄状态同步
/// </summary>
public class HeroStateController : MonoBehaviour
{
    private string roomid;
    private string id;
    private InSideEntrust inside;
    private OutSideEntrust outside;
    private ShopPerson shopPerson;
    private State state;
    private Self self;
    private Action.SkillAnimCenterAction centerAction;

    /// <summary>
    /// Caches the sibling components and the room id once, so the methods below expect those
    /// components on the same GameObject and a room already present in OLFrameMain.
    /// </summary>
    private void Start()
    {
         inside = GetComponent<InSideEntrust>();
        roomid = OLFrameMain.current.Room.Roomid;
        shopPerson = GetComponent<ShopPerson>();
        outside = GetComponent<OutSideEntrust>();
        self = GetComponent<Self>();
        state = GetComponent<State>();
        centerAction = GetComponent<Action.SkillAnimCenterAction>();
        id = gameObject.name;
    }

    /// <summary>
    /// 用来对长连续发送状态状态
    /// </summary>
    /// <param name="state"></param>
    public void OLStateController(HeroState state)
    {
        // Fields not set here, such as Actionid and the damage values read in ReadFormServer, keep
        // whatever the caller put into state.
        state.Id = id;
        // Hit points travel as an int through floattoint and come back through inttofloat in
        // ReadFormServer, so the two conversions must stay paired.
        state.Hp1 = OLFrameMain.floattoint(self.getHp());
        state.Lvcs1 = self.getLvcs();
        state.Lv1 = self.getLv();
        // The state is sent by enum member name, which the receiver turns back into a Nowstate
        // with Enum.Parse.
        state.State = System.Enum.GetName(typeof(Nowstate), this.state.Nowstate);
        state.Coin = self.getCoin();
        string heromessage = JsonConvert.SerializeObject(state);
        ClientMethodController.current.personstatesync(roomid, id, heromessage);
    }

    /// <summary>
    /// 从服务器处读取状态
    /// </summary>
    public void ReadFormServer()
    {
        // Any exception from the fetch leaves list null, so the method returns and tries again
        // next frame.
        System.Collections.Generic.List<HeroState> list = null;
        try
        {
            list = SocketClientMethod.current.getheromstm(id);
        }
        catch { };
        if (list == null || list.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            HeroState herostate = list[i];
            // Only hit points come from the message; the level, getLvcs and coin values are passed
            // back unchanged from the local Self.
            self.oltb(OLFrameMain.inttofloat(herostate.Hp1), self.getLv(), self.getLvcs(), self.getCoin());
            state.Nowstate = (Nowstate)System.Enum.Parse(typeof(Nowstate), herostate.State);
            // Actionid picks the event to replay. An unknown id still updates hit points and state
            // above but triggers nothing else.
            switch (herostate.Actionid)
            {
                case "syncanim":
                    Hero.Skill skill = (Hero.Skill)System.Enum.Parse(typeof(Hero.Skill), herostate.Skill);
                    string skillid = herostate.SkillId;
                    centerAction.playSkillAnim(skill, skillid);
                    break;
                // Both hurt cases build the same HealthAttack, finding the attacker's transform by
                // name and converting each damage value back to float. They differ only in whether
                // OLASHurtForNattack or OLASHurtForSkill receives it.
                case "hurtnattack":
                    Hero.HealthAttack hha = new HealthAttack();
                    hha.Transform = OLFrameMain.current.StringtoTran(herostate.Transformid);
                    hha.SkillId = herostate.SkillId;
                    hha.Adhurt = OLFrameMain.inttofloat(herostate.Adhurt);
                    hha.Pphurt = OLFrameMain.inttofloat(herostate.Pphurt);
                    hha.Mphurt = OLFrameMain.inttofloat(herostate.Mphurt);
                    hha.Truehurt = OLFrameMain.inttofloat(herostate.Truehurt);
                    hha.IgnoreDpp = OLFrameMain.inttofloat(herostate.IgnoreDpp);
                    hha.Suitname = herostate.Suitname;
                    outside.OLASHurtForNattack(hha);
                    break;
                case "hurtskill":
                    Hero.HealthAttack hha1 = new HealthAttack();
                    hha1.Transform = OLFrameMain.current.StringtoTran(herostate.Transformid);
                    hha1.SkillId = herostate.SkillId;
                    hha1.Adhurt = OLFrameMain.inttofloat(herostate.Adhurt);
                    hha1.Pphurt = OLFrameMain.inttofloat(herostate.Pphurt);
                    hha1.Mphurt = OLFrameMain.inttofloat(herostate.Mphurt);
                    hha1.Truehurt = OLFrameMain.inttofloat(herostate.Truehurt);
                    hha1.IgnoreDpp = OLFrameMain.inttofloat(herostate.IgnoreDpp);
                    hha1.Suitname = herostate.Suitname;
                    outside.OLASHurtForSkill(hha1);
                    break;
                case "destory":
                    self.deadol();
                    break;
                default:
                    break;
            }
        }

    }

    private void Update()
    {
        ReadFormServer();
    }
}
