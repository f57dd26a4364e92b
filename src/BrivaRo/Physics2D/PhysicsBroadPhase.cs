/*
 * Broad-phase contract: bodies are added, updated or removed, and FindPairs reports candidate
 * ContactPair values through a callback.
 */
namespace BrivaRo.Physics2D
{
	public delegate void BroadPhaseDelegate (ContactPair lPair);

	public interface IBroadPhase
	{
		void FindPairs (BroadPhaseDelegate lOnPairFound);
		
		void AddBody (PhysicsBody lBody);
		void RemoveBody (PhysicsBody lBody);
		void UpdateBody (PhysicsBody lBody);
	}
}
