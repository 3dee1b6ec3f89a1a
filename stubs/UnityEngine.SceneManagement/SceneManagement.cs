// Stand-in for Unity's scene management: scenes are the host's registered builders; a load
// happens at the end of the frame, replacing every object not kept across loads.
// UnityEngine.Assertions is named by a using in the game and holds nothing it calls.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int handle;

        internal Scene(int handle, string name) { this.handle = handle; this.name = name; }

        public string name { get; }

        public GameObject[] GetRootGameObjects() { return Engine.RootsOf(handle); }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }

        public static Scene GetActiveScene() { return Engine.ActiveScene(); }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Nothing in the game asserts; the namespace is imported only.</summary>
    public static class Assert { }
}
