/*
 * Loads a character's XML definition (root "person") into lookup tables. These hold ui name and
 * title, life stats and animation names, ui skill images and texts keyed by their name attribute,
 * and per-skill data and frame lists parsed as in FlyerForm. init must be called first: it creates
 * the skill tables and parses the file. It also schedules a private init 0.1 s later, which
 * applies the sizex/sizey scale and calls InSideEntrust.ASInit. The numeric properties parse their
 * text on every read, so a malformed value throws only when it is read.
 */
using Frame;
using Hero;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace PersonForm
{
    public class SelfForm : MonoBehaviour
    {
        /// <summary>
        /// Life child element names mapped to inner text; it holds both the numeric stats and the
        /// animation names returned by the properties below.
        /// </summary>
        private MapT<string, string> selfMap;
        /// <summary>
        /// Element names under ui mapped to text, read by getuititle and getpersonName.
        /// </summary>
        private MapT<string, string> uiMap;

        /// <summary>
        /// Maps a skill name to its data element values.
        /// </summary>
        private MapT<string, MapT<string, string>> skilldatamap;
        /// <summary>
        /// Maps a skill name to its frame commands in document order.
        /// </summary>
        private MapT<string, List<SkillModel>> skillframemap;

        //UI技能图片
        private MapT<string, string> uiskillmap;
        //UI技能文本
        private MapT<string, string> skilltextmap;

        /// <summary>
        /// LoadMessage creates a new table here, so a table set through this setter before loading
        /// is replaced.
        /// </summary>
        public MapT<string, string> Uiskillmap
        {
            get
            {
                return uiskillmap;
            }

            set
            {
                uiskillmap = value;
            }
        }
        /// <summary>
        /// LoadMessage replaces this table too, keyed by each skilltext child's name attribute.
        /// </summary>
        public MapT<string, string> Skilltextmap
        {
            get
            {
                return skilltextmap;
            }

            set
            {
                skilltextmap = value;
            }
        }
        /// <summary>
        /// Only the skill tables are created here. The ui, life, uiskill and skilltext tables are
        /// created inside LoadMessage, so their getters work only after it has run.
        /// </summary>
        public void init(string path)
        {

            skilldatamap = new MapT<string, MapT<string, string>>();
            skillframemap = new MapT<string, List<SkillModel>>();

            LoadMessage(path);
        }

      
        private void LoadMessage(string path)
        {
            byte[] xmlbyte = FileReadManager.readXML(path);
            System.IO.Stream stream = new System.IO.MemoryStream(xmlbyte);

            XmlDocument xml = new XmlDocument();

            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // Keeps comments out of ChildNodes; otherwise they would be stored as entries named
            // "#comment".
            xmlSettings.IgnoreComments = true; //需要忽略<!-- --> 
            XmlReader reader = XmlReader.Create(stream, xmlSettings);
            xml.Load(reader);


            // If the root is not "person", node is null and the next line throws.
            XmlNode node = xml.SelectSingleNode("person");

            XmlNode uinode = node.SelectSingleNode("ui");
            // Each table is created even when its section is missing, so after loading a missing
            // section leaves an empty table, not null.
            uiMap = new MapT<string, string>();
            if (uinode!=null&&uinode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in uinode.ChildNodes)
                {
                    string key = skillnode.Name;
                    string value = skillnode.InnerText;
                    uiMap.put(key, value);
                }
            }


            XmlNode lifenode = node.SelectSingleNode("life");
            selfMap = new MapT<string, string>();
            if (lifenode!=null && lifenode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in lifenode.ChildNodes)
                {
                    string key = skillnode.Name;
                    string value = skillnode.InnerText;
                    selfMap.put(key, value);
                }
            }


            XmlNode uiskillnode = node.SelectSingleNode("uiskill");
            uiskillmap = new MapT<string, string>();
            if (uiskillnode!=null && uiskillnode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in uiskillnode.ChildNodes)
                {
                    // uiskill and skilltext children are keyed by their name attribute, not their
                    // element name as in ui and life; a child without the attribute throws
                    // NullReferenceException.
                    string key = skillnode.Attributes["name"].Value;
                    string value = skillnode.InnerText;
                    uiskillmap.put(key, value);
                }
            }
          
            XmlNode skilltextnode = node.SelectSingleNode("skilltext");
            skilltextmap = new MapT<string, string>();
            if (skilltextnode!=null && skilltextnode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in skilltextnode.ChildNodes)
                {
                    string key = skillnode.Attributes["name"].Value;
                    string value = skillnode.InnerText;
                    skilltextmap.put(key, value);
                }
            }



            XmlNode skillsnode = node.SelectSingleNode("skills");
            if (skillsnode!=null && skillsnode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in skillsnode.ChildNodes)
                {
                    // Parsed the same way as in FlyerForm: a data table and a frame list for each
                    // named skill.
                    string skillname = skillnode.Attributes["name"].Value;

                    XmlNode datanode = skillnode.SelectSingleNode("data");
                    if (datanode!=null && datanode.ChildNodes.Count > 0)
                    {
                        MapT<string, string> datamap = new MapT<string, string>();
                        foreach (XmlNode data in datanode.ChildNodes)
                        {
                            string key = data.Name;
                            string value = data.InnerText;
                            datamap.put(key, value);

                        }
                        skilldatamap.put(skillname, datamap);
                    }

                    XmlNode framenode = skillnode.SelectSingleNode("frame");
                    if (framenode!=null && framenode.ChildNodes.Count > 0)
                    {
                        List<SkillModel> framearr = new List<SkillModel>();
                        foreach (XmlNode frame in framenode.ChildNodes)
                        {
                            // Effectid is the element name, "value" holds the inner text, and each
                            // attribute is added under its own name.
                            SkillModel skillModel = new SkillModel();
                            skillModel.Effectid = frame.Name;
                            MapT<string, string> valuemap = new MapT<string, string>();
                            valuemap.put("value", frame.InnerText);

                            XmlAttributeCollection collection = frame.Attributes;
                            foreach (XmlAttribute at in collection)
                            {
                                string key = at.Name;
                                string value = at.Value;

                                valuemap.put(key, value);
                            }

                            skillModel.Values = valuemap;

                            framearr.Add(skillModel);
                        }
                        skillframemap.put(skillname, framearr);
                    }



                }
            }

            // The scale and ASInit steps happen 0.1 s after loading, not during the init call.
            Invoke("init", 0.1f);
        }


      
        private void init()
        {
            // sizex and sizey give the scale: 1.2 and 0.8 give (1.2, 0.8, 1).
            float sizex = FrameMain.changeStringtoFloat(selfMap.getValue("sizex"));
            float sizey =FrameMain.changeStringtoFloat(selfMap.getValue("sizey"));
            transform.localScale = new Vector3(sizex, sizey, 1);
            // Needs an InSideEntrust on the same object; without one, GetComponent returns null
            // and this throws.
            GetComponent<InSideEntrust>().ASInit();
          
        }

        /// <summary>
        /// Returns the data table stored for this skill name.
        /// </summary>
        public MapT<string, string> getskilldatamap(string skillid)
        {
            return skilldatamap.getValue(skillid);
        }

        /// <summary>
        /// Returns the frame list stored for this skill name.
        /// </summary>
        public List<SkillModel> getskillframemap(string skillid)
        {
            return skillframemap.getValue(skillid);
        }

 
        /// <summary>
        /// 名字头衔
        /// </summary>
        /// <returns></returns>
        public string getuititle()
        {
            // Reads "title" from the ui section.
            return uiMap.getValue("title");
        }

        /// <summary>
        /// 名字
        /// </summary>
        /// <returns></returns>
        public string getpersonName()
        {
            // Reads "name" from the ui section.
            return uiMap.getValue("name");
        }

        /// <summary>
        /// 生命
        /// </summary>
        /// <returns></returns>
        public float Hptoptal
        {
            get
            {
                // Parses with the invariant culture, so "1.5" reads as 1.5 even where the device
                // locale uses a comma as decimal separator; text that is not a number throws
                // FormatException.
                return float.Parse(selfMap.getValue("hptoptal"), CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// 物理攻击
        /// </summary>
        /// <returns></returns>
        public float Ad
        {
            get
            {
                // Parsed again on every read from life "ad", in the same way as Hptoptal.
                return float.Parse(selfMap.getValue("ad"), CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// 魔法攻击
        /// </summary>
        /// <returns></returns>
        public float Ap
        {
            get
            {
                return float.Parse(selfMap.getValue("ap"), CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// 攻击速度
        /// </summary>
        /// <returns></returns>
        public float Speed
        {
            get
            {
                // Read from life "speed" and parsed on every access.
                return float.Parse(selfMap.getValue("speed"), CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// 每5s 生命
        /// </summary>
        /// <returns></returns>
        public float Hpimp
        {
            get
            {
                // The imp values are parsed like the base stats, from life keys ending in "imp".
                return float.Parse(selfMap.getValue("hpimp"), CultureInfo.InvariantCulture);
            }

        }
        /// <summary>
        /// 每5s 物理攻击
        /// </summary>
        /// <returns></returns>
        public float Adimp
        {
            get
            {
                return float.Parse(selfMap.getValue("adimp"), CultureInfo.InvariantCulture);
            }

        }
        /// <summary>
        ///  每5s 魔法攻击
        /// </summary>
        /// <returns></returns>
        public float Apimp
        {
            get
            {
                return float.Parse(selfMap.getValue("apimp"), CultureInfo.InvariantCulture);
            }

        }

        /// <summary>
        /// 每5s 攻速
        /// </summary>
        /// <returns></returns>
        public float Speedimp
        {
            get
            {
                return float.Parse(selfMap.getValue("speedimp"), CultureInfo.InvariantCulture);
            }

        }



        /// <summary>
        /// 技能 1 cd
        /// </summary>
        /// <returns></returns>
        public float Skill1Cd
        {
            get
            {
                // Read by CDTime.init; if all three skill cd values are 0 or less, CDTime never
                // starts its cooldown timer.
                return float.Parse(selfMap.getValue("skill1cd"), CultureInfo.InvariantCulture);
            }

        }
        /// <summary>
        /// 技能 2 cd
        /// </summary>
        /// <returns></returns>
        public float Skill2Cd
        {
            get
            {
                return float.Parse(selfMap.getValue("skill2cd"), CultureInfo.InvariantCulture);
            }

        }
        /// <summary>
        /// 技能 3 cd
        /// </summary>
        /// <returns></returns>
        public float Skill3Cd
        {
            get
            {
                return float.Parse(selfMap.getValue("skill3cd"), CultureInfo.InvariantCulture);
            }

        }

      
        public float CklB
        {
            get
            {
                // CDTime uses this as the full ckl value; 0 or less turns off passive gain there.
                return float.Parse(selfMap.getValue("cklB"), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// idle 动画
        /// </summary>
        /// <returns></returns>
        public string Idle
        {
            get
            {

                // The animation name properties return the raw life text without parsing.
                return selfMap.getValue("idle");
            }
        }

        /// <summary>
        /// walk 动画
        /// </summary>
        /// <returns></returns>
        public string Walk
        {
            get
            {

                return selfMap.getValue("walk");
            }
        }

        /// <summary>
        /// nattack 动画
        /// </summary>
        /// <returns></returns>
        public string Nattack
        {
            get
            {

                return selfMap.getValue("nattack");
            }
        }


        /// <summary>
        /// skill1 动画
        /// </summary>
        /// <returns></returns>
        public string Skill1
        {
            get
            {

                return selfMap.getValue("skill1");
            }
        }
        /// <summary>
        /// skill2 动画
        /// </summary>
        /// <returns></returns>
        public string SKill2
        {
            get
            {

                return selfMap.getValue("skill2");
            }
        }
        /// <summary>
        /// skill3 动画
        /// </summary>
        /// <returns></returns>
        public string Skill3
        {
            get
            {

                return selfMap.getValue("skill3");
            }
        }
        /// <summary>
        /// skill4 动画
        /// </summary>
        /// <returns></returns>
        public string Skill4
        {
            get
            {

                return selfMap.getValue("skill4");
            }
        }

        public string Die
        {
            get
            {

                return selfMap.getValue("die");
            }
        }

        public string Hurt
        {
            get
            {

                return selfMap.getValue("hurt");
            }
        }
        /// <summary>
        /// 浮空
        /// </summary>
        public string Floats
        {
            get
            {

                return selfMap.getValue("floats");
            }
        }
        /// <summary>
        /// 击退
        /// </summary>
        public string Knock
        {
            get
            {

                return selfMap.getValue("knock");
            }
        }

        /// <summary>
        /// 击退2
        /// </summary>
        public string Knock2
        {
            get
            {

                return selfMap.getValue("knock2");
            }
        }

        public string Air
        {
            get
            {

                return selfMap.getValue("air");
            }
        }

        public string Animname
        {
            get
            {

                // The same life "animname" key that FlyerAnimFrame reads from FlyerForm to load a
                // sprite set.
                return selfMap.getValue("animname");
            }
        }
    }
}
