// Stand-in for the Obi Rope asset's ObiRope: it holds the particle positions that the host sets in
// place of the rope physics, and the rest length that the host sets. No physics.
using UnityEngine;

namespace Obi
{
    public class ObiRope : MonoBehaviour
    {
        public Vector3[] positions = new Vector3[0];

        public float RestLength;

        public int TotalParticles
        {
            get { return positions.Length; }
        }

        public int UsedParticles
        {
            get { return positions.Length; }
        }

        public Vector3 GetParticlePosition(int index)
        {
            return positions[index];
        }

        /// <summary>
        /// The sum of the distances between neighbouring particles.
        /// </summary>
        public float CalculateLength()
        {
            float length = 0;
            for (int i = 1; i < positions.Length; i++)
            {
                length += (positions[i] - positions[i - 1]).magnitude;
            }
            return length;
        }
    }
}
