/*
 * Switches between the main menu and level-select containers by fading each one's CanvasGroup
 * alpha. Each container needs a CanvasGroup component. While a switch runs, InputAvailable is
 * false, and MainMenuController and LevelSelectFeeder check it before they read input. LoadScene
 * fades out the level select and then passes control to FadeManager for the screen fade and scene
 * load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    [SerializeField]
    private GameObject _mainMenuContainer;

    [SerializeField]
    private GameObject _levelSelectContainer;

    [SerializeField]
    private float _fadeInDurection;

    [SerializeField]
    private float _fadeOutDuration;

    private bool _inputAvailable;

    public bool InputAvailable
    {
        get { return _inputAvailable; }
    }

    private void Start()
    {
        _mainMenuContainer.SetActive(true);
        _levelSelectContainer.SetActive(false);

        _inputAvailable = true;
    }

    public void StartGame()
    {
        StartCoroutine(StartGameCor());
    }

    public void BackToMainMenu()
    {
        StartCoroutine(BackToMainMenuCor());
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(LoadSceneCor(sceneName));
    }

    IEnumerator StartGameCor()
    {
        // Input is locked before the fade and unlocked only after the new container has fully
        // faded in.
        _inputAvailable = false;
        yield return StartCoroutine(FadeOut(_mainMenuContainer.GetComponent<CanvasGroup>()));
        _mainMenuContainer.SetActive(false);
        _levelSelectContainer.SetActive(true);
        yield return StartCoroutine(FadeIn(_levelSelectContainer.GetComponent<CanvasGroup>()));
        _inputAvailable = true;
    }

    IEnumerator BackToMainMenuCor()
    {
        _inputAvailable = false;
        yield return StartCoroutine(FadeOut(_levelSelectContainer.GetComponent<CanvasGroup>()));
        _levelSelectContainer.SetActive(false);
        _mainMenuContainer.SetActive(true);
        yield return StartCoroutine(FadeIn(_mainMenuContainer.GetComponent<CanvasGroup>()));
        _inputAvailable = true;
    }

    IEnumerator LoadSceneCor(string sceneName)
    {
        // Input is not unlocked again on this path, because the scene is replaced after
        // FadeManager finishes.
        _inputAvailable = false;
        yield return StartCoroutine(FadeOut(_levelSelectContainer.GetComponent<CanvasGroup>()));

        FadeManager.Instance.LoadScene(sceneName);
    }

    IEnumerator FadeOut(CanvasGroup canvasGroup)
    {
        float timer = _fadeOutDuration;
        while (timer > 0)
        {
            // Alpha falls linearly from 1 toward 0 over _fadeOutDuration.
            canvasGroup.alpha = timer / _fadeOutDuration;
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator FadeIn(CanvasGroup canvasGroup)
    {
        float timer = _fadeInDurection;
        while (timer > 0)
        {
            // Alpha rises from 0 toward 1 over _fadeInDurection.
            canvasGroup.alpha = 1 - timer / _fadeInDurection;
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
