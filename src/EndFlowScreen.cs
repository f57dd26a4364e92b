/*
 * Runs the post-match results screen: score reveal, winner badge, coin and trophy counters, loot
 * pack, music and jingles, then a return to a main-menu panel. ShowMenu resets per-show state,
 * stores the MatchResults, hooks the tween-finished callback and starts the tween groups. The goal
 * reveal then advances through Event_OnTweenGroupFinished, which replays tween groups 1 and 2
 * while the "BallsBlue" and "BallsRed" finish events count each side's goals down and update the
 * score labels. ButtonEvent_Exit is gated by three flags, picks a return panel and hands
 * ExitButtonPressed to DivisionChange, which runs it at once or passes it to the promotion popup.
 */
using System.Collections.Generic;
using System.Text;
using BriviRix.Multiplayer;

public class EndFlowScreen : UIScreen
{
	/// <summary>
	/// Raised at the very end of ExitButtonPressed, after the screen is hidden and the state stack
	/// is updated; the null check makes having no subscribers harmless.
	/// </summary>
	public static System.Action OnHideMenu;

	[UnityEngine.Header("- Animation - ")]
	[UnityEngine.SerializeField]
	private TweenGroupController m_TweenGroupController;

	[UnityEngine.Header("- Player Displays-")]
	[UnityEngine.SerializeField]
	private MatchmakingTile m_PlayerTile;

	[UnityEngine.SerializeField]
	private MatchmakingTile m_OpponentTile;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_PlayerWinnerObject;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_OpponentWinnerObject;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_PlayerScoreObject;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_OpponentScoreObject;

	[UnityEngine.SerializeField]
	private UnityEngine.ParticleSystem m_PlayerScoreParticleSystem;

	[UnityEngine.SerializeField]
	private UnityEngine.ParticleSystem m_OpponentScoreParticleSystem;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_OpponentDisconnectedDisplay;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_PlayerDisconnectDisplay;

	[UnityEngine.SerializeField]
	private UILabel m_WinnerLabel;

	[UnityEngine.SerializeField]
	private UILabel m_PlayerScoreLabel;

	[UnityEngine.SerializeField]
	private UILabel m_OppositionScoreLabel;

	[UnityEngine.SerializeField]
	private UILabel m_PackLeagueLabel;

	[UnityEngine.SerializeField]
	private UnityEngine.Transform m_PlayerTeamLabel;

	/// <summary>
	/// ShowMenu picks one of these two positions for the team label: tutorial (FTUX) results sit at
	/// y 50, match results at y 75.
	/// </summary>
	private readonly UnityEngine.Vector3 m_TutorialLabelPosition = new UnityEngine.Vector3(125f, 50f, 0f);

	private readonly UnityEngine.Vector3 m_MatchLabelPosition = new UnityEngine.Vector3(125f, 75f, 0f);

	[UnityEngine.Header("- Currency -")]
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_CoinObject;

	[UnityEngine.SerializeField]
	private UINumberCounterDisplay m_CoinsCounterDisplay;

	[UnityEngine.Header("- Trophies -")]
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_TrophyObject;

	[UnityEngine.SerializeField]
	private UINumberCounterDisplay m_TrophiesCounterDisplay;

	[UnityEngine.Header("Loot Pack")]
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_LootPackWon;

	[UnityEngine.SerializeField]
	private UISprite m_LootBackground;

	[UnityEngine.SerializeField]
	private UISprite m_LootIcon;

	[UnityEngine.SerializeField]
	private UILabel m_LootTypeLabel;

	[UnityEngine.Header("- Audio -")]
	[UnityEngine.SerializeField]
	private IxmeZa.FFSoundMarker m_TrophyGain;

	[UnityEngine.SerializeField]
	private IxmeZa.FFSoundMarker m_TrophyLoss;

	[UnityEngine.SerializeField]
	private IxmeZa.FFSoundMarker m_Fireworks;

	[UnityEngine.SerializeField]
	private IxmeZa.FFSoundMarker m_WinJingle;

	[UnityEngine.SerializeField]
	private IxmeZa.FFSoundMarker m_LoseJingle;

