using UnityEngine;
using System.Collections.Generic;
using BrivaRo.Metrics;
using GameSparks.Core;

public class UIAdvertPackShield : UIAdvertShield
{
	/// <summary>
	/// On success, also logs the reward and opens the pack screen with the granted pack and
	/// currency.
	/// </summary>
	protected override void AdvertCallback( bool lSuccess, int lFreePackId, int lSoftCurrencyReward, int lHardCurrencyReward, GSData lScriptData = null )
	{
		// Call the base method
		base.AdvertCallback(lSuccess, lFreePackId, lSoftCurrencyReward, lHardCurrencyReward, lScriptData);

		// Check if we've won a reward
		if ( lSuccess )
		{
			// Log the advert result in our metrics
			FenmevoMetrics.Instance.LogAdvertWatchedForReward(m_AdvertId, new Dictionary<string, object>() { {"Reward", "FreePack"}});

			//Show the player's reward
			MainMenu lMainMenu = UI.Instance.GetScreen<MainMenu>();
			// Makes the store panel where the menu goes back to once the pack screen closes.
			lMainMenu.SetReturnPanel(lMainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>());

			// Get the card reveal screen
			PackOpeningScreen lPackOpenScreen = UI.Instance.GetScreen<PackOpeningScreen>();

			// Generate a new data driven booster pack
			DataDrivenBoosterPack lFreePack = new DataDrivenBoosterPack(lFreePackId);
            lFreePack.SoftCurrencyRewardValue = lSoftCurrencyReward;
            lFreePack.HardCurrencyRewardValue = lHardCurrencyReward;

			// Show the booster and start the animation
			lPackOpenScreen.ShowWithPack(lFreePack, null, () => { } );
		}
	}
}
