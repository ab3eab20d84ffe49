/*
 * Fades a full-screen Image from opaque to clear when a scene starts, then shows the active
 * scene's message bubble for _bubbleShowTime seconds if a bubble is assigned. LoadScene fades the
 * image back to opaque and only then calls SceneManager.LoadScene. The bubble text comes from the
 * LevelData entry whose SceneName matches the active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeManager : MonoBehaviour
{
    [SerializeField] private Image _fader;

    [SerializeField] private float _fadeInTime;

    [SerializeField] private float _fadeOutTime;

    [SerializeField] private LevelData _sceneData;

    [SerializeField] private GameObject _bubbleMessage;

    [SerializeField] private float _bubbleShowTime;

    public static FadeManager Instance
    {
        // Searches the scene for an object named "Fader" on each access instead of keeping a
        // reference.
        get { return GameObject.Find("Fader").GetComponent<FadeManager>(); }
    }

    private bool _canLoadScene = true;

    private void Start()
    {
        StartCoroutine(StartScene());

        if (_bubbleMessage != null)
        {
            _bubbleMessage.SetActive(false);
        }
    }

    public IEnumerator StartScene()
    {
        yield return StartCoroutine(FadeIn());
        if (_bubbleMessage != null)
        {
            yield return StartCoroutine(ShowMessageBubble());
        }
    }

    public void LoadScene(string sceneName)
    {
        // Nothing in this class sets the flag back to true, so a second request, such as another
        // key press during the fade, is ignored.
        if (!_canLoadScene)
        {
            return;
        }

        _canLoadScene = false;
        StartCoroutine(LoadSceneCor(sceneName));
    }

   IEnumerator LoadSceneCor(string sceneName)
    {

        yield return StartCoroutine(FadeOut());
        SceneManager.LoadScene(sceneName);
    }

    IEnumerator ShowMessageBubble()
    {
        var sceneData = GetCurrentSceneData();

        // Skips the bubble when the active scene has no matching LevelData entry or its message is
        // empty.
        if (_bubbleMessage == null || sceneData == null || sceneData.SceneMessage == string.Empty)
        {
            yield break;
        }

        _bubbleMessage.SetActive(true);

        _bubbleMessage.transform.Find("TextBubbleMessage").GetComponent<Text>().text = sceneData.SceneMessage;
        

        yield return new WaitForSeconds(_bubbleShowTime);
        _bubbleMessage.SetActive(false);
    }

    IEnumerator FadeIn()
    {
        float timer = _fadeInTime;
        while (timer > 0)
        {
            var faderColor = _fader.color;
            // Alpha falls linearly from 1 toward 0: with _fadeInTime 2, at timer 1.5 (0.5 s in) it
            // is 0.75. A time of zero or less skips the loop.
            faderColor.a = timer / _fadeInTime;
            timer -= Time.deltaTime;
            _fader.color = faderColor;
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator FadeOut()
    {
        float timer = _fadeOutTime;
        while (timer > 0)
        {
            var faderColor = _fader.color;
            // Alpha rises from 0 toward 1, so the screen is covered by the time LoadSceneCor goes
            // on to load.
            faderColor.a = 1 - timer / _fadeOutTime;
            timer -= Time.deltaTime;
            _fader.color = faderColor;
            yield return new WaitForEndOfFrame();
        }
    }

    SceneData GetCurrentSceneData()
    {
        var currentScene = SceneManager.GetActiveScene().name;
        // Returns the first entry whose SceneName equals the active scene's name, or null if none
        // matches.
        foreach (var sceneRef in _sceneData.SceneData)
        {
            if (currentScene == sceneRef.SceneName)
            {
                return sceneRef;
            }
        }

        return null;
    }
}
