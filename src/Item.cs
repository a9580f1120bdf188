/*
 * Represents one board cell that flips between a blank face and its sprite. Show and Hide play a
 * two-half rotation tween, swapping the sprite at the midpoint. Select reports the cell's type and
 * plays a squeeze. CanTouch allows touches only when the cell is shown and no tween is moving its
 * transform.
 */
using UnityEngine;
using DG.Tweening;

public class Item : MonoBehaviour
{
  public int X { get; private set; }    // Position in Grid
  public int Y { get; private set; }

  /// <summary>
  /// The type is the name of the sprite last given to SetSprite.
  /// </summary>
  public string ItemType { get { return itemSprite.name == null ? "null" : itemSprite.name; } }
  public bool IsShow { get; private set; }

  private Sprite itemSprite;
  private SpriteRenderer spriteRenderer;
  private Tweener tweener;

  private EventDispatcher eventDispatcher;
  private SoundManager soundManager;

  public void Assign(int x, int y)
  {
    X = x;
    Y = y;

    IsShow = false;
  }

  private void Awake()
  {
    CacheDependencies();
  }

  private void CacheDependencies()
  {
    eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    soundManager = SingletonBehaviour<SoundManager>.Instance;
    spriteRenderer = GetComponent<SpriteRenderer>();
  }

  public void SetSprite(Sprite sprite)
  {
    itemSprite = sprite;
  }

  public void Select()
  {
    eventDispatcher.TriggerEvent(GameEvent.ItemSelected, ItemType);

    transform.DOScale(new Vector3(0.8f, 0.8f), 0.2f).OnComplete(delegate
    {
      transform.localScale = Vector3.one;
    });

    soundManager.Play(MyConstants.CLICK_SOUND, false);
  }

  public void Show()
  {
    // Completing before killing lets a pending OnComplete run, so the sprite and IsShow reach
    // their final state.
    if (tweener != null && tweener.IsPlaying())
    {
      tweener.Complete();
      tweener.Kill();
    }

    transform.eulerAngles = Vector3.zero;
    spriteRenderer.sprite = null;

    // Only the first half-turn is stored in tweener. IsShow becomes true at the midpoint, but
    // CanTouch still refuses touches until the second half-turn ends.
    tweener = transform.DORotate(new Vector3(0, 90), MyConstants.ITEM_ANIMATION_TIME / 2).OnComplete(delegate
    {
      spriteRenderer.sprite = itemSprite;
      transform.DORotate(Vector3.zero, MyConstants.ITEM_ANIMATION_TIME / 2);

      transform.localScale = Vector3.one;
      IsShow = true;
    });
  }

  public void ShowImmediately()
  {
    if (tweener != null && tweener.IsPlaying())
    {
      tweener.Complete();
      tweener.Kill();
    }

    spriteRenderer.sprite = itemSprite;
    transform.rotation = Quaternion.identity;
    transform.localScale = Vector3.one;

    IsShow = true;
  }

  public void HideImmediately()
  {
    if (tweener != null && tweener.IsPlaying())
    {
      tweener.Complete();
      tweener.Kill();
    }

    spriteRenderer.sprite = null;
    transform.rotation = Quaternion.identity;
    transform.localScale = Vector3.one;

    IsShow = false;
  }

  public void Hide()
  {
    if (tweener != null && tweener.IsPlaying())
    {
      tweener.Complete();
      tweener.Kill();
    }

    transform.eulerAngles = Vector3.zero;
    spriteRenderer.sprite = itemSprite;

    // Mirrors Show, turning around the x axis and blanking the sprite at the midpoint.
    tweener = transform.DORotate(new Vector3(90, 0), MyConstants.ITEM_ANIMATION_TIME / 2).OnComplete(delegate
    {
      spriteRenderer.sprite = null;
      transform.DORotate(Vector3.zero, MyConstants.ITEM_ANIMATION_TIME / 2);

      IsShow = false;
    });
  }

  public bool CanTouch()
  {
    return !DOTween.IsTweening(transform) && IsShow;
  }
}
