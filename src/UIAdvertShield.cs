using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;

/// <summary>
/// Button that shows a rewarded advert when available and otherwise counts down until the next one.
/// </summary>
public class UIAdvertShield : MonoBehaviour
{
	// The various states an ad button can have
	protected enum State
	{
		Active,
		Available,
		Unavailable,
		/// <summary>
		/// The Become states are one-frame transitions; Update plays their tweens once and moves to
		/// the settled state.
		/// </summary>
		BecomeAvailable,
		BecomeUnavailable
	};

	[SerializeField]
	protected string m_AdvertId;

	[SerializeField]
	protected UILabel m_TimerLabel;

	[SerializeField]
	protected TweenGroupController m_TweenController;

	[SerializeField]
	protected int m_TargetTweenGroup;
	

	[SerializeField]
	private GameObject		m_CollectionParticles;					// the particles that appear when we can collect
	
	protected State m_State;

	public void Start()
	{
		// The first availability check is delayed a second, and State's default Active makes
		// Update do nothing until then.
		StartCoroutine(DelayedRefresh());
	}

	private IEnumerator DelayedRefresh()
	{
		yield return new WaitForSeconds(1.0f);
		RefreshContents();
	}

	public void OnButtonPressed()
	{
		HandleButtonPress();
	}

	protected virtual void RefreshContents()
	{
		// Sets a Become state, not a settled one, so the matching tweens and particles play on the
		// next Update.
		m_State = FenmevoAdsManager.Instance.AdvertAvailable(m_AdvertId) ? State.BecomeAvailable : State.BecomeUnavailable;
	}

	protected virtual void Update()
	{
		if(m_State == State.BecomeAvailable)
		{
			// Get rid of the timer label so only the free pack image shows
			m_TimerLabel.text = LocalisationManager.Instance.GetLocalisation (LocalisationEnum.Watch);

			// Play becoming active tweens
			m_TweenController.PlayTweenGroupForward(m_TargetTweenGroup, false, true);

            if (m_CollectionParticles != null)
			{
                m_CollectionParticles.SetActive(true);
			}

			// Set to ffull availability
			m_State = State.Available;
		}
		else if(m_State == State.BecomeUnavailable)
		{
			// Play becoming inactive tweens
			m_TweenController.PlayTweenGroupReverse(m_TargetTweenGroup, false, true);

			if (m_CollectionParticles != null)
			{
				m_CollectionParticles.SetActive(false);
			}

			// Full unavailability
			m_State = State.Unavailable;
		}
		else if(m_State == State.Unavailable)
		{
			// Get the time until it becomes available
			TimeSpan lRemaining = GetTimeUntilAvailable();

			// Update the timer label
			m_TimerLabel.text = string.Format("{0:00}:{1:00}", (lRemaining.Hours > 0 ? lRemaining.Hours : lRemaining.Minutes), (lRemaining.Hours > 0 ? lRemaining.Minutes : lRemaining.Seconds));

			// Check to see if we are now available
			if(FenmevoAdsManager.Instance.AdvertAvailable (m_AdvertId))
			{
				m_State = State.BecomeAvailable;
			}
		}
	}

	protected virtual TimeSpan GetTimeUntilAvailable()
	{
		return FenmevoAdsManager.Instance.GetAdAvailability(m_AdvertId);
	}

	protected virtual void HandleButtonPress()
	{
		// Only the settled Available state accepts presses, so taps during the transition frame or
		// while an advert is showing are ignored.
		if(m_State == State.Available)
		{
			// Try to show the ad
			if (FenmevoAdsManager.Instance.ShowAd(m_AdvertId, AdvertCallback)) 
			{
				// Restart is blocked only when the advert actually starts, and cleared again in
				// AdvertCallback.
				Debug.Log ("UIAdvertButton::Showing");

				// Block restarting from scbuttons being pressed etc
				SuspensionController.Instance.BlockRestart = true;

				// And set to be active
				m_State = State.Active;
			}
			else 
			{
				Debug.LogWarning ("UIAdvertButton::Showing Failed");
			}
		}
	}

	/// <summary>
	/// Runs whether or not the advert paid out, so restart is always unblocked and the button goes
	/// back to counting down.
	/// </summary>
	protected virtual void AdvertCallback(bool lSuccess, int lFreePackId, int lSoftCurrencyReward, int lHardCurrencyReward, GSData lScriptData = null)
	{
		// no longer block restarting
		SuspensionController.Instance.BlockRestart = false;

		// Reset the free pack so it can become available again
		m_State = State.BecomeUnavailable;

		// was there some sort of success?
		if (lSuccess)
		{
			Debug.Log("UIAdvertShield::Complete");
		} 
		else 
		{
			Debug.LogWarning("UIAdvertShield::Failed");
		}
	}

}
