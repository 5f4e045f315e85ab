/*
 * Pairs an effect id with a string-to-string MapT of values; both start null and are set only
 * through the properties.
 */
using UnityEngine;
namespace Hero
{
    /// <summary>
    /// 某技能中特有的属性式样：效果id及其属性键值表。
    /// </summary>
    public class SkillModel
    {
        private string effectid;

        private MapT<string, string> values;

        public string Effectid
        {
            get
            {
                return effectid;
            }

            set
            {
                effectid = value;
            }
        }

        public MapT<string, string> Values
        {
            get
            {
                return values;
            }

            set
            {
                values = value;
            }
        }
    }
}
