/*
 * Holds shared read-only settings: a target screen size of 720 by 1280, scene names passed to
 * RootScript.LoadScene, ad unit ids, sound names passed to SoundManager.Play, item timing and tag
 * strings.
 */
using UnityEngine;

public class MyConstants {
    // MyScreen
    public static readonly Vector2 TARGET_SCREEN = new Vector2(720f, 1280f);
    // SCENE
    public static readonly string SPLASH_SCENE = "SplashScreen";
    public static readonly string MENU_SCENE = "Menu";
    public static readonly string MAIN_SCENE = "MainGame";
    // ADS
    public static readonly string ADS_BANNER_ID = "YOUR_BANNER_AD_UNIT_ID";
    public static readonly string ADS_INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    // SOUND
    public static readonly string CLICK_SOUND = "click_sound";
    public static readonly string ITEM_ADDED_SOUND = "item_added_sound";
    public static readonly string GAME_OVER_SOUND = "game_over_sound";
    public static readonly string BACKGROUND_SOUND = "background_sound";
    // ITEM
    public static readonly float ITEM_ANIMATION_TIME = 0.35f;
    /// <summary>
    /// TutorialController stops showing its hint once this many items have been removed in a game.
    /// </summary>
    public static readonly int MAX_TUTORIAL_COUNT = 3;
    // TAG
    public static readonly string ITEM_TAG = "Item";
    public static readonly string MOVABLE_ITEM_TAG = "MovableItem";
}
