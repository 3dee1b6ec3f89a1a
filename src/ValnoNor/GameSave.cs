using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;


namespace ValnoNor
{
    /// <summary>
    /// Stores player profiles as XML, one folder per profile id, and each profile's screenshots in
    /// a subfolder.
    /// </summary>
    public class GameSave : AbstractService
    {
        private PlayerProfile _activeProfile;

        private const string USER_DATA_PATH = "user";
        private const string USER_PROFILE_PATH = "userprofile";
        private const string USER_SCREENSHOT_PATH = "screenshots";

        public override void Setup()
        {
            // Makes sure profile 0 has a folder and a readable file before anything loads it.
            CreateFirstRunSaveFile(0);
        }

        public void LoadSave()
        {
        }

        private string GetProfileFolder(int id)
        {
            string filepath = string.Empty;
            string saveData = USER_PROFILE_PATH + id + "/";

            // For id 0 this gives persistentDataPath/user/userprofile0/, including the trailing
            // slash.
            filepath = Application.persistentDataPath + "/" + USER_DATA_PATH + "/" + saveData;

            return filepath;
        }

        private string GetProfileFilename(int id)
        {
            string filepath = string.Empty;
            string saveData = USER_PROFILE_PATH + id + ".xml";

            // For example, persistentDataPath/user/userprofile0/userprofile0.xml.
            filepath = GetProfileFolder(id) + saveData;

            return filepath;
        }

        public string GetScreenshotFolder(int id)
        {
            // No trailing slash, so callers add "/" before sub-paths.
            string filepath = GetProfileFolder(id) + USER_SCREENSHOT_PATH;
            return filepath;
        }

        private void CreateFirstRunSaveFile(int profileID)
        {
            // Creates an empty file first so that ReadAllText below does not throw on first run.
            CreateXMLFile(profileID);
            string loadPath = GetProfileFilename(profileID);
            string inputString = System.IO.File.ReadAllText(loadPath);
            if (inputString == string.Empty)
            {
                // Saving null writes only the empty <UserData> root, so later parsing finds a
                // valid document.
                Save(null, profileID);
            }
        }

        public void ResetActiveProfile()
        {
            // Throws if no profile has been loaded yet.
            System.Type t = _activeProfile.GetType();
            int profileID = _activeProfile.ProfileID;
            FieldInfo[] info = t.GetFields();

            for (int i = 0; i < info.Length; i++)
            {
                if (info[i].GetCustomAttributes(typeof(IgnoreFromReset), true).Length == 0)
                {
                    // A null value sets value-type fields to their default (false, 0) and
                    // reference fields to null.
                    info[i].SetValue(_activeProfile, null);
                }
            }

            // The reset profile keeps its slot and is written there.
            _activeProfile.ProfileID = profileID;
            Save(_activeProfile);
        }

        public T GetActiveProfile<T>() where T : PlayerProfile
        {
            // Returns null if the loaded profile is not of type T.
            return _activeProfile as T;
        }

        public T LoadUserProfile<T>(int profileID) where T : PlayerProfile
        {
            string loadPath = GetProfileFilename(profileID);
            string inputString = System.IO.File.ReadAllText(loadPath);
            // An empty file is first rewritten as an empty root, because LoadXml rejects empty
            // input.
            if (inputString == string.Empty)
            {
                Save(null, profileID);
                inputString = System.IO.File.ReadAllText(loadPath);
            }
            T profile = this.ParseXMLToProfile<T>(inputString);
            // The id comes from the slot the file was read from, not from the stored XML.
            profile.ProfileID = profileID;

            _activeProfile = profile;

            return profile;
        }

        public void Save(PlayerProfile data, int profileID = 0)
        {
            if (data != null)
            {
                // A non-null profile saves to its own ProfileID, which overrides the argument.
                profileID = data.ProfileID;
            }
            string xml = CreateXMLFromObject(data);
            // The whole file is overwritten on every save.
            System.IO.File.WriteAllText(GetProfileFilename(profileID), xml);
        }

        private void CreateXMLFile(int profileID)
        {
            if (!System.IO.Directory.Exists(GetProfileFolder(profileID)))
            {
                System.IO.Directory.CreateDirectory(GetProfileFolder(profileID));
            }
            string newFile = GetProfileFilename(profileID);

            if (!System.IO.File.Exists(newFile))
            {
                System.IO.FileStream stream = System.IO.File.Create(newFile);
                // close stream
                stream.Close();
            }
        }

