/*
 * Routes a button press through the scene's FlowController, keyed by the view's name and this
 * object's name; Setup must run first, since it finds the controller.
 */
using UnityEngine;
using Scaffolding;

namespace Scaffolding
{
public class AutoFlowButton : ScaffoldingUGUIButton
{
    private FlowController _flow;

    public override void Setup(AbstractView view)
    {
        base.Setup(view);
        _flow = FindObjectOfType<FlowController>();
    }

    public override void ButtonPressed()
    {
        base.ButtonPressed();
        // A flow entry wins; failing that, a name containing "back" in any case restores a
        // snapshot, and anything else throws.
        if (_flow.HasInformationForView(_view.name, this.transform.name))
        {
            _flow.SetItem(_view, this.transform.name);
        }
        else if (this.transform.name.ToLower().Contains("back"))
        {
             _flow.RestoreSnapshot(_view, this.transform.name);
        }
        else
        {
            throw new System.ArgumentException("Button has no destination assigned to it in the flow");
        }
    }
}
}
