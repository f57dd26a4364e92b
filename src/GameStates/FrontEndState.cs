/*
 * Runs the front-end menu state. When it gains focus, it switches to the menu camera, shows the
 * main menu, drives the first-run starter and upgrade pack requests, and queues any saved pack
 * results or match reconnect. Queued commands run from UpdateState only while this state is on
 * top, so they wait until any state above it is popped. OnPush must run before the focus handlers,
 * because it caches the main menu they use.
 */
using UnityEngine;
using System.Collections;
using AdvancedInspector;
using System;
using System.Collections.Generic;
using ZenveVio;
using BriviRix.Multiplayer;

namespace GameStates {

	[Serializable]
	[AdvancedInspector(true, false)]
	public class FrontEndState : GameStateBase {

		[SerializeField]
		private FTUXRequest m_FTUXRequest_TutorialMatch;
		[SerializeField]
		private FTUXRequest m_FTUXRequest_AddStarterPack;
		[SerializeField]
		private FTUXRequest m_FTUXRequest_AddUpgradePack;
		[SerializeField]
		private FTUXRequest m_FTUXRequest_FirstRun_BackToFrontend;
		[SerializeField]
		private FTUXRequest m_FTUXRequest_CardPack_BackToFrontend;

		private MainMenu m_MainMenu;
		private GameSparksManager m_GSManager;
		private CommandQueue m_CommandQueue = new CommandQueue();

		public FrontEndState() {
		}

		/// <summary>
		/// Because the build version label is part of the key, a build with a different label reads
		/// its own entry and falls back to the default.
		/// </summary>
		public static string REJOIN_PLAYERPREFKEY {
			get {
				return "EnableRejoins." + SettingsMenu.BuildVersionLabel;
			}
		}

		public static bool REJOIN_PLAYERPREFDEFAULT {
			get {
				return true;
			}
		}

		public static bool RejoinEnabled {
			get {
				// The default renders as "True" and is lowercased before comparing, so a missing
				// entry means enabled. Any stored text other than "true" means disabled.
				return (PlayerPrefs.GetString(REJOIN_PLAYERPREFKEY, REJOIN_PLAYERPREFDEFAULT.ToString()).ToLowerInvariant() == "true");
			}

			set {
				PlayerPrefs.SetString(REJOIN_PLAYERPREFKEY, value.ToString().ToLowerInvariant());
				PlayerPrefs.Save();
			}
		}

		internal static FrontEndState CreateState(FFStates.StateStack lStateStack, FrontEndStateData lData) {
			// Reuses a FrontEndState already in the scene and creates one only when none exists,
			// so lData is passed on only in the creating case.
			FrontEndState lState = GameObject.FindObjectOfType<FrontEndState>();

			if (lState == null) {
				lState = FFStates.State.CreateState<FrontEndState>(lStateStack, lData);
			}

			return lState;
		}

		public override void OnPush() {
			m_MainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
			m_GSManager = GameObject.FindObjectOfType<GameSparksManager>();
		}

		public override void OnPop() {
		}

		public override void OnGainFocus(bool lWasPushed) {

			SingletonMonoBehaviour<BriviRix.CameraController>.Instance.BeginUse("MenuCamera", 0f);

			// The menu is shown here only once the tutorial match request is complete; otherwise
			// the starter and upgrade pack flows below show it through their own calls.
			if(m_FTUXRequest_TutorialMatch.IsRequestComplete && !m_MainMenu.IsScreenActive) {
				m_MainMenu.ShowMenu();
			}

			AddStarterPackForFTUX();
			AddUpgradePackForFTUX();
			if(m_FTUXRequest_FirstRun_BackToFrontend.IsRequestActive) {
				m_FTUXRequest_FirstRun_BackToFrontend.CompleteRequest();

			}
			if(m_FTUXRequest_CardPack_BackToFrontend.IsRequestActive) {
				m_FTUXRequest_CardPack_BackToFrontend.CompleteRequest();
				
			}
			TestForShowPackOpeningScreen();

			TestForReconnectMatch();

			DisplayServerStageChangeMessage();
		}

