/*
 * Enums for animation and tween playback; Direction and DisableCondition share signs, -1 for
 * reverse and 1 for forward, with zero as the neutral default.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse     = -1,
        Toggle      = 0,
        Forward     = 1
    }

    public enum DisableCondition
    {
        DisableAfterReverse     = -1,
        DoNotDisable            = 0,
        DisableAfterForward     = 1
    }

    public enum EnableCondition
    {
        DoNothing               = 0,
        EnableThenPlay          = 1,
        IgnoreDisabledState     = 2
    }
}
