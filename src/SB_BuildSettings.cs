/*
 * Holds per-store build options and, at runtime outside the editor, pushes the selected platform
 * into SB_Globals.PLATFORM_ID. The Google options add the store public key and a split-binary
 * flag, and its ToString reports both.
 */
using UnityEngine;
using System;
using ValnoNor;

#region CLASS DECLARATIONS

[Serializable]
public class SB_BuildOptionsGoogle : SB_BuildOptions
{
    /// <summary>
    /// Android.. 
    /// Key provided when registering app on PlayStore for IAP
    /// </summary>
    public string base64_PublicKey = string.Empty;

    public bool splitApplicationBinary = false;

    public override string ToString ()
    {
        return base.ToString() + "base64_PublicKey: " + base64_PublicKey + ", splitApplicationBinary: " + splitApplicationBinary;
    }
}
#endregion


public class SB_BuildSettings : AbstractService 
{
    /// <summary>
    /// This serialized choice is overwritten by Setup when running outside the editor.
    /// </summary>
    public SB_BuildPlatforms platform;

    // Platform Options

    [SerializeField]
    public SB_BuildOptions iOS = new SB_BuildOptions();
    [SerializeField]
    public SB_BuildOptionsGoogle GooglePlay = new SB_BuildOptionsGoogle();
    [SerializeField]
    public SB_BuildOptions Amazon = new SB_BuildOptions();
    [SerializeField]
    public SB_BuildOptions Samsung = new SB_BuildOptions();

    public override void Setup ()
    {           
        // In the editor nothing changes. In a build the second assignment wins, so both the global
        // ID and platform end as GooglePlay.
        if (!Application.isEditor)
        {
            // build settings could have been set from editor before build
            SB_Globals.PLATFORM_ID = platform;

            //if manual
            SB_Globals.PLATFORM_ID = SB_BuildPlatforms.GooglePlay;

            // confirm
            platform = SB_Globals.PLATFORM_ID;

            Debug.Log("<color=orange>SB_Globals.PLATFORM_ID: " + SB_Globals.PLATFORM_ID + "</color>");
        }
    }
}
