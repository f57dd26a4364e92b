/// <summary>
/// Tween group indexes of the social panel's TweenGroupController.
/// </summary>
public enum SwipeSocialTweenGroups
{
	NoConnectionPanelOpen
}
