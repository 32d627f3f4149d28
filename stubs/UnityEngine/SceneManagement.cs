// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): Stage.cs imports the
// namespace and uses nothing of it. The namespace reaches the game assembly only with a type in it.
namespace UnityEngine.SceneManagement
{
    static class SceneManager { }
}
