/*
 * Central game-state service. It tracks pause and mute, forwards pause, resume and input to
 * registered ScaryBehaviour objects, and runs their per-frame updates. Setup must run before use,
 * because it creates the behaviour list and subscribes to input. Pausing removes the input
 * subscriptions and resuming adds them back. On Start it copies the files listed in a Manifest
 * text asset from streaming assets to persistent storage if the WebViews folder is missing. When
 * the app is backgrounded it can show the pause overlay and pause the game.
 */
namespace ValnoNor
{
    using ValnoNor.Cam;
    using System.Collections;
    using Scaffolding;
    using System;
	using System.IO;
    using System.Collections.Generic;
    using UnityEngine;
	using UnityEngine.EventSystems;

    public class GameState : AbstractService
    {
        // Fields
        public event GameStateEvent GamePaused;
        public event GameStateEvent GameResumed;
        public event GameStateEvent GameMuted;
        public event GameStateEvent GameUnmuted;
        private bool _paused;
        private bool _muted;
        private bool _tempDisablePause;
        /// <summary>
        /// Tracker for the one press currently routed to behaviours. Further presses are ignored
        /// until this one is released.
        /// </summary>
        protected InputTracker _currentTracker;
        /// <summary>
        /// The first press seen while unpaused. It is cleared when that press is released or when
        /// the game pauses.
        /// </summary>
        private InputTracker _idleInput;
        private List<ScaryBehaviour> _behaviours;

        // Methods
        public override void Setup()
        {
            this._behaviours = new List<ScaryBehaviour>();
            this.AddInputEvents();
        }

        void Start()
        {
            // The copy is skipped whenever the WebViews folder exists, whatever files it already
            // holds.
            string tempPath = Path.Combine(Application.persistentDataPath, "WebViews");

            if (!Directory.Exists(tempPath))
                StartCoroutine(DirectoryCopy());
        }

	    IEnumerator DirectoryCopy()
	    {
		    string result = Resources.Load<TextAsset>("Manifest").text;
		    // Splitting on each newline character gives an extra empty entry for every CRLF line
		    // break, and the loop skips those entries.
		    string[] files = result.Split(System.Environment.NewLine.ToCharArray());

		    foreach (string file in files)
		    {
			    if (file == string.Empty)
			    {
				    continue;
			    }
			    // Drops the first character of each entry, so "/WebViews/a.html" becomes
			    // "WebViews/a.html" and Path.Combine does not treat it as a rooted path.
			    string trimmed = file.Substring(1,file.Length-1);
                string src = Path.Combine(Application.streamingAssetsPath, trimmed);
                string dst = Path.Combine(Application.persistentDataPath, trimmed);

				byte[] result2 = null;
                if (src.Contains("://"))  // this means its remote so load with WWW
			    {
				    WWW www = new WWW(src);
				    yield return www;
				    result2 = www.bytes;
			    }
			    else result2 = File.ReadAllBytes(src);

				// Builds the target folder from the untrimmed entry and cuts it at the last slash.
				// For example, a path ending in "/WebViews/css/a.css" becomes one ending in
				// "/WebViews/css", which is created before the write.
				string dstDir = Application.persistentDataPath + file;
				dstDir = dstDir.Remove(dstDir.LastIndexOf("/"),dstDir.Length - dstDir.LastIndexOf("/"));
				Directory.CreateDirectory(dstDir);
                File.WriteAllBytes(dst, result2);
		    }
        }

        /// <summary>
        /// Duplicates are ignored, so each behaviour is updated and notified at most once per pass.
        /// </summary>
        public void RegisterBehaviour(ScaryBehaviour behaviour)
        {
            if (!this._behaviours.Contains(behaviour))
            {
                this._behaviours.Add(behaviour);
            }
        }

        public void RemoveBheaviour(ScaryBehaviour behaviour)
        {
            if (this._behaviours.Contains(behaviour))
            {
                this._behaviours.Remove(behaviour);
            }
        }

        public void ClearBehaviours()
        {
            this._behaviours.Clear();
        }

        /// <summary>
        /// Each call runs its branch in full, even when the state does not change.
        /// </summary>
        public void PauseGame(bool paused)
        {
            this._paused = paused;
            if (this._paused)
            {
                Services.Sound.SFXChannel.PauseAudio();
                if (this.GamePaused != null)
                {
                    this.GamePaused();
                }
                for (int i = 0; i < this._behaviours.Count; i++)
                {
                    this._behaviours[i].GameService_State_GamePaused();
                }
                // Removing the input subscriptions also clears both trackers, so a press held
                // across a pause is forgotten.
                this.RemoveInputEvents();
            }
            else
            {
                Services.Sound.SFXChannel.ResumeAudio();
                if (this.GameResumed != null)
                {
                    this.GameResumed();
                }
                for (int i = 0; i < this._behaviours.Count; i++)
                {
                    this._behaviours[i].GameService_State_GameResumed();
                }
                this.AddInputEvents();
            }
        }

