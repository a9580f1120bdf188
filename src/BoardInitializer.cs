/*
 * Builds a 5×5 grid of clickable cells centred on this object when it wakes, and each cell gets a
 * background sprite behind it. It then hands the grid to a new BoardController, adds BoardInput
 * and fires MainGameStarted. Afterwards it removes only this component and leaves the board object
 * in place.
 */
using UnityEngine;

public class BoardInitializer : MonoBehaviour
{
  [SerializeField] private Sprite itemBackgroundSprite = null;

  /// <summary>
  /// Cell pitch is size plus spacing: 1.8 + 0.48 = 2.28 across and 2 + 0.24 = 2.24 down.
  /// </summary>
  [SerializeField] private Vector2 itemSize = new Vector2(1.8f, 2f);
  [SerializeField] private Vector2 itemSpace = new Vector2(0.48f, 0.24f);

  private Item[,] items;

  private EventDispatcher eventDispatcher;

  void Awake()
  {
    CacheDependencies();

    InitializeBoard();
  }

  private void CacheDependencies()
  {
    eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
  }

  private void InitializeBoard()
  {
    int row = 5;
    int col = 5;

    // Initial Items
    items = new Item[row, col];

    // Calculate position and spawn Items
    Vector3 initialPosition = new Vector3(-(float)col / 2 * (itemSize.x + itemSpace.x) + (itemSize.x + itemSpace.x) / 2 + transform.position.x,
      (float)row / 2 * (itemSize.y + itemSpace.y) - (itemSize.y + itemSpace.y) / 2 + transform.position.y);

    for (int i = 0; i < row; i++)
    {
      for (int j = 0; j < col; j++)
      {
        // Create Item
        var newItem = new GameObject(string.Format("Item[{0}][{1}]", i, j));
        newItem.transform.position = initialPosition + new Vector3(j * (itemSize.x + itemSpace.x),
          -i * (itemSize.y + itemSpace.y));

        // BoxCollider 2D
        var itemCollider2D = newItem.AddComponent<BoxCollider2D>();
        // The trigger collider matches the cell size, so BoardInput's point raycast can find the
        // cell under the pointer.
        itemCollider2D.isTrigger = true;
        itemCollider2D.size = new Vector2(itemSize.x, itemSize.y);

        // Sprite Renderer
        SpriteRenderer itemSpriteRenderer = newItem.AddComponent<SpriteRenderer>();
        itemSpriteRenderer.sprite = null;
        itemSpriteRenderer.enabled = true;
        itemSpriteRenderer.sortingLayerName = "Item";
        itemSpriteRenderer.sortingOrder = 1;

        // Create Item Background
        var itemBackground = new GameObject("Item Background");

        // Sprite Renderer
        var itemBackgroundSpriteRenderer = itemBackground.AddComponent<SpriteRenderer>();
        itemBackgroundSpriteRenderer.sprite = itemBackgroundSprite;
        itemBackgroundSpriteRenderer.enabled = true;
        itemBackgroundSpriteRenderer.sortingLayerName = "Item";
        // Order 0 puts the background behind the cell's face, which uses order 1 on the same
        // layer.
        itemBackgroundSpriteRenderer.sortingOrder = 0;

        itemBackground.transform.SetParent(newItem.transform, false);

        // Assign Item
        var item = newItem.AddComponent<Item>();
        // Passes the row as X and the column as Y.
        item.Assign(i, j);

        items[i, j] = item;

        // Add tag
        newItem.tag = MyConstants.ITEM_TAG;

        // Set Parent
        newItem.transform.SetParent(gameObject.transform);
      }
    }

    OnBoardInitialized();
  }

  private void OnBoardInitialized()
  {
    // Both components are added before the event fires, because AddComponent runs their Awake at
    // once. Their MainGameStarted listeners are therefore in place when the event is triggered.
    gameObject.AddComponent<BoardController>().Assign(items);
    gameObject.AddComponent<BoardInput>();

    eventDispatcher.TriggerEvent(GameEvent.MainGameStarted);
    Destroy(this);
  }
}
