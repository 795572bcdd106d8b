// The engine's plain stand-in: SceneManager loading a scene view by name, as Application.LoadLevel does.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Application.LoadLevel(name); }
    }
}
