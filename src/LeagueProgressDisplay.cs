#pragma warning disable 0649
using UnityEngine;
using System.Collections;
using FullInspector;

/// <summary>
///  Component responsible for the display of all relevant information about the
/// current league and progress towards promotion.
/// </summary>
public class LeagueProgressDisplay : MonoBehaviour 
{
	[SerializeField] private TweenGroupController 	m_TweenController				= null;
	[SerializeField] private GameObject 			m_ProgressRoot					= null;
	[SerializeField] private GameObject 			m_RelegationRoot				= null;

	[SerializeField] private UILabel 				m_TrophyCountLabel				= null;
	[SerializeField] private UILabel 				m_LeagueNameLabel				= null;
	[SerializeField] private UILabel				m_RelegationLeagueLabel			= null;
	[SerializeField] private UISprite				m_LeagueRelegationBar			= null;
	[SerializeField] private UISprite				m_LeagueProgressBar				= null;

	[SerializeField] private float					m_ValueChangeDuration			= 2f;
	[SerializeField] private AnimationCurve			m_ValueChangeCurve				= null;


	private int 									m_TargetTrophyCount				= 0;

	private int										DEMOTION_WARNING_TWEEN_GROUP	= 10;
	private int										RELEGATION_DISPLAY_TWEEN_GROUP	= 11;

	// STADIUM DATA BEGIN

	// Intentionally a compoenent rather than game object.
	[Header("Stadium")]
	[SerializeField] private Transform			m_StadiumAnchor 					= null;

	[SerializeField] private GameObject 		m_StadiumParticles				= null;
	private GameObject							m_StadiumIcon					= null;
	[SerializeField] private GameObject[]		m_StadiumPrefabs					= null;

	// STADIUM DATA END

	[Header("Misc")]
	[SerializeField] private GameObject[] m_DisabledTrainingObjects = null;
	[SerializeField] private GameObject[] m_EnabledTrainingObjects = null;

