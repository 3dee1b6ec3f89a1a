/*
 * Drives app startup. On Awake it finds the ViewManager and takes the action that starts it,
 * applies config, then calls Setup on each startup item. Each item reports back through
 * StartupObjectComplete. Once every item has reported, the ViewManager's start action runs.
 * Subclasses can override ApplyConfig to change the startup settings.
 */
namespace ValnoNor
{
    using Scaffolding;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class BaseAppController : MonoBehaviour
    {
        // Fields
        public List<AbstractStartupObject> StartupItems;
        private ViewManager _viewManager;
        private Action _startViewManager;
        private List<AbstractStartupObject> _internalStartupItems;
        
        // Methods
        private void Awake()
        {
            this.GetComponents();
            this.ApplyConfig();
            this.BeginAppStartup();
        }

        private void GetComponents()
        {
            this._viewManager = FindObjectOfType<ViewManager>();
            this._startViewManager = this._viewManager.OverrideStartupSequence();
        }

        protected virtual void ApplyConfig()
        {
            Application.targetFrameRate = AppConfig.TARGET_HIGH_FRAMERATE;
        }

        private void BeginAppStartup()
        {
            // Reversing the copy and then walking it from the end calls Setup in inspector order.
            // For example, A, B, C becomes C, B, A, and indexes 2, 1, 0 give A, B, C.
            int index = this.StartupItems.Count - 1;
			_internalStartupItems = new List<AbstractStartupObject>(StartupItems.ToArray());
            _internalStartupItems.Reverse();
            while (index > -1)
            {
                this._internalStartupItems[index].Setup(this);
                index--;
            }
            // With no startup items nothing will report complete, so the manager starts here.
            if (this.StartupItems.Count == 0)
            {
                this.AllObjectsSetup();
            }
        }

        public void StartupObjectComplete(AbstractStartupObject sender)
        {
            // A null sender removes nothing, but it still triggers the check for an empty list.
            if (sender != null)
            {
                this._internalStartupItems.Remove(sender);
            }
            if (this._internalStartupItems.Count == 0)
            {
                this.AllObjectsSetup();
            }
        }

        private void AllObjectsSetup()
        {
            this._startViewManager();
        }
    }
}
