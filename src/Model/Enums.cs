/*
 * Declares the shared enumerations for sides, hit reactions, controllers, character states,
 * invincibility, skill states, game mode, death, menu sounds, animations and item use. Most are
 * global; MenuEffect sits under Model, Anim and Exskill under Action, and Turn under Util. It also
 * declares the SocketCallback delegate, which takes one string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;
using Entity.Audio;
using Entity.Online;
using UnityEngine.UI;

public enum Belong
{
    //攻击
    Red = 0,
    //缺省
    Reds = 1,
    //防御
    Blue = 2,
    //缺省
    Blues = 3,
    //缺省
    Normal = 4

}
/// <summary>
/// Repeats Belong's five names with the same values, so an int cast between the two enums keeps the
/// member.
/// </summary>
public enum NowBelong
{
    //攻击
    Red = 0,
    //缺省
    Reds = 1,
    //防御
    Blue = 2,
    //缺省
    Blues = 3,
    //缺省
    Normal = 4

}
//攻击方式
public enum StateAttackType
{
    //下落
    Slowly = 0,
    //正常击打
    Hurt = 1,
    //击飞
    Down = 2,
    //空中连击
    Air = 3,
    //空中连击
    Float = 4,
    //无状态
    None = 5,
    //NoDown挡不住的状态
    Skillgigg = 6
}
public enum Controller
{
    //玩家控制
    Man = 0,
    //Ai控制
    Bot = 1,
    //坦克
    Tank = 2,
    //无操作
    Normal = 3,
    //粉子
    FenS = 4,
    //英雄
    OLHero = 5
}
//角色状态
public enum Nowstate
{
    Normal = 0,
    CtMove = 1,
    Hurt = 2,
    Skill = 3,
    Down = 4,
    Dead = 5
}
//无敌类型
public enum AttactType
{
    Normal = 0,
    NoDown = 1,
    NoHurt = 2,
    /// <summary>
    /// NoAll, 3, equals NoDown | NoHurt numerically, but the enum has no [Flags] attribute.
    /// </summary>
    NoAll = 3
}
//角色类型
public enum Persontype
{
    Hero = 0,
    Tank = 1,
    Tower = 2,
    Normal = 3
}
//技能状态
public enum SkillState
{
    Normal = 0,
    Route = 1,
    Move = 2,
    /// <summary>
    /// RouteandMove, 3, equals Route | Move numerically, while the enum stays a plain value list.
    /// </summary>
    RouteandMove = 3
}
//游戏模式
public enum GameModel
{
    OFFLine=0,
    ONLine=1
}
//角色死亡类型
public enum Dead
{
    Normal=0,
    NODead=1
}
/**
 *回掉方法 
 */
public delegate void SocketCallback(string msg);

namespace Model
{
    /// <summary>
    /// The menus pass these values to AudioEffect.playmenueffec: cancel when leaving a scene,
    /// change when switching panels.
    /// </summary>
    public enum MenuEffect
    {
        cancel = 0,
        change = 1,
        confirm = 2,
        confirm2 = 3,
        exit = 4
    }
}
namespace Action
{
    //动画
    public enum Anim
    {
       /// <summary>
       /// Skill1 to Skill4 are 3 to 6 here, while Hero.Skill numbers the same slots 1 to 4, so
       /// converting Skill2 (2) to its animation gives 2 + 2 = 4.
       /// </summary>
       Idle=0,
       Walk=1,
       Nattack=2,
       Skill1=3,
       Skill2=4,
       Skill3=5,
       Skill4=6,
       Float=7,
       Air=8,
       Knock=9,
       Knock2=10,
       Die=11,
       Hurt=12
    }
    //规定技能为后置
    public enum Exskill
    {
        Recover=0,
        TSS=1
    }
}
namespace Util
{
    public enum Turn
    {
        NoMod=0,
        Turn=1,
        FTurn=2
    }
}
//道具使用
public enum watertype
{
    red=0,
    blue=1
}
