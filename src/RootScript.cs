/*
 * Exposes static helpers that read the active scene's name, load a scene by name and quit the
 * application. On Awake it creates the exit panel from a prefab and parents it to itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages scene loading and game quitting.
/// </summary>
public class RootScript : SingletonBehaviour<RootScript>
{
    public static string CurrentScene { get { return SceneManager.GetActiveScene().name; } }

    [SerializeField] private GameObject exitPanelPrefab = default;

    protected override void Awake()
    {
        destroyOnLoad = false;
        base.Awake();

        // Instantiate the exit panel
        GameObject exitPanel = Instantiate(exitPanelPrefab);
        // Parenting ties the panel to this object, so it goes wherever this object goes.
        exitPanel.transform.SetParent(transform);
    }

    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// This instance counterpart of LoadScene can be chosen where only instance methods are
    /// accepted, such as Inspector-assigned UnityEvent targets.
    /// </summary>
    public void LoadSceneV2(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static void QuitGame()
    {
        Application.Quit();
    }
}
