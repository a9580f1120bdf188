/*
 * Runs the menu screen: on start it caches the sound singleton, wires the three buttons and starts
 * the background sound. Each button plays the click sound before acting: play loads the main game
 * scene, rating opens the store page, and share hands a fixed message to MyUtilities.Share.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
    #region INTERNAL DATA

    public Button playButton;
    public Button ratingButton;
    public Button shareButton;
    SoundManager soundManager;
    #endregion

    #region UNITY

    private void Start() {
        CacheDependencies();
        RegisterListeners();
        // Needs soundManager from CacheDependencies, which is why that call comes first.
        soundManager.Play(MyConstants.BACKGROUND_SOUND, true);
    }


    #endregion

    #region CALLBACKS

    void CacheDependencies() {
        soundManager = SingletonBehaviour<SoundManager>.Instance;
    }

    void RegisterListeners() {
        playButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            RootScript.LoadScene(MyConstants.MAIN_SCENE);
        });
        ratingButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            Application.OpenURL("market://details?id=com.jalrilio.tapcandy");
        });
        shareButton.onClick.AddListener(() => {
            soundManager.Play(MyConstants.CLICK_SOUND);
            MyUtilities.Share(string.Empty, "I'm playing Tap Candy #tapcandy! It's so much fun. Play with me, it's free https://play.google.com/store/apps/details?id=com.jalrilio.tapcandy");
        });
    }
    #endregion
}
