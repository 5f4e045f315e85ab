using System.Collections.Generic;
using Entity;
using Hero;
using UnityEngine;
using Util;

namespace Practice
{
    /// <summary>
    /// 回城泉水 (prefab UIshow/MapEx/water): once a second every hero of the water's side (red
    /// water: tag "red", blue water: tag "blue") standing in it gets 10% of its max HP. The area is
    /// the object's scale, centred on it.
    /// </summary>
    public class WaterRecover : MonoBehaviour
    {
        public watertype watertype;

        private DistanceManager distance;

        void Start()
        {
            distance = gameObject.AddComponent<DistanceManager>();
            InvokeRepeating("recover", 1f, 1f);
        }

        private void recover()
        {
            Distance area = new Distance();
            area.Tags = new List<string> { watertype == watertype.red ? "red" : "blue" };
            area.V2Start = new Vector2(-transform.localScale.x / 2, transform.localScale.y / 2);
            area.V2End = new Vector2(transform.localScale.x / 2, -transform.localScale.y / 2);
            area.Tran = transform;
            foreach (Transform tran in distance.getTransformByTag(area))
            {
                if (tran.GetComponent<State>().Persontype == Persontype.Hero)
                {
                    tran.GetComponent<InSideEntrust>().ASImpHP(new InSideEntity(transform, 0.1f, -1, true));
                }
            }
        }
    }
}
