/*
 * Confirmation popup for a bought formation; it fills its preview with that formation before
 * opening, and dismiss simply closes it.
 */
using BriviRix;
using UnityEngine;

public class FormationsPurchasePopup : UIPopup
{
	[SerializeField]
	private FormationPreview m_FormationPreview;

	protected override string m_ScreenName
	{
		get
		{
			return "FormationPopupInner";
		}
	}

	public void ShowMenu(global::BriviRix.Formation lFormation)
	{
		m_FormationPreview.Init(lFormation);
		ShowMenu();
	}

	public void ButtonEvent_Dismiss()
	{
		HideMenu();
	}
}
