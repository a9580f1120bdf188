/*
 * Feeds waves of items onto the path for one game. MainGameStarted resets the wave index and
 * restarts the Spawn coroutine, which runs a wave, waits until GameManager reports no movable item
 * left, then moves to the next wave. GameOvered clears isSpawning, which the loop reads only
 * between waves. Added items and wave changes go out through the event dispatcher.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Spawner : MonoBehaviour {
    #region INTERNAL DATA

    [SerializeField] GameObject movableItemPrefab = null;
    [SerializeField] DOTweenPath path = null;
    [SerializeField] GameWave[] gameWaves = null;
    /// <summary>
    /// Wave played first on each start; it must be a valid index into gameWaves.
    /// </summary>
    [SerializeField] int startIndex = 0;
    bool isSpawning = false;
    int currentWaveIndex;
    EventDispatcher eventDispatcher;

    #endregion

    #region UNITY
    private void Awake() {
        CacheDependencies();
        RegisterListeners();
    }

    #endregion

    #region CALLBACKS

    void CacheDependencies() {
        eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    }

    void RegisterListeners() {
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.MainGameStarted,
            callback: OnMainGameStarted);
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.GameOvered,
            callback: OnGameOvered);
    }

    void Initialize() {
        isSpawning = true;
        currentWaveIndex = startIndex;
    }

    /// <summary>
    /// Needs at least one waypoint in path and a non-empty gameWaves, which OnMainGameStarted
    /// checks before starting this.
    /// </summary>
    IEnumerator Spawn() {
        // Get startPosition
        Vector3 startPosition = path.wps[0];

        // Start with the first wave
        eventDispatcher.TriggerEvent(
                gameEvent: GameEvent.WaveChanged,
                arg1: gameWaves[currentWaveIndex]);

        while (true) {
            if (isSpawning) {
                GameWave currentWave = gameWaves[currentWaveIndex];
                yield return StartCoroutine(currentWave.Spawn(
                    position: startPosition,
                    itemPath: path.wps.ToArray(),
                    onAMovableItemAdded: (newItemScript) => {
                        // Announce the new movable item
                        eventDispatcher.TriggerEvent(
                            gameEvent: GameEvent.AMovableItemAdded,
                            arg1: newItemScript);
                        // Killing and resetting the scale before each punch keeps punches from
                        // items added close together from stacking and leaving the spawner at a
                        // wrong size.
                        transform.DOKill();
                        transform.localScale = Vector3.one;
                        transform.DOPunchScale(Vector3.one * 0.05f, 0.2f, 10, 1f);
                    }));
                // waiting for turn when no item is left
                yield return new WaitUntil(() => SingletonBehaviour<GameManager>.Instance.GetTheFirstMovableItem() == null);
                // A game over empties the list too; the next wave must not be dealt onto the
                // hidden board.
                if (!isSpawning) {
                    break;
                }

                // Next wave
                currentWaveIndex++;
                // Repeat the last wave when the list is runout
                if (currentWaveIndex > gameWaves.Length - 1) {
                    // Example: with three waves starting at index 0 the order is 0, 1, 2, 2, 2 and
                    // so on, with WaveChanged sent only for 0, 1 and 2.
                    currentWaveIndex = gameWaves.Length - 1;
                }
                // Change GameWave Event
                else {
                    eventDispatcher.TriggerEvent(
                                gameEvent: GameEvent.WaveChanged,
                                arg1: gameWaves[currentWaveIndex]);
                }
            }
            // Stop Spawning
            else {
                break;
            }
        }
    }

    private void OnMainGameStarted() {
        Initialize();

        if (gameWaves.Length > 0) {
            // Stops an earlier Spawn loop and the wave coroutine it started on this component, so
            // a replay does not run two loops at once.
            StopAllCoroutines();
            StartCoroutine(Spawn());
        }
    }

    void OnGameOvered() {
        // Does not stop the wave already spawning; the flag is only read once the board empties.
        isSpawning = false;
        Debug.Log("CurrentWaveIndex: " + currentWaveIndex);
    }

    #endregion
}
