/*
 * Serializable per-scene records (scene name, icon, display name, message) kept in a LevelData
 * asset, which also stores the index of the scene being played.
 */
using UnityEngine;

[System.Serializable]
public class SceneData
{
    [SerializeField]
    public string SceneName;

    [SerializeField]
    public Sprite SceneIcon;

    [SerializeField]
    public string SceneVisualName;

    [SerializeField, TextArea]
    public string SceneMessage;
}

[CreateAssetMenu(fileName = "Events", menuName = "Data/Levels")]
public class LevelData : ScriptableObject
{
    [SerializeField]
    public SceneData[] SceneData;

    [SerializeField]
    public int CurrentProgressionSceneIndex;
}
