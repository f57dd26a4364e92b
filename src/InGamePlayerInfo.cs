/*
 * Shows details of the selected puck and hides itself when nothing is selected. The name, stamina
 * bar, star fill, position icon and injury marker all come from the puck. The stamina bar appears
 * only when the current league index is above zero.
 */
using BriviRix;
using BriviRix.Visual;
using IxmeZa;
using UnityEngine;

public class InGamePlayerInfo : UIComponent
{
	[SerializeField]
	private UILabel m_PlayerNameLabel;

	[SerializeField]
	private UIProgressBar m_PlayerStamina;

	[SerializeField]
	private UISprite m_InjurySprite;

	[SerializeField]
	private UISprite m_StarRating;

	[SerializeField]
	private global::IxmeZa.FFSoundMarker m_SelectSound;

	protected override void OnSetup(UIScreen lUIScreen)
	{
		base.OnSetup(lUIScreen);
	}

	public void OnSelectedPuckChanged(Puck lSelected)
	{
		if (lSelected == null)
		{
			base.gameObject.SetActive(false);
		}
		else if (lSelected != null)
		{
			if (m_PlayerStamina != null)
			{
				m_PlayerStamina.gameObject.SetActive(LeagueConfigUtility.GetCurrentLeagueIndex() > 0);
			}
			base.gameObject.SetActive(true);
			m_SelectSound.Play();
			m_PlayerNameLabel.text = lSelected.TeamData.DisplayName;
			m_PlayerStamina.value = (float)lSelected.NormalizedStamina;
			// The card level is scaled out of 5 to a fill amount; level 3 gives 3 / 5 = 0.6.
			m_StarRating.fillAmount = (float)lSelected.CardLevel / 5f;
			m_StarRating.spriteName = "GoldStars";
			GetComponentInChildren<PositionSensitiveIcons>().SetPosition(lSelected.TeamData.Position.GetPosition());
			// Stamina at or below zero shows the injury sprite; any positive stamina hides it.
			if ((float)lSelected.Stamina <= 0f)
			{
				m_InjurySprite.gameObject.SetActive(true);
			}
			else
			{
				m_InjurySprite.gameObject.SetActive(false);
			}
		}
	}
}
