using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs, from the example's scenes as the player runs them.</summary>
public class GameTests
{
    [Fact]
    public void SplashStartButtonLoadsMenuAndKeepsTheRoot()
    {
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
        Assert.InRange(fade.color.a, 0.85f, 0.95f);

        Play.Run("wait 0.5");

        Assert.InRange(fade.color.a, 0.35f, 0.45f);
        Assert.Contains(Game.Live<AudioSource>(), source => source.clip.name == MyConstants.BACKGROUND_SOUND && source.loop && source.isPlaying);
        Assert.Equal(40, SingletonBehaviour<ResourceManager>.Instance.ItemSprites.Length);
        Assert.NotNull(Play.Manager.GetComponent<AdsManager>());
        Assert.Single(Game.Live<Spawner>());
        Assert.Single(Game.Live<TutorialController>());
        var faces = Play.Faces().Select(int.Parse).ToList();
        Assert.Equal(25, faces.Distinct().Count());
        Assert.All(faces, face => Assert.InRange(face, 0, 24));
        Play.Run("wait 0.6");
        Assert.Equal(0f, fade.color.a);
    }
}
