/*
 * Base class for the purchase screen buttons, holding a selected flag, club data and a kit code.
 * SetSelected shows the selected and deselected objects in opposite states and records the flag.
 * Event_OnClickButton raises OnPressed with the button itself, and subclasses override it to route
 * the click through extra steps first.
 */
using UnityEngine;
using System;

// base class for the crapload of buttons in the paletter purchase screen.
public class UIPurchasedButton : UIComponent
{
	#region VARIABLES
	
	// event
	public Action<UIPurchasedButton> OnPressed;

	// hilight / unhilight
	[SerializeField][Tooltip("Object to show selected for this button")] private GameObject m_SelectedObject;
	[SerializeField][Tooltip("Object to show de-selected for this button")] private GameObject m_DeselectedObject;
	
	// game values
	protected bool m_IsSelected;
	public bool IsSelected { get { return m_IsSelected; } }

	protected ClubData m_ClubData;
	public ClubData ClubData { get { return m_ClubData; } }

	/// <summary>
	/// UICountryButton sets this to its country code; UITeamPurchasedButton leaves it unset.
	/// </summary>
	protected string m_Kit;
	public string Kit { get { return m_Kit; } }

	#endregion
	//===================================================================
	#region FUNCTIONS

	public virtual void SetSelected(bool lIsSelected)
	{
		
        if (m_SelectedObject != null)
        {
            m_SelectedObject.SetActive(lIsSelected);
        }

        if (m_DeselectedObject != null)
        {
            m_DeselectedObject.SetActive(!lIsSelected);
        }

		// The content controllers read this through IsSelected to ignore presses on the
		// highlighted button.
		m_IsSelected = lIsSelected;
	}

	public virtual void Event_OnClickButton()
	{
		if (OnPressed != null)
		{
			OnPressed(this);
		}
	}

	#endregion
}
