// Part of the plain stand-in for the Unity engine (see UnityEngine.cs): scene loading by name.
namespace UnityEngine.Audio { }

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The running scene, known by its name.
    /// </summary>
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// Loads a scene the host registered, at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.scene };

        public static void LoadScene(string name) => Host.loading = name;
    }
}
