/*
 * Drives one item along a curved path and retires it. Assign starts a linear Catmull-Rom path
 * tween over lifeTime seconds, and a game-over event pauses it. An item leaves either through
 * DestroyMovableItem, which animates upward and then awards one point, or DestroyImmediately,
 * which just shrinks away; both first go through OnDestroying.
 */
using DG.Tweening;
using UnityEngine;

public class MovableItem : MonoBehaviour {
    private Tweener tweener;
    private SpriteRenderer spriteRenderer;
    private EventDispatcher eventDispatcher;

    /// <summary>
    /// Taken from the sprite's name in Assign, so items are matched by sprite name.
    /// </summary>
    public string ItemType { get; private set; }
    public bool IsDestroy { get; private set; }
    
    public void Assign(Sprite sprite, float lifeTime, Vector3[] path) {
        spriteRenderer.sprite = sprite;
        ItemType = sprite.name;
        IsDestroy = false;

        tweener = transform
            .DOPath(path, lifeTime, PathType.CatmullRom)
            .SetEase(Ease.Linear);
    }

    #region UNITY

    /// <summary>
    /// Runs before Assign, which relies on spriteRenderer being set here.
    /// </summary>
    private void Awake() {
        CacheDependencies();
        spriteRenderer = GetComponent<SpriteRenderer>();
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.GameOvered,
            callback: OnGameOvered);
    }

    #endregion

    #region CALLBACKS

    private void CacheDependencies() {
        eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    }

    public void DestroyMovableItem() {
        OnDestroying();

        transform.localScale = new Vector2(1.5f, 1.5f);
        transform
            .DOScale(Vector3.zero, 0.5f);
        // The scale tween ends after 0.5 s but this move ends at 0.6 s, so the object is destroyed
        // and the point awarded 0.1 s after it has fully shrunk.
        transform.DOMove(new Vector3(0f, 6.2f), 0.6f)
            .OnComplete(OnComplete);

        void OnComplete() {
            // Unity destroys the object at the end of the frame, so the ScoreIncreased trigger
            // below still runs; its int argument reaches only CallBack<int> listeners.
            Destroy(gameObject);
            // Increase score
            eventDispatcher.TriggerEvent(
                gameEvent: GameEvent.ScoreIncreased,
                arg1: 1);
        }
    }
    
    public void DestroyImmediately() {
        OnDestroying();

        transform.DOScale(Vector3.zero, 0.5f)
            .OnComplete(OnComplete);

        void OnComplete() {
            Destroy(gameObject);
        }
    }

    void OnDestroying() {
        IsDestroy = true;
        // Kills every tween on the transform, including the path tween, so it does not fight the
        // exit animations that follow.
        transform.DOKill();
        // The dispatcher outlives this item, so without this removal a later GameOvered would
        // still call into it.
        eventDispatcher.RemoveListener(
            gameEvent: GameEvent.GameOvered,
            callback: OnGameOvered);
    }

    void OnGameOvered() {
        tweener.Pause();
    }
    
    public override string ToString()
    {
        return ItemType;
    }
    #endregion
}
