/*
 * Base for game behaviours driven by GameState. About 0.1 seconds after Start, it registers itself
 * through Setup. From then on, GameState calls UpdateLoop and UpdateIdle on every unpaused frame
 * and forwards pause, resume and input. OnDestroy unregisters it. Subclasses override the empty
 * hooks.
 */
namespace ValnoNor
{
    using Scaffolding;
    using System.Collections.Generic;
    using UnityEngine;

    public class ScaryBehaviour : MonoBehaviour
    {
        // Fields
        protected bool _paused;
        internal bool _canStartOverUI;
        protected float _idleCounter;
        internal bool _canPlayIdle;
        internal bool _inputDown;
        /// <summary>
        /// Seconds of idling allowed before PlayIdle fires.
        /// </summary>
        protected float _idleTime = 6f;
        internal InputTracker _currentTracker;

        // Methods
        public virtual void Awake()
        {
        }

        public virtual void HandleInputUp(InputTracker tracker)
        {
        }

        public virtual void HandleInputDown(InputTracker tracker)
        {
        }

        public virtual void Setup()
        {
            Services.State.RegisterBehaviour(this);
        }

        public virtual void Start()
        {
            // Copies the current pause state, because notifications only arrive once registration
            // has happened.
            this._paused = Services.State.IsPaused();
            this.DelayedUpdate();
        }

        private void DelayedUpdate()
        {
            // Invoke finds the method by name, so a subclass override of Setup is the one that
            // runs.
            base.Invoke("Setup", 0.1f);
        }

        public void GameService_State_GameResumed()
        {
            this._paused = false;
            this.GameResumed();
        }

        public virtual void GamePaused()
        {
        }

        public void GameService_State_GamePaused()
        {
            this._paused = true;
            this.GamePaused();
        }

        public virtual void GameResumed()
        {
        }

        public virtual void UpdateLoop()
        {
        }

        public virtual void UpdateIdle()
        {
            // While _canPlayIdle is set, the counter grows by frame time until it reaches
            // _idleTime. With the default of 6 at 60 fps, PlayIdle fires after about 360 frames
            // and the count restarts. While the flag is clear, the counter keeps resetting.
            if (this._canPlayIdle)
            {
                if (this._idleCounter < this._idleTime)
                {
                    this._idleCounter += Time.deltaTime;
                }
                else
                {
                    this.PlayIdle();
                    this.ResetIdle();
                }
            }
            else
            {
                this.ResetIdle();
            }
        }

        public void ResetIdle()
        {
            this._idleCounter = 0f;
        }

        public virtual void PlayIdle()
        {
        }

        public int RandomiseIndex(List<Sounds> soundList)
        {
            return Random.Range(0, soundList.Count);
        }

        public Sounds GetNextIdleSounds(List<Sounds> soundList, ref int index)
        {
            // Advances and wraps around, so with three sounds index 2 becomes 0. An empty list
            // throws when it is indexed.
            index++;
            if (index >= soundList.Count)
            {
                index = 0;
            }
            return soundList[index];
        }

        protected virtual void OnDestroy()
        {
            Services.State.RemoveBheaviour(this);
        }
    }
}