	/// <summary>
	/// True from ShowMenu until ExitButtonPressed; one of the three conditions ButtonEvent_Exit
	/// checks before acting.
	/// </summary>
	private bool m_ShowingEndMenu;

	protected override string m_ScreenName => "ResultsScreenInner";

	private int m_TrophyDelta;

	/// <summary>
	/// Single reused buffer for the counter formatter, cleared on each call, so each formatted
	/// value is built without a new builder.
	/// </summary>
	private StringBuilder m_StringBuilder;

	private System.Func<float, string> m_CountingNumberStringFormatter;

	/// <summary>
	/// Set only when tween group 0 reports finished, and cleared by ResetStates, so exit stays
	/// locked until the intro tween completes.
	/// </summary>
	private bool m_CanExitMenu;

	/// <summary>
	/// Set before DivisionChange runs so repeated exit presses are ignored while a promotion popup
	/// is still holding the exit callback.
	/// </summary>
	private bool m_ExitButtonPressed;

	private MatchResults m_Results;

	/// <summary>
	/// Goals still to reveal for the local side; each "BallsBlue" finish decrements it and the
	/// label shows MyScore minus this value, e.g. MyScore 3 gives labels "1", "2", "3".
	/// </summary>
	private int m_PlayerTeamGoalsToScore;

	private int m_OppositionTeamGoalsToScore;

	private MatchmakingTileController m_MatchmakingTileController;

	/// <summary>
	/// Must run before any ShowMenu call, since it creates the tile controller and the formatter
	/// that ShowMenu and the counters use.
	/// </summary>
	public override void Setup(UI lUI)
	{
		base.Setup(lUI);

		m_MatchmakingTileController = new MatchmakingTileController(m_PlayerTile, m_OpponentTile);

		m_StringBuilder = new StringBuilder(10);
		this.CreateCounterNumberStringFormatter();
	}

