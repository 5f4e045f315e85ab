/*
 * Loads game configuration XML files into string-keyed maps and lists for the rest of the program.
 * Each static method fetches the bytes through FileReadManager.readXML, parses them with an
 * XmlDocument that drops comments, finds one named root element and copies element attributes or
 * inner text into MapT instances. The methods share no state and can be called in any order; each
 * call reads and parses its file again. Every stored value stays a string, since nothing here
 * parses numbers.
 */
namespace Util
{
	public class XMLUtil
	{

	/// <summary>
	/// Builds one Map from a configuration file whose root is "configuration". Each key holds one
	/// of three shapes: a list of attribute maps (towers, flogs, persons, optional sections), a
	/// single attribute map (botend, Camera, Mapsize, Lv, and lvcss keyed by type), or a plain
	/// inner-text string (flogdelay, startcoin). Sections read without a null check must be
	/// present, or a NullReferenceException is thrown.
	/// </summary>
	public static Map ReadConfigXMl(string path)
	{
		byte[] xmlbyte = FileReadManager.readXML(path);
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		Map map = new Map();

		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		// Comments are left out of the tree so that every child the loops below walk is an
		// element; a comment node has a null Attributes collection, and the attribute loops would
		// throw on it.
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		// Malformed XML makes Load throw, so nothing is returned for a broken file.
		doc.Load(xmlReader);

		//根节点
		System.Xml.XmlNode node = doc.SelectSingleNode("configuration");

		//redTowers起始坐标
		System.Xml.XmlNode redTowersNode = node.SelectSingleNode("redTowers");
		System.Collections.Generic.List<MapT<string, string>> redTowers = new System.Collections.Generic.List<MapT<string, string>>();
		// redTowers is required: SelectSingleNode returns null when it is absent, and reading
		// ChildNodes from null throws. The same holds for the seven tower, flog and person
		// sections that follow.
		foreach(System.Xml.XmlNode n in redTowersNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			// Each child becomes one map of its attributes, kept in document order. For example,
			// <redTowers><t x="1" y="2"/></redTowers> yields a one-item list holding x="1" and
			// y="2". The child's element name is not kept.
			redTowers.Add(tempMap);
		}
		map.put("redTowers", redTowers);

		//blueTowsers起始坐标
		System.Xml.XmlNode blueTowersNode = node.SelectSingleNode("blueTowers");
		System.Collections.Generic.List<MapT<string, string>> blueTowers = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in blueTowersNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			blueTowers.Add(tempMap);
		}
		map.put("blueTowers", blueTowers);

		//redflog
		System.Xml.XmlNode redflogNode = node.SelectSingleNode("redflog");
		System.Collections.Generic.List<MapT<string, string>> redflog = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in redflogNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			redflog.Add(tempMap);
		}
		map.put("redflog", redflog);

