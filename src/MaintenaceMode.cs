/*
 * Maintenance message popup that, when its marker is set, disables closing by clicking outside
 * before it shows.
 */
using IxmeZa;
using UnityEngine;

public class MaintenaceMode : UIPopup
{
	[SerializeField]
	private TweenedPopupMarker m_TweenedPopupMarker;

	protected override string m_ScreenName
	{
		get
		{
			return "MaintenanceMessageInner";
		}
	}

	public override void ShowMenu()
	{
		if (m_TweenedPopupMarker != null)
		{
			m_TweenedPopupMarker.ClickOutsideWindowDisabled = true;
		}
		base.ShowMenu();
	}
}
