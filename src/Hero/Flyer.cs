/*
 * Holds the data of a skill flyer and has no behaviour of its own. The data covers a transform and
 * an animation transform, a level with AD and AP, a skill id and a path, tag and layer lists, and
 * a set of numbers split between normal attack (nattack) and ap. Every property is a plain
 * pass-through with no checks, so nulls, negatives and zeros are stored exactly as given. The
 * lists are held by reference, so changes made by the holder of the list show through here.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Hero
{
    /// <summary>
    /// 技能飞行器
    /// </summary>
    public class Flyer
    {
        private List<string> tags;//专属于物体的标签
        /// <summary>
        /// Shares its comment with the field below, but the two lists are separate and are exposed
        /// as Layerhero and Layers.
        /// </summary>
        private List<int> layerhero;//专属于物体的层
        private List<int> layers;//专属于物体的层
        private Transform transform;
        private Transform animtran;

        /// <summary>
        /// Exposed as Lv; only the case of the name differs.
        /// </summary>
        private int LV;
        private float AD;
        private float AP;
        private string skillid;
        private string path;
        private float adddp;
        private float apddp;
        /// <summary>
        /// The fields from here to the end come in name pairs for normal attack and ap (true hurt,
        /// mp, more, ignore, recover); nothing in this class combines them.
        /// </summary>
        private float nattacktruehurt;
        private float nattackmp;
        private float nattackmore;
        private float aptruehurt;
        private float apmp;
        private float apmore;
        private float nattackignore;
        private float apignore;
        private float nattackrecover;
        private float aprecover;

        /// <summary>
        /// The setter keeps the caller's list itself, not a copy.
        /// </summary>
        public List<string> Tags
        {
            get { return tags; }
            set { tags = value; }
        }

        /// <summary>
        /// Property name matches its type name, so inside this class Transform refers to the
        /// property.
        /// </summary>
        public Transform Transform
        {
            get
            {
                return transform;
            }

            set
            {
                transform = value;
            }
        }

        public Transform Animtran
        {
            get
            {
                return animtran;
            }

            set
            {
                animtran = value;
            }
        }


        public int Lv
        {
            get
            {
                return LV;
            }

            set
            {
                LV = value;
            }
        }

        public float Ad
        {
            get
            {
                return AD;
            }

            set
            {
                AD = value;
            }
        }

        public float Ap
        {
            get
            {
                return AP;
            }

            set
            {
                AP = value;
            }
        }

        public string Skillid
        {
            get
            {
                return skillid;
            }

            set
            {
                skillid = value;
            }
        }

        /// <summary>
        /// Stored as given; nothing here reads or checks the path.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }

        /// <summary>
        /// As with Tags, the list reference is shared with whoever set it.
        /// </summary>
        public List<int> Layers
        {
            get
            {
                return layers;
            }

            set
            {
                layers = value;
            }
        }

        public List<int> Layerhero
        {
            get
            {
                return layerhero;
            }

            set
            {
                layerhero = value;
            }
        }

        /// <summary>
        /// adddp and apddp are the only pair not prefixed with nattack; the name is kept as it
        /// stands.
        /// </summary>
        public float Adddp
        {
            get
            {
                return adddp;
            }

            set
            {
                adddp = value;
            }
        }

        public float Apddp
        {
            get
            {
                return apddp;
            }

            set
            {
                apddp = value;
            }
        }

        public float Nattacktruehurt
        {
            get
            {
                return nattacktruehurt;
            }

            set
            {
                nattacktruehurt = value;
            }
        }

        public float Nattackmp
        {
            get
            {
                return nattackmp;
            }

            set
            {
                nattackmp = value;
            }
        }

        public float Nattackmore
        {
            get
            {
                return nattackmore;
            }

            set
            {
                nattackmore = value;
            }
        }

        public float Aptruehurt
        {
            get
            {
                return aptruehurt;
            }

            set
            {
                aptruehurt = value;
            }
        }

        public float Apmp
        {
            get
            {
                return apmp;
            }

            set
            {
                apmp = value;
            }
        }

        public float Apmore
        {
            get
            {
                return apmore;
            }

            set
            {
                apmore = value;
            }
        }

        /// <summary>
        /// No range is enforced, so any float, including a negative one, is kept.
        /// </summary>
        public float Nattackignore
        {
            get
            {
                return nattackignore;
            }

            set
            {
                nattackignore = value;
            }
        }

        public float Apignore
        {
            get
            {
                return apignore;
            }

            set
            {
                apignore = value;
            }
        }

        public float Nattackrecover
        {
            get
            {
                return nattackrecover;
            }

            set
            {
                nattackrecover = value;
            }
        }

        /// <summary>
        /// Last of the ap values; like the others, it defaults to 0 until set.
        /// </summary>
        public float Aprecover
        {
            get
            {
                return aprecover;
            }

            set
            {
                aprecover = value;
            }
        }
    }
}
