// The host's part that Unity's editor does from scene files: lays out SplashScreen, Menu and MainGame
// and their prefabs with the game's own classes, sets their serialized fields as Unity deserializes
// them, and activates the scene objects. Prefabs stay inactive and are built afresh on every load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene by hand: every builder makes inactive roots, sets their fields, then activates
/// the roots, so the components wake with their fields already filled.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keyed by the scene names the game loads by; each value builds that scene's objects afresh.
    /// </summary>
    public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
    {
        { MyConstants.SPLASH_SCENE, SplashScreen },
        { MyConstants.MENU_SCENE, Menu },
        { MyConstants.MAIN_SCENE, MainGame },
    };

    static void SplashScreen()
    {
        var root = Make("Root");
        var rootScript = root.AddComponent<RootScript>();
        // Set reaches private serialized fields by reflection, filling them as the inspector
        // would.
        Set(rootScript, "exitPanelPrefab", ExitPanelPrefab());
        root.AddComponent<EventDispatcher>();
        var clips = new[] { MyConstants.CLICK_SOUND, MyConstants.ITEM_ADDED_SOUND, MyConstants.GAME_OVER_SOUND, MyConstants.BACKGROUND_SOUND };
        // The clip names are the game's sound constants, since SoundManager.Play looks a clip up
        // by its name.
        Set(root.AddComponent<SoundManager>(), "clips", clips.Select(clip => new AudioClip { name = clip }).ToArray());

        var canvas = Make("Canvas");
        // The inspector binding of the start button.
        Button("Start", canvas).onClick.AddListener(() => rootScript.LoadSceneV2(MyConstants.MENU_SCENE));
        // The camera wakes first, then the root, then the canvas.
        Activate(MainCamera(), root, canvas);
    }

    static void Menu()
    {
        var menu = Make("Menu");
        var menuManager = menu.AddComponent<MenuManager>();
        // MenuManager's buttons are public fields, so they are assigned directly rather than
        // through Set.
        menuManager.playButton = Button("Play", menu);
        menuManager.ratingButton = Button("Rating", menu);
        menuManager.shareButton = Button("Share", menu);
        Activate(MainCamera(), menu);
    }

    static void MainGame()
    {
        var initializer = Make("GameInitializer").AddComponent<GameInitializer>();
        Set(initializer, "fadePrefab", FadePrefab());
        Set(initializer, "boardPrefab", BoardPrefab());
        Set(initializer, "conveyorPrefab", ConveyorPrefab());
        Set(initializer, "tutorialPrefab", TutorialPrefab());
        // Forty sprites, named "0" to "39", cover every index the waves' fromSprite and toSprite
        // reach.
        Set(initializer, "itemSprites", Enumerable.Range(0, 40).Select(i => new Sprite { name = i.ToString() }).ToArray());

        var ui = Make("UI");
        var uiManager = ui.AddComponent<UIManager>();
        // The panel starts hidden; its DOTweenAnimation scales it in when the game plays it.
        var gameOverPanel = Panel("GameOverPanel", ui);
        gameOverPanel.AddComponent<DOTweenAnimation>();
        Set(uiManager, "scoreText", Text("Score", ui));
        Set(uiManager, "gameOverPanel", gameOverPanel);
        Set(uiManager, "gameOverScoreText", Text("GameOverScore", gameOverPanel));
        Set(uiManager, "highScoreText", Text("HighScore", gameOverPanel));
        Set(uiManager, "playAgainButton", Button("PlayAgain", gameOverPanel));
        Set(uiManager, "shareButton", Button("ShareScore", gameOverPanel));
        Set(uiManager, "ratingButton", Button("RateGame", gameOverPanel));
        Set(uiManager, "menuButton", Button("Menu", gameOverPanel));

        var ratingPanel = Panel("RatingPanel", ui);
        ratingPanel.AddComponent<DOTweenAnimation>();
        var rating = ratingPanel.AddComponent<RatingPanel>();
        Set(rating, "xButton", Button("CloseRating", ratingPanel));
        Set(rating, "ratingButton", Button("RateNow", ratingPanel));
        // Only these two roots and the camera are activated; the prefabs built above stay
        // inactive, so none of their scripts wake.
        Activate(MainCamera(), initializer.gameObject, ui);
    }

    static GameObject ExitPanelPrefab()
    {
        // A panel with no parent is a root, so this prefab starts inactive.
        var panel = Panel("ExitPanel", null);
        var exitPanel = panel.AddComponent<ExitPanel>();
        Set(exitPanel, "menuButton", Button("ExitToMenu", panel));
        Set(exitPanel, "exitButton", Button("Exit", panel));
        return panel;
    }

    static GameObject FadePrefab()
    {
        var fade = Make("Fade");
        fade.AddComponent<Fader>();
        // The fade image starts fully opaque black; Program reports its alpha as the fade.
        Make("FadeImage", fade).AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        return fade;
    }

    static GameObject BoardPrefab()
    {
        var board = Make("Board");
        // The board sits four units below the camera's centre.
        board.transform.position = new Vector3(0f, -4f);
        Set(board.AddComponent<BoardInitializer>(), "itemBackgroundSprite", new Sprite { name = "card" });
        return board;
    }

    /// <summary>The path runs along the top of the screen, right, down and back left to the Destroyer.</summary>
    static GameObject ConveyorPrefab()
    {
        var conveyor = Make("Conveyor");
        var path = conveyor.AddComponent<DOTweenPath>();
        path.wps = new List<Vector3> { new Vector3(-5f, 8.5f), new Vector3(5f, 8.5f), new Vector3(5f, 5.5f), new Vector3(-5f, 5.5f) };
        var spawner = conveyor.AddComponent<Spawner>();
        var candy = CandyPrefab();
        // The same candy prefab is the spawner's own prefab and every wave's itemPrefab.
        Set(spawner, "movableItemPrefab", candy);
        Set(spawner, "path", path);
        // Each wave's sprite range spans 25 sprites and moves up by 5, from 0 to 24 up to 15 to
        // 39, the last of the forty sprites.
        Set(spawner, "gameWaves", new GameWave[]
        {
            new GameWave { loopCount = 5, delayTime = 1.5f, fromSprite = 0, toSprite = 24, itemLifeTime = 12f, itemPrefab = candy },
            new GameWave { loopCount = 8, delayTime = 1.2f, fromSprite = 5, toSprite = 29, itemLifeTime = 11f, itemPrefab = candy },
            new SpecialWave { loopCount = 4, delayTime = 1.2f, fromSprite = 10, toSprite = 34, itemLifeTime = 10f, itemPrefab = candy },
            new SpecialWaveII { loopCount = 3, delayTime = 1.5f, itemCount = 2, fromSprite = 15, toSprite = 39, itemLifeTime = 10f, itemPrefab = candy },
        });

        var destroyer = Make("Destroyer", conveyor);
        // The Destroyer sits on the last waypoint, (-5, 5.5), where the path ends.
        destroyer.transform.position = path.wps[path.wps.Count - 1];
        destroyer.AddComponent<Destroyer>();
        var trigger = destroyer.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        // A half-unit trigger, smaller than the one-unit box on each candy.
        trigger.size = new Vector2(0.5f, 0.5f);
        return conveyor;
    }

    static GameObject CandyPrefab()
    {
        var candy = Make("Candy");
        candy.tag = MyConstants.MOVABLE_ITEM_TAG;
        candy.AddComponent<SpriteRenderer>();
        candy.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        candy.AddComponent<MovableItem>();
        return candy;
    }

    static GameObject TutorialPrefab()
    {
        var hint = Make("Hint");
        var sprite = hint.AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite { name = "hand" };
        // Hidden until the game first points it at a card.
        sprite.enabled = false;
        hint.AddComponent<TutorialController>();
        return hint;
    }

    static GameObject MainCamera()
    {
        var camera = Make("Main Camera");
        // MainCamera is the tag Unity's Camera.main looks for, and Program.ToScreen reads that
        // camera; the camera sits ten units back on z, in front of sprites at z 0.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // Wide enough for the five columns of cards.
        camera.AddComponent<Camera>().orthographicSize = 10.5f;
        return camera;
    }

    /// <summary>A hidden panel: its CanvasGroup shows nothing and takes no clicks until the game shows it.</summary>
    static GameObject Panel(string name, GameObject parent)
    {
        var panel = Make(name, parent);
        var group = panel.AddComponent<CanvasGroup>();
        group.alpha = 0f;
        // With blocksRaycasts off, Program.Clickable turns down every button under the panel until
        // the game switches it back on.
        group.interactable = group.blocksRaycasts = false;
        return panel;
    }

    static Text Text(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static Button Button(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Button>();
    }

    /// <summary>A root starts inactive, so nothing wakes before its fields are set; a child follows its root.</summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            // A root is deactivated straight after construction and before any component is added,
            // so AddComponent does not wake anything.
            go.SetActive(false);
        }
        else
        {
            // A child keeps activeSelf true and only wakes once its root is activated.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info;
        // The walk goes up the base types because GetField with NonPublic does not return private
        // fields declared on a base class; a name that no type in the chain declares leaves type
        // null and throws NullReferenceException.
        while ((info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) == null)
        {
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    static void Activate(params GameObject[] roots)
    {
        foreach (var root in roots)
        {
            // Each SetActive wakes the components in that root's tree that have not been woken
            // yet, in the order the roots are given.
            root.SetActive(true);
        }
    }
}
