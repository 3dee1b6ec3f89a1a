/*
 * A startup step that builds the app's services and exposes them as static properties. When the
 * controller calls Setup, a second Services instance destroys itself. The first instance persists
 * across scene loads, creates each AbstractService as a child object, adopts the existing
 * ViewManager and InputManager, and then reports completion. The order matters: GameState's Setup
 * subscribes to Services.Input, so Input must be assigned first.
 */
namespace ValnoNor
{
    using Scaffolding;
    using UnityEngine;

    public class Services : AbstractStartupObject
    {
        public static ScreenshotManager Screenshot
        {
            get;
            private set;
        }

        public override void Setup(BaseAppController controller)
        {
            Services[] itemArray = FindObjectsOfType<Services>();
            if (itemArray.Length > 1)
            {
                // The duplicate never calls base Setup or SetupComplete, so it does not report to
                // the controller.
                DestroyImmediate(gameObject);
            }
            else
            {
                base.Setup(controller);
                DontDestroyOnLoad(gameObject);
                // Subclass hooks. PreServiceSetup runs before any service exists. PostServiceSetup
                // runs after State but before Tracking, NativeUtils and Screenshot.
                PreServiceSetup();
                BuildSettings = CreateGenericService<SB_BuildSettings>();
                Sound = CreateGenericService<SoundManager>();
                View = FindService<ViewManager>();
                Input = FindService<InputManager>();
                Scene = CreateGenericService<SceneManager>();
                CMS = CreateGenericService<CMS>();
                Save = CreateGenericService<GameSave>();
                State = CreateGenericService<GameState>();
                PostServiceSetup();
                Tracking = CreateGenericService<TrackingManager>();
                NativeUtils = CreateGenericService<NativeUtils>();
                Screenshot = CreateGenericService<ScreenshotManager>();
                SetupComplete();
            }
        }

        public virtual void PreServiceSetup()
        {
        }

        public virtual void PostServiceSetup()
        {
        }

        protected T CreateGenericService<T>() where T : AbstractService
        {
            // Each service gets its own child GameObject, named after its type, so it persists
            // along with Services. Setup runs before the static property is assigned.
            GameObject serviceObject = new GameObject();
            T service = serviceObject.AddComponent<T>();
            serviceObject.transform.SetParent(transform);
            serviceObject.name = typeof(T).Name;
            service.Setup();
            return service;
        }

        protected T FindService<T>() where T : MonoBehaviour
        {
            // Expects an instance already in the scene. Reparenting it under Services makes it
            // survive scene loads.
            T service = FindObjectOfType<T>();
            service.transform.SetParent(transform);
            service.name = typeof(T).Name;
            return service;
        }

        // Properties
        public static SB_BuildSettings BuildSettings { get; private set; }

        public static SoundManager Sound { get; private set; }

        public static TrackingManager Tracking { get; private set; }

        public static ViewManager View { get; private set; }

        public static InputManager Input { get; private set; }

        public static GameState State { get; private set; }

        public static SceneManager Scene { get; private set; }
        
        public static CMS CMS { get; private set; }
        
        public static GameSave Save { get; private set; }
        
        public static NativeUtils NativeUtils { get; private set; }
    }
}
