/*
 * Loads localised strings from an XML text asset into a key-to-text dictionary when Setup runs,
 * then answers lookups by enum key. Setup must run before GetText, because the dictionary is only
 * created there.
 */
using UnityEngine;
using ValnoNor;
using System.Collections.Generic;
using System.Xml;

public class CMS : AbstractService 
{
    private Dictionary<string,string> _textForKey;

	public CMS()
    {

    }

    public override void Setup()
    {
        _textForKey = new Dictionary<string,string>();

        LoadXML ();

    }

    private void LoadXML()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml (Resources.Load<TextAsset>("Localised/Strings/strings").text);

        XmlNodeList elmList = xmlDoc.GetElementsByTagName("strings");

        foreach(XmlNode elm in elmList)
        {
            XmlNodeList textList = elm.ChildNodes;

            foreach(XmlNode el in textList)
            {
                string key = string.Empty;
                string text = string.Empty;

                // Each entry's child elements named key and text supply the pair, and child
                // elements with other names are ignored.
                foreach(XmlNode attr in el.ChildNodes)
                {
                    if (attr.Name == "key")
                    {
                        key = attr.InnerText;
                    }

                    if (attr.Name == "text")
                    {
                        text = attr.InnerText;
                    }
                }

                // Entries lacking either value are skipped, and a repeated key makes
                // Dictionary.Add throw.
                if (key!=string.Empty&&text!=string.Empty) _textForKey.Add (key, text);
            }
        }
    }

    public string GetText(Strings key)
    {
        // A missing key yields a visible placeholder, e.g. "!MISSING TEXT FOR KEY :: Title!" for a
        // key named Title.
        string s = "!MISSING TEXT FOR KEY :: " + key.ToString() + "!";

        if (_textForKey.ContainsKey (key.ToString ()))
        {
            s = _textForKey [key.ToString ()];
        }

        return s;
    }
}
