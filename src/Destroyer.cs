/*
 * Ends the game when a movable item enters this trigger, giving the object a short punch-scale
 * shake.
 */
using UnityEngine;
using DG.Tweening;

public class Destroyer : MonoBehaviour
{
  public void OnTriggerEnter2D(Collider2D other)
  {
    if (other.CompareTag(MyConstants.MOVABLE_ITEM_TAG))
    {
      // Kills any running tween and resets the scale, so repeated hits always punch from scale 1.
      transform.DOKill();
      transform.localScale = Vector3.one;
      transform.DOPunchScale(Vector3.one * 0.1f, 0.1f, 10, 1);

      SingletonBehaviour<EventDispatcher>.Instance.TriggerEvent(GameEvent.GameOvered);
    }
  }
}
