/*
 * Loads a scene by name and remembers that name.
 */
using UnityEngine.SceneManagement;

public class SceneLoader
{
    public static string loadedSceneName = string.Empty;

    public static void Load(string name)
    {
        loadedSceneName = name;
        SceneManager.LoadScene(name);
    }
}
