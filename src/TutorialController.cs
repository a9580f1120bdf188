/*
 * Points a hint sprite at the board slot matching the first moving item, for the first few items
 * of each game. Update shows it when fewer than MAX_TUTORIAL_COUNT items have been removed and it
 * is not already showing; item selection, item removal, a wave change and game over hide it.
 * Hiding clears showing, so the next Update places it again on the current first item while the
 * count allows.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
    #region INTERNAL DATA
    private SpriteRenderer spriteRenderer;
    private int count;
    private bool showing;
    GameManager gameManager;
    EventDispatcher eventDispatcher;
    BoardController boardController;


    #endregion

    #region UNITY

    private void Awake() {
        CacheDependencies();
        RegisterListeners();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start() {
        Initialize();
    }



    #endregion

    #region CALLBACKS

    void Initialize() {
        count = 0;
        showing = false;
        HideTutorial();
    }

    void CacheDependencies() {
        gameManager = SingletonBehaviour<GameManager>.Instance;
        eventDispatcher = SingletonBehaviour<EventDispatcher>.Instance;
        boardController = FindObjectOfType<BoardController>();
    }

    void RegisterListeners() {
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.MainGameStarted,
            callback: OnMainGameStarted);
        // These lambdas ignore their argument but are typed to the payload each sender uses, since
        // the dispatcher only combines and invokes delegates of matching type.
        eventDispatcher.RegisterListener<string>(
            gameEvent: GameEvent.ItemSelected,
            callback: (itemType) => {
                HideTutorial();
            });
        eventDispatcher.RegisterListener<MovableItem>(
            gameEvent: GameEvent.AMovableItemRemoved,
            callback: (movableItemScript) => {
                OnAMovableItemRemoved();
            });
        eventDispatcher.RegisterListener<GameWave>(
            gameEvent: GameEvent.WaveChanged,
            callback: (newWave) => {
                OnWaveChanged();
            });
        eventDispatcher.RegisterListener(
            gameEvent: GameEvent.GameOvered,
            callback: OnGameOvered);
    }

    void Update() {
        if (count < MyConstants.MAX_TUTORIAL_COUNT && showing == false) {
            MovableItem firstMovableItemScript = gameManager.GetTheFirstMovableItem();
            if (firstMovableItemScript != null) {
                // Find the BoardController if it is not assigned
                if (boardController == null) {
                    boardController = FindObjectOfType<BoardController>();
                }
                if (boardController != null) {
                    // Get the first item position of the first movable item
                    Vector3 targetPos = boardController.GetItemPosition(firstMovableItemScript.ItemType);
                    ShowTutorial(targetPos);
                }
            }
        }
    }

    void ShowTutorial(Vector3 tutorialPos) {
        showing = true;
        // Subtracting (-0.5, 0.5, 0) moves the hint 0.5 right and 0.5 down; an item slot at (1, 2,
        // 0) puts it at (1.5, 1.5, 0).
        transform.position = tutorialPos - new Vector3(-0.5f, 0.5f, 0f);
        if (spriteRenderer != null) {
            spriteRenderer.enabled = true;
        }
    }

    public void HideTutorial() {
        showing = false;
        if (spriteRenderer != null) {
            spriteRenderer.enabled = false;
        }
    }

    void OnMainGameStarted() {
        count = 0;
    }

    void OnAMovableItemRemoved() {
        HideTutorial();
        // Counts removed items, not hints shown; with a limit of 3 the hint stops after the third
        // removal until MainGameStarted resets the count.
        count++;
    }

    void OnWaveChanged() {
        HideTutorial();
    }

    void OnGameOvered() {
        HideTutorial();
    }

    #endregion
}
