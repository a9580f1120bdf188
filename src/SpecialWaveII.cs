/*
 * Spawns waves in groups: each loop waits delayTime and then emits itemCount items that share one
 * random sprite, 0.35 seconds apart. The loop count counts groups, not items. With itemCount 2 and
 * loopCount 3, the wave spawns six items in three pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SpecialWaveII : GameWave
{
  public int itemCount = 2;

  public override IEnumerator Spawn(Vector3 position, Vector3[] itemPath, System.Action<MovableItem> onAMovableItemAdded)
  {
    int count = 0;
    var container = new GameObject("Spawned Objects").transform;

    while (true)
    {
      yield return new WaitForSeconds(delayTime);

      if (SingletonBehaviour<GameManager>.Instance.GameOver)
      {
        yield break;
      }

      // A fresh index is drawn for each group, so groups can differ while items within a group
      // match.
      var randomSpriteIndex = Random.Range(fromSprite, toSprite + 1);

      for (int i = 0; i < itemCount; i++)
      {
        var newItem = Instantiate(itemPrefab, position, Quaternion.identity);
        newItem.transform.SetParent(container);

        var newItemScript = newItem.GetComponent<MovableItem>();

        var itemSprites = SingletonBehaviour<ResourceManager>.Instance.ItemSprites;
        newItemScript.Assign(itemSprites[randomSpriteIndex], itemLifeTime, itemPath);

        if (onAMovableItemAdded != null) { onAMovableItemAdded(newItemScript); }

        // This pause also follows the last item of a group, so it adds to the next delayTime.
        yield return new WaitForSeconds(0.35f);
      }

      count++;
      if (count >= loopCount)
      {
        yield break;
      }
    }
  }
}