	/// <summary>
	///  Refresh the display based on current data.
	/// </summary>
	public void Refresh()
	{
		if(isActiveAndEnabled)
		{
			// Training camp mode replaces the league view entirely until the player data reports
			// the camp completed.
			bool showTrainingCamp = !ServerData.ServerDataController.Instance.PlayerData.Data.TrainingCampCompleted;
			for(int i = 0; i < m_DisabledTrainingObjects.Length; i++)
			{
				m_DisabledTrainingObjects[i].SetActive(!showTrainingCamp);
			}

			for(int i = 0; i < m_EnabledTrainingObjects.Length; i++)
			{
				m_EnabledTrainingObjects[i].SetActive(showTrainingCamp);
			}
			if(showTrainingCamp)
			{
				if(m_LeagueNameLabel != null)
				{
					m_LeagueNameLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.TrainingCamp));
				}
				
				ShowStadiumIcon(0, "Training Camp");
				
				// Cast to float so the ratio is fractional; e.g. 3 of 5 matches gives 0.6. A zero
				// TrainingCampMatches yields infinity or NaN, which the later clamp only partly
				// tames.
				float progress = ServerData.ServerDataController.Instance.PlayerData.Data.MatchesPlayedCount / (float)GameController.Instance.GenericConfiguration.TrainingCampMatches;
				// The trophy label shows 0 in training camp; the bar shows match progress instead
				// of trophies.
				UpdateValues(0, progress);
			}
			else
			{
				int previousTrophies = 0;
				bool showProgressRelegation = false;
				
				m_TargetTrophyCount = BigDataController.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;
				
				int currentLeagueIndex = LeagueConfigUtility.GetCurrentLeagueIndex();
				LeagueConfig currentLeague = LeagueConfigUtility.GetCurrentLeague();
				// At the top league there is no next league, so the current one stands in and the
				// winning range becomes zero.
				LeagueConfig promotionLeague = LeagueConfigUtility.GetLeagueFromIndex(currentLeagueIndex + 1);
				if(promotionLeague == null)
				{
					promotionLeague = currentLeague;
				}

				// On first run there is no stored value, so previous equals current and no
				// animation plays.
				if(!User.Instance.GetSetting("previous_trophies", out previousTrophies))
				{
					previousTrophies = m_TargetTrophyCount;
				}

				User.Instance.GetSetting("pending_promotion_display", out showProgressRelegation);

				// Sampling at 0 first resets the warning group so a stale state from an earlier
				// refresh never lingers.
				m_TweenController.Sample(DEMOTION_WARNING_TWEEN_GROUP, 0);

				if(m_TargetTrophyCount > currentLeague.DemotionTrophies &&
				   m_TargetTrophyCount < currentLeague.PromotionTrophies)
				{
					m_TweenController.Sample(DEMOTION_WARNING_TWEEN_GROUP, 1);
				}

				// A pending promotion, or no trophy change, jumps straight to the final values
				// without animating.
				if(showProgressRelegation || m_TargetTrophyCount == previousTrophies)
				{
					UpdateValues(currentLeague, promotionLeague, m_TargetTrophyCount);
				}
				else
				{ 
					int animStartIndex = currentLeagueIndex;
					// After a relegation the stored league index is already the lower one, so the
					// animation starts one league higher to replay the drop from where the player
					// was.
					User.Instance.GetSetting("pending_relegation_display", out showProgressRelegation);
					if(showProgressRelegation)
					{
						animStartIndex++;
					}
					StartCoroutine(AnimateDisplayChange(previousTrophies, animStartIndex));
				}
				
				// These settings are written on every refresh, so the animation and pending flags
				// fire once per change only.
				User.Instance.SetSetting("previous_trophies", m_TargetTrophyCount);
				User.Instance.SetSetting("pending_relegation_display", false);
				User.Instance.SetSetting("pending_promotion_display", false);

				// Runs after the animation has started, so the icon reflects the real current
				// league rather than the animated one.
				ShowStadiumIcon(currentLeagueIndex, currentLeague.LocalisedName);
			}
		}
	}

	/// <summary>
	///  Sets the correct stadium icon depending on the current league index.
	/// </summary>
	/// <param name="lIconIndex">Index to stadium array that contains all stadiums.</param>
	/// <param name="lIconName">Name to assign to the icon.</param>
	private void ShowStadiumIcon(int lIconIndex, string lIconName)
	{
		if(m_StadiumIcon != null)
		{
			Destroy(m_StadiumIcon.gameObject);
			m_StadiumIcon = null;
		}

		// Assumes lIconIndex is inside m_StadiumPrefabs; a league index past its length throws.
		m_StadiumIcon = Instantiate(m_StadiumPrefabs[lIconIndex]);
		m_StadiumIcon.name = lIconName;
		m_StadiumIcon.SetActive(true);
		Generic.ObjectAttach(m_StadiumIcon.transform, m_StadiumAnchor);
		m_StadiumIcon.transform.localPosition = Vector3.zero;

		// Assumes each stadium prefab holds a ParticleSystem in its children; otherwise this
		// throws.
		m_StadiumParticles = m_StadiumIcon.GetComponentInChildren<ParticleSystem>().gameObject;
	}

	/// <summary>
	///  Clears any animations currently in progress etc.
	/// </summary>
	public void Clear()
	{
		// Only the relegation banner group is reset; the demotion warning group keeps its sampled
		// state.
		m_TweenController.Reset(RELEGATION_DISPLAY_TWEEN_GROUP);
	}

	/// <summary>
	///  Coroutine - Animates from a previous trophy value to a new one (eg post match) 
	/// </summary>
	/// <returns>coroutine enumerator</returns>
	/// <param name="lStartTrophyCount">Value to start animation at.</param>
	/// <param name="lStartLeagueIndex">Index of league to start from, to see if results from animation are relegation or promotion.</param>
	private IEnumerator AnimateDisplayChange(int lStartTrophyCount, int lStartLeagueIndex)
	{
		// Record initial values
		int lDisplayedTrophyCount = lStartTrophyCount;
		int lVisibleLeagueIndex = lStartLeagueIndex;
		LeagueConfig lVisibleLeagueConfig = LeagueConfigUtility.GetLeagueFromIndex(lVisibleLeagueIndex);
		// Fallback for when league is already the highest, nothing to progress towards!
		LeagueConfig lNextLeagueConfig = LeagueConfigUtility.GetLeagueFromIndex(lVisibleLeagueIndex + 1);
		if(lNextLeagueConfig == null)
		{
			lNextLeagueConfig = lVisibleLeagueConfig;
		}

		// Trophies per second of the full duration; e.g. 100 to 140 over 2 seconds gives 20. The
		// curve value then scales this, so a curve that reaches the duration value at its end
		// lands on the target.
		float lDifference = (m_TargetTrophyCount - lDisplayedTrophyCount) / m_ValueChangeDuration;
		float lChangeTimer = 0;

		// We may require the demotion warning state to be restored if relegated back to a point under it.
		bool lStartedInWarningState = lStartTrophyCount < lVisibleLeagueConfig.PromotionTrophies;		

		if(lStartedInWarningState)
		{
			// Temporarily hide it. Restore if we get relegated to the bar again.
			m_TweenController.Sample(DEMOTION_WARNING_TWEEN_GROUP, 1.0f);
		}

		// Ends on timeout or on reaching the target, whichever comes first; the final displayed
		// count depends on the curve and may stop short of the target.
		while(lChangeTimer < m_ValueChangeDuration && lDisplayedTrophyCount != m_TargetTrophyCount)
		{
			yield return new WaitForEndOfFrame();
			lChangeTimer += Time.deltaTime;

			// We want to play sounds and tween at the magic number. 
			// store previous value in case we cross these numbers.
			int lPreviousDisplayedTrophyCount = lDisplayedTrophyCount;
			// Calculate + update values
			lDisplayedTrophyCount = lStartTrophyCount + Mathf.CeilToInt(lDifference * m_ValueChangeCurve.Evaluate(lChangeTimer));
			UpdateValues(lVisibleLeagueConfig, lNextLeagueConfig, lDisplayedTrophyCount);

			// Play any relvant tweens, for the gameplay warning, on crossing the line
			if(lPreviousDisplayedTrophyCount > lVisibleLeagueConfig.PromotionTrophies && lDisplayedTrophyCount <= lVisibleLeagueConfig.PromotionTrophies)
			{
				m_TweenController.PlayTweenGroupForward(DEMOTION_WARNING_TWEEN_GROUP, false, true);
			}
			else if(lStartedInWarningState && 
			        lPreviousDisplayedTrophyCount < lVisibleLeagueConfig.PromotionTrophies && 
			        lDisplayedTrophyCount >= lVisibleLeagueConfig.PromotionTrophies)
			{
				m_TweenController.PlayTweenGroupReverse(DEMOTION_WARNING_TWEEN_GROUP, false, true);
			}

			// Check for a relegation animation
			if(lDisplayedTrophyCount <= lVisibleLeagueConfig.DemotionTrophies)
			{
				// Relegation stops the animation with break; the rest of the trophy change is not
				// shown.
				lVisibleLeagueIndex = LeagueConfigUtility.GetLeagueIndexFromTrophyCount(lDisplayedTrophyCount);
				lVisibleLeagueConfig = LeagueConfigUtility.GetLeagueFromIndex(lVisibleLeagueIndex);
				// pop the relegation banner and play its tween out where it is currently placed (no animateout needed)
				m_RelegationLeagueLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.X_League), lVisibleLeagueConfig.LocalisedName);
				m_TweenController.PlayTweenGroupForward(RELEGATION_DISPLAY_TWEEN_GROUP, false, true);
				m_TweenController.PlayTweenGroupReverse(DEMOTION_WARNING_TWEEN_GROUP, false, true);
				break;
			}
			// Check for promotion animation.
			else if(lDisplayedTrophyCount >= lNextLeagueConfig.PromotionTrophies)
			{
				// We want to move our visual display to the next league now.
				lVisibleLeagueIndex = LeagueConfigUtility.GetLeagueIndexFromTrophyCount(lDisplayedTrophyCount);
				lVisibleLeagueConfig = LeagueConfigUtility.GetLeagueFromIndex(lVisibleLeagueIndex);
				m_LeagueNameLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.X_League), lVisibleLeagueConfig.LocalisedName);

				lNextLeagueConfig = LeagueConfigUtility.GetLeagueFromIndex(lVisibleLeagueIndex + 1);
				// Fallback for when league is already the highest, nothing to progress towards!
				if(lNextLeagueConfig == null)
				{
					lNextLeagueConfig = lVisibleLeagueConfig;
				}

				// Redraws at once with the new pair of leagues so the bar does not show the old
				// league's ranges for a frame.
				UpdateValues(lVisibleLeagueConfig, lNextLeagueConfig, lDisplayedTrophyCount);
			}
		}
	}

	/// <summary>
	///  Converts the current league and trophy count into relevant visual progress.
	/// </summary>
	/// <param name="lCurrentLeague">Current league config.</param>
	/// <param name="lNextLeague">Next league config to calculate ui progress towards.</param>
	private void UpdateValues(LeagueConfig lCurrentLeague, LeagueConfig lNextLeague, int lVisibleTrophyCount)
	{
		if(lCurrentLeague == null || lNextLeague == null)
		{
			Debug.LogWarning("LeagueProgressDisplay.UpdateValues Failed: Current or Next League is null");
			return;
		}

		if(m_LeagueNameLabel != null)
		{
			m_LeagueNameLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.X_League), lCurrentLeague.LocalisedName);
		}

		// The bar covers two segments: from demotion to promotion in this league, then up to the
		// next league's promotion threshold.
		float leagueRelegationRange = lCurrentLeague.PromotionTrophies - lCurrentLeague.DemotionTrophies;
		float leagueWinningRange = lNextLeague.PromotionTrophies - lCurrentLeague.PromotionTrophies;

		// Reciprocal of the whole span; e.g. ranges of 100 and 200 give 1/300, so the relegation
		// bar fills a third. Equal thresholds give a zero span and an infinite result.
		float inverseTotalRange = 1.0f / (leagueWinningRange + leagueRelegationRange);

		if(m_LeagueRelegationBar != null)
		{
			m_LeagueRelegationBar.fillAmount = leagueRelegationRange * inverseTotalRange;
		}

		// This should result in the correct progress
		float leadProgress = (lVisibleTrophyCount - lCurrentLeague.PromotionTrophies + leagueRelegationRange) * inverseTotalRange;

		UpdateValues(lVisibleTrophyCount, leadProgress);
	}

	/// <summary>
	///  Updates the display values of the UI.
	/// </summary>
	/// <param name="lVisibleTrophyCount">Trophy count to display.</param>
	/// <param name="lVisibleBarProgress">Trophy bar progress percentage.</param>
	private void UpdateValues(int lVisibleTrophyCount, float lVisibleBarProgress)
	{
		m_TrophyCountLabel.text = lVisibleTrophyCount.ToString();
		// Clamped because counts outside the two ranges, or a zero span, would push the fill past
		// 0 to 1.
		m_LeagueProgressBar.fillAmount = Mathf.Clamp01(lVisibleBarProgress);
	}

	/// <summary>
	/// Callback when the stadium is pressed
	/// </summary>
	public void ButtonEvent_StadiumPress()
	{
		var screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<LeagueInfoScreen>();
		screen.ShowMenu();
	}
}