	public void ShowMenu(MatchResults lResults, LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
	{
		m_MatchmakingTileController.SetupPlayerDetails(lLocalPlayer, lOpponentPlayer);
		m_MatchmakingTileController.OnMenuShow();

		ShowMenu(lResults);
	}

	// Menu methods
	private void ShowMenu(MatchResults lResults)
	{
		// ResetStates nulls m_Results, so the new results are assigned only afterwards;
		// SetupTweenGroupController checks m_Results and would skip hooking the callback if run
		// earlier.
		this.ResetStates();
		m_Results = lResults;
		m_ShowingEndMenu = true;
		this.SetupTweenGroupController();

		this.ClearScores();
		this.SetScores(lResults.MyScore, lResults.OpponentScore);

		// Group 0 plays from the start; when it finishes, the handler unlocks exit.
		m_TweenGroupController.PlayTweenGroupForward(0);

		// Groups 1 and 2 are jumped to their end with their score sprites disabled; the finish
		// handler later resets and replays them once per goal.
		m_TweenGroupController.SetToEnd(1);
		m_TweenGroupController.SetToEnd(2);

		m_PlayerScoreObject.GetComponent<UISprite>().enabled = false;
		m_OpponentScoreObject.GetComponent<UISprite>().enabled = false;

		m_TweenGroupController.PlayTweenGroupForward(3);
		m_TweenGroupController.PlayTweenGroupForward(4);

		this.SetupWinnerContent(m_Results);
		if (m_Results.Pack != null)
		{
			this.SetupLootPackReward(m_Results.Pack);
		}

		this.SetupResultsLocalVsRemoteGame();

		SingletonMonoBehaviour<GameController>.Instance.MusicController.Play(m_Results.IsLocalWin ? "MatchWin" : "MatchLose");

		if (m_Results.IsLocalWin)
		{
			m_Fireworks.Play();
			m_WinJingle.Play();
		}
		else
		{
			m_LoseJingle.Play();
		}

		// Friend matches hide both coin and trophy panels; otherwise they are hidden only for FTUX
		// results.
		if (!string.IsNullOrEmpty(m_Results.FriendInstanceID))
		{
			m_CoinObject.SetActive(false);
			m_TrophyObject.SetActive(false);
		}
		else
		{
			m_CoinObject.SetActive(!(lResults.IsFTUXResults));
			m_TrophyObject.SetActive(!(lResults.IsFTUXResults));
		}

		m_PlayerTeamLabel.localPosition = lResults.IsFTUXResults ? m_TutorialLabelPosition : m_MatchLabelPosition;

		// The base screen is shown only after all content is set; the trophy sound and count start
		// after it.
		base.ShowMenu();

		this.TryShowLeagueChangePopup();
	}

	public override void HideMenu()
	{
		m_MatchmakingTileController.OnMenuHide();

		base.HideMenu();
	}

	// Display methods
	private void CreateCounterNumberStringFormatter()
	{
		// Clears the shared builder, prefixes '+' for positive values and floors: 12.7 gives
		// "+12", 0 gives "0", -3.2 floors to -4 and gives "-4".
		m_CountingNumberStringFormatter = (float lCountingNumber) =>
		{
			m_StringBuilder.Length = 0;

			if (lCountingNumber > 0)
			{
				m_StringBuilder.Append('+'); 
			}

			m_StringBuilder.Append(UnityEngine.Mathf.FloorToInt(lCountingNumber));

			return m_StringBuilder.ToString();
		};
	}

	private void SetupTweenGroupController()
	{
		// The handler is hooked only when both controller and results exist; without it this
		// screen's tween-finish logic, including the exit unlock, does not run.
		if (m_TweenGroupController != null && m_Results != null)
		{
			m_TweenGroupController.OnTweenGroupFinished = Event_OnTweenGroupFinished;
		}
	}

	private void PlayTweens()
	{
		for (int i = 0; i < 4; ++i)
		{
			m_TweenGroupController.PlayTweenGroupForward(i);
		}
	}

	/// <summary>
	/// Clears everything a previous showing left behind: results, exit flags, loot and winner
	/// displays, running counters (reset to "+00") and score particles.
	/// </summary>
	private void ResetStates()
	{
		m_Results = null;
		m_CanExitMenu = false;
		m_ExitButtonPressed = false;

		m_LootPackWon.SetActive(false);

		m_PlayerWinnerObject.SetActive(false);
		m_OpponentWinnerObject.SetActive(false);

		m_CoinsCounterDisplay.StopCount();
		m_TrophiesCounterDisplay.StopCount();

		m_CoinsCounterDisplay.SetText("+00");
		m_TrophiesCounterDisplay.SetText("+00");

		this.ResetScoresParticleSystems();
	}

	/// <summary>
	/// Both disconnect displays are always turned off. A draw shows the Draw text and leaves both
	/// winner badges off from ResetStates; a win shows the player badge; any other result shows the
	/// opponent badge.
	/// </summary>
	private void SetupWinnerContent(MatchResults lResults)
	{
		m_PlayerDisconnectDisplay.SetActive(false);
		m_OpponentDisconnectedDisplay.SetActive(false);

		if (lResults.IsDraw)
		{
			m_WinnerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Draw);
		}
		else if (lResults.IsLocalWin)
		{
			m_WinnerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Winner);
			m_TweenGroupController.PlayTweenGroupForward("Disconnected");

			m_PlayerWinnerObject.SetActive(true);
			m_OpponentWinnerObject.SetActive(false);
		}
		else
		{
			m_WinnerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Winner);

