/*
 * Stores and reads story text in an XML file under Application.dataPath. CreateXml writes a story
 * root with one story_id element, id 1, holding a story_txt child, but only when the file does not
 * exist yet. ReadXml finds the first child of story whose id attribute matches and joins the text
 * of that element's children. The IMGUI panel takes an id, and its button loads gamestory.xml
 * through ReadXml and displays the result.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = UnityEngine.Debug;

public class xmlSave: MonoBehaviour
{
    private string story = "none";
    private string str_id = "1";


    public void CreateXml(string Fname)               //创建xml文件
    {
        string path = Application.dataPath + "/" + Fname;
        // An existing file is left untouched, so calling this again never overwrites stored
        // stories.
        if (!File.Exists(path))
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("story");
            XmlElement story_id = xmlDoc.CreateElement("story_id");
            story_id.SetAttribute("id", "1");
            XmlElement story_txt = xmlDoc.CreateElement("story_txt");
            story_txt.InnerText = "sdsfgsg";
            story_id.AppendChild(story_txt);
            root.AppendChild(story_id);
            xmlDoc.AppendChild(root);
            xmlDoc.Save(path);
        }
    }
    public string ReadXml(string Fname, string story_id) //读取xml文件
    {
        string path = Application.dataPath + "/" + Fname;
        if (File.Exists(path))
        {
            XmlDocument xml = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            xml.XmlResolver = null;
            xml.Load(path);
            // SelectSingleNode returns null when the root element is not story, and ChildNodes
            // then throws.
            XmlNodeList nodeList = xml.SelectSingleNode("story").ChildNodes;
            foreach (XmlElement node in nodeList)
            {
                // The match is an exact string comparison, so id "01" does not match "1".
                if (node.GetAttribute("id") == story_id)   //找到对应id的剧情
                {
                    string str = string.Empty;
                    foreach (XmlElement node1 in node)
                    {
                        // Each child's text gets a leading comma. For example, one child with text
                        // abc yields ",abc".
                        str = str + "," + node1.InnerText;
                    }
                    return str;
                }
            }
        }
        // An empty string is returned when the file is missing or no id matches.
        return string.Empty; ;
    }


    void OnGUI()
    {
        GUILayout.Label("剧情:",GUILayout.Height(25));
        str_id = GUILayout.TextField(str_id, GUILayout.Height(25));
        GUILayout.Label(story, GUILayout.Height(250));
        if (GUILayout.Button("显示数据", GUILayout.Height(25)))
        {
            // The text is read only when the button is pressed; typing an id alone does not
            // refresh it.
            story = ReadXml("gamestory.xml",str_id);
            Debug.Log(story);
        }
    }
}