		//blueflog
		System.Xml.XmlNode blueflogNode = node.SelectSingleNode("blueflog");
		System.Collections.Generic.List<MapT<string, string>> blueflog = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in blueflogNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			blueflog.Add(tempMap);
		}
		map.put("blueflog", blueflog);

		//redflogname
		System.Xml.XmlNode redflognameNode = node.SelectSingleNode("redflognames");
		// The element is named "redflognames" but is stored under the key "redflogname", so
		// lookups must use the singular key.
		System.Collections.Generic.List<MapT<string, string>> redflogname = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in redflognameNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			redflogname.Add(tempMap);
		}
		map.put("redflogname", redflogname);

		//blueflogname
		System.Xml.XmlNode blueflognameNode = node.SelectSingleNode("blueflognames");
		// Read from "blueflognames" and stored under "blueflogname", matching the red side.
		System.Collections.Generic.List<MapT<string, string>> blueflogname = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in blueflognameNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			blueflogname.Add(tempMap);
		}
		map.put("blueflogname", blueflogname);

		//redperson
		System.Xml.XmlNode redpersonNode = node.SelectSingleNode("redpersons");
		// Read from "redpersons" and stored under "redperson"; "bluepersons" below follows the
		// same rule.
		System.Collections.Generic.List<MapT<string, string>> redperson = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in redpersonNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			redperson.Add(tempMap);
		}
		map.put("redperson", redperson);

		//blueperson
		System.Xml.XmlNode bluepersonNode = node.SelectSingleNode("bluepersons");
		System.Collections.Generic.List<MapT<string, string>> blueperson = new System.Collections.Generic.List<MapT<string, string>>();
		foreach(System.Xml.XmlNode n in bluepersonNode.ChildNodes)
		{
			MapT<string, string> tempMap = new MapT<string, string>();
			System.Xml.XmlAttributeCollection col = n.Attributes;
			foreach(System.Xml.XmlAttribute attr in col)
			{
				tempMap.put(attr.Name, attr.Value);
			}
			blueperson.Add(tempMap);
		}
		map.put("blueperson", blueperson);

		//蛋
		System.Xml.XmlNode coilders = node.SelectSingleNode("coilders");
		System.Collections.Generic.List<MapT<string, string>> coilderslist = new System.Collections.Generic.List<MapT<string, string>>();
		// coilders is optional. A missing or empty element still stores an empty list, so the key
		// is always present after this step.
		if(coilders != null && coilders.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in coilders.ChildNodes)
			{
				MapT<string, string> tempMap = new MapT<string, string>();
				System.Xml.XmlAttributeCollection col = n.Attributes;
				foreach(System.Xml.XmlAttribute attr in col)
				{
					tempMap.put(attr.Name, attr.Value);
				}
				coilderslist.Add(tempMap);
			}
		}
		map.put("coilders", coilderslist);

		//recwaters
		System.Xml.XmlNode recwaters = node.SelectSingleNode("recwaters");
		System.Collections.Generic.List<MapT<string, string>> recwaterslist = new System.Collections.Generic.List<MapT<string, string>>();
		// recwaters is optional in the same way and yields an empty list when absent.
		if(recwaters != null && recwaters.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in recwaters.ChildNodes)
			{
				MapT<string, string> tempMap = new MapT<string, string>();
				System.Xml.XmlAttributeCollection col = n.Attributes;
				foreach(System.Xml.XmlAttribute attr in col)
				{
					tempMap.put(attr.Name, attr.Value);
				}
				recwaterslist.Add(tempMap);
			}
		}
		map.put("recwaters", recwaterslist);

		//额外的 exs
		System.Xml.XmlNode exs = node.SelectSingleNode("exs");
		System.Collections.Generic.List<MapT<string, string>> exslist = new System.Collections.Generic.List<MapT<string, string>>();
		// exs is optional too; the key exists even if the file has no such element.
		if(exs != null && exs.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in exs.ChildNodes)
			{
				MapT<string, string> tempMap = new MapT<string, string>();
				System.Xml.XmlAttributeCollection col = n.Attributes;
				foreach(System.Xml.XmlAttribute attr in col)
				{
					tempMap.put(attr.Name, attr.Value);
				}
				exslist.Add(tempMap);
			}
		}
		map.put("exs", exslist);

		//botend
		System.Xml.XmlNode botendNode = node.SelectSingleNode("botend");
		MapT<string, string> botendMap = new MapT<string, string>();
		// botend is one element, not a list: only its own attributes are copied, and any children
		// it has are ignored. It must exist.
		System.Xml.XmlAttributeCollection botendCol = botendNode.Attributes;
		foreach(System.Xml.XmlAttribute attr in botendCol)
		{
			botendMap.put(attr.Name, attr.Value);
		}
		map.put("botend", botendMap);

		//flog delay 出兵时间
		System.Xml.XmlNode flogdelayNode = node.SelectSingleNode("flogdelay");
		// InnerText joins all descendant text, so flogdelay is stored as a raw string such as "5",
		// not as a number.
		map.put("flogdelay", flogdelayNode.InnerText);
		//勇气值上升速度
		System.Xml.XmlNode lvcssNode = node.SelectSingleNode("lvcss");
		MapT<string, string> lvcssMap = new MapT<string, string>();
		// lvcss is optional and gives a map from each child's "type" attribute to that child's
		// text. A child without "type" makes the indexer return null and .Value throw.
		if(lvcssNode != null && lvcssNode.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in lvcssNode.ChildNodes)
			{
				lvcssMap.put(n.Attributes["type"].Value, n.InnerText);
			}
		}
		map.put("lvcss", lvcssMap);

		//camera 相关信息
		System.Xml.XmlNode cameraNode = node.SelectSingleNode("Camera");
		MapT<string, string> cameraMap = new MapT<string, string>();
		// Camera, Mapsize and Lv are required single elements read like botend, with attributes
		// only. The element names are case-sensitive.
		System.Xml.XmlAttributeCollection cameraCol = cameraNode.Attributes;
		foreach(System.Xml.XmlAttribute attr in cameraCol)
		{
			cameraMap.put(attr.Name, attr.Value);
		}
		map.put("Camera", cameraMap);

		//地图大小相关信息
		System.Xml.XmlNode mapsizeNode = node.SelectSingleNode("Mapsize");
		MapT<string, string> mapsizeMap = new MapT<string, string>();
		System.Xml.XmlAttributeCollection mapsizeCol = mapsizeNode.Attributes;
		foreach(System.Xml.XmlAttribute attr in mapsizeCol)
		{
			mapsizeMap.put(attr.Name, attr.Value);
		}
		map.put("Mapsize", mapsizeMap);

		//level等级相关信息
		System.Xml.XmlNode lvNode = node.SelectSingleNode("Lv");
		MapT<string, string> lvMap = new MapT<string, string>();
		System.Xml.XmlAttributeCollection lvcol = lvNode.Attributes;
		foreach(System.Xml.XmlAttribute attr in lvcol)
		{
			lvMap.put(attr.Name, attr.Value);
		}
		map.put("Lv", lvMap);

		//金币初始数量
		System.Xml.XmlNode startcoin = node.SelectSingleNode("startcoin");
		// startcoin is required and stored as its text. This is the last key added before the map
		// is returned.
		map.put("startcoin", startcoin.InnerText);
		return map;
	}

	/// <summary>
	/// Reads xml/MapModel, whose root is "maps", into a list with one entry per child map element.
	/// Each entry holds "normal", the map element's own attributes, and "ex", one attribute map per
	/// child of that element. A missing or empty root gives an empty list.
	/// </summary>
	public static System.Collections.Generic.List<MapT<string, object>> readAllMap()
	{
		byte[] xmlbyte = FileReadManager.readXML("xml/MapModel");

		System.Collections.Generic.List<MapT<string, object>> list = new System.Collections.Generic.List<MapT<string, object>>();
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		System.Xml.XmlNode maps = doc.SelectSingleNode("maps");
		if(maps != null && maps.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in maps.ChildNodes)
			{
				MapT<string, object> map = new MapT<string, object>();
				MapT<string, string> normalMap = new MapT<string, string>();
				System.Xml.XmlAttributeCollection col = n.Attributes;
				foreach(System.Xml.XmlAttribute attr in col)
				{
					normalMap.put(attr.Name, attr.Value);
				}
				map.put("normal", normalMap);

				System.Collections.Generic.List<MapT<string, string>> exList = new System.Collections.Generic.List<MapT<string, string>>();
				// A map element with no children still gets an empty "ex" list, so both keys are
				// always set.
				if(n != null && n.ChildNodes.Count > 0)
				{
					foreach(System.Xml.XmlNode nex in n.ChildNodes)
					{
						MapT<string, string> tempMap = new MapT<string, string>();
						System.Xml.XmlAttributeCollection col2 = nex.Attributes;
						foreach(System.Xml.XmlAttribute attr in col2)
						{
							tempMap.put(attr.Name, attr.Value);
						}
						exList.Add(tempMap);
					}
				}
				map.put("ex", exList);
				list.Add(map);
			}
		}
		return list;
	}

	public static MapT<string, MapT<string, string>> readpersonxml(string path)
	{
		// The argument is only a file name under xml/person/; the prefix is added here. The root
		// must be "person" and must contain life, uiskill and skilltext, or the code throws.
		byte[] xmlbyte = FileReadManager.readXML("xml/person/" + path);

		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);

		MapT<string, MapT<string, string>> map = new MapT<string, MapT<string, string>>();
		System.Xml.XmlNode node = doc.SelectSingleNode("person");
		//life相关信息
		System.Xml.XmlNode lifeNode = node.SelectSingleNode("life");
		MapT<string, string> lifeMap = new MapT<string, string>();
		// The life children are keyed by element name, so <hp>100</hp> stores hp -> "100". Their
		// attributes are ignored.
		foreach(System.Xml.XmlNode n in lifeNode.ChildNodes)
		{
			string key = n.Name;
			string value = n.InnerText;
			lifeMap.put(key, value);
		}
		map.put("life", lifeMap);

		//ui中对技能做出的描述
		System.Xml.XmlNode uiskillNode = node.SelectSingleNode("uiskill");
		MapT<string, string> uiskillMap = new MapT<string, string>();
		foreach(System.Xml.XmlNode n in uiskillNode.ChildNodes)
		{
			// The uiskill entries are keyed by the "name" attribute instead of the element name,
			// and each child must have it.
			string key = n.Attributes["name"].Value;
			string value = n.InnerText;
			uiskillMap.put(key, value);
		}
		map.put("uiskill", uiskillMap);


		//文字中对技能做出的描述
		System.Xml.XmlNode skilltextNode = node.SelectSingleNode("skilltext");
		MapT<string, string> skilltextMap = new MapT<string, string>();
		foreach(System.Xml.XmlNode n in skilltextNode.ChildNodes)
		{
			// skilltext follows the same keying as uiskill; each child needs a "name" attribute.
			string key = n.Attributes["name"].Value;
			string value = n.InnerText;
			skilltextMap.put(key, value);
		}
		map.put("skilltext", skilltextMap);

		return map;
	}

	//读取游戏模型
	public static System.Collections.Generic.List<MapT<string, string>> ReadGameModel()
	{
			// Reads xml/gameModel into a list of maps, one per child of "models". Each map holds
			// the child's text under "value" together with all of its attributes.
			byte[] xmlbyte=FileReadManager.readXML("xml/gameModel");
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		System.Xml.XmlNode models = doc.SelectSingleNode("models");

		System.Collections.Generic.List<MapT<string, string>> list = new System.Collections.Generic.List<MapT<string, string>>();
		if(models != null && models.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in models.ChildNodes)
			{
				MapT<string, string> map = new MapT<string, string>();
				string text = n.InnerText;
				// The text is put before the attributes, so an attribute that is itself called
				// "value" is put afterwards under the same key.
				map.put("value", text);
				System.Xml.XmlAttributeCollection col = n.Attributes;
				foreach(System.Xml.XmlAttribute attr in col)
				{
					map.put(attr.Name, attr.Value);
				}
				list.Add(map);
			}
		}
		return list;
	}

	//读取PersonKD
	public static MapT<string, MapT<string, string>> ReadPersonKD()
	{
			// Reads xml/Personkd into a map keyed by each child's element name. Each child must
			// carry "title" and "over" attributes, and a missing one throws at .Value. The root
			// must be "person".
			byte[] xmlbyte=FileReadManager.readXML("xml/Personkd");
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		System.Xml.XmlNode xmlNode = doc.SelectSingleNode("person");

		MapT<string, MapT<string, string>> map = new MapT<string, MapT<string, string>>();
		if(xmlNode != null && xmlNode.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in xmlNode.ChildNodes)
			{
				string key = n.Name;
				MapT<string, string> temp = new MapT<string, string>();
				string title = n.Attributes["title"].Value;
				string over = n.Attributes["over"].Value;
				string text = n.InnerText;
				temp.put("title", title);
				// The element's text, not an attribute, is stored under "pic".
				temp.put("pic", text);
				temp.put("over", over);
				map.put(key, temp);
			}

		}
		return map;
	}

	//读取PersonKDType
	public static MapT<string, MapT<string, string>> ReadKDTypeMusic()
	{
		// Reads xml/Personkdtype, whose root is "kdtypes", into a map keyed by each child's "name"
		// attribute. The "filepath" and "img" attributes are required.
		byte[] xmlbyte = FileReadManager.readXML("xml/Personkdtype");
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		System.Xml.XmlNode xmlNode = doc.SelectSingleNode("kdtypes");

		MapT<string, MapT<string, string>> map = new MapT<string, MapT<string, string>>();
		if(xmlNode != null && xmlNode.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in xmlNode.ChildNodes)
			{
				string key = n.Attributes["name"].Value;
				MapT<string, string> temp = new MapT<string, string>();
				string filepath = n.Attributes["filepath"].Value;
				string img = n.Attributes["img"].Value;
				string text = n.InnerText;
				temp.put("filepath", filepath);
				// The element's text is stored under the key "filename".
				temp.put("filename", text);
				temp.put("img", img);
				map.put(key, temp);
			}
		}
		return map;
	}

	//读取选择人物的相关信息
	public static System.Collections.Generic.List<MapT<string, string>> ReadChooseMessage()
	{
		// Reads xml/personChoose into a list in document order. Each child of "persons" must have
		// all five attributes (name, title, pic, bigpic, music); a missing one throws.
		byte[] xmlbyte = FileReadManager.readXML("xml/personChoose");
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		System.Xml.XmlNode xmlNode = doc.SelectSingleNode("persons");

		System.Collections.Generic.List<MapT<string, string>> list = new System.Collections.Generic.List<MapT<string, string>>();
		if(xmlNode != null && xmlNode.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in xmlNode.ChildNodes)
			{
				string name = n.Attributes["name"].Value;
				MapT<string, string> map = new MapT<string, string>();
				string title = n.Attributes["title"].Value;
				string pic = n.Attributes["pic"].Value;
				string bigpic = n.Attributes["bigpic"].Value;
				string music = n.Attributes["music"].Value;
				map.put("name", name);
				map.put("title", title);
				map.put("pic", pic);
				map.put("bigpic", bigpic);
				map.put("music", music);
				list.Add(map);
			}
		}
		return list;
	}

	//读取选择人物的相关信息
	public static MapT<string, string> ReadChooseMessageOne(string names)
	{
		// Reads and parses xml/personChoose again on every call and looks up one person by the
		// "name" attribute.
		byte[] xmlbyte = FileReadManager.readXML("xml/personChoose");
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		MapT<string, string> map1 = new MapT<string, string>();
		System.Xml.XmlNode xmlNode = doc.SelectSingleNode("persons");

		if(xmlNode != null && xmlNode.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in xmlNode.ChildNodes)
			{
				string name = n.Attributes["name"].Value;
				// The match is an exact, case-sensitive ordinal comparison. A null argument never
				// matches, and scanning goes on past a match.
				if(name.Equals(names))
				{
					string title = n.Attributes["title"].Value;
					string pic = n.Attributes["pic"].Value;
					string bigpic = n.Attributes["bigpic"].Value;
					string music = n.Attributes["music"].Value;
					map1.put("name", name);
					map1.put("title", title);
					map1.put("pic", pic);
					map1.put("bigpic", bigpic);
					map1.put("music", music);
				}
			}
		}
		// If no child matches, the returned map is the one created above with nothing put into it.
		return map1;
	}


	public static System.Collections.Generic.List<MapT<string, string>> readxmlshop()
	{
		// Reads xml/shopmm, whose root is "shops", using the same shape as ReadGameModel: each
		// child's text goes under "value", followed by all of its attributes.
		byte[] xmlbyte = FileReadManager.readXML("xml/shopmm");
		System.IO.Stream inputStream = new System.IO.MemoryStream(xmlbyte);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.IgnoreComments = true;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(inputStream, settings);
		doc.Load(xmlReader);
		System.Xml.XmlNode shops = doc.SelectSingleNode("shops");

		System.Collections.Generic.List<MapT<string, string>> list = new System.Collections.Generic.List<MapT<string, string>>();
		if(shops != null && shops.ChildNodes.Count > 0)
		{
			foreach(System.Xml.XmlNode n in shops.ChildNodes)
			{
				MapT<string, string> map = new MapT<string, string>();
				string text = n.InnerText;
				map.put("value", text);
				System.Xml.XmlAttributeCollection col = n.Attributes;
				foreach(System.Xml.XmlAttribute attr in col)
				{
					map.put(attr.Name, attr.Value);
				}
				list.Add(map);
			}
		}
		return list;
	}
	}

}
