/*
 * Numbers the normal attack as 0 and the four skill slots as 1 to 4.
 */
using Util;
namespace Hero
{
    public enum Skill
    {
        Normal=0,
        Skill1=1,
        Skill2=2,
        Skill3=3,
        Skill4=4
    }
}
