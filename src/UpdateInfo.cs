/*
 * Polls the shared WinConditionsSO every frame and turns the status indicators on or off to match.
 * The level is won when the rope is tensioned, in the end zone and not overlapping; a tear ends it
 * as a loss. Either result ends the polling loop and starts a coroutine that waits for input.
 * Scene changes go through FadeManager.Instance.LoadScene, which ignores requests after the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateInfo : MonoBehaviour
{
    public GameObject isTight;

    public GameObject inTHeZone;

    public GameObject broke;

    public GameObject overlaping;

    public GameObject losing;

    public GameObject youWin;

    public WinConditionsSO winningConditions;

    
    public LevelData levelData;

    public string mainMenu = "MainMenu";
    public void Start()
    {
        StartCoroutine(UpdateInfoCor());

    }
    public IEnumerator UpdateInfoCor()
    {
        while (true)
        {
            // A tear takes priority over every other flag, because it is checked before any win
            // condition.
            if (!winningConditions.isTeared)
            {
                isTight.SetActive(winningConditions.isTensioned);
                inTHeZone.SetActive(winningConditions.isInEndZone);
                overlaping.SetActive(!winningConditions.isNotIntersecting);
                losing.SetActive(false);

                // Winning also requires no tear, which the outer check already ensures.
                if (winningConditions.isTensioned && winningConditions.isInEndZone && winningConditions.isNotIntersecting)
                {
                    youWin.SetActive(true);

                    //the game is finished
                    StartCoroutine(AfterWin());
                    yield break;
                }
            }
            else
            {
                isTight.SetActive(false);
                inTHeZone.SetActive(false);
                overlaping.SetActive(false);
                losing.SetActive(true);
                youWin.SetActive(false);

                //the game is finished
                StartCoroutine(AfterLosing());
                yield break;
            }

            // Restart reloads the scene at the stored progression index; Cancel goes to the main
            // menu.
            if (Input.GetButtonUp("Restart"))
            {
                FadeManager.Instance.LoadScene(levelData.SceneData[levelData.CurrentProgressionSceneIndex].SceneName);
            }

            if (Input.GetButtonUp("Cancel"))
            {
                FadeManager.Instance.LoadScene(mainMenu);
            }
            yield return null;
        }
    }

    IEnumerator AfterWin()
    {
        
        while (true)
        {
            // Yields first, so input is read starting from the frame after the win.
            yield return null;

            if (Input.GetButtonUp("Submit"))
            {
                levelData.CurrentProgressionSceneIndex++;
                // For example, with 3 scenes and index 2, the index becomes 3, which is not below
                // the length, so play returns to the main menu.
                if (levelData.CurrentProgressionSceneIndex >= levelData.SceneData.Length)
                {
                    FadeManager.Instance.LoadScene(mainMenu);
                }
                else
                {
                    FadeManager.Instance.LoadScene(levelData.SceneData[levelData.CurrentProgressionSceneIndex].SceneName);
                }
                // Stops here, so a second Submit during the fade does not advance the progression again.
                yield break;
            }

            if (Input.GetButtonUp("Cancel"))
            {
                FadeManager.Instance.LoadScene(mainMenu);
            }
        }
    }

    IEnumerator AfterLosing()
    {
        while (true)
        {
            // Here Restart or Submit go to the main menu, and Cancel reloads the current level
            // from the stored index.
            if (Input.GetButtonUp("Restart") || Input.GetButtonUp("Submit"))
            {
                FadeManager.Instance.LoadScene(mainMenu);
            }

            if (Input.GetButtonUp("Cancel"))
            {
                FadeManager.Instance.LoadScene(levelData.SceneData[levelData.CurrentProgressionSceneIndex].SceneName);
            }
            yield return null;
        }
    }
}
