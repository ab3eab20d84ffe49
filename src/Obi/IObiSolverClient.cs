using UnityEngine;

namespace Obi
{
	/**
	 * Flags for particle data.
	 */
	[System.Flags]
	public enum ParticleData{
		/// <summary>
		/// Bit flags that can be combined with |, one bit per solver data array.
		/// </summary>
		NONE = 0, 		/**< Do not push or pull any data.*/
		ACTIVE_STATUS = 1<<0,	/**< Push or pull particle active state data (see ObiSolver.activeStatus).*/
		ACTOR_ID = 1<<1,		/**< Push or pull actor ids (see ObiSolver.actorIDs).*/
		POSITIONS = 1<<2,	/**< Push or pull particle positions (see ObiSolver.positions).*/
		VELOCITIES = 1<<3, 	/**< Push or pull particle velocities (see ObiSolver.velocities).*/
		INV_MASSES = 1<<4, 	/**< Push or pull particle masses (see ObiSolver.inverseMasses).*/
		VORTICITIES = 1<<5,  /**< Push or pull particle vorticities (see ObiSolver.vorticities).*/
		SOLID_RADII  = 1<<6,	/**< Push or pull particle solid radii (see ObiSolver.solidRadii).*/
		PHASES = 1<<7,		/**< Push or pull particle phases (see ObiSolver.phases).*/
		REST_POSITIONS = 1<<8,	/**< Push or pull particle rest positions (see ObiSolver.restPositions).*/
		COLLISION_MATERIAL = 1<<9, /**< Push or pull particle collision material ids (see ObiSolver.collisionMaterials).*/

		/// <summary>
		/// Every bit is set, so this includes flags added later.
		/// </summary>
		ALL = ~0 		/**< Push or pull all solver data.*/
	}

	/**
	 * Interface for all objects interacting with Obi solvers, as actors, fluids, etc.
	 */
	public interface IObiSolverClient
	{
		/**
		 * Adds the object to the solver.
		 */
	    bool AddToSolver(object info);

		/**
		 * Remove the object from the solver.
		 */
	    bool RemoveFromSolver(object info);

		/**
		 * Push data from client to solver.
		 */
		void PushDataToSolver(ParticleData data = ParticleData.NONE);

		/**
		 * Pull data from solver to client.
		 */
		void PullDataFromSolver(ParticleData data = ParticleData.NONE);
	}
}
