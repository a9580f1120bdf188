/*
 * Turns left mouse clicks on board cells into selections. Clicks only count between
 * MainGameStarted and GameOvered, and not while a popup is shown. A selected cell announces
 * itself, and then the whole board is reshuffled through the BoardController on the same object.
 */
using UnityEngine;

public class BoardInput : MonoBehaviour
{
  /// <summary>
  /// Starts false, so clicks are ignored until MainGameStarted switches input on.
  /// </summary>
  private bool canInput = false;

  private BoardController controler;
  private EventDispatcher eventDispatcher;

  private void Awake()
  {
    CacheDependencies();
    RegisterListeners();
  }

  void CacheDependencies()
  {
    eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
    controler = GetComponent<BoardController>();
  }

  void RegisterListeners()
  {
    eventDispatcher.RegisterListener(GameEvent.MainGameStarted, OnMainGameStarted);
    eventDispatcher.RegisterListener(GameEvent.PopUpShowed, OnPopUpShowed);
    eventDispatcher.RegisterListener(GameEvent.PopUpHided, OnPopUpHided);

    eventDispatcher.RegisterListener(GameEvent.GameOvered, OnGameOvered);
  }

  void Update()
  {
    if (canInput)
    {
      if (Input.GetMouseButtonDown(0))
      {
        OnSelectItem();
      }
    }
  }

  void OnSelectItem()
  {
    var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    // A raycast with a zero direction only reports the collider that lies under the click point.
    RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero);

    if (hit.transform && hit.transform.tag == MyConstants.ITEM_TAG)
    {
      var item = hit.transform.GetComponent<Item>();
      // Skips cells that are hidden or still animating.
      if (item.CanTouch())
      {
        item.Select();
        // Every successful pick redeals all cells, not just the one that was clicked.
        controler.ShowBoard();
      }
    }
  }

  void OnPopUpShowed()
  {
    canInput = false;
  }

  void OnPopUpHided()
  {
    canInput = true;
  }

  void OnMainGameStarted()
  {
    canInput = true;
  }

  void OnGameOvered()
  {
    canInput = false;
  }
}
