using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffolding
{
/// <summary>
/// An AbstractButton driven by the UGUI Button on its GameObject: a click presses it, a pointer
/// down runs its down handlers, and turning its input off makes the Button non-interactable.
/// </summary>
public class ScaffoldingUGUIButton : AbstractButton, IPointerDownHandler
{
    private Button _button;

    public Button Button
    {
        get
        {
            if (_button == null) _button = GetComponent<Button>();
            return _button;
        }
    }

    protected virtual void Awake()
    {
        Button.onClick.AddListener(ButtonPressed);
    }

    public override void ToggleEnabledInput(bool enabled)
    {
        base.ToggleEnabledInput(enabled);
        Button.interactable = enabled;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ButtonDown();
    }
}
}
