/*
 * Update-required popup that cannot be closed by clicking outside; closing it with a URL opens
 * that URL and marks the app to restart on its next resume, while closing it without one shows a
 * connection-issue message.
 */
using UnityEngine;

public class UpdateRequired : UIPopup
{
	[SerializeField]
	private TweenedPopupMarker m_TweenedPopupMarker;
	/// <summary>
	/// Set by ShowMenu(string); null or empty selects the message branch in HideMenu.
	/// </summary>
	private string m_UpdateUrl;

	protected override string m_ScreenName{ get { return "UpdateRequiredInner"; } }

	public void ShowMenu(string lUpdateURL)
	{
		m_UpdateUrl = lUpdateURL;
		m_TweenedPopupMarker.ClickOutsideWindowDisabled = true;
		base.ShowMenu();
	}

	public override void HideMenu()
	{
		if(!string.IsNullOrEmpty(m_UpdateUrl))
		{
			Application.OpenURL(m_UpdateUrl);
			SingletonMonoBehaviour<SuspensionController>.Instance.ForceRestartOnNextResume();
			base.HideMenu();
		}
		else
		{
			base.HideMenu();
			SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>().DisplaySimpleMessage(
				SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.GSConnectionIssue), 
				null, 
				null, 
				true, 
				false, 
				false);
		}
	}
}
