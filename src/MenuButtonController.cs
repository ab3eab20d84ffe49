/*
 * Shows or hides a single highlight object to mark a menu button as selected.
 */
using UnityEngine;

public class MenuButtonController : MonoBehaviour
{
    [SerializeField]
    private GameObject _highlight;

    public void Highlight()
    {
        _highlight.SetActive(true);
    }

    public void Unhighlight()
    {
        _highlight.SetActive(false);
    }
}
