using UnityEngine.EventSystems;

namespace Scaffolding
{
/// <summary>
/// The standalone input module with its pointer data made public, so input handlers can ask which
/// UI object a press landed on.
/// </summary>
public class StandaloneInput : StandaloneInputModule
{
    public PointerEventData GetInputData(int id)
    {
        return GetLastPointerEventData(id);
    }
}
}
