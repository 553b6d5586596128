/*
 * Sends an analytics message naming the scene (enum name or build index) and then loads that scene
 * by build index, either at once or asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Загрузка сцен с отметкой в аналитике
public static class SceneLoadAnalytics
{
    public static void SceneLoad(Scenes scene)
    {
        UserAnalytics.PushMessageSent("SceneLoad_" + scene);
        SceneManager.LoadScene((int)scene);
    }

    public static AsyncOperation SceneLoadAsync(int buildIndex)
    {
        UserAnalytics.PushMessageSent("SceneLoad_" + buildIndex);
        return SceneManager.LoadSceneAsync(buildIndex);
    }
}
