/*
 * Builds the game's Config from a config XML resource and applies the saved player profile when
 * Setup runs, then saves the active profile on pause, on quit or on request. The parsed XML is
 * held in a field, and a generic reflection loader turns each child of a named element into a
 * ScriptableObject whose fields are set from same-named child elements. Setup loads the config
 * before reading the profile, and ResetData reloads the config after clearing the profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Reflection;
using UnityEngine;

namespace ValnoNor
{
    public class GameData : AbstractService
    {
        #region setup
        private XmlDocument _xmlDoc;

        //game data
        private Config _config;

        #endregion

        #region Class methods
        public override void Setup()
        {
            LoadDataFromConfig();
            ParseProfileToData();
        }

        private void LoadDataFromConfig()
        {
            LoadConfigXML();
        }

        private void ParseProfileToData()
        {
            //load user profile
            PlayerProfile profile = Services.Save.LoadUserProfile<PlayerProfile> (0);
            // Profile slot 0 is loaded and its mute flag is applied to the audio state straight
            // away.
            Services.State.MuteAudio (profile.Muted, false);
        }

        public void Save()
        {
            PlayerProfile profile = Services.Save.GetActiveProfile<PlayerProfile> ();
            Services.Save.Save (profile);
        }

        void OnApplicationPause(bool paused)
        {
            // Saves only when the app is pausing, not when it resumes.
            if (paused)
            {
                Save ();
            }
        }

        void OnApplicationQuit()
        {
            Save ();
        }

        //reset data for testing
        public void ResetData(bool internalCall = false)
        {
            // Clears the active profile, then reloads the config. Callers pass internalCall true
            // to skip the GameReset tracking event.
            Services.Save.ResetActiveProfile();
            LoadDataFromConfig();

            //track if no internal call
            if (!internalCall)
            {
                Services.Tracking.LogSceneEvent ("GameReset");
            }
        }
        #endregion

        #region Data getters
        public Config Config()
        {
            return _config;
        }
        #endregion

        #region XML Data load
        private void LoadConfigXML()
        {
            _xmlDoc = new XmlDocument();
            // The document stays in _xmlDoc, which the string-based LoadFromXML overload reads, so
            // that overload needs this load to have run.
            _xmlDoc.LoadXml (Resources.Load<TextAsset>("config").text);

            List<Config> gameData = new List<Config>();
            LoadFromXML ("game", gameData);
            // Only the last Config parsed is kept. If no game element has children, the list is
            // empty and the Count-1 index throws.
            _config = gameData[gameData.Count-1];
        }

        public void LoadFromXML<T>(string node, List<T> voList) where T : ScriptableObject
        {
            XmlNodeList elmList = _xmlDoc.GetElementsByTagName(node);

            LoadFromXML<T>(elmList,voList);

        }

        public void LoadFromXML<T>(XmlNodeList node, List<T> voList) where T : ScriptableObject
        {
            foreach(XmlNode elm in node)
            {
                XmlNodeList elmList = elm.ChildNodes;

                foreach(XmlNode el in elmList)
                {
                    T vo = ScriptableObject.CreateInstance< T >();

                    //lets pull attributes

                    foreach(XmlNode attr in el.ChildNodes)
                    {
                        // Each child element name must match a public field on T, because an
                        // unmatched name leaves field null and the next line throws.
                        FieldInfo field = vo.GetType().GetField (attr.Name);

                        // Enums are parsed case-insensitively, so the text small sets an enum
                        // field to its member Small.
                        if (field.FieldType.BaseType == typeof(System.Enum))   // Enumerations
                        {
                            object enumvalue = Enum.Parse (field.FieldType, attr.InnerText, true);
                            field.SetValue(vo, enumvalue );
                        }
                        else if(field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)) // Lists
                        {
                            Type type = field.FieldType.GetGenericArguments()[0];
                            // List values are comma-separated, e.g. 1,2,3 for a List<int> becomes
                            // three ints, and each item goes through the same enum or invariant
                            // conversion.
                            String[] values = attr.InnerText.Split (',');

                            // The list is built by reflection because its element type is only
                            // known at runtime.
                            var list = (IList)Activator.CreateInstance (typeof(List<>).MakeGenericType (new Type[]{ type }));

                            foreach( var value in values)
                            {
                                if (type.BaseType == typeof(System.Enum))
                                {
                                    object enumvalue = Enum.Parse (type, value, true);
                                    list.Add (enumvalue);
                                }
                                else
                                {
                                    list.Add (Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                                }
                            }

                            field.SetValue (vo, list );
                        }
                        else    // Everything else
                        {
                            // Numbers are read in the invariant culture, as the config file
                            // writes them, whatever the device's locale.
                            field.SetValue(vo, Convert.ChangeType(attr.InnerText,field.FieldType, CultureInfo.InvariantCulture));
                        }
                    }

                    voList.Add (vo);
                }
            }
        }
        #endregion
    }

    #region invokers
    /// <summary>
    /// Fields are filled by name from the config XML's game entries, so renaming a field means
    /// renaming its element too. Colours are kept as strings.
    /// </summary>
    public class Config : ScriptableObject
    {
        //COLOURS
        public string colour_layNotEnough;
        public string colour_fed;
        public string colour_happy;

        //FOOD
        public float foodDropChance;
        public float foodRespawnTime;
        public int foodRespawnTimeDeviation;
        public float foodMaxLifetime;
        public int maxFoodInternal;
        public float foodDecayAmount;

        //MONSTER
        public float animalWalkSpeed;

        //UI
        public int maxCollectableItemCount;

        //FX
        public string fx_map_combine;

        //DATA VALUES
        public float bloodOrbStartAmount;

    }
    #endregion
}
