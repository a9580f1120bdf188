/*
 * Checks the event dispatcher, the JSON storage and the IsSameOrSubclassOf type check against the
 * game's shared setup. Each test first calls Player.Reset with an empty command table. The
 * assembly attribute makes tests run one after another. Dispatcher tests register listeners,
 * trigger events, then remove the listeners and compare what was heard, in order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules the game rests on: the event bus, the storage and the type check.</summary>
public class RulesTests
{
    /// <summary>
    /// Resets the player with no commands, then adds a dispatcher to a new GameObject, so each
    /// dispatcher test works on its own component.
    /// </summary>
    static EventDispatcher NewDispatcher()
    {
        Player.Reset(new Dictionary<string, Action>());
        return new GameObject("Root").AddComponent<EventDispatcher>();
    }

    [Fact]
    public void DispatcherCallsListenersOfZeroToThreeArgumentsUntilRemoved()
    {
        var dispatcher = NewDispatcher();
        var heard = new List<string>();
        CallBack none = () => heard.Add("none");
        CallBack<int> one = a => heard.Add("one " + a);
        CallBack<int, string> two = (a, b) => heard.Add("two " + a + b);
        CallBack<int, string, bool> three = (a, b, c) => heard.Add("three " + a + b + c);
        dispatcher.RegisterListener(GameEvent.GameOvered, none);
        dispatcher.RegisterListener(GameEvent.ScoreChanged, one);
        dispatcher.RegisterListener(GameEvent.WaveChanged, two);
        dispatcher.RegisterListener(GameEvent.ItemSelected, three);

        dispatcher.TriggerEvent(GameEvent.GameOvered);
        dispatcher.TriggerEvent(GameEvent.ScoreChanged, 1);
        dispatcher.TriggerEvent(GameEvent.WaveChanged, 2, "b");
        // The bool is joined into the string as "True", which is why the expected entry is "three
        // 3cTrue".
        dispatcher.TriggerEvent(GameEvent.ItemSelected, 3, "c", true);
        dispatcher.RemoveListener(GameEvent.GameOvered, none);
        dispatcher.RemoveListener(GameEvent.ScoreChanged, one);
        dispatcher.RemoveListener(GameEvent.WaveChanged, two);
        dispatcher.RemoveListener(GameEvent.ItemSelected, three);
        // All four listeners are gone by now, so this trigger adds nothing and heard keeps only
        // the four entries from the first round.
        dispatcher.TriggerEvent(GameEvent.ItemSelected, 3, "c", true);

        Assert.Equal(new[] { "none", "one 1", "two 2b", "three 3cTrue" }, heard);
    }

    [Fact]
    public void DispatcherRefusesASecondSignatureOnOneEvent()
    {
        var dispatcher = NewDispatcher();
        var heard = new List<object>();
        dispatcher.RegisterListener<string>(GameEvent.ItemSelected, text => heard.Add(text));

        // ItemSelected already holds a string listener, so this int listener is refused:
        // triggering with 7 reaches no one and only the string "7" is heard.
        dispatcher.RegisterListener<int>(GameEvent.ItemSelected, number => heard.Add(number));
        dispatcher.TriggerEvent(GameEvent.ItemSelected, 7);
        dispatcher.TriggerEvent(GameEvent.ItemSelected, "7");

        Assert.Equal(new object[] { "7" }, heard);
    }

    [Fact]
    public void RemoveEventAndCleanUpDropEveryListener()
    {
        var dispatcher = NewDispatcher();
        var heard = 0;
        dispatcher.RegisterListener(GameEvent.GameOvered, () => heard++);
        dispatcher.RegisterListener(GameEvent.GameOvered, () => heard++);
        dispatcher.RegisterListener<int>(GameEvent.ScoreChanged, score => heard++);

        // RemoveEvent drops both GameOvered listeners at once, and CleanUp later drops the
        // ScoreChanged one, so heard stays 0.
        dispatcher.RemoveEvent(GameEvent.GameOvered);
        dispatcher.TriggerEvent(GameEvent.GameOvered);
        dispatcher.CleanUp();
        dispatcher.TriggerEvent(GameEvent.ScoreChanged, 1);

        Assert.Equal(0, heard);
    }

    [Fact]
    public void StorageGivesBackWhatWasPutAndAnEmptyObjectForNothing()
    {
        Player.Reset(new Dictionary<string, Action>());
        var json = "{\"best\":[3,5],\"name\":\"x\"}";

        MyStorage.Put("saved", JSONNode.Parse(json));
        MyStorage.Put("none", null);

        // The stored node must print back exactly as the input text, with the same key order and
        // no added spaces.
        Assert.Equal(json, MyStorage.Get("saved").ToString());
        // A null that was put and a key never put both read back as the empty object "{}", not
        // null.
        Assert.Equal("{}", MyStorage.Get("none").ToString());
        Assert.Equal("{}", MyStorage.Get("missing").ToString());
    }

    /// <summary>
    /// Gives a component that is both a MonoBehaviour and an IDisposable.
    /// </summary>
    class Marked : MonoBehaviour, IDisposable
    {
        public void Dispose() { }
    }

    [Fact]
    public void IsSameOrSubclassOfTakesTheTypeItsBasesAndInterfaces()
    {
        Player.Reset(new Dictionary<string, Action>());
        Component component = new GameObject("Marked").AddComponent<Marked>();

        Assert.True(component.IsSameOrSubclassOf<Marked>());
        Assert.True(component.IsSameOrSubclassOf<MonoBehaviour>());
        Assert.True(component.IsSameOrSubclassOf<IDisposable>());
        // Camera is a different Component type, so the check fails; only the type itself, its
        // bases and its interfaces pass.
        Assert.False(component.IsSameOrSubclassOf<Camera>());
    }
}
