/*
 * Routes game events from senders to listeners without either holding a reference to the other.
 * Each GameEvent key in one dictionary holds a single combined delegate, so every listener of an
 * event must share one delegate type. The register and remove overloads check that type before
 * combining or subtracting, and each trigger overload invokes the entry only when its runtime type
 * matches the arguments given. A mismatch at any step is logged, not thrown. Entries stay until
 * RemoveEvent or CleanUp drops them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keys for the dictionary below; the payload type of each event is fixed by the first listener
/// registered on it, not by this enum.
/// </summary>
public enum GameEvent {
    MainGameStarted,
    MainGameClosed,
    NewComboCreated,
    AMovableItemAdded,
    AMovableItemRemoved,
    ItemSelected,
    WaveChanged,
    ScoreIncreased,
    ScoreChanged,
    NewHighScore,
    HighScoreChanged,
    GameOvered,
    PopUpShowed,
    PopUpHided,
}

public class EventDispatcher : SingletonBehaviour<EventDispatcher> {

    /// <summary>
    /// One multicast delegate per event, or null once a key exists with no listeners; its runtime
    /// type decides which CallBack overload may add to, remove from or trigger it.
    /// </summary>
    private Dictionary<GameEvent, Delegate> eventDictionary = new Dictionary<GameEvent, Delegate>();

    #region REGISTER

    public void RegisterListener(GameEvent gameEvent, CallBack callback) {
        // A missing key is first added with a null value so CanAddCallBack can index it without a
        // KeyNotFoundException.
        if (!eventDictionary.ContainsKey(gameEvent)) {
            eventDictionary.Add(gameEvent, null);
        }

        // Casting null and adding the callback yields just the callback, so the first listener
        // sets the entry's type; later ones combine and run in registration order. Example:
        // registering a CallBack<int> on an event that holds a CallBack<string> fails the type
        // check and only logs.
        if(CanAddCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack)eventDictionary[gameEvent] + callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Register CallBack!");
        }
    }

    /// <summary>
    /// Same steps as the parameterless overload; CallBack&lt;int&gt; and CallBack&lt;string&gt;
    /// count as different types here.
    /// </summary>
    public void RegisterListener<T>(GameEvent gameEvent, CallBack<T> callback) {
        if (!eventDictionary.ContainsKey(gameEvent)) {
            eventDictionary.Add(gameEvent, null);
        }

        if (CanAddCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack<T>)eventDictionary[gameEvent] + callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Register CallBack!");
        }
    }

    public void RegisterListener<T, U>(GameEvent gameEvent, CallBack<T, U> callback) {
        if (!eventDictionary.ContainsKey(gameEvent)) {
            eventDictionary.Add(gameEvent, null);
        }

        if (CanAddCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack<T, U>)eventDictionary[gameEvent] + callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Register CallBack!");
        }
    }

    public void RegisterListener<T, U, V>(GameEvent gameEvent, CallBack<T, U, V> callback) {
        if (!eventDictionary.ContainsKey(gameEvent)) {
            eventDictionary.Add(gameEvent, null);
        }

        if (CanAddCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack<T, U, V>)eventDictionary[gameEvent] + callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Register CallBack!");
        }
    }

    #endregion

    #region REMOVE

    public void RemoveListener(GameEvent gameEvent, CallBack callback) {
        // The key must exist with a non-null entry of the same type; subtracting the last listener
        // leaves null in the entry rather than removing the key.
        if(CanRemoveCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack)eventDictionary[gameEvent] - callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Remove CallBack!");
        }
    }

    public void RemoveListener<T>(GameEvent gameEvent, CallBack<T> callback) {

        if (CanRemoveCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack<T>)eventDictionary[gameEvent] - callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Remove CallBack!");
        }
    }

    public void RemoveListener<T, U>(GameEvent gameEvent, CallBack<T, U> callback) {

        if (CanRemoveCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack<T, U>)eventDictionary[gameEvent] - callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Remove CallBack!");
        }
    }

    public void RemoveListener<T, U, V>(GameEvent gameEvent, CallBack<T, U, V> callback) {

        if (CanRemoveCallBack(gameEvent, callback)) {
            eventDictionary[gameEvent] = (CallBack<T, U, V>)eventDictionary[gameEvent] - callback;
        }
        else {
            Debug.LogError("EventDispatcher: CANNOT Remove CallBack!");
        }
    }

    #endregion

    #region TRIGGER

    /// <summary>
    /// An unregistered event does nothing. An entry left null after its last removal also fails the
    /// is test, so it reaches the log branch.
    /// </summary>
    public void TriggerEvent(GameEvent gameEvent) {
        Delegate value;

        if(eventDictionary.TryGetValue(gameEvent, out value)) {
            if(value is CallBack) {
                CallBack temp = value as CallBack;
                if(temp != null) {
                    temp();
                }
            }
            else {
                Debug.LogError("EventDispatcher: DONT Has The Same Method Type");
            }
        }
    }

    /// <summary>
    /// T must be exactly the type the listeners were registered with; TriggerEvent(e, 1) infers int
    /// and so matches only CallBack&lt;int&gt; entries.
    /// </summary>
    public void TriggerEvent<T>(GameEvent gameEvent, T arg1) {
        Delegate value;

        if (eventDictionary.TryGetValue(gameEvent, out value)) {
            if (value is CallBack<T>) {
                CallBack<T> temp = value as CallBack<T>;
                if (temp != null) {
                    temp(arg1);
                }
            }
            else {
                Debug.LogError("EventDispatcher: DONT Has The Same Method Type");
            }
        }
    }

    public void TriggerEvent<T, U>(GameEvent gameEvent, T arg1, U arg2) {
        Delegate value;

        if (eventDictionary.TryGetValue(gameEvent, out value)) {
            if (value is CallBack<T, U>) {
                CallBack<T, U> temp = value as CallBack<T, U>;
                if (temp != null) {
                    temp(arg1, arg2);
                }
            }
            else {
                Debug.LogError("EventDispatcher: DONT Has The Same Method Type");
            }
        }
    }

    public void TriggerEvent<T, U, V>(GameEvent gameEvent, T arg1, U arg2, V arg3) {
        Delegate value;

        if (eventDictionary.TryGetValue(gameEvent, out value)) {
            // Of the trigger overloads, only this one returns quietly on a null entry before the
            // type test.
            if (value == null) {
                return;
            }

            if (value is CallBack<T, U, V>) {
                CallBack<T, U, V> temp = value as CallBack<T, U, V>;
                if (temp != null) {
                    temp(arg1, arg2, arg3);
                }
            }
            else {
                Debug.LogError("EventDispatcher: DONT Has The Same Method Type");
            }
        }
    }

    #endregion

    /// <summary>
    /// Drops every listener of the event at once, whatever their type; unlike RemoveListener it
    /// needs no matching callback.
    /// </summary>
    public void RemoveEvent(GameEvent gameEvent) {
        if (eventDictionary.ContainsKey(gameEvent)) {
            eventDictionary.Remove(gameEvent);
        }
        else {
            Debug.LogError("EventDispatcher: " + gameEvent + " Does Not Exist!");
        }
    }

    /// <summary>
    /// Compares exact runtime types, so generic delegates with different type arguments never
    /// match.
    /// </summary>
    private bool HasTheSameMethodType(Delegate d1, Delegate d2) {
        if(d1.GetType() == d2.GetType()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The key must already exist; each register overload adds it just before calling.
    /// </summary>
    bool CanAddCallBack(GameEvent gameEvent, Delegate callback) {
        Delegate value = eventDictionary[gameEvent];

        if (value == null || HasTheSameMethodType(value, callback) == true) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Unlike CanAddCallBack this checks for the key itself, and an empty (null) entry cannot be
    /// removed from.
    /// </summary>
    bool CanRemoveCallBack(GameEvent gameEvent, Delegate callback) {
        if (eventDictionary.ContainsKey(gameEvent)) {
            Delegate value = eventDictionary[gameEvent];

            if (value != null && HasTheSameMethodType(value, callback) == true) {
                return true;
            }
        }
        return false;
    }

    public void Print() {
        Debug.Log("\n");
        Debug.Log("== EventDispatcher: Print Method ==");
        foreach (var v in eventDictionary) {
            Debug.Log("Key: " + v.Key + "\t Value: " + v.Value + "");
        }
        Debug.Log("\n");
    }

    /// <summary>
    /// Removes all events and listeners; any object that registered must register again to hear
    /// anything.
    /// </summary>
    public void CleanUp() {
        eventDictionary.Clear();
    }
}
