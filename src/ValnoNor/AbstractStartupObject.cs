/*
 * A startup step that stores its controller in Setup and reports back to it in SetupComplete.
 * SetupComplete depends on the controller stored by the base Setup.
 */
namespace ValnoNor
{
    using UnityEngine;

    public abstract class AbstractStartupObject : MonoBehaviour
    {
        // Fields
        protected BaseAppController _controller;

        // Methods
        public virtual void Setup(BaseAppController controller)
        {
            this._controller = controller;
        }

        public virtual void SetupComplete()
        {
            this._controller.StartupObjectComplete(this);
        }
    }
}
