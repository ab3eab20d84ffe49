/*
 * Runs the two-button main menu. Vertical input selects Start (index 0) or Quit (index 1), with a
 * 0.2 s lockout after each move, and Submit acts on the current selection. Input is ignored while
 * MenuController reports a fade in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private MenuButtonController _startGameButton;

    [SerializeField]
    private MenuButtonController _quitGameButton;

    [SerializeField]
    private MenuController _menuController;

    private int _currentSelection;

    private bool _wait;

    // Start is called before the first frame update
    void Start()
    {
        _startGameButton.Highlight();
        _quitGameButton.Unhighlight();
    }

    // Update is called once per frame
    void Update()
    {
        if(_wait || !_menuController.InputAvailable)
        {
            return;
        }

        // A downward axis value selects Quit and an upward value selects Start; there is no
        // wrapping between them.
        if(Input.GetAxis("Vertical") < 0)
        {
            _startGameButton.Unhighlight();
            _quitGameButton.Highlight();
            _currentSelection = 1;

            // _wait blocks input until Wait clears it, so holding the stick moves the selection
            // once every 0.2 s instead of every frame.
            _wait = true;
            StartCoroutine(Wait(0.2f));
        }

        if(Input.GetAxis("Vertical") > 0)
        {
            _startGameButton.Highlight();
            _quitGameButton.Unhighlight();
            _currentSelection = 0;

            _wait = true;
            StartCoroutine(Wait(0.2f));
        }

        // Submit is read as an axis, so the selection is triggered on every frame the axis is
        // positive.
        if(Input.GetAxis("Submit") > 0)
        {
            if(_currentSelection == 0)
            {
                StartGame();
            }
            if(_currentSelection == 1)
            {
                Exit();
            }
        }
    }

    IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        _wait = false;
    }

    public void StartGame()
    {
        _menuController.StartGame();
    }

    public void Exit()
    {
        Application.Quit();
    }
}
