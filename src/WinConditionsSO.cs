/*
 * Shared rope state: the rope checkers write tension, tear and overlap flags into it, and
 * UpdateInfo reads them to decide a win or a loss.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WinConditions", menuName = "Data/WinConditions")]
public class WinConditionsSO : ScriptableObject
{
    public float ropeTension;

    public bool isTensioned;

    public bool isNotIntersecting;

    public bool isInEndZone;

    public bool isTeared;

    public float minTension = 1;

    public float maxTension = 1.4f;
}
