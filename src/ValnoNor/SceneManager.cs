/*
 * Tracks navigation between scenes as a stack-like history and drives scene loads through
 * Services.View. MoveToScene records the target in _previousScene and updates the history. Unless
 * it loads immediately, it first loads "EmptyScene"; a later call to EmptySceneLoaded frees unused
 * assets, forces a garbage collection and loads the recorded target. GoBack either runs a custom
 * handler set by OverrideBackButton or returns to the scene below the current one, and Update
 * calls it when Escape is pressed. Setup must run first, because it creates the history from the
 * active Unity scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions;

using ValnoNor;

namespace ValnoNor
{
    public class SceneManager : AbstractService
    {
        /// <summary>
        /// NULLIFY_ON_CALLBACK drops the custom back handler after it runs once;
        /// NULLIFY_ON_SCENE_LOAD keeps it until the next MoveToScene.
        /// </summary>
        public enum CustomBackActionType
        {
            NULLIFY_ON_CALLBACK,
            NULLIFY_ON_SCENE_LOAD
        }

        /// <summary>
        /// Overlay shown during asynchronous loads; it stays until SetLoadingOverlayType changes
        /// it.
        /// </summary>
        private System.Type _loadingOverlayType = typeof(LoadingOverlay);

        /// <summary>
        /// The last entry is the current scene, and a scene appears at most once, because
        /// AddSceneToHistory cuts back to an existing entry instead of adding a duplicate.
        /// </summary>
        private List<SBScene> _sceneHistory;

        /// <summary>
        /// After MoveToScene this holds the scene being moved to; EmptySceneLoaded loads it and the
        /// next MoveToScene logs it as ended.
        /// </summary>
        private SBScene _previousScene;

        private bool _overrideBackButton;

        private Action _customBackHandler;

        /// <summary>
        /// Defaults to NULLIFY_ON_CALLBACK, the enum's first member, until OverrideBackButton sets
        /// it.
        /// </summary>
        private CustomBackActionType _customBackActionType;

        private bool _fromLvlSelect= false;

        // ----- Public Methods ----- //

        public bool FromLevelSelect
        {
            get { return _fromLvlSelect; }
            set { _fromLvlSelect = value;  }
        }

        public override void Setup()
        {
            _sceneHistory = new List<SBScene>();
            // Parses the active scene's name into SBScene, ignoring case; Enum.Parse throws if no
            // member matches, so the starting scene needs a matching member.
            SBScene scene = (SBScene)Enum.Parse(typeof(SBScene), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, true);
            AddSceneToHistory(scene);
        }

        // should be called on scene by scene basic with no back functionality
        public void SetLoadingOverlayType<T>() where T : Scaffolding.AbstractView
        {
            _loadingOverlayType = typeof(T);
        }

        public void MoveToScene(SBScene scene, bool immediateLoad = false, bool keepOverlayOnLoad = false)
        {
            if (_customBackActionType == CustomBackActionType.NULLIFY_ON_SCENE_LOAD)
            {
                _customBackHandler = null;
            }

            // MainApp is never logged as ended; every other outgoing scene is.
            if (_previousScene != SBScene.MainApp)
            {
                // log the last scene as finished
                Services.Tracking.LogSceneEnded(_previousScene);
            }
            _previousScene = scene;

            AddSceneToHistory(scene);

            // A history holding only ParentsArea is cleared entirely, and GetCurrentItem then
            // reports MainApp for the empty history.
            if (HistoryContainsScene(SBScene.ParentsArea) && HistoryLength == 1)
			{
                Reset();
			}

            // Immediate loads go straight to the scene by name, with no empty scene in between.
            if (immediateLoad)
            {
                Services.View.RequestSceneImmediately(scene.ToString());
            }
            else
            {
                Services.View.RequestScene(Scaffolding.LoadSceneType.LoadAsync, "EmptyScene", _loadingOverlayType);
            }

            Services.State.ClearBehaviours();
        }

        public void EmptySceneLoaded()
        {
            // Runs while the empty scene is up, so unused assets of the scene left behind can be
            // released before the target loads.
            Resources.UnloadUnusedAssets();
            GC.Collect();

            Services.View.RequestScene(Scaffolding.LoadSceneType.LoadAsync, _previousScene.ToString(), _loadingOverlayType);
            // log the last scene as started
            Services.Tracking.LogSceneStarted(_previousScene);
        }

        public SBScene GetLastScene()
        {
            // Returns the entry below the current one, MainApp when only one entry exists, and
            // None when the history is empty or Setup has not run.
            if (_sceneHistory != null && _sceneHistory.Count > 0)
            {
                return GetPreviousItemFromHistory();
            }
            else
            {
                return SBScene.None;
            }
        }

        public void GoBack(bool immediate = false, bool keepOverlayOnLoad = false)
        {
            Debug.Log("WHAT IS CUSTOM BACK HANDLER:: " + _customBackHandler);
            // A custom handler takes over completely: the history is untouched and no scene is
            // loaded.
            if (_customBackHandler != null)
            {
                _customBackHandler();
                if(_customBackActionType == CustomBackActionType.NULLIFY_ON_CALLBACK)
                {
                    _customBackHandler = null;
                }
                return;
            }
            // Example: history [MainApp, A, B] yields A and leaves [MainApp], then MoveToScene(A)
            // pushes A back to give [MainApp, A]. When the current scene is MainApp, nothing
            // happens.
            if (GetCurrentItem() != SBScene.MainApp)
            {
                SBScene previousScene = GetPreviousItemFromHistory(true);
                MoveToScene(previousScene, immediate, keepOverlayOnLoad);
            }
        }

        public void OverrideBackButton(bool overriden)
        {
            _overrideBackButton = overriden;
        }

        /// <summary>
        /// Replaces any existing handler; with overriden true and a null handler, Escape does
        /// nothing in Update.
        /// </summary>
        public void OverrideBackButton(bool overriden, Action customBackHandler, CustomBackActionType customBackActionType)
        {
            _overrideBackButton = overriden;
            _customBackHandler = customBackHandler;
            _customBackActionType = customBackActionType;
        }

        public int HistoryLength
        {
            get { return _sceneHistory.Count; }
        }

        public SBScene PreviousScene
        {
            get { return _previousScene; }
            set { _previousScene = value; }
        }

        // ----- Private Methods ----- //

        public void Reset()
        {
            _sceneHistory.Clear();
        }

        /// <summary>
        /// Returns false and changes nothing when the scene is already current. Example: [MainApp,
        /// A, B, C] plus A removes C and B to give [MainApp, A], while plus D appends it.
        /// </summary>
        private bool AddSceneToHistory(SBScene sceneName)
        {

            if (HistoryLength == 0 || (HistoryLength > 0 && sceneName != GetCurrentItem()))
            {
                if (!HistoryContainsScene(sceneName))
                {
                    _sceneHistory.Add(sceneName);
                }
                else
                {
                    // Ends because the scene is in the list: entries are removed from the end
                    // until it is last, at the latest at index 0.
                    while (GetCurrentItem() != sceneName)
                    {
                        RemoveLastItemFromHistory();
                    }
                }
                return true;
            }
            return false;
        }

        private SBScene RemoveLastItemFromHistory()
        {
            // Never removes the final entry: with one or none left it removes nothing and returns
            // MainApp.
            if (HistoryLength > 1)
            {
                int index = _sceneHistory.Count - 1;
                SBScene temp = _sceneHistory[index];
                _sceneHistory.RemoveAt(index);
                return temp;
            }
            else
            {
                return SBScene.MainApp;
            }
        }

        private bool HistoryContainsScene(SBScene sceneName)
        {
            foreach (SBScene item in _sceneHistory)
            {
                if (item == sceneName)
                {
                    return true;
                }
            }
            return false;
        }

        private SBScene GetPreviousItemFromHistory(bool pop = false)
        {
            // Needs two entries. With pop, both the current and the previous entry are removed, so
            // the caller must push the returned scene again, as GoBack does through MoveToScene.
            if (HistoryLength > 1)
            {
                int index = _sceneHistory.Count - 2;
                SBScene temp = _sceneHistory[index];
                if (pop == true)
                {
                    _sceneHistory.RemoveAt(_sceneHistory.Count - 1);
                    _sceneHistory.RemoveAt(_sceneHistory.Count - 1);
                }

                return temp;
            }
            else
            {
                return SBScene.MainApp;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // If any of the three overlays is open, Escape asks to close all three and does
                // not go back.
                if (Services.View.GetOverlay<PauseOverlay>() != null || Services.View.GetOverlay<ParentsGate>() != null || Services.View.GetOverlay<HelpOverlay>() != null)
                {
                    Services.View.RequestOverlayClose<PauseOverlay>();
                    Services.View.RequestOverlayClose<ParentsGate>();
                    Services.View.RequestOverlayClose<HelpOverlay>();
                }
                else
                {
                    // When overridden without a handler, Escape is ignored here; a custom handler
                    // still runs.
                    if (!_overrideBackButton || _customBackHandler != null)
                    {
                        GoBack();
                    }
                }
            }
        }

        // ===== HISTORY METHODS ===== //

        public SBScene GetCurrentItem(bool pop = false)
        {
            // An empty history reports MainApp; with pop, the returned entry is removed.
            if (HistoryLength > 0)
            {
                int index = _sceneHistory.Count - 1;
                SBScene temp = _sceneHistory[index];
                if (pop == true)
                {
                    _sceneHistory.RemoveAt(index);
                }
                return temp;
            }
            else
            {
                return SBScene.MainApp;
            }
        }

        public override string ToString()
        {
            string history = string.Empty;
            foreach (SBScene item in _sceneHistory)
            {
                // Example: [MainApp, A] gives " > MainApp > A"; an empty history gives an empty
                // string.
                history = history + " > " + item;
            }
            return history;
        }
    }
}