		private void AddStarterPackForFTUX() {
			if(m_FTUXRequest_AddStarterPack.IsRequestActive) {
				SingletonMonoBehaviour<GameController>.Instance.MusicController.Play("Menu", false);
				SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory.Reset();
				
				// The card inventory has just been reset. The starter pack is built and its
				// request completed only after the welcome screen closes, and the active club is
				// set to 1 and the menu shown only after the pack screen closes.
				SingletonMonoBehaviour<UI>.Instance.GetScreen<WelcomeScreen>().ShowWithCallback(delegate() {
					PackOpeningScreen lOpenScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PackOpeningScreen>();
					StarterPack lStarterPack = new StarterPack();
					RewardPackUtility.PackOpeningResults lPackOpenResults = RewardPackUtility.GetPackOpeningResults(lStarterPack);

                    SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.ClearNewFlags(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub);
					m_FTUXRequest_AddStarterPack.CompleteRequest();
					lOpenScreen.ShowWithPack(lStarterPack, lPackOpenResults, delegate() {
						SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SetActiveClub(1, string.Empty);
						m_MainMenu.ShowMenu();
					});
				});
			}
		}

		private void AddUpgradePackForFTUX() {
			if (m_FTUXRequest_AddUpgradePack.IsRequestActive) {
				m_MainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
				bool lDisplayPackOpenScreen = EnsureUserHasRecievedUpgradePack();
				m_FTUXRequest_AddUpgradePack.CompleteRequest();
				m_MainMenu.ShowMenuReturn(lDisplayPackOpenScreen);
				// Post-game triggers are checked half a second after the menu is shown, through
				// the coroutine below.
				StartCoroutine(DelayActionTime(0.5f, delegate () {
					SingletonMonoBehaviour<TeamManagementController>.Instance.CheckForPostGameUITriggers(false);
				}));
			}
		}

		/// <summary>
		/// Returns true only when a booster pack was offered to the inventory; the caller passes
		/// this to ShowMenuReturn.
		/// </summary>
		private bool EnsureUserHasRecievedUpgradePack() {
			if (SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CanAddPackToInventory()) {
				SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.TryAddPackToInventory(RewardPackUtility.GetNextBoosterPack(), false);
				return true;
			}
			return false;
		}

		public override void OnLostFocus(bool lWillBePopped) {
			if (m_MainMenu.IsScreenActive) {
				m_MainMenu.HideMenu();
			}
		}

		public override void UpdateState(bool lIsTopState) {
			if (lIsTopState) {
				m_CommandQueue.ExecuteCommands();
			}
		}

		private void TestForShowPackOpeningScreen() {
			// Nothing is queued when no saved results load; otherwise UpdateState later shows them
			// through the queue.
			RewardPackUtility.PackOpeningResults lResults = RewardPackUtility.LoadPackOpeningResults();
			if (lResults != null) {
				m_CommandQueue.Enqueue(new ShowPackOpeningResultsCommand(lResults));
			}
		}

		private void TestForReconnectMatch() {
			if (RejoinEnabled) {
				LobbyManager lobbyManager = GameObject.FindObjectOfType<LobbyManager>();
				if (lobbyManager.ActiveMatch != null) {
					m_CommandQueue.Enqueue(new ReconnectMatchCommand(lobbyManager.ActiveMatch));
					// Cleared after queuing, so a later focus gain does not queue the same
					// reconnect again.
					lobbyManager.ActiveMatch = null;
				}
			}
		}

		private void DisplayServerStageChangeMessage() {
			if (GameSparksUserDataCache.CheckForStageChange()) {
				GenericMessage lGM = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
				lGM.DisplaySimpleMessage("Greetings Developer! \n\nYou have installed a build which points to a different server stage to your previous build. \n\nYour game progress can change dramatically, and you may trigger bugs which would not exist for a client that does not switch between servers. \n\nYou should uninstall first for a true user experience.", 
					delegate () {},
					null,
					false,
					true,
					false
				);
			}
		}

		private IEnumerator DelayAction(int lFrames, Action lAction) {
			// Waits lFrames frames before running the action; for example, 2 yields twice. A count
			// of zero or less runs the action on the first step.
			while (lFrames-- > 0) {
				yield return null;
			}
			lAction();
		}

		private IEnumerator DelayActionTime(float lDelay, Action lAction) {
			yield return new WaitForSeconds(lDelay);
			lAction();
		}
	}
}
