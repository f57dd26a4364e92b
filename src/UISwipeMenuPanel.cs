using UnityEngine;

/// <summary>
/// A page of the swipe menu: passes the menu's focus and targeting changes on to the
/// ISwipeMenuPanel components on its object.
/// </summary>
public class UISwipeMenuPanel : MonoBehaviour
{
	public void GainedFocus()
	{
		foreach (ISwipeMenuPanel lPanel in GetComponents<ISwipeMenuPanel>())
		{
			lPanel.GainedFocus();
		}
	}

	public void LostFocus()
	{
		foreach (ISwipeMenuPanel lPanel in GetComponents<ISwipeMenuPanel>())
		{
			lPanel.LostFocus();
		}
	}

	public void GainedTargeting()
	{
		foreach (ISwipeMenuPanel lPanel in GetComponents<ISwipeMenuPanel>())
		{
			lPanel.GainedTargeting();
		}
	}

	public void LostTargeting()
	{
		foreach (ISwipeMenuPanel lPanel in GetComponents<ISwipeMenuPanel>())
		{
			lPanel.LostTargeting();
		}
	}
}
