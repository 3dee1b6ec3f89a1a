/*
 * Turns game events into single log lines. Each public method picks an event name and, where it
 * has any, a parameter map, and hands both to LogEvent, which writes them through Debug.Log after
 * a "[Tracking]" prefix. Setup does nothing, so the service needs no preparation before its first
 * call.
 */
namespace ValnoNor
{
    using Scaffolding;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// The analytics service. No analytics backend is linked into this build, so each event is
    /// written to the log with its parameters.
    /// </summary>
    public class TrackingManager : AbstractService
    {
        public override void Setup()
        {
        }

        public void LogSceneEvent(string eventName)
        {
            LogEvent(eventName, null);
        }

        public void LogSceneEvent(string eventName, Dictionary<string, string> parameters)
        {
            LogEvent(eventName, parameters);
        }

        public void LogSceneStarted(SBScene scene)
        {
            // scene.ToString() is called directly, so a null scene throws here and in
            // LogSceneEnded.
            LogEvent("SceneStarted", new Dictionary<string, string> { { "Scene", scene.ToString() } });
        }

        public void LogSceneEnded(SBScene scene)
        {
            LogEvent("SceneEnded", new Dictionary<string, string> { { "Scene", scene.ToString() } });
        }

        public void LogPopupEvent(AbstractView popup, string option)
        {
            // popup.name is read directly, so a null popup throws, while a null option only prints
            // as nothing after "=".
            LogEvent("PopupEvent", new Dictionary<string, string> { { "Popup", popup.name }, { "Option", option } });
        }

        public void LogButtonPressed(string buttonName)
        {
            LogEvent("ButtonPressed", new Dictionary<string, string> { { "Button", buttonName } });
        }

        private void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            string text = "[Tracking] " + eventName;
            if (parameters != null)
            {
                // Pairs follow the dictionary's enumeration order. For example, Popup "Pause" with
                // Option "Quit" gives "[Tracking] PopupEvent Popup=Pause, Option=Quit". An empty,
                // non-null dictionary leaves a trailing space after the name.
                text += " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray());
            }
            Debug.Log(text);
        }
    }
}