			m_PlayerWinnerObject.SetActive(false);
			m_OpponentWinnerObject.SetActive(true);
		}
	}

	/// <summary>
	/// Reached directly or as the callback handed over by DivisionChange. StopAllCoroutines cancels
	/// any pending _InvokeNextFrame replay so no tween restarts on the hidden screen.
	/// </summary>
	public void ExitButtonPressed()
	{
		StopAllCoroutines();
		m_ShowingEndMenu = false;
		this.HideMenu();

		// Any state above the front end is popped; if the front end is already on top it is told
		// it regained focus instead.
		if (!(SingletonMonoBehaviour<GameController>.Instance.StateStack.Peek() is GameStates.FrontEndState))
		{
			SingletonMonoBehaviour<GameController>.Instance.StateStack.PopState();
		}
		else
		{
			SingletonMonoBehaviour<GameController>.Instance.StateStack.Peek().OnGainFocus(false);
		}

		CancelInvoke("Invoke_MatchEnded");
		if (OnHideMenu != null)
			OnHideMenu.Invoke();
	}

	/// <summary>
	/// Fills the loot item widgets from the pack, shows the loot object and sets its first child's
	/// scale to zero.
	/// </summary>
	private void SetupLootPackReward(BoosterPack lPack)
	{
		if (lPack != null)
		{
			UILootItemUtils.SetupUILootItemComponents(lPack, m_LootTypeLabel, m_LootBackground, m_LootIcon, m_PackLeagueLabel);

			m_LootPackWon.SetActive(true);
			m_LootPackWon.transform.GetChild(0).transform.localScale = new UnityEngine.Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Three outcomes: a win with currency allowed and a positive reward counts from 0 up to the
	/// reward; a win at the cap shows the localised reward-cap text; every other case shows "+0"
	/// with no count.
	/// </summary>
	private void SetupResultsLocalVsRemoteGame()
	{
		// The coin reward shown in the coin counter; coins only count
		// up on a local win under the reward cap.
		int coinReward = m_Results.SoftCurrencyReward;

		if (m_Results.IsLocalWin)
		{
			if (m_Results.CanAwardCurrency)
			{
				if (coinReward > 0)
				{
					m_CoinsCounterDisplay.Setup(0, coinReward, m_CountingNumberStringFormatter);

					m_CoinsCounterDisplay.StartCount();
				}
				else
				{
					m_CoinsCounterDisplay.SetText("+0");
					m_CoinsCounterDisplay.StopCount();
				}
			}
			else
			{
				m_CoinsCounterDisplay.SetText(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Reward_Cap));
				m_CoinsCounterDisplay.StopCount();
			}
		}
		else
		{
			m_CoinsCounterDisplay.SetText("+0");
			m_CoinsCounterDisplay.StopCount();
		}
	}

	/// <summary>
	/// Plays the trophy gain or loss sound by result. A zero delta only stops the counter, leaving
	/// the "+00" text from ResetStates; otherwise it counts from 0 to the delta, so a loss of 5
	/// ends on "-5".
	/// </summary>
	private void TryShowLeagueChangePopup()
	{
		if (m_Results.IsLocalWin)
		{
			m_TrophyGain.Play();
		}
		else
		{
			m_TrophyLoss.Play();
		}

		// trophies
		m_TrophyDelta = m_Results.TrophyReward;
		if (m_TrophyDelta == 0)
		{
			m_TrophiesCounterDisplay.StopCount();
		}
		else
		{
			m_TrophiesCounterDisplay.Setup(0, m_TrophyDelta, m_CountingNumberStringFormatter);
			m_TrophiesCounterDisplay.StartCount();
		}
	}

	/// <summary>
	/// On a division change it logs the change with the current league; a promotion hands the
	/// callback to the promotion popup instead of running it now. Without a promotion the callback
	/// runs immediately if not null.
	/// </summary>
	private void DivisionChange(System.Action lCallback)
	{
		bool runCallbackNow = true;
		if (m_Results.WasDivisionChange)
		{
			LeagueConfig currentDivision = LeagueConfigUtility.GetCurrentLeague();
			SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogDivisionChange(m_Results.IsPromotion, currentDivision.Category, LeagueConfigUtility.GetCurrentLeagueIndex());
			
			runCallbackNow = !m_Results.IsPromotion; //Hide after promotion popup screen
			if (m_Results.IsPromotion)
			{
				runCallbackNow = false;
				PromotionFullScreenPopup screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PromotionFullScreenPopup>();
				screen.ShowMenu(lCallback);
			}
		}

		if (runCallbackNow && lCallback != null)
			lCallback();
	}

	/// <summary>
	/// Scores start at "0" and are raised one goal at a time by the tween finish handler.
	/// </summary>
	private void ClearScores()
	{
		m_PlayerScoreLabel.text = "0";
		m_OppositionScoreLabel.text = "0";
	}

	private void ResetScoresParticleSystems()
	{
		if (m_PlayerScoreParticleSystem != null)
		{
			m_PlayerScoreParticleSystem.Stop();
		}
		if (m_OpponentScoreParticleSystem != null)
		{
			m_OpponentScoreParticleSystem.Stop();
		}
	}

	/// <summary>
	/// Only hides the score object's sprite; the particle system and score arguments are not read.
	/// </summary>
	private void SetScore(UnityEngine.GameObject lScoreObject, UnityEngine.ParticleSystem lScoreParticleSystem, int lScore)
	{
		lScoreObject.GetComponent<UISprite>().enabled = false;
	}

	/// <summary>
	/// Seeds the per-side countdowns that the "BallsBlue" and "BallsRed" finish events consume.
	/// </summary>
	private void SetScores(int lMyScore, int lOpponentScore)
	{
		m_PlayerTeamGoalsToScore = lMyScore;
		m_OppositionTeamGoalsToScore = lOpponentScore;
	}

	private void Event_OnTweenGroupFinished(int lTweenGroupIndex, string lTweenGroupName, TweenGroupController.Direction lDirection)
	{
		switch(lTweenGroupName)
		{
		// After the intro, the loser's goals play first: on a win the opponent's group 1 starts if
		// they scored, else the player's group 2; on a loss the reverse. A draw with goals starts
		// both groups together; a 0-0 draw starts neither.
		case "Intro":
			if (!m_Results.IsDraw && m_Results.IsLocalWin)
			{ 
				if (m_Results.OpponentScore > 0)
				{
					m_TweenGroupController.Reset(1);
					m_TweenGroupController.PlayTweenGroupForward(1);
					m_OpponentScoreObject.GetComponent<UISprite>().enabled = true;
				}
				else if (m_Results.MyScore > 0)
				{
					m_TweenGroupController.Reset(2);
					m_TweenGroupController.PlayTweenGroupForward(2);
					m_PlayerScoreObject.GetComponent<UISprite>().enabled = true;
					if (!m_Results.IsDraw && m_Results.IsLocalWin)
					{
						if (m_PlayerScoreParticleSystem != null)
						{
							m_PlayerScoreParticleSystem.Play ();
						}
					}
				}
			}
			else if (!m_Results.IsDraw && !m_Results.IsLocalWin)
			{
				if (m_Results.MyScore > 0)
				{
					m_TweenGroupController.Reset(2);
					m_TweenGroupController.PlayTweenGroupForward(2);
					m_PlayerScoreObject.GetComponent<UISprite>().enabled = true;
				}
				else if (m_Results.OpponentScore > 0)
				{
					m_TweenGroupController.Reset(1);
					m_TweenGroupController.PlayTweenGroupForward(1);
					m_OpponentScoreObject.GetComponent<UISprite>().enabled = true;
					if (!m_Results.IsDraw && !m_Results.IsLocalWin)
					{
						m_OpponentScoreParticleSystem.Play ();
					}
				}
			}
			else
			{
				if (m_Results.IsDraw)
				{
					if (m_Results.MyScore > 0 && m_Results.OpponentScore > 0)
					{
						m_TweenGroupController.Reset(1);
						m_TweenGroupController.PlayTweenGroupForward(1);
						m_OpponentScoreObject.GetComponent<UISprite>().enabled = true;
						m_TweenGroupController.Reset(2);
						m_TweenGroupController.PlayTweenGroupForward(2);
						m_PlayerScoreObject.GetComponent<UISprite>().enabled = true;
					}
				}
			}
			break;
		}

		// Each finish reveals one local goal. Example, MyScore 2: first finish sees 2, replays and
		// sets the label "1"; second sees 1, takes the last-goal branch and sets the label "2".
		if (lTweenGroupName == "BallsBlue")
		{
			if (m_PlayerTeamGoalsToScore > 1)
			{
				// The restart of group 2 is deferred one frame through the coroutine rather than
				// done inside the group's own finish callback.
				StartCoroutine(_InvokeNextFrame(() => {
					m_TweenGroupController.Reset(2);
					m_TweenGroupController.PlayTweenGroupForward(2);
				}));
				if (!m_Results.IsDraw && m_Results.IsLocalWin)
				{
					m_PlayerScoreParticleSystem.Stop ();
					m_PlayerScoreParticleSystem.Play();
				}
			}
			else
			{
				// On the last local goal of a loss, the reveal hands over to the opponent's group
				// 1 with its particles.
				SetScore(m_PlayerScoreObject, m_PlayerScoreParticleSystem, m_Results.MyScore);
				if (!m_Results.IsDraw && !m_Results.IsLocalWin)
				{
					m_OpponentScoreObject.GetComponent<UISprite>().enabled = true;
					m_TweenGroupController.Reset(1);
					m_TweenGroupController.PlayTweenGroupForward(1);
					m_OpponentScoreParticleSystem.Play ();
				}
			}

			m_PlayerTeamGoalsToScore--;
			m_PlayerScoreLabel.text = (m_Results.MyScore - m_PlayerTeamGoalsToScore).ToString();
		}

		// Mirrors the local side for the opponent; on a win, the opponent's last goal hands over
		// to the player's group 2 and particles.
		if (lTweenGroupName == "BallsRed")
		{
			if (m_OppositionTeamGoalsToScore > 1)
			{
				StartCoroutine(_InvokeNextFrame(() => {
					m_TweenGroupController.Reset(1);
					m_TweenGroupController.PlayTweenGroupForward(1);
				}));
				if (!m_Results.IsDraw && !m_Results.IsLocalWin)
				{
					m_OpponentScoreParticleSystem.Stop ();
					m_OpponentScoreParticleSystem.Play();
				}
			}
			else
			{
				SetScore(m_OpponentScoreObject, m_OpponentScoreParticleSystem, m_Results.OpponentScore);
				if (!m_Results.IsDraw && m_Results.IsLocalWin)
				{
					m_PlayerScoreObject.GetComponent<UISprite>().enabled = true;
					m_TweenGroupController.Reset(2);
					m_TweenGroupController.PlayTweenGroupForward(2);
					m_PlayerScoreParticleSystem.Play ();
				}
			}

			m_OppositionTeamGoalsToScore--;
			m_OppositionScoreLabel.text = (m_Results.OpponentScore - m_OppositionTeamGoalsToScore).ToString();
		}

		// The intro group finishing, in either branch above, is what permits exit.
		if (lTweenGroupIndex == 0)
		{
			m_CanExitMenu = true;
		}
	}

	/// <summary>
	/// Waits one frame, then runs the action; StopAllCoroutines in ExitButtonPressed can cancel it
	/// first.
	/// </summary>
	private System.Collections.IEnumerator _InvokeNextFrame(System.Action lOnComplete)
	{
		yield return null;

		lOnComplete();
	}

	private void ButtonEvent_Exit()
	{
		// Exit needs the intro finished, the screen still shown and no earlier press.
		if (!m_CanExitMenu || !m_ShowingEndMenu || m_ExitButtonPressed)
		{
			return;
		}


		MainMenu menuScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		// Challenge results are passed to the event panel, which becomes the return panel if
		// found; friend matches return to the social panel; all others return to the match panel.
		if (!string.IsNullOrEmpty(m_Results.ChallengeID))
		{
			UISwipeMenuPanel panel = menuScreen.SwipeMenu.GetPanelFromType<SwipePanelEvent>();

			if (panel != null)
			{
				var swipeEvent = panel.GetComponent<SwipePanelEvent>();
				swipeEvent.Result(m_Results.IsDraw, m_Results.IsLocalWin, m_Results.ChallengeComplete);

				menuScreen.SetReturnPanel(panel);
			}
		}
		else if (!string.IsNullOrEmpty(m_Results.FriendInstanceID))
		{
			menuScreen.SetReturnPanel(menuScreen.SwipeMenu.GetPanelFromType<SwipePanelSocial>());
		}
		else
		{
			menuScreen.SetReturnPanel(menuScreen.SwipeMenu.GetPanelFromType<SwipePanelMatch>());
		}

		m_ExitButtonPressed = true;
		DivisionChange(ExitButtonPressed);
	}
}
