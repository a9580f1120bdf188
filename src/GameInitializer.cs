/*
 * Boots a scene. On wake it spawns the fade prefab. On Start it starts looping background sound
 * and builds a "Game Manager" object carrying GameManager, ResourceManager and AdsManager. The
 * conveyor, board and tutorial prefabs are then instantiated as children of that object. Finally
 * the initializer destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class GameInitializer : MonoBehaviour
{
  [SerializeField] private GameObject fadePrefab = null;
  [SerializeField] private GameObject boardPrefab = null;
  [SerializeField] private GameObject conveyorPrefab = null;
  [SerializeField] private GameObject tutorialPrefab = null;

  [SerializeField] private Sprite[] itemSprites = null;

  private void Awake()
  {
    Instantiate(fadePrefab);
    Fader.Fade(false, 1f);
  }

  private void Start()
  {
    SingletonBehaviour<SoundManager>.Instance.Play(MyConstants.BACKGROUND_SOUND, true);

    var gameManager = new GameObject("Game Manager");
    gameManager.AddComponent<GameManager>();
    // The sprites are assigned before the board prefab is created, because the board's setup reads
    // ResourceManager.Instance.ItemSprites.
    gameManager.AddComponent<ResourceManager>().Assign(itemSprites);
    gameManager.AddComponent<AdsManager>();

    var conveyor = Instantiate(conveyorPrefab);
    conveyor.transform.SetParent(gameManager.transform);

    var boardInitializer = Instantiate(boardPrefab);
    boardInitializer.transform.SetParent(gameManager.transform);

    var tutorial = Instantiate(tutorialPrefab);
    tutorial.transform.SetParent(gameManager.transform);

    Destroy(gameObject);
  }
}
