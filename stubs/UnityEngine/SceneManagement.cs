// Stand-in for Unity's SceneManager: loads the scenes that the host registers with Engine.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.RequestScene(Engine.SceneIndex(sceneName));
    }
}
