using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps score and high score and tracks the movable items that are alive, all driven through
/// EventDispatcher events. Score resets on Start and on each MainGameStarted, and the high score is
/// saved in PlayerPrefs. Selecting a board item removes the oldest movable item of the same type. A
/// wave change removes items whose sprite index falls below the new wave's range. GameOvered sets
/// GameOver, which the wave coroutines poll, and clears all items. MainGameClosed wipes the listed
/// events from the dispatcher.
/// </summary>
public class GameManager : SingletonBehaviour<GameManager>
{
  private int score;
  private int highScore;
  public GameWave CurrentWave { get { return currentWave; } }
  public bool GameOver { get; private set; }

  private GameWave currentWave;
  private EventDispatcher eventDispatcher;
  private SoundManager soundManager;

  /// <summary>
  /// Items are kept in the order they were added, so index 0 is the oldest one still tracked.
  /// </summary>
  private List<MovableItem> movableItems = new List<MovableItem>();

  protected override void Awake()
  {
    base.Awake();

    CacheDependencies();
    RegisterListeners();
  }

  private void Start()
  {
    Initialize();
  }

  private void CacheDependencies()
  {
    eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    soundManager = SingletonBehaviour<SoundManager>.Instance;
  }

  private void Initialize()
  {
    score = 0;
    highScore = PlayerPrefs.GetInt("HighScore", 0);
    GameOver = false;

    eventDispatcher.TriggerEvent(GameEvent.ScoreChanged, 0);
    eventDispatcher.TriggerEvent(GameEvent.HighScoreChanged, highScore);
  }

  private void RegisterListeners()
  {
    eventDispatcher.RegisterListener(GameEvent.MainGameStarted, Initialize);

    eventDispatcher.RegisterListener<int>(GameEvent.ScoreIncreased, OnScoreIncreased);

    eventDispatcher.RegisterListener<string>(GameEvent.ItemSelected, OnItemSelected);
    eventDispatcher.RegisterListener<MovableItem>(GameEvent.AMovableItemAdded, OnAMovableItemAdded);
    eventDispatcher.RegisterListener<MovableItem>(GameEvent.AMovableItemRemoved, OnAMovableItemRemoved);
    eventDispatcher.RegisterListener<GameWave>(GameEvent.WaveChanged, OnWaveChanged);

    eventDispatcher.RegisterListener(GameEvent.GameOvered, OnGameOvered);
    eventDispatcher.RegisterListener(GameEvent.MainGameClosed, RemoveListeners);
  }

  /// <summary>
  /// Removes these events completely, including the listeners that other components registered on
  /// them.
  /// </summary>
  private void RemoveListeners()
  {
    eventDispatcher.RemoveEvent(GameEvent.ScoreIncreased);
    eventDispatcher.RemoveEvent(GameEvent.ScoreChanged);
    eventDispatcher.RemoveEvent(GameEvent.HighScoreChanged);
    eventDispatcher.RemoveEvent(GameEvent.ItemSelected);
    eventDispatcher.RemoveEvent(GameEvent.AMovableItemAdded);
    eventDispatcher.RemoveEvent(GameEvent.AMovableItemRemoved);
    eventDispatcher.RemoveEvent(GameEvent.WaveChanged);
    eventDispatcher.RemoveEvent(GameEvent.PopUpShowed);
    eventDispatcher.RemoveEvent(GameEvent.PopUpHided);
    eventDispatcher.RemoveEvent(GameEvent.MainGameStarted);
    eventDispatcher.RemoveEvent(GameEvent.MainGameClosed);
    eventDispatcher.RemoveEvent(GameEvent.GameOvered);
  }

  private void OnScoreIncreased(int amount)
  {
    score += amount;

    // Example: a high score of 10, a score of 8, then +5 gives 13. The game saves 13 and fires
    // HighScoreChanged before ScoreChanged.
    if (score > highScore)
    {
      highScore = score;

      PlayerPrefs.SetInt("HighScore", highScore);
      eventDispatcher.TriggerEvent(GameEvent.HighScoreChanged, highScore);
    }

    eventDispatcher.TriggerEvent(GameEvent.ScoreChanged, score);
  }

  private void OnAMovableItemAdded(MovableItem item)
  {
    movableItems.Add(item);
    soundManager.Play(MyConstants.ITEM_ADDED_SOUND, false);
  }

  private void OnAMovableItemRemoved(MovableItem item)
  {
    movableItems.Remove(item);
    item.DestroyMovableItem();
  }

  private void OnWaveChanged(GameWave newWave)
  {
    currentWave = newWave;

    var removeItemList = new List<MovableItem>();
    foreach (var item in movableItems)
    {
      // Treats the sprite name as a number, so sprite names must be numeric for this conversion to
      // succeed.
      var itemSpriteIndex = System.Convert.ToInt32(item.ItemType);
      if (itemSpriteIndex < currentWave.fromSprite)
      {
        item.DestroyImmediately();
        removeItemList.Add(item);
      }
    }
    // Removals wait for a second pass, because changing a List inside its own foreach throws.
    foreach (var item in removeItemList)
    {
      movableItems.Remove(item);
    }
  }

  private void OnItemSelected(string itemType)
  {
    var desiredMovableItem = GetMovableItem(itemType);
    if (desiredMovableItem != null)
    {
      // Removal goes through the event rather than a direct call. OnAMovableItemRemoved then
      // untracks and destroys the item, and any other listeners are told as well.
      eventDispatcher.TriggerEvent(GameEvent.AMovableItemRemoved, desiredMovableItem);
    }
  }

  private void OnGameOvered()
  {
    GameOver = true;
    ClearMovableItems();
    soundManager.Play(MyConstants.GAME_OVER_SOUND, false);
  }

  /// <summary>
  /// Returns the earliest-added item of this type, or null if there is none.
  /// </summary>
  private MovableItem GetMovableItem(string itemType)
  {
    foreach (var item in movableItems)
    {
      if (item.ItemType == itemType)
      {
        return item;
      }
    }

    return null;
  }

  public MovableItem GetTheFirstMovableItem()
  {
    return movableItems.Count > 0 ? movableItems[0] : null;
  }

  private void ClearMovableItems()
  {
    foreach (var item in movableItems)
    {
      item.DestroyImmediately();
    }
    movableItems.Clear();
  }
}
