/*
 * Locked team button that shows a club through the shared TeamButtonController together with a
 * price label. When clicked, it raises OnButtonClick with itself. ClubData is read from the
 * controller, so it only holds a club after Setup.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class UITeamLockedButton : UIComponent
{
	#region VARIABLES
	
	// game values
	public ClubData ClubData { get { return m_ButtonController.ClubData; } }

	// buttons events
	public Action<UITeamLockedButton> OnButtonClick;

	// unity side
	[SerializeField] private UILabel m_PriceLabel;
	[SerializeField] private TeamButtonController m_ButtonController;

	#endregion
	//===================================================================
	#region FUNCTIONS

	public void Setup(ClubData lClubData, string lPrice)
	{
		m_ButtonController.Setup(lClubData);

		if (m_PriceLabel != null)
		{
			// The price is shown exactly as passed in; no formatting is applied.
			m_PriceLabel.text = lPrice;
		}
	}

	// button event
	private void Event_OnButtonClick()
	{
		// Nothing happens on click unless a handler is attached.
		if (OnButtonClick != null)
		{
			OnButtonClick(this);
		}
	}

	#endregion
}
