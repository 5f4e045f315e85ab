/*
 * Queues kill-feed entries and shows them one at a time on CanvasShower's bar. addshortkd builds
 * an entry for a hero death (names, portraits, team colour, and a streak sound and image looked up
 * by type) and counts team kills. addlongkd queues a plain message. kdshower runs every 1.5
 * seconds, takes the oldest entry off the queue, and hides the bar when none is left.
 */
using System.Collections.Generic;
using UnityEngine;
using Model;

namespace Practice
{
    public class KDShowerManager : MonoBehaviour
    {
        /// <summary>
        /// Pending entries in arrival order; an entry with a "message" key is a long entry, and any
        /// other entry is a short kill entry.
        /// </summary>
        private List<MapT<string, string>> kdlist = new List<MapT<string, string>>();

        private MapT<string, MapT<string, string>> personkd;
        private MapT<string, MapT<string, string>> personkdtype;

        private int redkill = 0;
        private int bluekill = 0;

        private AudioSource audio;

        public static KDShowerManager current = null;

        // Use this for initialization
        void Start()
        {
            current = this;
            // Hero portraits and titles keyed by hero name; addshortkd needs an entry for every
            // hero name it receives.
            personkd = Util.XMLUtil.ReadPersonKD();
            personkdtype = Util.XMLUtil.ReadKDTypeMusic();
            CanvasShower.current.changegroupkd(0, 0);
            // Each entry stays on screen for 1.5 seconds, so five kills queued at once take 7.5
            // seconds to show.
            InvokeRepeating("kdshower", 1f, 1.5f);
            audio = GetComponent<AudioSource>();
        }
        public MapT<string, string> getpersonkd(string name)
        {
            return personkd.getValue(name);
        }
        void kdshower()
        {
            if (kdlist != null && kdlist.Count > 0)
            {
                MapT<string, string> map = kdlist[0];
                if (map.containerKey("message"))
                {
                    CanvasShower.current.setkdbarlong(map);
                    CanvasShower.current.changekdbar(true);
                }
                else
                {
                    CanvasShower.current.setkdbarshort(map);
                    CanvasShower.current.changekdbar(true);
                    // Only short entries with a non-empty file name play a sound; long messages
                    // are silent.
                    if (map.containerKey("filename") && !map.getValue("filename").Equals(string.Empty))
                    {
                        AudioClip clip = FileReadManager.readaudio(map.getValue("filename"));
                        Util.AudioManager.current.PlayAudioOneShotClip(new Entity.Audio.Audio(clip, audio));
                    }
                }
                kdlist.RemoveAt(0);
            }
            else
            {
                CanvasShower.current.changekdbar(false);
            }
        }
        public void addshortkd(Transform kill, Transform dead, int type)
        {
            // Types above 9 share the sound and image of type 9; a type of 12 is looked up under
            // the key "9".
            if (type > 9) type = 9;
            MapT<string, string> map = new MapT<string, string>();
            // A null killer means a minion made the kill: no killer portrait, no team count, and
            // the neutral text.
            if (kill != null)
            {
                string killname = kill.GetComponent<PersonForm.SelfForm>().getpersonName();
                map.put("killimg", personkd.getValue(killname).getValue("pic"));
                map.put("killertxt", personkd.getValue(killname).getValue("title"));
                if (kill.GetComponent<Hero.State>().Belong == Belong.Red)
                {
                    redkill++;
                }
                else if (kill.GetComponent<Hero.State>().Belong == Belong.Blue)
                {
                    bluekill++;
                }
                CanvasShower.current.changegroupkd(redkill, bluekill);
                // The text reads "you killed" when the player is the killer, "you were killed"
                // when the player died, and otherwise just "kill".
                if (kill.GetComponent<Hero.State>().Controller == Controller.Man)
                {
                    map.put("killshow", "你 击 杀 了");
                }
                else if (dead.GetComponent<Hero.State>().Controller == Controller.Man)
                {
                    map.put("killshow", "你 被 击 杀");
                }
                else
                {
                    map.put("killshow", "击 杀");
                }
            }
            else
            {
                map.put("killertxt", "小兵单位");
                map.put("killshow", "击 杀");
            }

            string deadname = dead.GetComponent<PersonForm.SelfForm>().getpersonName();
            map.put("deadimg", personkd.getValue(deadname).getValue("pic"));
            map.put("deadertxt", personkd.getValue(deadname).getValue("title"));
            // The colour is the killer's side, the opposite of the dead hero's team.
            if (dead.GetComponent<Hero.State>().Belong == Belong.Red)
            {
                map.put("color", "blue");
            }
            else if (dead.GetComponent<Hero.State>().Belong == Belong.Blue)
            {
                map.put("color", "red");
            }
            if (personkdtype.containerKey(type + string.Empty))
            {
                map.put("filepath", personkdtype.getValue(type + string.Empty).getValue("filepath"));
                map.put("filename", personkdtype.getValue(type + string.Empty).getValue("filename"));
                string img = personkdtype.getValue(type + string.Empty).getValue("img");
                // An empty img leaves "kdtype" unset, so the bar shows no streak image.
                if (!img.Equals(string.Empty))
                {
                    map.put("kdtype", img);
                }
            }
            kdlist.Add(map);
        }
        public void addlongkd(string message, string color)
        {
            MapT<string, string> map = new MapT<string, string>();
            map.put("message", message);
            map.put("color", color);
            kdlist.Add(map);
        }
    }
}
