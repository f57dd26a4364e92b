/*
 * Shows the league promotion screen: it sets the league name on every label, picks a stadium icon
 * for the league index and lists the club's cards unlocked at that league's level, drawn locked.
 * ShowMenu stores the current league index in a user setting, rebuilds the card grid and sets up
 * the tweens before calling the base show. An optional callback given to the overload runs after
 * the popup hides.
 */
using System.Collections.Generic;
using UnityEngine;
using System;



public class PromotionFullScreenPopup : UIPopup
{
	/// <summary>
	/// Tween group numbers: the intro plays on show, and the unlock group is reset so it starts
	/// from its first frame.
	/// </summary>
	private const int INTRO_TWEEN_GROUP = 1;
	private const int UNLOCK_TWEEN_GROUP = 20;

	[SerializeField] private TweenGroupController										m_TweenController;
	[SerializeField] private UILabel[]													m_LeagueNameLabels;

	[Header("- Stadium -")]
	[SerializeField] private string[]													m_StadiumIconNames;
	[SerializeField] private UISprite													m_StadiumIcon;

	[Header("- Player Card -")]
	[SerializeField] private UIPlayerCardClean											m_CardTemplate;
	[SerializeField] private UIGrid														m_CardGrid;
	[SerializeField] private float														m_CardScale;

	private GameObject																	m_CurrentStadiumIcon;
	/// <summary>
	/// Set only by the overload; it stays stored, so later plain ShowMenu calls also trigger it on
	/// hide.
	/// </summary>
	private System.Action																m_OnHideCallback;

	protected override string m_ScreenName { get { return "PromotionInner"; } }

	public override void HideMenu()
	{
		// The base hide runs before the callback, so the callback sees the popup already hidden.
		base.HideMenu();

		if( m_OnHideCallback != null )
		{
			m_OnHideCallback();
		}

	}

	public override void ShowMenu ()
	{
		int lastSeenLeagueIndex = -1;
		if( SingletonMonoBehaviour<User>.Instance.GetSetting("last_animated_promo_index", out lastSeenLeagueIndex) == false )
		{
			lastSeenLeagueIndex = -1;
		}
		int leagueIndex = LeagueConfigUtility.GetCurrentLeagueIndex();
		LeagueConfig league = LeagueConfigUtility.GetCurrentLeague();
		// Saves the league index shown now under the same setting key that is read above.
		SingletonMonoBehaviour<User>.Instance.SetSetting("last_animated_promo_index", leagueIndex);

		for( int i = 0; i < m_LeagueNameLabels.Length; ++i )
		{
			m_LeagueNameLabels[i].text = String.Format(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.X_League), league.LocalisedName);
		}

		// Leagues beyond the icon list reuse the last icon, e.g. 3 icons and league 5 gives index
		// 2; a negative index gives 0.
		m_StadiumIcon.spriteName = m_StadiumIconNames[Mathf.Clamp(leagueIndex, 0, m_StadiumIconNames.Length - 1)];

		{
			ClubData club = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub;
			ItemDataStore<CardData> cardStore = SingletonMonoBehaviour<BigDataController>.Instance.ItemDatabase.RetrieveDataStore<CardData>(club.CardDataStoreName);

			// Cleared first so that showing again does not stack duplicate cards.
			NGUITools.DestroyChildren(m_CardGrid.transform);

			foreach( KeyValuePair<int, CardData> entry in cardStore )
			{
				CardData cardData = entry.Value;
				// Only cards whose unlock level matches the league's unlock level are listed.
				if( cardData.UnlockLevel == (int)league.UnlockLevel )
				{
					UIPlayerCardClean newCard = GameObject.Instantiate(m_CardTemplate);

					// Assume it's a common card, this class should only be dealing with the GenericCards that don't have a tier
					Card card = new Card(cardData.ID, club.ID, Card.eTier.COMMON);
					card.IsNew = false;

					newCard.Init(card);
					newCard.ShowLocked( true, true );
					newCard.gameObject.SetActive(true);
					Generic.ObjectAttach(newCard.transform, m_CardGrid.transform);
					newCard.transform.localScale = Vector3.one * m_CardScale;
				}
			}

			m_CardGrid.repositionNow = true;
			m_CardGrid.Reposition();

			// Resets all groups, plays the intro, then resets the unlock group again so it waits
			// at its start.
			m_TweenController.Reset();

			m_TweenController.PlayTweenGroupForward( INTRO_TWEEN_GROUP, false, true );
			m_TweenController.Reset( UNLOCK_TWEEN_GROUP );
		}

		base.ShowMenu ();
	}

	public void ShowMenu( System.Action lOnHideCallback )
	{
		m_OnHideCallback = lOnHideCallback;
		ShowMenu();
	}
}
