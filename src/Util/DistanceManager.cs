/*
 * Runs 2D area queries for a fighter: it builds a box from start and end offsets mirrored for
 * facing, collects colliders in it, and filters them by tag or layer. Other helpers pick the
 * nearest transform, measure distances, turn a fighter toward or away from a target inside a box,
 * and map facing-relative offsets to world points. addevent and removeevent hook showeffectfw to
 * the UIEntrust skill-background event, which briefly shows a "skillshow" box over a skill's area.
 */
using UnityEngine;
using System.Collections.Generic;
using Entity;
using Hero;

namespace Util{
    public class DistanceManager:MonoBehaviour
    {
        UIEntrust ui;
        /// <summary>
        /// UIEntrust is fetched on first use, so these can be called before any other method.
        /// </summary>
        public void addevent()
        {
            if (ui == null)
                ui = GetComponent<UIEntrust>();
            ui.showskillbg += showeffectfw;
        }
        public void removeevent()
        {
            if (ui == null)
                ui = GetComponent<UIEntrust>();
            ui.showskillbg -= showeffectfw;
        }
        private Collider2D[] getTransformAll(Distance distance)
        {
            // A nonzero rotation.y is read as facing left, so the area mirrors across x, on a
            // copy so the caller's Distance keeps its facing-relative values.
            distance = new Distance(distance.Tran, distance.V2Start, distance.V2End, distance.Layers);
            if (distance.Tran.rotation.y != 0)
            {
                // Example: offsets (1,−1) and (3,1) facing left become (−1,−1) and (−3,1); at
                // position (10,0) the box runs from (9,−1) to (7,1).
                distance.V2Start = new Vector2(-1 * distance.V2Start.x, distance.V2Start.y);
                distance.V2End = new Vector2(-1 * distance.V2End.x, distance.V2End.y);
            }
            Vector2 v2 = distance.Tran.position;
            return Physics2D.OverlapAreaAll(v2 + distance.V2Start, v2 + distance.V2End);
        }
        /// <summary>
        /// Returns the closest transform by 2D distance, with null for a null or empty list. A
        /// later item must be strictly closer to win, so ties keep the earliest entry.
        /// </summary>
        private Transform getNearlyTransform(List<Transform> list, Transform tran)
        {
            if (list == null || list.Count == 0)
                return null;
            Transform nearlytran = list[0];
            float mindistance = TwoPointDistance2D(tran.position, list[0].position);
            if (list.Count == 1)
                return nearlytran;
            for (int i = 1; i < list.Count;i++)
            {
                float newdistance = TwoPointDistance2D(tran.position, list[i].position);
                if (newdistance < mindistance)
                {
                    nearlytran = list[i];
                    mindistance = newdistance;
                }
            }
            return nearlytran;
        }
        public void showeffectfw(Distance distance)
        {
            // Mirrors a copy of the Distance, the same way the area query does.
            distance = new Distance(distance.Tran, distance.V2Start, distance.V2End, distance.Layers);
            if (distance.Tran.rotation.y != 0)
            {
                distance.V2Start = new Vector2(-1 * distance.V2Start.x, distance.V2Start.y);
                distance.V2End = new Vector2(-1 * distance.V2End.x, distance.V2End.y);
            }
            Vector3 v2 = distance.Tran.position;
            // The marker is centred at the midpoint of the two world corners.
            float xx = ((v2.x + distance.V2Start.x) + (v2.x+ distance.V2End.x)) /2;
            float yy = ((v2.y + distance.V2Start.y) + (v2.y + distance.V2End.y)) / 2;
            float x = (v2.x + distance.V2End.x) - (v2.x + distance.V2Start.x);
            float y = (v2.x + distance.V2End.y) -( v2.x + distance.V2Start.y);
            GameObject go = ResourcesManager.current.getGameObject("skillshow");
            GameObject ngo = Instantiate(go, new Vector3(xx,yy), Quaternion.Euler(0, 0, 0));
            ngo.transform.localScale = new Vector3(x, y, 0);
            // The marker exists for 0.3 s.
            Destroy(ngo, 0.3f);
        }
        public List<Transform> getTransformByTag(Distance distance)
        {
            List<Transform > transs = new List<Transform>();
            // An empty or null tag set returns an empty list without running the physics query.
            if (distance.Tags == null || distance.Tags.Count <= 0)
                return transs;
            Collider2D[] cols = getTransformAll(distance);
            if (cols == null || cols.Length <= 0)
                return transs;
            // One entry is added per matching collider, in the order the physics query returned
            // them.
            foreach (Collider2D collider in cols)
            {
                if (distance.Tags.Contains(collider.gameObject.tag))
                {
                    transs.Add(collider.gameObject.transform);
                }
            }
            return transs;
        }
        public List<Transform> getTransformByLayer(Distance distance)
        {
            List<Transform> transs = new List<Transform>();
            if (distance.Layers == null || distance.Layers.Count <= 0)
                return transs;
            Collider2D[] cols = getTransformAll(distance);
            if (cols == null || cols.Length <= 0)
                return transs;
            foreach (Collider2D collider in cols)
            {
                if (distance.Layers.Contains(collider.gameObject.layer))
                {
                    transs.Add(collider.gameObject.transform);
                }
            }
            return transs;
        }
        public Transform getTransformNearly(Transform tran, List<Transform> trans)
        {
            return getNearlyTransform(trans, tran);
        }
        public float TwoPointDistance3D(Vector3 p1, Vector3 p2)
        {
            return Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y) + (p1.z - p2.z) * (p1.z - p2.z));
        }
        public float TwoPointDistance2D(Vector2 p1, Vector2 p2)
        {
            return Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
        }
        public bool PDXandYin(Transform tranmine,Transform target,Vector2 v2,Turn turn)
        {
            // Tests whether the target lies within a box of half-widths v2 around this fighter. On
            // a hit, Turn faces the target (180° when the target is to the left) and FTurn faces
            // away, while other values leave rotation alone.
            if (Mathf.Abs(tranmine.position.x - target.position.x) <= v2.x)
            {
                if(Mathf.Abs(tranmine.position.y-target.position.y)<= v2.y)
                {
                    if (turn == Turn.Turn)
                    {
                        if (tranmine.position.x > target.position.x)
                        {
                            tranmine.rotation = Quaternion.Euler(0, 180, 0);
                        }
                        else
                        {
                            tranmine.rotation = Quaternion.Euler(0, 0, 0);
                        }
                    }else if (turn == Turn.FTurn)
                    {
                        if (tranmine.position.x > target.position.x)
                        {
                            tranmine.rotation = Quaternion.Euler(0, 0, 0);
                        }
                        else
                        {
                            tranmine.rotation = Quaternion.Euler(0, 180, 0);
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        public Vector2 PositionFindChange(Vector2 v2, Turn turn)
        {
            return PositionFindChange(this.transform, v2, turn);
        }
        /// <summary>
        /// Turns a facing-relative offset into a world point. Turn puts it in front of the fighter,
        /// FTurn behind it, and NoMod applies it without mirroring. Any other value returns the zero
        /// vector.
        /// </summary>
        public Vector2 PositionFindChange(Transform tran, Vector2 v2, Turn turn)
        {
            // Example: at (5,2) with offset (1,0.5), Turn gives (6,2.5) facing right and (4,2.5)
            // facing left, while FTurn facing right gives (4,2.5).
            Vector2 vv2 = new Vector2();
            Vector2 mypoint = tran.position;
            if (turn == Turn.FTurn)
            {
                if (tran.rotation.y == 0)
                {
                    vv2 = new Vector2(mypoint.x - v2.x, mypoint.y + v2.y);
                }
                else
                {
                    vv2 = new Vector2(mypoint.x + v2.x, mypoint.y + v2.y);
                }
            }else if (turn == Turn.Turn)
            {
                if (tran.rotation.y == 0)
                {
                    vv2 = new Vector2(mypoint.x + v2.x, mypoint.y + v2.y);
                }
                else
                {
                    vv2 = new Vector2(mypoint.x - v2.x, mypoint.y + v2.y);
                }
            }
            else if (turn == Turn.NoMod)
            {
                vv2 = new Vector2(mypoint.x + v2.x, mypoint.y + v2.y);
            }
            return vv2;
        }

        /// <summary>
        /// Steps from tran toward this object's side by v2. Example: tran at (10,0), this object at
        /// x 4 and v2 (2,0) give (8,0).
        /// </summary>
        public Vector2 AImoveTarget(Transform tran, Vector2 v2)
        {
            Vector2 mypoint = tran.position;
            if (mypoint.x >= this.transform.position.x)
            {
                mypoint = mypoint - v2;
            }
            else
            {
                mypoint = mypoint + v2;
            }
            return mypoint;
        }
    }
}
