using UnityEngine;

using System.Collections;

public class UITrophyDisplay : UICurrencyDisplay {
	#region FIELDS

	[SerializeField]
	private UILabel m_LeagueLabel;

	#endregion FIELDS


	#region FUNCTIONS

	protected override void Event_OnCurrencyChanged(Currency lCurrency)
	{
		base.Event_OnCurrencyChanged(lCurrency);

		// Any earlier waiting coroutine is stopped so only one runs per currency change.
		StopAllCoroutines();

		if (lCurrency.Type == m_Currency)
		{
			LeagueConfig lLeagueConfig = LeagueConfigUtility.GetCurrentLeague();

			if (lLeagueConfig != null)
			{
				m_LeagueLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.X_League), lLeagueConfig.LocalisedName);
			}
			else
			{
				// there's a bug where the current league truns up null even if user is in a league
				// this temporary solution will delay poulling the league
				StartCoroutine(Temporary_Delay());
			}
		}
	}

	/// <summary>
	/// Polls each frame until a league is found, then shows its name.
	/// </summary>
	private IEnumerator Temporary_Delay()
	{
		bool lSuccess = false;

		while (!lSuccess)
		{
			LeagueConfig lCurrentLeague = LeagueConfigUtility.GetCurrentLeague();

			if (lCurrentLeague != null)
			{
				m_LeagueLabel.text = lCurrentLeague.LocalisedName;
				lSuccess = true;
			}

			yield return null;
		}
	}



	#endregion END of FUNCTIONS
}
