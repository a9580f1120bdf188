/*
 * Toggles a pause overlay with Escape in any scene except the splash scene. Showing it raises a
 * pop-up event, freezes time and makes the CanvasGroup visible and clickable, and hiding reverses
 * each of those steps. Start caches the singletons and CanvasGroup before wiring the buttons and
 * hiding the panel, because both the listeners and HidePanel depend on those references. The menu
 * button announces that the main game is closing before it loads the menu, and both buttons play a
 * click sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages the exit panel visibility and behavior.
/// </summary>
public class ExitPanel : MonoBehaviour
{
    [SerializeField] private Button menuButton = default;
    [SerializeField] private Button exitButton = default;

    private bool isShowing;
    private CanvasGroup canvasGroup;
    private SoundManager soundManager;
    private EventDispatcher eventDispatcher;

    private void Start()
    {
        CacheDependencies();
        RegisterListeners();
        Initialize();
    }

    private void CacheDependencies()
    {
        soundManager = SingletonBehaviour<SoundManager>.Instance;
        eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void RegisterListeners()
    {
        menuButton.onClick.AddListener(() =>
        {
            soundManager.Play(MyConstants.CLICK_SOUND, false);

            if (RootScript.CurrentScene == MyConstants.MAIN_SCENE)
            {
                eventDispatcher.TriggerEvent(GameEvent.MainGameClosed);
                RootScript.LoadScene(MyConstants.MENU_SCENE);
            }

            // Time.timeScale is global, so hiding here restores it to 1 and the newly loaded scene
            // does not start paused.
            HidePanel();
        });

        exitButton.onClick.AddListener(() =>
        {
            soundManager.Play(MyConstants.CLICK_SOUND, false);
            RootScript.QuitGame();
        });
    }

    private void Initialize()
    {
        isShowing = false;
        // This raises PopUpHided once at start-up even though nothing was shown.
        HidePanel();
    }

    private void Update()
    {
        // Check if the Escape key is pressed
        if (Input.GetKeyDown(KeyCode.Escape) && RootScript.CurrentScene != MyConstants.SPLASH_SCENE)
        {
            if (!isShowing)
            {
                ShowPanel();
            }
            else
            {
                HidePanel();
            }
        }
    }

    private void ShowPanel()
    {
        eventDispatcher.TriggerEvent(GameEvent.PopUpShowed);
        isShowing = true;
        // A zero time scale stops deltaTime-driven movement while the panel is open.
        Time.timeScale = 0f;
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    private void HidePanel()
    {
        eventDispatcher.TriggerEvent(GameEvent.PopUpHided);
        isShowing = false;
        Time.timeScale = 1f;
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
