/// <summary>
/// Challenge scoring kinds, numbered from zero so the default is WinLoseDraw.
/// </summary>
public enum eChallengeEventsType
{
    WinLoseDraw         = 0,
    PointsPerGoal       = 1,
    GoalsConceeded      = 2
}
