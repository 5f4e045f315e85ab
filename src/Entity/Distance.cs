/*
 * Holds one detection area as an owner Transform, two corner offsets and the layer or tag lists to
 * test, with no logic of its own. The four-argument constructor fills everything but Tags, which
 * stays null until set; the empty one leaves the lists and Tran null and both corners at (0, 0).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Entity
{
    /// <summary>
    /// 碰撞检测范围: the owner Tran, two opposite corners as offsets from it (V2Start, V2End), and
    /// the tags or layers DistanceManager keeps.
    /// </summary>
    public class Distance
    {
        private Transform tran;
        /// <summary>
        /// Nothing here orders the two corners, so either one may hold the smaller x or y.
        /// </summary>
        private Vector2 v2Start;
        private Vector2 v2End;
        /// <summary>
        /// Both lists are kept by reference, so a caller that changes its list after handing it
        /// over changes this area too.
        /// </summary>
        private List<int> layers;
        private List<string> tags;

        public Distance()
        {
        }

        public Distance(Transform tran, Vector2 v2Start, Vector2 v2End, List<int> layers)
        {
            this.tran = tran;
            this.v2Start = v2Start;
            this.v2End = v2End;
            this.layers = layers;
        }

        public Transform Tran
        {
            get { return tran; }
            set { tran = value; }
        }

        public Vector2 V2Start
        {
            get { return v2Start; }
            set { v2Start = value; }
        }

        public Vector2 V2End
        {
            get { return v2End; }
            set { v2End = value; }
        }

        public List<int> Layers
        {
            get { return layers; }
            set { layers = value; }
        }

        public List<string> Tags
        {
            get { return tags; }
            set { tags = value; }
        }
    }
}
