/*
 * Every 0.3 s, checks the rope's shape and writes the results into the shared WinConditionsSO
 * asset. Compute treats each pair of neighboring particles as a segment. It skips any segment with
 * an end inside safeZone's bounds, marks the rope torn when a segment is longer than tearDist, and
 * tests segments against later non-adjacent ones for crossings in the XZ plane. Tension is the
 * current length divided by the rest length. The flags are cleared on Start and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RopeTension : MonoBehaviour
{
    public Obi.ObiRope obiRope;

    public BoxCollider safeZone;

    public WinConditionsSO winConditions;

    public float tearDist = 2;
    // Start is called before the first frame update
    void Start()
    {
        winConditions.isTensioned = false;
        winConditions.isNotIntersecting = false;
        winConditions.isTeared = false;

        StartCoroutine(DoUpdate());
    }

    private void OnDisable()
    {
        winConditions.isTensioned = false;
        winConditions.isNotIntersecting = false;
        winConditions.isTeared = false;
    }

    IEnumerator DoUpdate()
    {
        
        while (true) {
            Compute();
            yield return new WaitForSeconds(0.3f);
        }
    }

    void Compute()
    {
        bool firstIntersect = false;
        // Segment first runs from particle first - 1 to particle first, so the count starts at 1.
        for (int first = 1; first < obiRope.TotalParticles; first++)
        {

            Vector3 firstParticle = obiRope.GetParticlePosition(first);
            Vector3 firstPrevious = obiRope.GetParticlePosition(first - 1);

            //Check only if not in the safe zone
            if (safeZone.bounds.Contains(firstParticle) || safeZone.bounds.Contains(firstPrevious))
            {
                continue;
            }

            //if the distance of the rope particle is too big
            if ((firstPrevious - firstParticle).magnitude > tearDist)
            {
                // isTeared is only ever set to true here, so once a tear is seen it stays set
                // until the next Start or OnDisable.
                winConditions.isTeared = true;
            }
            
            // Starting at first + 2 skips the neighboring segment, which shares particle first
            // with this one and would always count as touching at that shared end. This loop runs
            // up to UsedParticles.
            for (int second = first + 2; second < obiRope.UsedParticles; second++)
            {
                Vector3 secondParticle = obiRope.GetParticlePosition(second);
                Vector3 secondPrevious = obiRope.GetParticlePosition(second-1);
                

                //Check only if not in the safe zone
                if (safeZone.bounds.Contains(secondParticle) || safeZone.bounds.Contains(secondPrevious))
                {
                    continue;
                }

                 // The height (y) is dropped, so two segments that cross in the top view count as
                 // intersecting even at different heights.
                 firstIntersect = LineSegmentsIntersection
                    (new Vector2(firstParticle.x, firstParticle.z), new Vector2(firstPrevious.x, firstPrevious.z),
                    new Vector2(secondParticle.x, secondParticle.z), new Vector2(secondPrevious.x, secondPrevious.z));
            //if they intersect it doesn't matter anymore
                if (firstIntersect)
                {
                    break;
                }
            }

            
            // Leaves the outer loop too, so firstIntersect is still true when it is read below.
            if (firstIntersect)
            {
                break;
            }
        }
        winConditions.ropeTension = GetRopeTension();
        // For example, a length of 14 over a rest length of 10 gives 1.4, which is not above the
        // default maxTension of 1.4, so the rope is not tensioned.
        if (winConditions.ropeTension > winConditions.maxTension)
        {
            winConditions.isTensioned = true;
        }
        else
        {
            winConditions.isTensioned = false;
        }

        winConditions.isNotIntersecting = !firstIntersect;

    }

    public static bool LineSegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Treats the segments as p1 + r(p2 - p1) and p3 + s(p4 - p3). A zero denominator means the
        // segments are parallel or collinear, and that case returns false.
        float denominator = (p2.x - p1.x) * (p4.y - p3.y) - (p2.y - p1.y) * (p4.x - p3.x);
        //are the lines parralell? if yes no solution
        if (denominator == 0)
        {
            return false;
        }

        float numerator1 = ((p3.x - p1.x) * (p4.y - p3.y) - (p3.y - p1.y) * (p4.x - p3.x));
        float numerator2 = ((p3.x - p1.x) * (p2.y - p1.y) - (p3.y - p1.y) * (p2.x - p1.x));
        
        // For example, p1 (0,0), p2 (2,2), p3 (0,2) and p4 (2,0) give a denominator of -8 and both
        // numerators of -4, so r = s = 0.5 and the segments cross at (1,1).
        float r = numerator1 / denominator;
        float s = numerator2 / denominator;

        // Both parameters must lie in [0, 1], ends included, for the crossing point to lie on both
        // segments.
        if ((r < 0 || r > 1) || (s < 0 || s > 1))
        {
            return false;
        }

        return true;
    }

    public float GetRopeTension()
    {
        return obiRope.CalculateLength()/ obiRope.RestLength;
    }
}
