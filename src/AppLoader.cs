/*
 * Runs once at startup. Start sets the high frame-rate target, sends audio to the speaker, picks
 * the tk2d asset platform from the screen and graphics memory, and stores the store platform and
 * its build options in SB_Globals. Only after these steps does it load the Splash scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class AppLoader : MonoBehaviour
{
    [SerializeField]
	public SB_BuildOptions iOS = new SB_BuildOptions();

    [SerializeField]
	public SB_BuildOptionsGoogle GooglePlay = new SB_BuildOptionsGoogle();

    [SerializeField]
	public SB_BuildOptions Amazon = new SB_BuildOptions();

    [SerializeField]
	public SB_BuildOptions Samsung = new SB_BuildOptions();
    
    void Start()
    {
        SetDefaultSettings();
        SetPlatform();
        SceneManager.LoadScene(ValnoNor.SBScene.Splash.ToString());
    }

    private void SetDefaultSettings()
    {
        Application.targetFrameRate = AppConfig.TARGET_HIGH_FRAMERATE;
        iPhoneSpeaker.ForceToSpeaker();
        tk2dSystem.CurrentPlatform = GetPlatform();
    }

    private string GetPlatform()
    {
        Debug.Log("** Checking Specs ** -->" + string.Format("Screen: {0} X {1}, VRAM: {2}", Screen.width, Screen.height, SystemInfo.graphicsMemorySize));
        // Returns "2x" only when graphics memory is over 1024 MB and the screen is wider than
        // 1280. For example, 1536 wide with 2048 MB gives "2x", and 1920 wide with 1024 MB gives
        // "1x".
        if (SystemInfo.graphicsMemorySize > 512 && Screen.width > 1280 && SystemInfo.graphicsMemorySize > 1024)
        {
			return "2x";
        }
        else
        {
			return "1x";
        }
    }

    void SetPlatform()
    {
        ValnoNor.SB_Globals.PLATFORM_ID = SB_BuildPlatforms.iOS;
        ValnoNor.SB_Globals.PLATFORM_ID = SB_BuildPlatforms.GooglePlay;
        ValnoNor.SB_Globals.BUILD_OPTIONS = GooglePlay;
        Debug.Log("<color=orange>** Platform = Google Play</color>");
    }
}
