/*
 * Defines two plain data carriers that Newtonsoft serializes to JSON for the personstatesync and
 * personsync messages and deserializes back on arrival. Each class keeps private fields behind
 * public get/set properties. Newtonsoft's default contract reads and writes only the public
 * properties, so the JSON keys are the property names, not the field names. HeroTB carries one
 * position or action event for a hero; HeroState carries its level, health, coin and damage
 * figures.
 */
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// Received states are buffered per Id by SocketClientMethod and drained with getheromstm.
/// </summary>
public class HeroState
{
    
    int Lv;//等级
    int Lvcs;//等级差
    int Hp;//血量
    int coin;//金币
    string state;//状态
    string id;//身份信息
    string actionid;//状态信息
    string skill;//技能信息
    string transformid;//转换信息
    string SkillID;//状态更新信息
    int adhurt;//攻击伤害
    int pphurt;//物理减伤
    int mphurt;//法术伤害
    int truehurt;//真实伤害
    int ignoreDpp;//无视物理防御
    string suitname;//套装名
    public string Suitname
    {
        get
        {
            return suitname;
        }
        set
        {
            suitname = value;
        }
    }

    public int Coin
    {
        get
        {
            return coin;
        }

        set
        {
            coin = value;
        }
    }

    public string Skill
    {
        get
        {
            return skill;
        }

        set
        {
            skill = value;
        }
    }

    /// <summary>
    /// The JSON key is "Lv1", and likewise "Lvcs1" and "Hp1", because the key follows the property
    /// name.
    /// </summary>
    public int Lv1
    {
        get
        {
            return Lv;
        }

        set
        {
            Lv = value;
        }
    }

    public int Lvcs1
    {
        get
        {
            return Lvcs;
        }

        set
        {
            Lvcs = value;
        }
    }

    public int Hp1
    {
        get
        {
            return Hp;
        }

        set
        {
            Hp = value;
        }
    }

    public string State
    {
        get
        {
            return state;
        }

        set
        {
            state = value;
        }
    }

    public string Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    public string Actionid
    {
        get
        {
            return actionid;
        }

        set
        {
            actionid = value;
        }
    }

    public string Transformid
    {
        get
        {
            return transformid;
        }

        set
        {
            transformid = value;
        }
    }

    /// <summary>
    /// Serialized as "SkillId" even though the field is SkillID; only the property name appears in
    /// the JSON.
    /// </summary>
    public string SkillId
    {
        get
        {
            return SkillID;
        }

        set
        {
            SkillID = value;
        }
    }

    public int Adhurt
    {
        get
        {
            return adhurt;
        }

        set
        {
            adhurt = value;
        }
    }

    public int Pphurt
    {
        get
        {
            return pphurt;
        }

        set
        {
            pphurt = value;
        }
    }

    public int Mphurt
    {
        get
        {
            return mphurt;
        }

        set
        {
            mphurt = value;
        }
    }

    public int Truehurt
    {
        get
        {
            return truehurt;
        }

        set
        {
            truehurt = value;
        }
    }

    public int IgnoreDpp
    {
        get
        {
            return ignoreDpp;
        }

        set
        {
            ignoreDpp = value;
        }
    }
}
/// <summary>
/// On receipt, routing uses Id, which must equal the name of the hero's GameObject for
/// HeroTBController to pick the entry up.
/// </summary>
public class HeroTB
{
    string id;//身份信息
    /// <summary>
    /// X and Y hold the hero's position in hundredths of a unit, produced by
    /// OLFrameMain.floattoint; 1.23 is stored as 123.
    /// </summary>
    int x;//位置信息
    int y;//位置信息
    /// <summary>
    /// Walkx and Walky hold the walk input on the same hundredths scale; they are only read when
    /// Actiontype is "walk".
    /// </summary>
    int walkx;//位置信息
    int walky;//位置信息
    /// <summary>
    /// HeroTBController reads the values "walk", "action", "addshop" and "removeshop". For
    /// "action", Actionid names the attack or skill; for the shop types it is passed to the shop
    /// component.
    /// </summary>
    string actiontype;//动作类型/技能类型
    string actionid;//动作ID

    public string Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    public int X
    {
        get
        {
            return x;
        }

        set
        {
            x = value;
        }
    }
    public int Y
    {
        get
        {
            return y;
        }

        set
        {
            y = value;
        }
    }

    public int Walkx
    {
        get
        {
            return walkx;
        }

        set
        {
            walkx = value;
        }
    }

    public int Walky
    {
        get
        {
            return walky;
        }

        set
        {
            walky = value;
        }
    }

    public string Actiontype
    {
        get
        {
            return actiontype;
        }

        set
        {
            actiontype = value;
        }
    }

    public string Actionid
    {
        get
        {
            return actionid;
        }

        set
        {
            actionid = value;
        }
    }
}
