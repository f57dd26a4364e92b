namespace BriviRix.Physics2D.GameLogic
{
    /// <summary>
    /// A goal mouth: the ball entering it scores against OwnerPlayerID.
    /// </summary>
    public class PhysicsScoreTrigger : PhysicsBox
    {
        public Match.PlayerID OwnerPlayerID { get; set; }
    }

    /// <summary>
    /// The area near OwnerPlayerID's goal: that side's pucks report entering and leaving it.
    /// </summary>
    public class PhysicsNearMissTrigger : PhysicsBox
    {
        public Match.PlayerID OwnerPlayerID { get; set; }
    }

    /// <summary>
    /// Inside a net: a puck in here ducks, and is moved to a recovery spot when the turn ends.
    /// </summary>
    public class PhysicsDuckingTrigger : PhysicsBox
    {
    }

    /// <summary>
    /// A solid box (the back of a net) that slows the ball right down once the ball hits it.
    /// </summary>
    public class PhysicsSlowZone : PhysicsBox
    {
    }
}
