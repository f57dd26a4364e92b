namespace BriviRix.Physics2D.GameLogic
{
    /// <summary>
    /// The Unity layers the match bodies sit on, so the project's layer collision matrix decides
    /// which of them meet. Pucks 12, ball 13 and goals 16 are the layers Football.cs names; the
    /// other two take free slots.
    /// </summary>
    public enum PhysicsLayer
    {
        PUCK = 12,
        BALL = 13,
        PITCH_BOUNDARY = 14,
        NEAR_MISS = 15,
        GOALS = 16
    }
}
