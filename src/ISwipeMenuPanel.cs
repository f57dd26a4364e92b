/// <summary>
/// Swipe menu panel hooks, paired as gained and lost for focus and for targeting.
/// </summary>
public interface ISwipeMenuPanel
{
    void GainedFocus();
    void LostFocus();

    void GainedTargeting();
    void LostTargeting();
}
