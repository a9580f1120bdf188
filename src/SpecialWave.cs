/*
 * Spawns like GameWave, but it picks the sprite index once per run. Every item in the wave
 * therefore shares one randomly chosen sprite from fromSprite to toSprite inclusive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SpecialWave : GameWave
{
  public override IEnumerator Spawn(Vector3 position, Vector3[] itemPath, System.Action<MovableItem> onAMovableItemAdded)
  {
    int count = 0;
    var container = new GameObject("Spawned Objects").transform;

    // The index is chosen before the loop, so it stays fixed for the whole run.
    var spriteIndex = Random.Range(fromSprite, toSprite + 1);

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

      var itemSprites = SingletonBehaviour<ResourceManager>.Instance.ItemSprites;
      newItemScript.Assign(itemSprites[spriteIndex], itemLifeTime, itemPath);

      if (onAMovableItemAdded != null) { onAMovableItemAdded(newItemScript); }

      count++;
      if (count >= loopCount)
      {
        yield break;
      }
    }
  }
}
