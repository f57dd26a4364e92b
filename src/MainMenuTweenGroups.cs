/// <summary>
/// Tween group indexes of the main menu's TweenGroupController.
/// </summary>
public enum MainMenuTweenGroups
{
	SwipeNavigation
}
