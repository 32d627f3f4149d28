// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): one scene; loading
// another is reported to the host through EngineHost.SceneLoadRequested.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => "Main";
        public int buildIndex => 0;
        public bool isLoaded => true;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Application.LoadLevelAsync(sceneBuildIndex);
    }
}
