using UnityEngine;
using UnityEngine.UI;
using ValnoNor;

public class LocalisedText : MonoBehaviour
{
    [Header("The key from strings.xml that should be used to populate this text field")]
    public Strings cmsKey;

    [HideInInspector]
    public int cmsKeyIndex;

    public int cmsKeysLength;

    public Text textbox;
    
    // Use this for initialization
    void Start ()
    {
        if (Application.isPlaying)
        {
            GetComponents();

            //populate it with the text for the selected key
            textbox.text = Services.CMS.GetText(cmsKey);
        }
    }
    
    public void GetComponents()
    {
        textbox = GetComponent<Text>();
    }

#if UNITY_EDITOR
    public void SetCMSarrayIndex(int value)
    {
    }
#endif
}
