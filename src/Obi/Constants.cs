using UnityEngine;

namespace Obi
{
	public static class Constants
	{
		/// <summary>
		/// This is just below Unity's 65535 limit for 16-bit index buffers.
		/// </summary>
		public const int maxVertsPerMesh = 65000;	// max number of vertices that a unity mesh can have.
	}
}
