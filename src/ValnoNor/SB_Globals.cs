/*
 * App-wide constants and a few static settings: app and album identifiers, a config path, layer
 * and sorting indices, the profile count, platform and build options, and the locale.
 */
using UnityEngine;

namespace ValnoNor
{
	public class SB_Globals : MonoBehaviour
	{
        /// <summary>
        /// True only in the Windows or macOS editor, checked on each read.
        /// </summary>
        public static bool TEST_MODE
        {
            get
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                    return true;
                return false;
            }
        }
        
        public const string APP_ID = "HD-WLA";
        // The name of the album to save photos into.
        public const string PHOTO_ALBUM_NAME = "HD-WLA";
		
		public const string CONFIG_XML_PATH = "/Resources/Localised/Data/config.xml";

		public const int DEFAULT_LAYER = 0;
		public const int IGNORE_RAYCAST_LAYER = 2;
        
		public const int NUM_PROFILES = 3;
		
		public const int SORTING_LAYER_DEFAULT = 0;
		public const int SORTING_LAYER_UI = 1;
		public const int SORTING_LAYER_POPUP = 2;

		public static SB_BuildPlatforms PLATFORM_ID;
		public static SB_BuildOptions BUILD_OPTIONS;
		/// <summary>
		/// Starts as LOCALE_ID_EN, which is 0; as a constant, that value is available when this
		/// static field is initialized.
		/// </summary>
		public static int LOCALE_ID = LOCALE_ID_EN;
		public const int LOCALE_ID_EN = 0;
    }
}
