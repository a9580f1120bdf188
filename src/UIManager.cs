/*
 * Keeps the score texts and game-over panel in step with game events and turns the panel's buttons
 * into events, scene loads or store actions. Listeners are added in Awake, so they are in place
 * before any Start in the scene runs. The panel is shown and hidden through its CanvasGroup and
 * DOTweenAnimation, both looked up on each call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    #region INTERNAL DATA

    [SerializeField]
    [Header("Texts")]
    Text scoreText = null;
    [SerializeField]
    [Header("Game Over Panel")]
    GameObject gameOverPanel = null;
    [SerializeField] Text gameOverScoreText = null;
    [SerializeField] Text highScoreText = null;
    [SerializeField] Button playAgainButton = null;
    [SerializeField] Button shareButton = null;
    [SerializeField] Button ratingButton = null;
    [SerializeField] Button menuButton = null;
    SoundManager soundManager;
    EventDispatcher eventDispatcher;

    #endregion

    #region UNITY

    private void Awake() {
        CacheDependencies();
        RegisterListeners();
    }

    #endregion

    #region CALLBACK

    void CacheDependencies() {
        soundManager = SingletonBehaviour<SoundManager>.Instance;
        eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    }

    void RegisterListeners() {
        // Game Play Event
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.MainGameStarted,
            callback: HideGameOverPanel);
        // Registered as CallBack<int>, so score and high-score triggers must pass an int or the
        // dispatcher logs a type mismatch.
        eventDispatcher.RegisterListener<int>(
            gameEvent: GameEvent.ScoreChanged,
            callback: OnScoreChanged);
        eventDispatcher.RegisterListener<int>(
            gameEvent: GameEvent.HighScoreChanged,
            callback: OnHighScoreChanged);
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.GameOvered,
            callback: ShowGameOverPanel);

        // GameOver Panel
        playAgainButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            // Replaying goes through MainGameStarted, which hides this panel and restarts the
            // spawner and tutorial count through their own listeners.
            eventDispatcher.TriggerEvent(GameEvent.MainGameStarted);
        });
        shareButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            // Shares the stored high score, or 1 when none has been saved.
            int score = PlayerPrefs.GetInt(
                key: "HighScore",
                defaultValue: 1);
            MyUtilities.Share(string.Empty, "I just got " + score + " scores in Tap Candy #tapcandy! It's so much fun. Play with me, it's free https://play.google.com/store/apps/details?id=com.jalrilio.tapcandy");
        });
        ratingButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            Application.OpenURL("market://details?id=com.jalrilio.tapcandy");
        });
        menuButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            // Sent before the scene load so listeners such as the ad banner and interstitial
            // cleanup run while those objects still exist.
            eventDispatcher.TriggerEvent(GameEvent.MainGameClosed);
            RootScript.LoadScene(MyConstants.MENU_SCENE);
        });
    }

    void OnScoreChanged(int newScore) {
        scoreText.text = newScore.ToString();
        // Both texts take the same value, so the game-over panel already shows the final score
        // when it appears.
        gameOverScoreText.text = newScore.ToString();
    }

    void OnHighScoreChanged(int newHighScore) {
        highScoreText.text = newHighScore.ToString();
    }

    void ShowGameOverPanel() {
        gameOverPanel.GetComponent<DOTweenAnimation>().DOPlay();
        CanvasGroup canvasGroup = gameOverPanel.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        // Blocking raycasts lets the panel's buttons take clicks; hiding turns this off so input
        // passes to the game beneath.
        canvasGroup.blocksRaycasts = true;
    }

    void HideGameOverPanel() {
        gameOverPanel.GetComponent<DOTweenAnimation>().DORewind();
        CanvasGroup canvasGroup = gameOverPanel.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    #endregion
}
