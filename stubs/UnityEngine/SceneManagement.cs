// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here). Two views import the
// namespace but load scenes through Application.LoadLevel, so it holds nothing they call.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
