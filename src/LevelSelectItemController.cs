using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one level in the level select strip: its icon, its name and its highlight object.
/// </summary>
public class LevelSelectItemController : MonoBehaviour
{
    [SerializeField]
    private GameObject _highlight;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _text;

    public void ShowHighlight()
    {
        _highlight.SetActive(true);
    }

    public void HideHighlight()
    {
        _highlight.SetActive(false);
    }

    public void SetIcon(Sprite icon)
    {
        _icon.sprite = icon;
    }

    public void SetText(string text)
    {
        _text.text = text;
    }
}
