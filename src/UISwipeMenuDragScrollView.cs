/// <summary>
/// Drags over it scroll the swipe menu's scroll view; disabled where a card grid takes the drag.
/// </summary>
public class UISwipeMenuDragScrollView : UIDragScrollView
{
}
