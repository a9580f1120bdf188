/*
 * Decides on each scene start whether to show a rating prompt, keeping its state in player prefs.
 * Initialize compares the stored high score with a threshold that starts at 20 and rises by 10
 * after every showing until it reaches 100. Showing and hiding toggle a CanvasGroup and play or
 * rewind the attached tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RatingPanel : MonoBehaviour {
    #region INTERNAL DATA
    [SerializeField] Button xButton = null;
    [SerializeField] Button ratingButton = null;
    bool isShowing;
    CanvasGroup canvasGroup = null;
    DOTweenAnimation tweenAnimation = null;
    SoundManager soundManager = null;

    #endregion

    #region UNITY
    void Start() {
        CacheDependencies();
        RegisterListeners();
        Initialize();
    }


    #endregion

    #region CALLBACKS

    void CacheDependencies() {
        soundManager = SingletonBehaviour<SoundManager>.Instance;
        canvasGroup = GetComponent<CanvasGroup>();
        tweenAnimation = GetComponent<DOTweenAnimation>();
    }

    void RegisterListeners() {
        xButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            HidePanel();
        });
        ratingButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            Application.OpenURL("market://details?id=com.jalrilio.tapcandy");
        });
    }

    void Initialize() {
        isShowing = false;
        int popupScore = PlayerPrefs.GetInt("PopUp", 20);
        int highScore = PlayerPrefs.GetInt("HighScore");
        // Example: with no stored threshold and a high score of 25, the panel shows and the
        // threshold becomes 30, so later starts stay hidden until the high score reaches 30. Once
        // the high score is 100 or more it shows on every start.
        if (highScore >= popupScore || highScore >= 100) {
            // Show panel
            ShowPanel();

            if (popupScore < 100) {
                PlayerPrefs.SetInt("PopUp", popupScore + 10);
            }
        }
        else {
            HidePanel();
        }
    }

    void ShowPanel() {
        isShowing = true;
        // Play animation
        tweenAnimation.DOPlay();
        // Show panel
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    void HidePanel() {
        isShowing = false;
        // Rewinding resets the animation so the next DOPlay runs from its start.
        tweenAnimation.DORewind();
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (isShowing) {   // Don't go back to the Menu scene
            }
        }
    }

    #endregion
}
