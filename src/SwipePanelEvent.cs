/*
 * Drives the challenge-event panel of the swipe menu. It reads the current or next event from the
 * challenge manager, picks one of five display states, and animates lives and a progress bar
 * between the values before and after a match. Life and progress are read from the player's wallet
 * as the EVENTLIFE and EVENTPROGRESS currencies into old/new pairs. Result records a match
 * outcome, and DisplayResult, run on focus, reconciles the pairs, plays failure or no-progress
 * tweens and calls Setup to choose the state. Update ticks the countdown labels and the bar
 * animation, whose end may open the completion popup; that popup's callback, like the purchase
 * callback, loops back into DisplayResult.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using BrivaRo.Metrics;

[AdvancedInspector(true, true)]
public class SwipePanelEvent : SwipePanelBase
{
	#region members
	[Group("Life")]
	[SerializeField]
	private GameObject m_LifePrefab = null;
	[Group("Life")]
	[SerializeField]
	private UITable m_LifeTable = null;

	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo = null;
	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo_BuyIn = null;
	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo_Free = null;
	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo_ComingSoon = null;
	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo_EndsIn = null;
	[SerializeField][Group("Event Info")]
	private UILabel m_EventInfo_BuyInPrice = null;
	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo_CardPackAnchor = null;
	[SerializeField][Group("Event Info")]
	private GameObject m_EventInfo_CardPackPrefab = null;
	[SerializeField][Group("Event Info")]
	private UILabel m_EventInfo_CardPackName = null;
	[SerializeField][Group("Event Info")]
	private UILabel m_EventInfo_EventTitle = null;

	[SerializeField][Group("Playing")]
	private GameObject m_Playing = null;
	[SerializeField][Group("Playing")]
	private UISlider m_Slider = null;
	[SerializeField][Group("Playing")]
	private UILabel m_SliderCount = null;
	[SerializeField][Group("Playing")]
	private UILabel m_BarCount = null;
	[SerializeField][Group("Playing")]
	private float m_ProgressTime;

	[SerializeField][Group("Complete")]
	private EventCompletePopup m_Complete = null;

	[SerializeField][Group("Coming Soon")]
	private GameObject m_ComingSoon = null;

	[SerializeField]
	[Expandable(true)]
	private UILabel[] m_TimeLables;

	/// <summary>
	/// Guards the one-time read of life and progress in OnEnable, so later enables keep the old
	/// values that are waiting to animate.
	/// </summary>
	private bool m_FirstRun = false;
	private SwipePanelTeam m_TeamPanel = null;

	private eEventState m_EventState = eEventState.BuyIn;
	private List<Life> m_LifeList = null;
	private ChallengeEventsData m_ChallengeEventsData = null;
	private GSStore.StoreItem m_RewardItem = null;

	//Result
	private eMatchResult m_MatchResult = eMatchResult.None;

	/// <summary>
	/// Old is what the UI shows before animating, and new is what the wallet holds now. The bar
	/// lerps from m_OldProgress to m_NewProgress, and lives compare m_OldLife with m_NewLife.
	/// </summary>
	private int m_OldProgress = 0;
	private int m_NewProgress = 0;
	private int m_OldLife = 0;
	private int m_NewLife = 0;
	/// <summary>
	/// While m_UpdateProgress is set, m_ProgressTimer counts up to m_ProgressTime. ShowPlaying arms
	/// the animation and UpdateProgressBar clears it.
	/// </summary>
	private float m_ProgressTimer = 0f;
	private bool m_UpdateProgress = false;

	private int m_DebugLife = 0;

	#endregion //members

	#region DebugFunctions
	[Inspect]
	[Group("Debug", "", "", 1, 1f, 0.75f, 0.75f, 1f)]
	void LoseEvent()
	{
		// DebugLoss is not a case in DisplayResult's switch, so only the shared branch for results
		// other than None and Complete runs for it.
		m_MatchResult = eMatchResult.DebugLoss;
		m_DebugLife = 0;
		DisplayResult();
	}
	[Inspect]
	[Group("Debug")]
	void CompleteEvent()
	{
		m_MatchResult = eMatchResult.Complete;
		DisplayResult();
	}
	#endregion //DebugFunctions

	#region Built in functions

	private void OnEnable()
	{
		if (!m_FirstRun)
		{
			m_FirstRun = true;
			// On the first enable, the old values are set equal to the wallet amounts, so nothing
			// animates on the initial display.
			UserLife(true);
			UserProgress(true);
		}
		ResetTweens();
	}
	private void OnDisable()
	{
	}

	protected override void Awake()
	{
		// This replaces the base Awake, so the base lookup and group-finished subscription do not
		// run here. m_TweenController must therefore be assigned in the inspector.
		ChallengeEventsManager.OnChallengeEventsChanged += OnChallengeEventsChanged;
	}

	public override void GainedTargeting()
	{
		base.GainedTargeting();
		// Clearing the result means targeting alone never replays a match outcome; GainedFocus
		// does that through DisplayResult.
		m_MatchResult = eMatchResult.None;
		ResetTweens();
		Setup();
	}
	public override void GainedFocus()
	{
		base.GainedFocus();
		DisplayResult();
		FFBadgeManager.Instance.SetBadge("EventBadge", false);
	}
	public override void LostTargeting()
	{
		base.LostTargeting();
    }
	public override void LostFocus()
	{
		base.LostFocus();
	}
	
	private void Update()
	{
		if(m_ChallengeEventsData != null)
		{
			string time = string.Empty;
			// NextEvent counts down to the event start and the active states count down to its
			// end. ComingSoon writes an empty string to every label.
			switch (m_EventState)
			{
				case eEventState.NextEvent:
					time = m_ChallengeEventsData.StartTimeCountDownString;
					break;
				case eEventState.Playing:
				case eEventState.Complete:
					// Playing and Complete also advance the progress-bar animation each frame.
					UpdateProgressBar();
					time = m_ChallengeEventsData.EndTimeCountDownString;
					break;
				case eEventState.BuyIn:
					time = m_ChallengeEventsData.EndTimeCountDownString;
					break;
				case eEventState.ComingSoon:
					break;
			}

			for(int i = 0; i < m_TimeLables.Length; ++i)
			{
				m_TimeLables[i].text = time;
			}
		}
	}
	#endregion //Built in functions

	#region Instance functions
	/// <summary>
	/// Precedence runs completed challenge, then draw, then win or loss. This method only records
	/// the result; DisplayResult applies it.
	/// </summary>
	public void Result(bool lDraw, bool lLocalWin, bool lChallengeComplete)
	{
		if (lChallengeComplete)
		{
			m_MatchResult = eMatchResult.Complete;
		}
		else if (lDraw)
		{
			m_MatchResult = eMatchResult.Draw;
		}
		else
		{
			m_MatchResult = lLocalWin ? eMatchResult.Win : eMatchResult.Loss;
		}
	}
	public void DisplayResult()
	{
		// Only m_NewLife is refreshed here, so m_OldLife still holds the pre-match count for the
		// cases below.
		UserLife(false);

		switch (m_MatchResult)
		{
			case eMatchResult.None:
				m_OldLife = m_NewLife;
				UserProgress(true);
				break;
			case eMatchResult.Draw:
				
				break;
			case eMatchResult.Win:
				m_OldLife = m_NewLife;
				break;
			case eMatchResult.Loss:
				// Example: with 2 lives left after a loss, old becomes 3, so UpdateLife animates
				// the lost life. With 0 left, the failed tween plays and the failure is logged
				// with the pre-match progress.
				m_OldLife = m_NewLife + 1;
				if(m_NewLife == 0)
				{
					m_TweenController.PlayTweenGroupForward("ChallengeFailed", true, true);
					FenmevoMetrics.Instance.LogChallengeEventFailed(m_ChallengeEventsData.GetChallengeEventId, m_ChallengeEventsData.EventName, m_OldProgress);
				}
				break;
			case eMatchResult.Complete:
				// Complete fills the bar to the point goal instead of reading the wallet, and it
				// keeps the shown life count.
				m_NewLife = m_OldLife;
				m_NewProgress = m_ChallengeEventsData.GetPointGoal;
				FenmevoMetrics.Instance.LogChallengeEventComplete(m_ChallengeEventsData.GetChallengeEventId, m_ChallengeEventsData.EventName);
				break;
		}

		// For the other results, progress is re-read from the wallet only while lives remain; with
		// none left, the bar target drops to 0. Equal old and new progress plays the no-progress
		// tween.
		if (m_MatchResult != eMatchResult.None && m_MatchResult != eMatchResult.Complete)
		{
			if (m_NewLife > 0)
			{
				UserProgress(false);
				if(m_NewProgress - m_OldProgress == 0)
				{
					m_TweenController.PlayTweenGroupForward("NoProgress", true, true);
				}
			}
			else
			{
				m_NewProgress = 0;
			}
		}

		//Update data
		Setup();
	}
	/// <summary>
	/// An owned reward item shows Complete. Otherwise, a current event whose id matches LastEventID
	/// while old lives are above 0 updates the lives and shows Playing if progress is under the
	/// goal; if progress is at or past the goal, the state is left as it was. Any other current
	/// event shows BuyIn. With no current event, the panel falls back to NextEvent or ComingSoon.
	/// </summary>
	private void Setup()
	{
		m_ChallengeEventsData = ChallengeEventsManager.Instance.CurrentEvent;
		m_RewardItem = RewardTest();
		if (m_RewardItem == null)
		{
			if (m_ChallengeEventsData != null)
			{
				if (ChallengeEventsManager.Instance.LastEventID == m_ChallengeEventsData.GetChallengeEventId && m_OldLife > 0)
				{
					UpdateLife((m_OldLife - m_NewLife) > 0);
					if (m_OldProgress < m_ChallengeEventsData.GetPointGoal)
					{
						SetState(eEventState.Playing);
					}
				}
				else
				{
					SetState(eEventState.BuyIn);
				}
			}
			else
			{
				m_ChallengeEventsData = ChallengeEventsManager.Instance.NextEvent;
				if (m_ChallengeEventsData != null)
				{
					SetState(eEventState.NextEvent);
				}
				else
				{
					SetState(eEventState.ComingSoon);
				}
			}
		}
		else
		{
			SetState(eEventState.Complete);
		}
	}

	/// <summary>
	/// Hides the no-progress and failure tweens and jumps the event intro to its end, so a re-shown
	/// panel starts settled.
	/// </summary>
	private void ResetTweens()
	{
		m_TweenController.Reset("NoProgress");
		m_TweenController.Reset("ChallengeFailed");
		m_TweenController.SetToEnd("EventIntro");
	}

	/// <summary>
	/// Returns the first item of the "Reward" store front that the inventory holds at least one of.
	/// It returns null when no item is held or the store front is missing.
	/// </summary>
	private GSStore.StoreItem RewardTest()
	{
		GSStore.StoreFront storeFront = FenmevoGSStoreManager.Instance.GetStoreFront("Reward");
		if(storeFront != null)
		{
			var items = new List<GSStore.StoreItem>(storeFront.Items);
			for (int i = 0; i < items.Count; ++i)
			{
				int count = GSInventoryManager.Instance.CheckItem(items[i]);
				if (count > 0)
				{
					return items[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps one Life widget per max life, then gives the first maxLife - m_NewLife widgets
	/// SetLife(true) and the rest SetLife(false). The exception is the widget at index maxLife -
	/// m_NewLife - 1, which gets SetLifeScale(true) when lLifeLost is set.
	/// </summary>
	private void UpdateLife(bool lLifeLost)
	{
		if (m_LifeList == null)
		{
			m_LifeList = new List<Life>();
		}
		int maxLife = m_ChallengeEventsData.GetMaxLives;
		if (m_LifeList.Count != maxLife)
		{
			if (m_LifeList.Count > maxLife)
			{
				// Removes the first Count - maxLife entries, walking downward so RemoveAt does not
				// shift indices still to be visited. Example: with 5 widgets and a max of 3,
				// indices 1 and 0 are removed.
				for(int i = m_LifeList.Count - maxLife - 1; i >= 0; --i)
				{
					Destroy(m_LifeList[i].gameObject);
					m_LifeList.RemoveAt(i);
				}
			}
			else
			{
				for(int i = m_LifeList.Count; i < maxLife; ++i)
				{
					GameObject lGO = NGUITools.AddChild(m_LifeTable.gameObject, m_LifePrefab);
					lGO.name = string.Format("Life{0}", i);
					m_LifeList.Add(lGO.GetComponent<Life>());
				}
			}
		}
		// Asks the table to lay its children out again after widgets are added or destroyed.
		m_LifeTable.repositionNow = true;

		bool isLoss = false;
		//Animate last life on fail
		for(int i = 0; i < m_LifeList.Count; ++i)
		{       
			// Example: maxLife 3 and m_NewLife 1 send indices 0 and 1 into this branch, while
			// index 2 gets SetLife(false). If lLifeLost is set, index 1 takes the scale call.
			if(m_NewLife - 1 < (maxLife - 1 - i))
			{
				isLoss = false;
				if((maxLife - m_NewLife -1) == i && lLifeLost)
				{
					isLoss = true;
				}

				if(isLoss)
				{
					m_LifeList[i].SetLifeScale(true);
				}
				else
				{
					m_LifeList[i].SetLife(true);
				}
			}
			else
			{
				m_LifeList[i].SetLife(false);
			}
		}
	}

	/// <summary>
	/// Each section is shown or hidden for the new state before the state is stored. Playing and
	/// Complete share the progress bar.
	/// </summary>
	private void SetState(eEventState lEventState)
	{
		ShowEventInfo(lEventState);
		ShowPlaying((lEventState == eEventState.Playing || lEventState == eEventState.Complete));
		ShowComplete(lEventState == eEventState.Complete);
		ShowComingSoon((lEventState == eEventState.ComingSoon));
		
		m_EventState = lEventState;
	}

	private void ShowEventInfo(eEventState lEventState)
	{
		if(m_EventInfo != null)
		{
			bool isShow = false;
			if(lEventState == eEventState.BuyIn || lEventState == eEventState.NextEvent)
				isShow = true;
			
			if(isShow)
			{
				//Reward Card
				UpdateRewardPack();

				switch(lEventState)
				{
					case eEventState.BuyIn:
						// When the player's last event differs from this one, the free entry is
						// shown. Otherwise the paid buy-in is shown with its price.
						if(ChallengeEventsManager.Instance.LastEventID != m_ChallengeEventsData.GetChallengeEventId)
						{
							m_EventInfo_BuyIn.SetActive(false);
							m_EventInfo_Free.SetActive(true);
						}
						else
						{
							if(m_EventInfo_BuyInPrice != null)
							{
								FenmevoGSStoreManager.Instance.ShowCost(m_ChallengeEventsData.GetBuyInShortCode, m_EventInfo_BuyInPrice);
							}

							m_EventInfo_BuyIn.SetActive(true);
							m_EventInfo_Free.SetActive(false);
						}

						m_EventInfo_EndsIn.SetActive(true);
						m_EventInfo_ComingSoon.SetActive(false);
						break;
					case eEventState.NextEvent:
						m_EventInfo_BuyIn.SetActive(false);
						m_EventInfo_Free.SetActive(false);

						m_EventInfo_EndsIn.SetActive(false);
						m_EventInfo_ComingSoon.SetActive(true);
						break;
				}
			}

			m_EventInfo.SetActive(isShow);
		}
	}
	private void UpdateRewardPack()
	{
		// The old card is destroyed first, so repeated Setup calls do not stack packs. The name
		// label changes only when the new card has a UICardPackCard component.
		Generic.DestroyChildren(m_EventInfo_CardPackAnchor);
		GSStore.StoreItem storeItem = FenmevoGSStoreManager.Instance.FindItem(m_ChallengeEventsData.RewarddShortCode);
		if (storeItem != null)
		{
			GameObject cardPackGO = NGUITools.AddChild(m_EventInfo_CardPackAnchor, m_EventInfo_CardPackPrefab);
			if (cardPackGO != null)
			{
				UICardPackCard packCard = cardPackGO.GetComponent<UICardPackCard>();
				if (packCard != null)
				{
					packCard.InitWithStoreItem(storeItem);
					m_EventInfo_CardPackName.text = LocalisationManager.Instance.GetLocalisation(storeItem.Name);
				}
			}
		}
	}

	private void ShowPlaying(bool lShow)
	{
		if(m_Playing != null)
		{
			if(lShow)
			{
                //Update progress bar
                if (m_Slider != null)
                {
                    // The section hides with no lives left or at the goal, but the bar value is
                    // still set from m_OldProgress and the animation can still be armed.
                    if(m_NewLife == 0 || m_NewProgress == m_ChallengeEventsData.GetPointGoal)
                    {
                        m_Playing.SetActive(false);
                    }
                    else
                    {
                        m_Playing.SetActive(true);
                    }
                    SetBarValue(m_OldProgress);
                    // A change restarts the timer and arms UpdateProgressBar.
                    if (m_NewProgress - m_OldProgress != 0)
                    {
                        m_ProgressTimer = 0f;
                        m_UpdateProgress = true;
                    }
                }
            }
            else
            {
                m_Playing.SetActive(false);
            }
		}
	}

	private void ShowComplete(bool lShow)
	{
		if(m_Complete != null)
		{
			// The popup is not opened here for a Complete result; UpdateProgressBar opens it after
			// the bar finishes filling.
			if(lShow && m_MatchResult != eMatchResult.Complete)
			{
				m_Complete.ShowMenu(m_RewardItem, CompleteCallback);
			}
		}
	}

	private void ShowComingSoon(bool lShow)
	{
		if(m_ComingSoon != null)
		{
			m_ComingSoon.SetActive(lShow);
		}
	}

	#region ProgressBar
	private void SetBarValue(int lValue)
	{
		// Example: with a goal of 10, a value of 12 clamps to 10 and the slider reads 1, while a
		// value of 4 gives 0.4.
		lValue = Mathf.Clamp(lValue, 0, m_ChallengeEventsData.GetPointGoal);
		if(m_Slider != null)
		{
			m_Slider.value = (1f / m_ChallengeEventsData.GetPointGoal) * lValue;
		}
		if(m_BarCount != null)
		{
			m_BarCount.text = m_ChallengeEventsData.GetPointGoal.ToString();
        }
		if(m_SliderCount != null)
		{
			m_SliderCount.text = lValue.ToString();
		}
	}

	private void UpdateProgressBar()
	{
		if (m_UpdateProgress && m_Slider != null)
		{
			m_ProgressTimer += Time.deltaTime;
			// Reaching m_ProgressTime pins the timer and copies new into old, so the lerp below
			// lands exactly on the new value. A Complete result then re-queries the reward and
			// opens the popup; any other result is cleared.
			if (m_ProgressTimer >= m_ProgressTime)
			{
				m_UpdateProgress = false;
				m_ProgressTimer = m_ProgressTime;
				m_OldProgress = m_NewProgress;
				m_TweenController.PlayTweenGroupForward("MarkerFinishBurst", false, true);
				if(m_MatchResult == eMatchResult.Complete)
				{
					m_RewardItem = RewardTest();
					m_Complete.ShowMenu(m_RewardItem, CompleteCallback);
				}
				else
				{
					m_MatchResult = eMatchResult.None;
				}
			}

			// Example: old 2, new 6, m_ProgressTime 1 s and a timer of 0.5 s give 4.
			float lerp = Mathf.Lerp(m_OldProgress, m_NewProgress, ((1f / m_ProgressTime) * m_ProgressTimer));
			if (m_SliderCount != null)
			{
				m_SliderCount.text = Mathf.RoundToInt(lerp).ToString();
			}
			m_Slider.value = (1f / m_ChallengeEventsData.GetPointGoal) * lerp;
		}
	}
	#endregion

	/// <summary>
	/// Once the completion popup reports back, the result is cleared and the panel refreshes as it
	/// does on focus.
	/// </summary>
	private void CompleteCallback()
	{
		m_MatchResult = eMatchResult.None;
		DisplayResult();
	}

	/// <summary>
	/// Both values stay untouched when the wallet has no such currency.
	/// </summary>
	public void UserLife(bool lReset)
	{
		Currency eventCurrency = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.EVENTLIFE);
		if (eventCurrency != null)
		{
			m_NewLife = eventCurrency.CurrentAmount;
			if (lReset)
			{
				m_OldLife = m_NewLife;
			}
		}
	}
	public void UserProgress(bool lReset)
	{
		Currency eventCurrency = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.EVENTPROGRESS);
		if (eventCurrency != null)
		{
			m_NewProgress = eventCurrency.CurrentAmount;
			if (lReset)
			{
				m_OldProgress = m_NewProgress;
			}
		}
    }
	#endregion //Instance functions

	#region Callbacks
	private void OnChallengeEventsChanged(bool lNew, System.Action lCompleteCallback)
	{
		if (lNew)
		{
			// A new event zeroes both pairs, so nothing from the previous event animates.
			m_OldProgress = m_NewProgress = m_OldLife = m_NewLife = 0;
		}

		Setup();
	}

	public void ButtonEvent_StartMatch()
	{
		if(m_ChallengeEventsData != null)
		{
			// These values are saved before the match so the next DisplayResult compares against
			// them.
			m_OldLife = m_NewLife;
            m_OldProgress = m_NewProgress;

			if (m_TeamPanel == null)
				m_TeamPanel = GetMainMenu.GetComponentInChildren<SwipePanelTeam>(true);

			// With full inventory slots the warning is shown; confirming it marks the notice shown
			// and starts the match, so later starts skip the warning.
			if (GetMainMenu.MatchPanel.InventorySlotsFull && !GetMainMenu.MatchPanel.LootNotificationShown)
			{
				GenericMessage lGenericMessage = UI.Instance.GetScreen<GenericMessage>();
				lGenericMessage.DisplaySimpleMessage(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Inventory_Filled), () => {
					GetMainMenu.MatchPanel.LootNotificationShown = true;
					StartMatch();
				});
			}
			else
			{
				StartMatch();
			}
		}
	}
	private void StartMatch()
	{
		GetMainMenu.StartMatch(m_ChallengeEventsData.GetChallengeEventId, null);
	}
	public void ButtonEvent_BuyIn()
	{
		FenmevoGSStoreManager.Instance.Purchase(m_ChallengeEventsData.GetBuyInShortCode, 1, BuyInPurchaseCallback, "event");
	}
	public void ButtonEvent_Free()
	{
		FenmevoGSStoreManager.Instance.Purchase(m_ChallengeEventsData.GetInitialShortCode, 1, BuyInPurchaseCallback, "event");
	}
	public void ButtonEvent_Rules()
	{
		ChallengeEventsRulesPopup rulesPopup = UI.Instance.GetScreen<ChallengeEventsRulesPopup>();
		rulesPopup.ShowMenu(m_ChallengeEventsData);
	}
	/// <summary>
	/// Old lives are set equal to new lives, so once no lives are left, Setup no longer takes the
	/// playing branch and the current event shows the buy-in state.
	/// </summary>
	public void TweenEvent_ChallengeFailedComplete()
	{
		m_OldLife = m_NewLife;
		Setup();
	}
	#endregion //Callbacks

	#region Store calls
	private void BuyInPurchaseCallback(string lItemID, GSStore.eStoreStatus lStoreStatus, GameSparks.Core.GSData lAdditionalData)
	{
		if (lStoreStatus == GSStore.eStoreStatus.Success)
		{
			// The free initial entry also opens the rules popup and reports the challenge as
			// started to the manager.
			if (lItemID == m_ChallengeEventsData.GetInitialShortCode)
			{
				//1st attempt Tutorial for Event ID
				ButtonEvent_Rules();
				ChallengeEventsManager.Instance.ChallengeStarted(m_ChallengeEventsData.GetChallengeEventId);

				FenmevoMetrics.Instance.LogChallengeEventStarted(m_ChallengeEventsData.GetChallengeEventId, m_ChallengeEventsData.EventName, true);
			}
            else
            {
				FenmevoMetrics.Instance.LogChallengeEventStarted(m_ChallengeEventsData.GetChallengeEventId, m_ChallengeEventsData.EventName, false);
			}
			// After a successful purchase the panel refreshes as on focus, then replays the event
			// intro from its start.
			m_MatchResult = eMatchResult.None;
			DisplayResult();
			ResetTweens();
			m_TweenController.PlayTweenGroupForward("EventIntro", true, true);
        }
		else
		{
			FenmevoGSStoreManager.Instance.FailedMessage(lItemID, lStoreStatus);
		}
	}
	#endregion //Store calls

	#region Defines
	/// <summary>
	/// NextEvent and ComingSoon are used only when there is no current event.
	/// </summary>
	private enum eEventState
	{
		BuyIn,
		Playing,
		Complete,

		NextEvent,
		ComingSoon,
	}

	private enum eMatchResult
	{
		None,
		Draw,
		Win,
		Loss,
		Complete,

		DebugLoss,
	}
	#endregion //Defines
}
