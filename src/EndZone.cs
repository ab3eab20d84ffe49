using UnityEngine;

/// <summary>
/// Checks every frame whether the end of the rope lies inside the end zone, and writes it into the
/// shared win conditions asset.
/// </summary>
public class EndZone : MonoBehaviour
{
    public Obi.ObiRope obiRope;

    public BoxCollider endZone;

    public WinConditionsSO winConditions;

    void Start()
    {
        // The asset keeps its values between scenes, so a flag left from a previous level is
        // cleared first.
        winConditions.isInEndZone = false;
    }

    private void OnDisable()
    {
        winConditions.isInEndZone = false;
    }

    void Update()
    {
        winConditions.isInEndZone = endZone.bounds.Contains(obiRope.GetParticlePosition(obiRope.UsedParticles - 1));
    }
}
