/*
 * Queued command that refreshes the store panel, if the main menu's swipe menu has one, and then
 * shows the pack opening screen with the saved results.
 */
using UnityEngine;
using System;

public class ShowPackOpeningResultsCommand : ICommand {

	public RewardPackUtility.PackOpeningResults PackOpeningResults { get; set; }

	public ShowPackOpeningResultsCommand(RewardPackUtility.PackOpeningResults lPackOpeningResults) {
		PackOpeningResults = lPackOpeningResults;
	}

	public void Cancel() {
		// Cancelling is not supported and always throws.
		throw new NotImplementedException("Cannot cancel this command");
	}

	public bool Execute() {
		// Returns false without touching the UI when there are no results; otherwise it returns
		// true.
		if (PackOpeningResults == null) {
			return false;
		}

		MainMenu lMainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		UISwipeMenuPanel lStorePanel = lMainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>();
		if(lStorePanel != null) {
			SwipePanelStore lSPS = lStorePanel.GetComponent<SwipePanelStore>();
			lSPS.RefreshStore();
		}

		PackOpeningScreen lOpenScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PackOpeningScreen>();
		lOpenScreen.ShowWithPackOpeningResults(PackOpeningResults, null);

		return true;
	}
}
