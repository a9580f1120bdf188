/*
 * Plays the game end to end from scripted input and checks what it shows and prints. Each test
 * enters through Play.Start or Play.ToMainGame. It then hands Play.Run commands: clicking a named
 * button, waiting some seconds, tapping a card by X and Y, or pressing Escape. It also calls
 * Play.TapFirst, which the tests use to remove the first candy and which reports whether a tap
 * landed. Results are read from the lines the stubs print (sound, open url, android, ad, quit),
 * from Game.Screen's panel and hint lines, from Play.Text labels and from PlayerPrefs. Time moves
 * only through the stub player's fixed 1/60 s frames scaled by Time.timeScale, which the pause
 * test relies on.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game, played through the example's scenes as the player runs them.</summary>
public class GameTests
{
    [Fact]
    public void SplashStartButtonLoadsMenuAndKeepsTheRoot()
    {
        // Start on the splash loads the menu while the root survives: the same RootScript instance
        // remains, with EventDispatcher and SoundManager on it and the single ExitPanel under it.
        Play.Start();
        var root = SingletonBehaviour<RootScript>.Instance;

        Play.Run("click Start");

        Assert.Equal(MyConstants.MENU_SCENE, RootScript.CurrentScene);
        Assert.True(root == SingletonBehaviour<RootScript>.Instance);
        Assert.NotNull(root.GetComponent<EventDispatcher>());
        Assert.NotNull(root.GetComponent<SoundManager>());
        Assert.True(Game.Live<ExitPanel>().Single().transform.parent == root.transform);
    }

    [Fact]
    public void MenuLoopsMusicRatesSharesAndPlays()
    {
        Play.Start();

        // The looped music is printed within 0.1 s of reaching the menu; Share prints an Android
        // chooser intent of type text/plain with an empty subject.
        Assert.Contains("sound: background_sound (loop)", Play.Run("click Start", "wait 0.1"));
        Assert.Contains("open url: market://details?id=", Play.Run("click Rating"));
        var shared = Play.Run("click Share");
        Assert.Contains(".startActivity(android.content.Intent.createChooser(", shared);
        Assert.Contains("setType(text/plain).putExtra(android.content.Intent.EXTRA_SUBJECT, ).putExtra(android.content.Intent.EXTRA_TEXT, I'm playing", shared);
        Play.Run("click Play");
        Assert.Equal(MyConstants.MAIN_SCENE, RootScript.CurrentScene);
    }

    [Fact]
    public void MainGameFadesInAndDealsTheFirstWaveFaceUp()
    {
        Play.ToMainGame();
        var fade = Game.Live<Fader>().Single().GetComponentInChildren<Image>();
        // The fade is checked in bands: about 0.9 alpha on entry and about 0.4 half a second
        // later, so it falls roughly one unit per second and is clear 0.6 s after that.
        Assert.InRange(fade.color.a, 0.85f, 0.95f);

        Play.Run("wait 0.5");

        Assert.InRange(fade.color.a, 0.35f, 0.45f);
        Assert.Contains(Game.Live<AudioSource>(), source => source.clip.name == MyConstants.BACKGROUND_SOUND && source.loop && source.isPlaying);
        Assert.Equal(40, SingletonBehaviour<ResourceManager>.Instance.ItemSprites.Length);
        Assert.NotNull(Play.Manager.GetComponent<AdsManager>());
        Assert.Single(Game.Live<Spawner>());
        Assert.Single(Game.Live<TutorialController>());
        // Twenty-five distinct faces, all within 0 to 24, means every face of that range is dealt
        // exactly once.
        var faces = Play.Faces().Select(int.Parse).ToList();
        Assert.Equal(25, faces.Distinct().Count());
        Assert.All(faces, face => Assert.InRange(face, 0, 24));
        Play.Run("wait 0.6");
        Assert.Equal(0f, fade.color.a);
    }

    [Fact]
    public void WavesSpawnOnThePathAndFollowEachOtherThenTheLastRepeats()
    {
        Play.ToMainGame();
        Play.Run("wait 1.5");
        var first = Play.Manager.GetTheFirstMovableItem().transform;
        Assert.InRange(first.position.x, -5.1f, -4.5f);
        Play.Run("wait 1");
        Assert.InRange(first.position.x, -3.5f, -1f);

        var waves = new List<GameWave>();
        var candies = new Dictionary<MovableItem, GameWave>();
        // Each pass tags a newly seen candy with the wave current at that moment, so waves holds
        // one entry per candy in spawn order; the loop ends after ten SpecialWaveII candies or 900
        // passes, waiting 0.1 s when no tap lands.
        for (int step = 0; step < 900 && waves.Count(wave => wave is SpecialWaveII) < 10; step++)
        {
            var wave = Play.Manager.CurrentWave;
            foreach (var candy in Game.Live<MovableItem>().Where(candy => !candies.ContainsKey(candy)))
            {
                candies[candy] = wave;
                waves.Add(wave);
            }
            var faces = Play.Faces();
            // Faces are checked only while none reads "..", the value every card shows after game
            // over, and must then be 25 distinct numbers within the current wave's range.
            if (faces.All(face => face != ".."))
            {
                Assert.Equal(25, faces.Distinct().Count());
                Assert.All(faces.Select(int.Parse), face => Assert.InRange(face, wave.fromSprite, wave.toSprite));
            }
            if (!Play.TapFirst())
            {
                Play.Run("wait 0.1");
            }
        }

        Assert.False(Play.Manager.GameOver);
        // Distinct keeps spawn order, so the waves start at sprites 0, 5, 10 and 15, and grouping
        // gives 5, 8 and 4 candies for the first three waves.
        Assert.Equal(new[] { 0, 5, 10, 15 }, waves.Distinct().Select(wave => wave.fromSprite));
        Assert.Equal(new[] { 5, 8, 4 }, waves.GroupBy(wave => wave).Take(3).Select(group => group.Count()));
        foreach (var pair in candies)
        {
            Assert.InRange(int.Parse(pair.Key.ItemType), pair.Value.fromSprite, pair.Value.toSprite);
        }
        string[] Types(GameWave wave) { return candies.Where(pair => pair.Value == wave).Select(pair => pair.Key.ItemType).ToArray(); }
        // A SpecialWave's candies share one type; a SpecialWaveII's come in equal neighbours, e.g.
        // types 3,3,7,7 give 3,7 at even and 3,7 at odd places.
        Assert.Single(Types(waves.OfType<SpecialWave>().First()).Distinct());
        var pairs = Types(waves.OfType<SpecialWaveII>().First());
        Assert.Equal(pairs.Where((type, i) => i % 2 == 0), pairs.Where((type, i) => i % 2 == 1));
    }

    [Fact]
    public void TapOnTheMatchingCardFliesTheCandyAwayForAPoint()
    {
        Play.ToMainGame();
        Play.Run("wait 1.5");
        var candy = Play.Manager.GetTheFirstMovableItem();

        // A matching tap marks the candy destroyed at once and locks every card, but the point and
        // the saved high score come only once the candy is gone 0.7 s later.
        Assert.True(Play.TapFirst());

        Assert.True(candy.IsDestroy);
        Assert.Null(Play.Manager.GetTheFirstMovableItem());
        Assert.All(Game.Live<Item>(), card => Assert.False(card.CanTouch()));
        Assert.Equal("0", Play.Text("Score"));
        Play.Run("wait 0.7");
        Assert.True(candy == null);
        Assert.Equal("1", Play.Text("Score"));
        Assert.Equal("1", Play.Text("HighScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void TapIsIgnoredWhileTheBoardFlipsAndScoresNothingWithoutAMatch()
    {
        Play.ToMainGame();
        Play.Run("wait 3");
        var second = Game.Live<MovableItem>()[1];
        // After the first tap starts the flip, a tap on the second candy's card is ignored; 0.4 s
        // later a card no live candy matches is tapped, and the score stays at the first point.
        Assert.True(Play.TapFirst());
        var card = Game.Live<Item>().First(c => c.ItemType == second.ItemType);

        Play.Run("tap " + card.X + " " + card.Y);

        Assert.False(second.IsDestroy);
        Play.Run("wait 0.4");
        var types = Game.Live<MovableItem>().Select(candy => candy.ItemType).ToList();
        var unmatched = Game.Live<Item>().First(c => !types.Contains(c.ItemType));
        Play.Run("tap " + unmatched.X + " " + unmatched.Y, "wait 0.7");
        Assert.False(second.IsDestroy);
        Assert.Equal("1", Play.Text("Score"));
    }

    [Fact]
    public void HintPointsAtTheFirstCandysCardUntilThreeAreRemoved()
    {
        Play.ToMainGame();
        Play.Run("wait 1.5");
        // The line reads "hint: card X Y", so parts 2 and 3 give the pointed card's grid position,
        // checked against the first candy's type.
        var hint = Game.Screen().Split('\n').Single(line => line.StartsWith("hint: card ")).Split(' ');
        var pointed = Game.Live<Item>().Single(card => card.X == int.Parse(hint[2]) && card.Y == int.Parse(hint[3]));
        Assert.Equal(Play.Manager.GetTheFirstMovableItem().ItemType, Game.Face(pointed).Trim());

        Play.TapFirst();
        Assert.DoesNotContain("hint:", Game.Screen());
        int removed = 1;
        for (int step = 0; step < 100 && removed < 3; step++)
        {
            removed += Play.TapFirst() ? 1 : 0;
            Play.Run("wait 0.1");
        }
        Assert.Equal(3, removed);
        // Once three candies are removed, no hint returns in that game even with a candy on the
        // path.
        Play.Run("wait 3");
        Assert.NotNull(Play.Manager.GetTheFirstMovableItem());
        Assert.DoesNotContain("hint:", Game.Screen());

        // After 20 s the game is over; 1.6 s into the game started by Play Again the hint is back.
        Play.Run("wait 20", "click PlayAgain", "wait 1.6");
        Assert.Contains("hint: card ", Game.Screen());
    }

    [Fact]
    public void CandyAtTheDestroyerEndsTheGame()
    {
        Play.ToMainGame();
        Play.Run("wait 1.5");
        Play.TapFirst();

        // With one candy removed, 14 s lets the next reach the destroyer: the game over sound
        // plays, the panel shows score 1 and every face reads "..".
        var printed = Play.Run("wait 14");

        Assert.Contains("sound: game_over_sound", printed);
        Assert.True(Play.Manager.GameOver);
        Assert.Contains("panels: GameOverPanel", Game.Screen());
        Assert.Equal("1", Play.Text("GameOverScore"));
        Assert.Equal("1", Play.Text("HighScore"));
        Assert.DoesNotContain(Game.Live<MovableItem>(), candy => !candy.IsDestroy);
        Assert.All(Play.Faces(), face => Assert.Equal("..", face));
        // Five more seconds and a tap later nothing sounds and no candy is left.
        var later = Play.Run("wait 5", "tap 2 2", "wait 1");
        Assert.DoesNotContain("sound:", later);
        Assert.Empty(Game.Live<MovableItem>());
        Assert.All(Play.Faces(), face => Assert.Equal("..", face));
    }

    [Fact]
    public void GameOverPanelSharesRatesPlaysAgainAndGoesToTheMenu()
    {
        Play.ToMainGame();
        Play.Run("wait 1.5");
        Play.TapFirst();
        Play.Run("wait 14");

        Assert.Contains("EXTRA_TEXT, I just got 1 scores", Play.Run("click ShareScore"));
        Assert.Contains("open url: market://details?id=", Play.Run("click RateGame"));
        // Play Again clears the panel and score within 0.4 s and restarts at the first wave, faces
        // 0 to 24.
        Play.Run("click PlayAgain", "wait 0.4");
        Assert.DoesNotContain("panels:", Game.Screen());
        Assert.Equal("0", Play.Text("Score"));
        Assert.Equal(0, Play.Manager.CurrentWave.fromSprite);
        Assert.All(Play.Faces().Select(int.Parse), face => Assert.InRange(face, 0, 24));

        Play.Run("wait 14");
        // Going to the menu destroys both the banner and the interstitial ad, and a new game from
        // there still scores.
        var closed = Play.Run("click Menu");
        Assert.Contains("ad: banner YOUR_BANNER_AD_UNIT_ID (SmartBanner, Bottom) destroyed", closed);
        Assert.Contains("ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID destroyed", closed);
        Assert.Equal(MyConstants.MENU_SCENE, RootScript.CurrentScene);

        Play.Run("click Play", "wait 1.6");
        Play.TapFirst();
        Play.Run("wait 0.7");
        Assert.Equal("1", Play.Text("Score"));
    }

    [Fact]
    public void EscapeShowsTheExitPanelAndPausesTheGame()
    {
        Play.Start();
        Play.Run("key escape");
        Assert.DoesNotContain("panels:", Game.Screen());

        Play.Run("click Start", "wait 0.1", "click Play", "key escape");
        // With timeScale 0 the stub's deltaTime is 1/60 × 0 = 0, so over the 2 s wait the fade
        // alpha stays put and no candy spawns.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("panels: ExitPanel", Game.Screen());
        var fade = Game.Live<Fader>().Single().GetComponentInChildren<Image>().color.a;
        Play.Run("wait 2");
        Assert.Equal(fade, Game.Live<Fader>().Single().GetComponentInChildren<Image>().color.a);
        Assert.Empty(Game.Live<MovableItem>());

        Play.Run("key escape", "wait 2");
        Assert.Equal(1f, Time.timeScale);
        var candy = Play.Manager.GetTheFirstMovableItem();
        // Escape resumed play; pressing it again with a candy on the path freezes that candy and
        // makes a tap do nothing.
        Play.Run("key escape");
        var position = candy.transform.position;
        Play.Run("wait 1");
        Assert.Equal(position.x, candy.transform.position.x);
        Play.TapFirst();
        Assert.False(candy.IsDestroy);

        Play.Run("click ExitToMenu");
        Assert.Equal(MyConstants.MENU_SCENE, RootScript.CurrentScene);
        Assert.Equal(1f, Time.timeScale);
        // On the menu, Escape then ExitToMenu stays in the menu with no panel, while Escape then
        // Exit prints quit.
        Play.Run("key escape", "click ExitToMenu");
        Assert.Equal(MyConstants.MENU_SCENE, RootScript.CurrentScene);
        Assert.DoesNotContain("panels:", Game.Screen());
        Assert.Contains("quit", Play.Run("key escape", "click Exit"));
    }

    [Fact]
    public void RatingPanelShowsOnceTheHighScoreReachesTheThreshold()
    {
        Play.Start();
        // A stored high score of 25 makes the rating panel open in the main game and PopUp become
        // 30; a later game keeps PopUp at 30 and opens no panel.
        PlayerPrefs.SetInt("HighScore", 25);
        Play.Run("click Start", "wait 0.1", "click Play", "wait 0.1");

        Assert.Contains("panels: RatingPanel", Game.Screen());
        Assert.Equal(30, PlayerPrefs.GetInt("PopUp"));
        Assert.Contains("open url: market://details?id=", Play.Run("click RateNow"));
        Play.Run("click CloseRating");
        Assert.DoesNotContain("panels:", Game.Screen());

        Play.Run("key escape", "click ExitToMenu", "click Play", "wait 0.1");
        Assert.Equal(MyConstants.MAIN_SCENE, RootScript.CurrentScene);
        Assert.DoesNotContain("panels:", Game.Screen());
        Assert.Equal(30, PlayerPrefs.GetInt("PopUp"));
    }

    [Fact]
    public void BannerAtStartInterstitialLoadsAtTheFirstGameOverAndShowsAtTheThird()
    {
        var printed = Play.ToMainGame() + Play.Run("wait 0.1");
        Assert.Contains("ad: banner YOUR_BANNER_AD_UNIT_ID (SmartBanner, Bottom) loaded", printed);

        // The interstitial loads at the first game over, stays silent at the second and shows at
        // the third, each reached by waiting 14 s.
        Assert.Contains("ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", Play.Run("wait 14"));
        var second = Play.Run("click PlayAgain", "wait 14");
        Assert.DoesNotContain("ad: interstitial", second);
        Assert.Contains("ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", Play.Run("click PlayAgain", "wait 14"));
    }
}
