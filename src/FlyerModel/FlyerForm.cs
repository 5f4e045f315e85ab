/*
 * Parses a flyer's XML definition (root "flyer") into three tables: "life" settings, per-skill
 * "data" values, and per-skill ordered lists of frame commands. init must be called before any
 * getter, because it creates the tables and fills them. Each child of a skill's "frame" element
 * becomes one SkillModel, which FlyerAnimFrame later runs by element name.
 */
using Hero;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace  FlyerModel
{
    public class FlyerForm : MonoBehaviour
    {
        /// <summary>
        /// Maps a skill name to a table of its data child elements, each element name mapped to its
        /// inner text.
        /// </summary>
        private MapT<string, MapT<string, string>> skilldatamap;
        /// <summary>
        /// Maps a skill name to its frame commands, kept in document order.
        /// </summary>
        private MapT<string, List<SkillModel>> skillframemap;

        private MapT<string,string> lifemap;

        public  void init( string path)
        {
       
            skilldatamap = new MapT<string, MapT<string, string>>();
            skillframemap = new MapT<string, List<SkillModel>>();
            lifemap = new MapT<string, string>();
            LoadMessage(path);
        }
        

        private void LoadMessage(string path)
        {
            byte[] xmlbyte = FileReadManager.readXML(path);
            System.IO.Stream stream = new System.IO.MemoryStream(xmlbyte);

            XmlDocument xml = new XmlDocument();

            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // Without this, a comment inside life, data or frame would show up as a child node
            // named "#comment" and be stored as an entry or run as a frame.
            xmlSettings.IgnoreComments = true; //需要忽略<!-- --> 
            XmlReader reader = XmlReader.Create(stream, xmlSettings);
            xml.Load(reader);


            // If the root is not "flyer", node is null and the next line throws
            // NullReferenceException.
            XmlNode node = xml.SelectSingleNode("flyer");

            XmlNode lifenode = node.SelectSingleNode("life");
            if (lifenode!=null&&lifenode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in lifenode.ChildNodes)
                {
                    string key = skillnode.Name;
                    string value = skillnode.InnerText;
                    lifemap.put(key, value);
                }
            }


            XmlNode skillsnode = node.SelectSingleNode("skills");
            if (skillsnode!=null && skillsnode.ChildNodes.Count > 0)
            {
                foreach (XmlNode skillnode in skillsnode.ChildNodes)
                {
                    // Every child of skills needs a name attribute; if one lacks it,
                    // Attributes["name"] is null and this throws.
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
                            // The element name becomes Effectid, the inner text is stored under
                            // "value", and each attribute is added under its own name. For
                            // example, <move speed="2" time="1" change="1" turn="0"/> gives
                            // Effectid "move" with speed, time, change and turn entries.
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

        }


        /// <summary>
        /// Returns the data table stored for this skill name when the XML was parsed.
        /// </summary>
        public MapT<string, string> getskilldatamap(string skillid)
        {
            return skilldatamap.getValue(skillid);
        }

        /// <summary>
        /// Returns the frame list stored for this skill name; FlyerAnimFrame runs these commands.
        /// </summary>
        public List<SkillModel> getskillframemap(string skillid)
        {
            return skillframemap.getValue(skillid);
        }

        public string getlife(string key)
        {
            return lifemap.getValue(key);
        }

    }
}
