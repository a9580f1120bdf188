/*
 * Keeps the board's grid of Item cells and deals a new face to every cell whenever the board is
 * shown. Item references come from Assign, and sprites from ResourceManager. A WaveChanged event
 * stores the wave and reshuffles the board. MainGameStarted shows the board, and GameOvered hides
 * it. Until a wave has arrived, ShowBoard does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardController : MonoBehaviour
{
  private Item[,] items;
  private Sprite[] itemSprites;
  private GameWave currentWave;

  private EventDispatcher eventDispatcher;

  public void Assign(Item[,] items)
  {
    this.items = items;

    itemSprites = SingletonBehaviour<ResourceManager>.Instance.ItemSprites;
  }

  private void Awake()
  {
    CacheDependencies();
    RegisterListeners();
  }

  private void CacheDependencies()
  {
    eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
  }

  private void RegisterListeners()
  {
    eventDispatcher.RegisterListener(GameEvent.MainGameStarted, ShowBoard);
    eventDispatcher.RegisterListener<GameWave>(GameEvent.WaveChanged, OnWaveChanged);
    eventDispatcher.RegisterListener(GameEvent.GameOvered, HideBoard);
  }

  /// <summary>
  /// Returns the position of the first cell whose sprite name equals itemType; if no cell matches,
  /// it falls back to the cell at [1, 1].
  /// </summary>
  public Vector3 GetItemPosition(string itemType)
  {
    foreach (var item in items)
    {
      if (item.ItemType == itemType)
      {
        return item.transform.position;
      }
    }

    return this.items[1, 1].transform.position;
  }

  public void ShowBoard()
  {
    if (currentWave == null)
    {
      return;
    }

    // Builds the wave's inclusive index list, from fromSprite to toSprite. Each cell then draws
    // one index without replacement, so no two cells share a sprite. The range must hold at least
    // as many indices as there are cells: from 0 to 24 gives exactly 25 for a 5×5 grid.
    var range = new List<int>();
    var from = currentWave.fromSprite;
    var to = currentWave.toSprite;
    for (var i = from; i <= to; i++)
    {
      range.Add(i);
    }

    foreach (var item in items)
    {
      var randomIndex = Random.Range(0, range.Count);
      item.SetSprite(itemSprites[range[randomIndex]]);
      range.RemoveAt(randomIndex);

      item.Show();
    }
  }

  private void HideBoard()
  {
    foreach (var item in items)
    {
      item.Hide();
    }
  }

  private void OnWaveChanged(GameWave newWave)
  {
    currentWave = newWave;
    ShowBoard();
  }
}
