/*
 * Shows and hides a snowman minigame help panel, loaded from Resources and placed under this
 * object.
 */
using UnityEngine;

public class ParentsAreaHelp : MonoBehaviour
{
    HelpDisplay _helpDisplay;

    public void Setup()
    {
    }

    public void ShowHelp()
    {
        // Each call creates a new panel and replaces the stored reference, so HideHelp destroys
        // only the most recent panel.
        _helpDisplay = GameObject.Instantiate(Resources.Load<HelpDisplay>(@"Help/Minigame/Snowman"));
        _helpDisplay.transform.SetParent(transform);
        _helpDisplay.transform.localScale = Vector3.one;
        _helpDisplay.transform.localPosition = Vector3.zero;
        _helpDisplay.Setup();
        _helpDisplay.Show();
    }

    public void HideHelp()
    {
        if (_helpDisplay != null)
            Destroy(_helpDisplay.gameObject);
    }
}
