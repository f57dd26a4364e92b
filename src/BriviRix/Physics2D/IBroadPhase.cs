namespace BriviRix.Physics2D
{
    public delegate void BroadPhaseDelegate(ContactPair lPair);

    /// <summary>
    /// FindPairs reports pairs through a callback rather than returning a collection.
    /// </summary>
    public interface IBroadPhase
    {
        void FindPairs(BroadPhaseDelegate lOnPairFound);
        void AddBody(PhysicsBody lBody);
        void RemoveBody(PhysicsBody lBody);
        void UpdateBodies();
    }
}