        public bool IsPaused()
        {
            return this._paused;
        }

        private void Update()
        {
            // Nothing runs while paused. The list is walked backwards so that a behaviour removing
            // itself does not shift entries not yet visited.
            if (!this._paused)
            {
                for (int i = this._behaviours.Count - 1; i > -1; i--)
                {
                    // Held here, so one that removes itself in UpdateLoop still gets its UpdateIdle.
                    ScaryBehaviour behaviour = this._behaviours[i];
                    behaviour.UpdateLoop();
                    behaviour.UpdateIdle();
                }
            }
        }

        public void InternalInputUp(InputTracker tracker)
        {
            if (this._idleInput == tracker && !this._paused)
            {
                this._idleInput = null;
            }
            if (this._currentTracker == tracker && !this._paused)
            {
                this._currentTracker = null;
                // Every registered behaviour gets the release and has its tracker cleared,
                // including behaviours that skipped the matching press.
                for (int i = 0; i < this._behaviours.Count; i++)
                {
                    this._behaviours[i]._currentTracker = this._currentTracker;
                    this._behaviours[i].HandleInputUp(tracker);
                }
            }
        }

        public void InternalInputDown(InputTracker tracker)
        {
            if (this._idleInput == null && !this._paused)
            {
                this._idleInput = tracker;
            }
            if (this._currentTracker == null && !this._paused)
            {
                this._currentTracker = tracker;
                // Reads the selected object for pointer -1. When one is set, only behaviours with
                // _canStartOverUI receive the press.
                GameObject selectedObject = Services.Input.GetStandaloneInput().GetInputData(-1).selectedObject;
                for (int i = 0; i < this._behaviours.Count; i++)
                {
                    if (selectedObject == null || this._behaviours[i]._canStartOverUI)
                    {
                        this._behaviours[i]._currentTracker = this._currentTracker;
                        this._behaviours[i].HandleInputDown(tracker);
                    }
                }
            }
        }

        private void RemoveInputEvents()
        {
            this._currentTracker = null;
            this._idleInput = null;
            Services.Input.EventPressed -= this.InternalInputDown;
            Services.Input.EventReleased -= this.InternalInputUp;
        }

        private void AddInputEvents()
        {
            Services.Input.EventPressed += this.InternalInputDown;
            Services.Input.EventReleased += this.InternalInputUp;
        }

        /// <summary>
        /// The mute flag is always stored in the active profile, but it is written to storage only
        /// when save is true. ToggleMuteAudio always saves.
        /// </summary>
        public void MuteAudio(bool mute, bool save = true)
        {
            this._muted = mute;
            Services.Save.GetActiveProfile<PlayerProfile>().Muted = this._muted;
            if (save)
            {
                Services.Save.Save(Services.Save.GetActiveProfile<PlayerProfile>(), 0);
            }
            Services.Sound.SFXChannel.Mute(this._muted);
            Services.Sound.BGChannel.Mute(this._muted);
            if (this._muted)
            {
                if (this.GameMuted != null)
                {
                    this.GameMuted();
                }
            }
            else if (this.GameUnmuted != null)
            {
                this.GameUnmuted();
            }
        }

        public void ToggleMuteAudio()
        {
            this.MuteAudio(!this.IsMuted(), true);
        }

        public bool IsMuted()
        {
            return this._muted;
        }

        /// <summary>
        /// When the app goes to the background, the game pauses only if a UIOverlay exists and
        /// allows pausing, no HelpOverlay is open, and TempDisablePause is off. The pause overlay
        /// is skipped in ParentsArea or when the game is already paused, but PauseGame still runs.
        /// Coming back to the app does not resume the game.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (paused
                && Services.View.GetOverlay<UIOverlay>() != null
                && Services.View.GetOverlay<UIOverlay>().CanShowPause()
                && Services.View.GetOverlay<HelpOverlay>() == null
                && !this._tempDisablePause)
            {
                if (!IsPaused()
                    && Services.Scene.GetCurrentItem(false) != SBScene.ParentsArea)
                {
                    Services.View.RequestOverlay<PauseOverlay>(true);
                }

                PauseGame(true);
            }
        }

        /// <summary>
        /// The setting stays in effect until it is called again with false.
        /// </summary>
        public void TempDisablePause(bool toggleOn)
        {
            this._tempDisablePause = toggleOn;
        }

        // Nested Types
        public delegate void GameStateEvent();
    }
}
