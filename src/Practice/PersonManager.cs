/*
 * Spawns every hero of the match from one Person prefab and keeps lists of all heroes, red heroes
 * and blue heroes. Start loads the prefab at 0.25 seconds and then, at 0.75 seconds, runs init
 * offline or initol online. Both read spawn points from MapSize, pick each hero's name, side,
 * facing and controller, and hand each spawn to personshow or personshowol. Those methods record
 * the hero in the lists and, for the Man controller, set FrameMain's PlayerTrans. excontroller
 * applies a named effect to every hero already in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Hero;
using Action;
using PersonForm;
using Util;
using Frame;
using Entity.Audio;

namespace Practice
{
    public class PersonManager : MonoBehaviour
    {
        private List<Transform> trans = new List<Transform>();
        private List<Transform> redtrans = new List<Transform>();
        private List<Transform> bluetrans = new List<Transform>();
        /// <summary>
        /// Hero names available offline, copied from FrameMain in Start before init runs.
        /// </summary>
        private List<string> mapperson;
        private string personch;
        private GameObject person;
        /// <summary>
        /// Counter behind the "personN" object names of offline heroes.
        /// </summary>
        private int personindex = 0;

        public List<Transform> Trans
        {
            get
            {
                return trans;
            }

            set
            {
                trans = value;
            }
        }

        public List<Transform> Redtrans
        {
            get
            {
                return redtrans;
            }

            set
            {
                redtrans = value;
            }
        }

        public List<Transform> Bluetrans
        {
            get
            {
                return bluetrans;
            }

            set
            {
                bluetrans = value;
            }
        }

        public static PersonManager current = null;

        // Use this for initialization
        void Start()
        {
            current = this;

            // initPerson must finish before init or initol, because both instantiate the prefab it
            // loads; the 0.25 and 0.75 second delays keep that order.
            Invoke("initPerson", 0.25f);
            if (OLFrameMain.current.GameModelCh == GameModel.OFFLine)
            {
                Invoke("init", 0.75f);
            }
            else if (OLFrameMain.current.GameModelCh == GameModel.ONLine)
            {
                Invoke("initol", 0.75f);
            }
            // Set synchronously here, so the list is ready when init runs half a second later.
            mapperson = FrameMain.current.Maperson;
        }
        void initPerson()
        {
            person = ResourcesManager.current.getGameObject("BaseModel/Person/Person");
        }
        /// <summary>
        /// Builds one list of spawn points, red first and then blue, so a seat number indexes it
        /// directly. With 5 red and 5 blue points, seat 7 spawns at the third blue point.
        /// </summary>
        private void initol()
        {
            List<MapT<string, string>> redp = MapSize.current.Redperson;
            List<Vector2> vlv = new List<Vector2>();
            List<Vector2> redlv = new List<Vector2>();
            foreach (MapT<string, string> tem in redp)
            {
                float x = FrameMain.changeStringtoFloat(tem.getValue("x"));
                float y = FrameMain.changeStringtoFloat(tem.getValue("y"));
                Vector2 v3 = new Vector2(x, y);
                redlv.Add(v3);
                vlv.Add(v3);
            }
            List<MapT<string, string>> bluep = MapSize.current.Blueperson;
            List<Vector2> bluelv = new List<Vector2>();
            foreach (MapT<string, string> tem in bluep)
            {
                float x = FrameMain.changeStringtoFloat(tem.getValue("x"));
                float y = FrameMain.changeStringtoFloat(tem.getValue("y"));
                Vector2 v3 = new Vector2(x, y);
                bluelv.Add(v3);
                vlv.Add(v3);
            }

            int count = redlv.Count;
            List<RoomSeat> rooms = OLFrameMain.current.Roomseats;
            foreach (RoomSeat rs in rooms)
            {
                Vector3 roy = new Vector3(0,0,0);
                Belong bel = Belong.Red;
                // Seats below the red point count are red and face forward; the rest are blue and
                // turned 180 degrees about Y.
                if (rs.Seatno < count)
                {
                    roy = new Vector3(0, 0, 0);
                    bel = Belong.Red;
                }
                else
                {
                    roy = new Vector3(0, 180, 0);
                    bel = Belong.Blue;
                }
                // Type 1 is a human seat: the local player when its id matches this client's Olid,
                // and a remote player otherwise. Type 2 is a bot. Seats of any other type spawn
                // nothing.
                if (rs.Type == 1 && rs.Id.Equals(OLFrameMain.current.Olid))
                {
                    personshowol(rs.Hero, vlv[rs.Seatno], roy, bel, Controller.Man, rs.Id);
                }
                else if (rs.Type == 1)
                {
                    personshowol(rs.Hero, vlv[rs.Seatno], roy, bel, Controller.OLHero, rs.Id);
                }
                else if (rs.Type == 2)
                {
                    personshowol(rs.Hero, vlv[rs.Seatno], roy, bel, Controller.Bot, rs.Id);
                }
            }
        }
        /// <summary>
        /// Fills one hero name per spawn point. The chosen hero goes to a random slot rd, and every
        /// other slot draws a name without repeats from the remaining pool, which must hold at
        /// least one name per slot.
        /// </summary>
        private void init()
        {
            List<string> limmap = new List<string>();
            limmap.AddRange(mapperson);
            List<MapT<string, string>> redp = MapSize.current.Redperson;
            List<Vector2> redlv = new List<Vector2>();
            foreach (MapT<string, string> tem in redp)
            {
                float x = FrameMain.changeStringtoFloat(tem.getValue("x"));
                float y = FrameMain.changeStringtoFloat(tem.getValue("y"));
                Vector2 v3 = new Vector2(x, y);
                redlv.Add(v3);
            }
            List<MapT<string, string>> bluep = MapSize.current.Blueperson;
            List<Vector2> bluelv = new List<Vector2>();
            foreach (MapT<string, string> tem in bluep)
            {
                float x = FrameMain.changeStringtoFloat(tem.getValue("x"));
                float y = FrameMain.changeStringtoFloat(tem.getValue("y"));
                Vector2 v3 = new Vector2(x, y);
                bluelv.Add(v3);
            }

            int count = redlv.Count + bluelv.Count;
            string choosechname = FrameMain.current.Personchoose;
            //谁为玩家控制
            int rd = Random.Range(0, count / 2);
            string[] ch = new string[count];
            if (choosechname != null && !choosechname.Equals(string.Empty))
            {
                ch[rd] = choosechname;
                limmap.Remove(choosechname);
            }
            // Removing each drawn name keeps heroes unique. With 12 names and a chosen hero, the
            // pool drops to 11, and nine draws leave 2.
            for (int i = 0; i < ch.Length; i++)
            {
                if (i == rd) continue;
                int randomch = Random.Range(0, limmap.Count);
                ch[i] = limmap[randomch];
                limmap.RemoveAt(randomch);
            }

            // Slot i maps to red points for 0 to redlv.Count-1 and to blue points after that, the
            // same order in which ch was filled.
            for (int i = 0; i < redlv.Count; i++)
            {
                if (rd == i)
                {
                    personshow(ch[i], redlv[i], new Vector3(0, 0, 0), Belong.Red, Controller.Man);
                }
                else
                {
                    personshow(ch[i], redlv[i], new Vector3(0, 0, 0), Belong.Red, Controller.Bot);
                }
            }
            for (int i = redlv.Count; i < redlv.Count + bluelv.Count; i++)
            {
                if (rd == i)
                {
                    personshow(ch[i], bluelv[i - redlv.Count], new Vector3(0, 180, 0), Belong.Blue, Controller.Man);
                }
                else
                {
                    personshow(ch[i], bluelv[i - redlv.Count], new Vector3(0, 180, 0), Belong.Blue, Controller.Bot);
                }

            }
        }
        /// <summary>
        /// Reads the entries of MapSize.Exs and passes each one to excontroller by its "name"
        /// value.
        /// </summary>
        private void addexevent()
        {
            List<MapT<string, string>> list = MapSize.current.Exs;
            if (list == null || list.Count <= 0) return;
            foreach (MapT<string, string> map in list)
            {
                string exname = map.getValue("name");
                excontroller(exname, map);
            }
        }
        /// <summary>
        /// "cdlose" and "ap" push a cooldown or AP change, using the entry's size value, to the
        /// InSideEntrust of every hero already spawned; other names do nothing. Heroes added to
        /// trans afterwards are not affected.
        /// </summary>
        public void excontroller(string name, MapT<string, string> map)
        {
            switch (name)
            {
                case "cdlose":
                    float cdsize = FrameMain.changeStringtoFloat(map.getValue("size"));
                    foreach (Transform ho in trans)
                    {
                        ho.GetComponent<InSideEntrust>().ASDelCDTotal(new InSideEntity(ho, cdsize, -1f, true));
                    }
                    break;
                case "ap":
                    float apsize = FrameMain.changeStringtoFloat(map.getValue("size"));
                    foreach (Transform ho in trans)
                    {
                        ho.GetComponent<InSideEntrust>().ASChangeAP(new InSideEntity(ho, apsize, -1f, true));
                    }
                    break;
            }
        }
        /// <summary>
        /// Offline spawn: names the object "personN" from personindex, initialises it with the
        /// "person/" + name path, and records it in the all-heroes list and its team list.
        /// </summary>
        private void personshow(string name, Vector3 v3position, Vector3 rotation, Belong belong, Controller controller)
        {
            GameObject person01 = Instantiate(this.person, v3position, Quaternion.Euler(rotation));
            person01.GetComponent<PersonMain>().initset(belong, controller, "person/" + name);
            person01.name = "person" + personindex;
            personindex++;
            trans.Add(person01.transform);
            if (belong == Belong.Red)
            {
                redtrans.Add(person01.transform);
            }
            else if (belong == Belong.Blue)
            {
                bluetrans.Add(person01.transform);
            }
            // The Man hero becomes FrameMain.PlayerTrans, which GameOvershow uses to find the
            // player.
            if (controller == Controller.Man)
            {
                FrameMain.current.PlayerTrans = person01.transform;
            }
        }
        /// <summary>
        /// Same as personshow, but the object is named after the client id and registered with
        /// OLFrameMain under that name.
        /// </summary>
        private void personshowol(string name, Vector3 v3position, Vector3 rotation, Belong belong, Controller controller, string clientname)
        {
            GameObject person01 = Instantiate(this.person, v3position, Quaternion.Euler(rotation));
            person01.GetComponent<PersonMain>().initset(belong, controller, "person/" + name);
            person01.name = clientname;
            personindex++;
            trans.Add(person01.transform);
            if (belong == Belong.Red)
            {
                redtrans.Add(person01.transform);
            }
            else if (belong == Belong.Blue)
            {
                bluetrans.Add(person01.transform);
            }
            if (controller == Controller.Man)
            {
                FrameMain.current.PlayerTrans = person01.transform;
            }
            OLFrameMain.current.addTran(person01.transform, person01.name);
        }
    }
}
