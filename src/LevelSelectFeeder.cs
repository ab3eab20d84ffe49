/*
 * Builds a horizontal strip of selection items, one for each LevelData scene, spaced _iconWidth +
 * _itemSpacing apart. Left and right input scroll the whole strip by one slot in a coroutine, and
 * _inTransition blocks further input until the slide and a short pause end. Submit writes the
 * chosen index into LevelData.CurrentProgressionSceneIndex and asks MenuController to load that
 * scene. Cancel returns to the main menu. All input is ignored while MenuController reports input
 * unavailable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectFeeder : MonoBehaviour
{
    [SerializeField]
    private LevelData _levelData;
    
    [SerializeField]
    private Transform _levelSelectContainer;
    
    [SerializeField]
    private GameObject _selectionItemPrefab;
    
    [SerializeField]
    private float _itemSpacing;
    
    [SerializeField]
    private float _transitionSpeed;
    
    [SerializeField]
    private MenuController _menuController;

    private int _currentLevelPosition;

    private List<GameObject> _levelSelectItems;

    private float _iconWidth;

    private bool _inTransition;

    private void Awake()
    {
        _levelSelectItems = new List<GameObject>();
        // One slot's width is twice the prefab Icon's sizeDelta.x, so a 100-unit icon with spacing
        // 20 gives slots 220 units apart.
        _iconWidth = _selectionItemPrefab.transform.Find("Icon").GetComponent<RectTransform>().sizeDelta.x * 2;
        _inTransition = false;
    }

    private void Start()
    {
        
        PopulateView();
        _currentLevelPosition = RetrieveCurrentLevelPosition();
        _levelSelectItems[0].GetComponent<LevelSelectItemController>().ShowHighlight();

    }

    int RetrieveCurrentLevelPosition()
    { 
        // -1 is the default that means the key has never been saved; the first run stores 0.
        if (PlayerPrefs.GetInt("CurrentLevel", -1) == -1)
        {
            PlayerPrefs.SetInt("CurrentLevel", 0);
        }
        return PlayerPrefs.GetInt("CurrentLevel");
    }

    private void Update()
    {
        CheckInput();
    }

    private void CheckInput()
    {
        if (_inTransition || !_menuController.InputAvailable)
        {
            return;
        }

        // The bounds checks keep the position between 0 and SceneData.Length - 1, so the strip
        // cannot scroll past either end.
        if (Input.GetAxis("Horizontal") < 0 && _currentLevelPosition > 0)
        {
            _currentLevelPosition--;
            StartTransition(-1);
        }

        if (Input.GetAxis("Horizontal") > 0 && _currentLevelPosition < _levelData.SceneData.Length - 1)
        {
            _currentLevelPosition++;
            StartTransition(1);
        }

        if (Input.GetButtonDown("Submit"))
        {
            var sceneName = _levelData.SceneData[_currentLevelPosition].SceneName;

            // Stored in the shared LevelData asset so the level scene can later restart or advance
            // from this index.
            _levelData.CurrentProgressionSceneIndex = _currentLevelPosition;
            _menuController.LoadScene(sceneName);
        }

        if (Input.GetButton("Cancel"))
        {
            _menuController.BackToMainMenu();
        }
    }

    //smooth transition animation

    private void StartTransition(float direction)
    {
        StartCoroutine(StartTransitionCor(direction));
    }

    private IEnumerator StartTransitionCor(float direction)
    {
        float transitionDistance = _iconWidth + _itemSpacing;
        float currentTransitionDistance = transitionDistance;
        _inTransition = true;

        // The position was already changed before this coroutine started, so subtracting the
        // direction finds the item that was highlighted before.
        _levelSelectItems[_currentLevelPosition - (int)direction].GetComponent<LevelSelectItemController>().HideHighlight();

        while (currentTransitionDistance > 0)
        {
            // Each frame moves a share of one slot set by _transitionSpeed. With a slot of 220,
            // speed 2 and a frame of 0.02 s, that is 8.8 units. When only 5 units are left, the
            // step is cut to 5, so the total travel is exactly one slot.
            float distance = transitionDistance * _transitionSpeed * direction * Time.deltaTime;
            //to make sure the transitions are not too long
            if (currentTransitionDistance < Mathf.Abs(distance))
            {
                distance = currentTransitionDistance * direction;
            }
            currentTransitionDistance -= Mathf.Abs(distance);
            ResetSelectionItems(distance);
            yield return new WaitForEndOfFrame();
        }
        _levelSelectItems[_currentLevelPosition].GetComponent<LevelSelectItemController>().ShowHighlight();
        // Brief pause after the slide before input is accepted again.
        yield return new WaitForSeconds(0.2f);
        _inTransition = false;
    }

    private void ResetSelectionItems(float distance)
    {
        for (int i = 0; i < _levelData.SceneData.Length; i++)
        {
            Vector3 pos = _levelSelectItems[i].transform.localPosition;
            // Moving right (a positive distance) shifts every item left, so the selected item
            // slides toward the container's origin.
            pos.x -= distance;
            _levelSelectItems[i].transform.localPosition = pos;
        }
    }

    private void PopulateView()
    {
        for (int i = 0; i < _levelData.SceneData.Length; i++)
        {
            GameObject selectionItem = GenerateSelectionItem(_levelData.SceneData[i]);
            selectionItem.transform.parent = _levelSelectContainer;
            // Item i starts at x = i times the slot width, with item 0 at the origin.
            selectionItem.transform.localPosition = new Vector3((_iconWidth + _itemSpacing)*i, 0, 0);
            _levelSelectItems.Add(selectionItem);
        }
    }

    GameObject GenerateSelectionItem(SceneData sceneData)
    {
        var item = Instantiate(_selectionItemPrefab);
        var itemCon = item.GetComponent<LevelSelectItemController>();
        itemCon.SetIcon(sceneData.SceneIcon);
        itemCon.SetText(sceneData.SceneVisualName);
        return item;
    }
}
