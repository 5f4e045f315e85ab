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
        // The shared HeroState is filled with this hero's current values before it is serialised.
        state.Id = id;
        // Hp is sent as an int through floattoint and read back with inttofloat.
        state.Hp1 = OLFrameMain.floattoint(self.getHp());
        state.Lvcs1 = self.getLvcs();
        state.Lv1 = self.getLv();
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
        // Any exception from the socket read counts as no messages for this frame.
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
            HeroState schm = list[i];
            // Only hp is taken from the server; level, experience and coins keep their local
            // values.
            self.oltb(OLFrameMain.inttofloat(schm.Hp1), self.getLv(), self.getLvcs(), self.getCoin());
            // Parse throws if the state name is not a Nowstate member.
            state.Nowstate = (Nowstate)System.Enum.Parse(typeof(Nowstate), schm.State);
            switch (schm.Actionid)
            {
                case "syncanim":
                    Hero.Skill skill1 = (Hero.Skill)System.Enum.Parse(typeof(Hero.Skill), schm.Skill);
                    string skillid1 = schm.SkillId;
                    centerAction.playSkillAnim(skill1, skillid1);
                    break;
                case "hurtnattack":
                    Hero.HealthAttack hha = new HealthAttack();
                    hha.Transform = OLFrameMain.current.StringtoTran(schm.Transformid);
                    hha.SkillId = schm.SkillId;
                    hha.Adhurt = OLFrameMain.inttofloat(schm.Adhurt);
                    hha.Pphurt = OLFrameMain.inttofloat(schm.Pphurt);
                    hha.Mphurt = OLFrameMain.inttofloat(schm.Mphurt);
                    hha.Truehurt = OLFrameMain.inttofloat(schm.Truehurt);
                    hha.IgnoreDpp = OLFrameMain.inttofloat(schm.IgnoreDpp);
                    hha.Suitname = schm.Suitname;
                    outside.OLASHurtForNattack(hha);
                    break;
                case "hurtskill":
                    Hero.HealthAttack hha1 = new HealthAttack();
                    hha1.Transform = OLFrameMain.current.StringtoTran(schm.Transformid);
                    hha1.SkillId = schm.SkillId;
                    hha1.Adhurt = OLFrameMain.inttofloat(schm.Adhurt);
                    hha1.Pphurt = OLFrameMain.inttofloat(schm.Pphurt);
                    hha1.Mphurt = OLFrameMain.inttofloat(schm.Mphurt);
                    hha1.Truehurt = OLFrameMain.inttofloat(schm.Truehurt);
                    hha1.IgnoreDpp = OLFrameMain.inttofloat(schm.IgnoreDpp);
                    hha1.Suitname = schm.Suitname;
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

    /// <summary>
    /// The server is polled every frame and every queued message is applied in order.
    /// </summary>
    private void Update()
    {
        ReadFormServer();
    }
}
