/*
 * Keeps one hero in step across clients. The local side sends its position and actions as HeroTB
 * JSON through ClientMethodController.personsync. Every frame the component drains the entries
 * buffered for its id by SocketClientMethod and applies them. Walk entries snap the transform to
 * the sent position and store the walk direction, which Update feeds to the hero's walk routine
 * each frame until another walk entry replaces it. Action and shop entries are dispatched to the
 * hero's InSideEntrust and ShopPerson components. The hero's id is its GameObject name, so names
 * must match on every client.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Newtonsoft.Json;
/// <summary>
///  HeroTBController 
/// </summary>
public class HeroTBController : MonoBehaviour
{
    Queue<HeroTB> query = new Queue<HeroTB>(); 
    string roomid;
    string id;
    Hero.InSideEntrust inside;
    Hero.ShopPerson shopPerson;
    /// <summary>
    /// True for heroes driven by a player (OLHero or Man) and false for AI; it only picks which
    /// walk routine Update calls.
    /// </summary>
    bool controller;//false为AI
    Hero.State state;
    public HeroTBController()
    {
    }
    void Start()
    {
        inside = this.GetComponent<Hero.InSideEntrust>();
        // Requires OLFrameMain.current.Room to be set, meaning the joinroom reply has been handled
        // before this object starts.
        roomid = OLFrameMain.current.Room.Roomid;
        shopPerson = this.GetComponent<Hero.ShopPerson>();
        id = this.gameObject.name;
        state = this.GetComponent<Hero.State>();
        if (state.Controller == Controller.OLHero||state.Controller == Controller.Man)
        {
            controller = true;
        }
        else
        {
            controller = false;
        }
        
    }

    public HeroTB getbaseHeroTB()
    {
        HeroTB herotb = new HeroTB();
        Vector3 position = this.transform.position;
        // The position goes out truncated to hundredths, so 1.237 is sent as 123 and arrives as
        // 1.23.
        herotb.X= OLFrameMain.floattoint(position.x);
        herotb.Y = OLFrameMain.floattoint(position.y);
        herotb.Id = id;
        return herotb;
    }
    /// <summary>
    /// Last received walk direction; it is kept across frames so movement continues between walk
    /// messages.
    /// </summary>
    float walkx, walky;
    bool nattack;
    public void sendToServer(float walkx,float walky)
    {
        HeroTB herotb=getbaseHeroTB();
        herotb.Actiontype = "walk";
        herotb.Actionid = "walk";
        herotb.Walkx = OLFrameMain.floattoint(walkx);
        herotb.Walky= OLFrameMain.floattoint(walky);
        string str =JsonConvert.SerializeObject(herotb);
        ClientMethodController.current.personsync(roomid, id, str);
    }
    public void sendToServer(string action)
    {
        HeroTB herotb = getbaseHeroTB();
        herotb.Actiontype = "action";
        herotb.Actionid = action;
        string str = JsonConvert.SerializeObject(herotb);
        ClientMethodController.current.personsync(roomid, id, str);
    }
    public void sendToServer(string actiontype, string actionid)
    {
        HeroTB herotb = getbaseHeroTB();
        herotb.Actiontype = actiontype;
        herotb.Actionid = actionid;
        string str = JsonConvert.SerializeObject(herotb);
        ClientMethodController.current.personsync(roomid, id, str);
    }
    public void addHeroTB(HeroTB herotb)
    {
        query.Enqueue(herotb);

    }
    public void ReadFormServer() {
        List<HeroTB> herotbs=null; 
        try
        {
           // getheromm returns and clears the buffered entries; any exception from the lookup
           // leaves herotbs null, and the frame skips processing.
           herotbs = SocketClientMethod.current.getheromm(id);
        }
        catch
        {
            
        }
        
        if (herotbs == null||herotbs.Count<=0) return;
        // Entries are applied in arrival order; an unknown Actiontype or Actionid is ignored.
        for (int i = 0; i < herotbs.Count; i++)
        {
            HeroTB herotb = herotbs[i];
            if (herotb.Actiontype.Equals("walk"))
            {
                float x = OLFrameMain.inttofloat(herotb.X);
                float y = OLFrameMain.inttofloat(herotb.Y);
                // Setting the position from the message corrects whatever drift the local walk
                // simulation built up since the last walk entry.
                this.transform.position = new Vector2(x, y);
                walkx = OLFrameMain.inttofloat(herotb.Walkx);
                walky = OLFrameMain.inttofloat(herotb.Walky);
            }
            else if (herotb.Actiontype.Equals("addshop"))
            {
                shopPerson.oladdzbs(herotb.Actionid);
            }
            else if (herotb.Actiontype.Equals("removeshop"))
            {
                shopPerson.olremovezbs(herotb.Actionid);
            }
            else if (herotb.Actiontype.Equals("action"))
            {
                switch (herotb.Actionid)
                {
                    case "nattack":
                        inside.ASNattack();
                        break;
                    case "renattack":
                        inside.ASReNattack();
                        break;
                    case "skill1":
                        inside.ASPlaySkill(Hero.Skill.Skill1);
                        break;
                    case "skill2":
                        inside.ASPlaySkill(Hero.Skill.Skill2);
                        break;
                    case "skill3":
                        inside.ASPlaySkill(Hero.Skill.Skill3);
                        break;
                    case "skill4":
                        inside.ASPlaySkill(Hero.Skill.Skill4);
                        break;
                    case "recover":
                        inside.ASPlayexSkill(Action.Exskill.Recover);
                        break;
                    case "TSS":
                        inside.ASPlayexSkill(Action.Exskill.TSS);
                        break;
                }
            }
        }
    }
    void Update()
    {
        ReadFormServer();
        // Runs after ReadFormServer, so a walk entry received this frame takes effect in the same
        // frame.
        if (controller) inside.ASWalk(new Vector2(walkx, walky));
        else inside.ASWalkAI(new Vector2(walkx, walky));
    }
}