        // this function create a valid xml string using reflection
        private string CreateXMLFromObject(object data)
        {
            // put root node on
            string xml = string.Empty;
            // Values are written XML-escaped and in the invariant culture, so any text and any
            // number parse back.
            xml += "<UserData>\n";

            if (data != null)
            {
                // get type at runtime
                System.Type t = data.GetType();
                // get all fields in our class
                FieldInfo[] info = t.GetFields();
                // loop through the fields
                for (int i = 0; i < info.Length; i++)
                {
                    xml += "\t<" + info[i].Name + ">";

                    // Lists and dictionaries need their own text form; all other field types use
                    // ToString().
                    if (info[i].FieldType.IsGenericType && info[i].FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        xml += CreateXMLNodeFromList(info[i], data);
                    }
                    else if (info[i].FieldType.IsGenericType && info[i].FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    {
                        xml += CreateXMLNodeFromDictionary(info[i], data);
                    }
                    else
                    {
                        xml += CreateXMLNodeFromBasicType(info[i], data);
                    }
                    xml += "</" + info[i].Name + ">\n";
                }
            }
            // close the root node!
            xml += "</UserData>\n";

            return xml;
        }

        // this function creates the xml from a basic type
        private string CreateXMLNodeFromBasicType(FieldInfo field, object obj)
        {
            // get the value that the field has
            object value = field.GetValue(obj);
            // if valid
            if (value != null)
            {
                return SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                return string.Empty;
            }
        }

        // this function creates the xml from a list
        private string CreateXMLNodeFromList(FieldInfo field, object obj)
        {
            // get the value that the field has
            object value = field.GetValue(obj);
            // if valid
            if (value != null)
            {
                // cast as IList
                System.Collections.IList list = value as System.Collections.IList;
                string xml = string.Empty;
                // loop though list count
                for (int i = 0; i < list.Count; i++)
                {
                    // write the lists value as string; a comma or backslash inside it is escaped
                    // with a backslash, so only the separators split it on reading
                    xml += SecurityElement.Escape(Convert.ToString(list[i], CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace(",", "\\,"));
                    // if next value is available add a ,
                    if (i < list.Count - 1)
                    {
                        xml += ",";
                    }
                }
                return xml;
            }
            else
            {
                return string.Empty;
            }
        }

        private string CreateXMLNodeFromDictionary(FieldInfo field, object o)
        {
            // Dictionary fields are written as empty elements, and their contents are not saved.
            return string.Empty;
        }

        // this function parse the xml string back to a Profile
        private T ParseXMLToProfile<T>(string xml) where T : PlayerProfile
        {
            // get an instance of our Profile
            T profile = (T)System.Activator.CreateInstance(typeof(T));

            // create xmldocument
            XmlDocument doc = new XmlDocument();
            // Stops the parser from resolving any external resources referenced in the document.
            doc.XmlResolver = null;
            // load xml string
            doc.LoadXml(xml);
            // select root node
            XmlNode userData = doc.SelectSingleNode("UserData");
            foreach (XmlNode node in userData.ChildNodes)
            {
                // get type on runtime
                FieldInfo info = profile.GetType().GetField(node.Name);
                if (info != null)
                {
                    if (info.FieldType.IsGenericType && info.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        SetListFromXML<T>(profile, info, node.InnerText);
                    }
                    else if (info.FieldType.IsGenericType && info.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    {
                        SetDictionaryFromXML();
                    }
                    else
                    {
                        SetBasicTypeFromXML<T>(profile, info, node.InnerText);
                    }
                }
            }

            return profile;
        }

        private void SetBasicTypeFromXML<T>(T profile, FieldInfo info, string value) where T : PlayerProfile
        {
            // Text is converted with the invariant culture and enums by name. An empty element
            // fails to convert for numeric and bool fields.
            info.SetValue(profile, info.FieldType.IsEnum ? System.Enum.Parse(info.FieldType, value, true) : Convert.ChangeType(value, info.FieldType, CultureInfo.InvariantCulture));
        }

        private void SetListFromXML<T>(T profile, FieldInfo info, string value) where T : PlayerProfile
        {
            // split the string value at the commas no backslash escapes, then drop the escapes
            string[] split = Regex.Split(value, @"(?<=(?:^|[^\\])(?:\\\\)*),").Select(p => Regex.Replace(p, @"\\(.)", "$1")).ToArray();
            // get the type that the list should be made of
            Type type = info.FieldType.GetGenericArguments()[0];
            // create the list
            System.Collections.IList list = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            // loop the strings and add them as objects of the list (we need to pass a cast list to the FieldInfo.SetValue()
            foreach (string s in split)
            {
                // Empty pieces are dropped, so an empty element loads as an empty list rather than
                // a single empty entry.
                if (!string.IsNullOrEmpty(s))
                {
                    if (type.BaseType == typeof(System.Enum))
                    {
                        // Enum names are matched case-insensitively.
                        object v = System.Enum.Parse(type, s, true);
                        list.Add(v);
                    }
                    else
                    {
                        list.Add(Convert.ChangeType(s, type, CultureInfo.InvariantCulture));
                    }

                }
            }
            // set the value of the list
            info.SetValue(profile, list);
        }

        private void SetDictionaryFromXML()
        {
        }

        public void SaveScreenshot(byte[] bytes, string path, int file)
        {
            // For example, .../userprofile0/screenshots/<path>/2.png. File names are the slot
            // number.
            string screenshotPath = GetScreenshotFolder(_activeProfile.ProfileID) + "/" + path + "/" + file + ".png";
            System.IO.Directory.CreateDirectory(GetScreenshotFolder(_activeProfile.ProfileID) + "/" + path + "/");
            System.IO.File.WriteAllBytes(screenshotPath, bytes);
        }

        public void GetScreenshot(string path, int file, System.Action<Texture2D, int> callback)
        {
            // The "file:" prefix lets WWW read from local disk.
            string screenshotPath = "file:" + GetScreenshotFolder(_activeProfile.ProfileID) + "/" + path + "/" + file + ".png";
            StartCoroutine(GetScreenshotFromPath(screenshotPath, file, callback));
        }

        private IEnumerator GetScreenshotFromPath(string path, int file, System.Action<Texture2D, int> callback)
        {
            WWW www = new WWW(path);
            yield return www;

            // On error the callback is never called, so callers get no reply at all.
            if (www.error == null)
            {
                callback(www.texture, file);
            }
        }

        public int GetTotalScreenshots(string path)
        {
            string fullPath = GetScreenshotFolder(_activeProfile.ProfileID) + "/" + path + "/";
            if (System.IO.Directory.Exists(fullPath) == true)
            {
                string[] files = System.IO.Directory.GetFiles(fullPath, "*.png");
                // Returns the file count minus one, which is the highest index when files are
                // named 0..n. For example, 3 PNG files give 2. A missing folder gives -1.
                return files.Length - 1;
            }
            else
            {
                return -1;
            }
        }
    }
}
