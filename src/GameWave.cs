/*
 * Configures one wave of spawned movable items as an asset. Spawn is a coroutine: before each
 * spawn it waits delayTime and stops if the game is over. It then creates an item from itemPrefab
 * with a random sprite in the range and passes the item to the callback. It stops after loopCount
 * items.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu]
public class GameWave : ScriptableObject
{
  [Header("Game Wave")]
  public int loopCount = 0;
  public float delayTime = 0f;

  public int fromSprite = 0;
  public int toSprite = 0;

  [Header("Item Infos")]
  public float itemLifeTime = 0f;
  public GameObject itemPrefab = null;

  public virtual IEnumerator Spawn(Vector3 position, Vector3[] itemPath, System.Action<MovableItem> onAMovableItemAdded)
  {
    int count = 0;
    // Each run creates its own container object for the items it spawns.
    var container = new GameObject("Spawned Objects").transform;
    while (true)
    {
      yield return new WaitForSeconds(delayTime);

      if (SingletonBehaviour<GameManager>.Instance.GameOver)
      {
        yield break;
      }

      var newItem = Instantiate(itemPrefab, position, Quaternion.identity);
      newItem.transform.SetParent(container);

      var newItemScript = newItem.GetComponent<MovableItem>();
      // The integer Random.Range excludes its maximum, so +1 makes toSprite possible.
      var randomSpriteIndex = Random.Range(fromSprite, toSprite + 1);

      var itemSprites = SingletonBehaviour<ResourceManager>.Instance.ItemSprites;
      newItemScript.Assign(itemSprites[randomSpriteIndex], itemLifeTime, itemPath);

      if (onAMovableItemAdded != null) { onAMovableItemAdded(newItemScript); }

      count++;
      // The count is checked only after a spawn, so a loopCount of 0 still spawns one item. A
      // loopCount of 3 with a delay of 2 spawns items at about 2, 4 and 6 seconds.
      if (count >= loopCount)
      {
        yield break;
      }
    }
  }
}
