/*
 * Runs the same rope checks as RopeTension but spreads the work over frames. Each cycle copies all
 * particle positions into an array and splits the segments into slices of about Length / timeSteps
 * particles. It checks one slice per frame and ORs the slice results into an Info. Only after a
 * full pass does it write tension, intersection and tear results into WinConditionsSO, so every
 * pass replaces the previous result, including isTeared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RopeTensionOpt : MonoBehaviour
{
    /// <summary>
    /// Result of one slice: whether any segment crossed another and whether any segment exceeded
    /// tearDist.
    /// </summary>
    public struct Info
    {
        public bool isIntersecting;
        public bool isTearing;
        public Info(bool isIntersecting, bool isTearing)
        {
            this.isIntersecting = isIntersecting;
            this.isTearing = isTearing;
        }
    }

    public Obi.ObiRope obiRope;

    public BoxCollider safeZone;

    public WinConditionsSO winConditions;

    public float tearDist = 2;

    public int timeSteps = 10;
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
        
        while (true)
        {
            //I have to do this conversion
            Vector3[] particles = new Vector3[obiRope.TotalParticles];
            // The positions are fixed at the start of the pass, so every slice in one pass sees
            // the same snapshot even though the slices run on different frames.
            for (int i = 0; i < obiRope.TotalParticles; i++)
            {
                particles[i] = obiRope.GetParticlePosition(i);
            }

            Info info = new Info(false, false);
            // For example, 45 particles and timeSteps 10 give step 4 and slices 0-4, 4-8 up to
            // 40-44, which is 11 slices over 11 frames. With fewer particles than timeSteps, the
            // step is raised to 1.
            int step = particles.Length / timeSteps;
            if (step < 1)
            {
                step = 1;
            }
            int lastStep = 0;
            while (lastStep < particles.Length - 1)
            {
               
                int start = lastStep;
                // Slices share their end particle with the next slice's start, so no segment is
                // missed. Each segment of the slice is tested against every later segment of the
                // rope.
                int end = lastStep + step;
                if (end > particles.Length - 1)
                {
                    end = particles.Length - 1;
                }
                Info tempInfo = Compute(start, end, particles);
                // Combines the flags with OR, so a hit in any slice stays set for the rest of the
                // pass.
                info = new Info(info.isIntersecting || tempInfo.isIntersecting, info.isTearing || tempInfo.isTearing);
                lastStep = end;
                // Waits one frame after each slice; this waiting is what spreads a pass across
                // frames.
                yield return new WaitForEndOfFrame();
            } 
           

            winConditions.ropeTension = GetRopeTension();
            if (winConditions.ropeTension > winConditions.maxTension)
            {
                winConditions.isTensioned = true;
            }
            else
            {
                winConditions.isTensioned = false;
            }

            winConditions.isNotIntersecting = !info.isIntersecting;
            // Unlike RopeTension, this is overwritten after each pass, so a tear that is no longer
            // present clears the flag.
            winConditions.isTeared = info.isTearing;

            yield return new WaitForEndOfFrame();
        }
    }

    Info Compute(int start, int end, Vector3[] particles)
    {
        bool firstIntersect = false;
        // Checks the segments that end at particles start + 1 through end; each one is tested
        // against later segments of the whole rope, not only against this slice.
        for (int first = start + 1; first <= end; first++)
        {

            Vector3 firstParticle = particles[first];
            Vector3 firstPrevious = particles[first - 1];

            //Check only if not in the safe zone
            if (safeZone.bounds.Contains(firstParticle) || safeZone.bounds.Contains(firstPrevious))
            {
                continue;
            }

            //if the distance of the rope particle is too big
            if ((firstPrevious - firstParticle).magnitude > tearDist)
            {
                // Returns at the first tear, so the intersection flag from this slice is false
                // even if a crossing exists later in the slice.
                return new Info(false, true);
            }

            // Skips the adjacent segment, which shares particle first and would always touch at
            // that end.
            for (int second = first + 2; second < particles.Length; second++)
            {
                Vector3 secondParticle = particles[second];
                Vector3 secondPrevious = particles[second - 1];


                //Check only if not in the safe zone
                if (safeZone.bounds.Contains(secondParticle) || safeZone.bounds.Contains(secondPrevious))
                {
                    continue;
                }

             firstIntersect = LineSegmentsIntersection
                    (new Vector2(firstParticle.x, firstParticle.z), new Vector2(firstPrevious.x, firstPrevious.z),
                    new Vector2(secondParticle.x, secondParticle.z), new Vector2(secondPrevious.x, secondPrevious.z));
                //if they intersect it doesn't matter anymore
                if (firstIntersect)
                {
                    return new Info(true, false);

                }
            }
        }

        return new Info(firstIntersect, false);
    }

    public static bool LineSegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Same parametric test as RopeTension.LineSegmentsIntersection: parallel segments return
        // false, and a crossing counts when r and s both lie in [0, 1].
        float denominator = (p2.x - p1.x) * (p4.y - p3.y) - (p2.y - p1.y) * (p4.x - p3.x);
        //are the lines parralell? if yes no solution
        if (denominator == 0)
        {
            return false;
        }

        float numerator1 = ((p3.x - p1.x) * (p4.y - p3.y) - (p3.y - p1.y) * (p4.x - p3.x));
        float numerator2 = ((p3.x - p1.x) * (p2.y - p1.y) - (p3.y - p1.y) * (p2.x - p1.x));

        float r = numerator1 / denominator;
        float s = numerator2 / denominator;

        if ((r < 0 || r > 1) || (s < 0 || s > 1))
        {
            return false;
        }

        return true;
    }

    public float GetRopeTension()
    {
        // A ratio above 1 means the rope is stretched past its rest length; 1.4 means it is 40%
        // longer.
        return obiRope.CalculateLength() / obiRope.RestLength;
    }
}
