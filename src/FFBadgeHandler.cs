using UnityEngine;

/// <summary>
/// A badge on a UI element: the manager's badge graphic under it, shown while the badge's total is
/// above zero, with the total on the graphic's label.
/// </summary>
public class FFBadgeHandler : FFBadgeHandlerBase
{
    public override void UpdateCounterText(int lCount)
    {
        base.UpdateCounterText(lCount);
        m_BadgeGameObject.GetComponentInChildren<UILabel>(true).text = lCount.ToString();
    }
}
