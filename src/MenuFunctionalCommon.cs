/*
 * Shared menu helpers that fill a matchmaking tile from a lobby player, jump to the store's
 * currency section, and look up a consumable's localised name.
 */
using UnityEngine;
using System;

using BriviRix.Multiplayer;

public static class MenuFunctionalCommon {

    public static void SetMatchMakingTile(LobbyPlayer lPlayer, MatchmakingTile lMatchMakingTile, bool lUserNameAsClubName = false) {
        if( lPlayer == null ) {
            Debug.LogError("[MenuFunctionalCommon]::SetMatchMakingTile - Player is null. Please check that the player sent is not null.");
            return;
        }

        lMatchMakingTile.SetPlayerNameLabel( lPlayer.DisplayName );

        // Team name and badge are set only for a club id that ItemData accepts; otherwise those
        // parts of the tile stay as they were.
        if( ItemData.IsValidID( lPlayer.ClubId ) ) {

            // With the flag set, club id 1 shows the player's own name, e.g. Sam becomes Sam FC.
            if( lUserNameAsClubName && lPlayer.ClubId == 1) {
                lMatchMakingTile.SetTeamNameLabel( lPlayer.DisplayName + " FC" );
            } else {
                lMatchMakingTile.SetTeamNameLabel( lPlayer.TeamName );
            }

            lMatchMakingTile.SetBadge( lPlayer.ClubId, lPlayer.KitSelection );
        }

        var lStarDisplay = lMatchMakingTile.GetComponent<UIStarLevelDisplay>();
        if( lStarDisplay != null ) {
            lStarDisplay.SetLevel( lPlayer.TeamLevel );
        }
    }

    public static void GotoBuyMoreCurrencyFromStore(CurrencyData.eType lCurrencyType) {
        //When we are in the card info screen

        if( UIScreenBase.TopScreen is CardInfoScreen ) {
            SingletonMonoBehaviour<UI>.Instance.GetScreen<CardInfoScreen>().HideMenu();
        }

        var lMainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();

        //Start up the store menu
        if( !lMainMenu.StorePanel.IsActiveTarget ) {
            // This runs only when the store is not already the active target; otherwise its scroll
            // position is left alone. PREMIUM goes to HardCurrency and every other type to
            // SoftCurrency.
            lMainMenu.SwipeMenu.CenterOnPanel( lMainMenu.StorePanel.SwipeMenuPanel );

            lMainMenu.StorePanel.ScrollToGroup( lCurrencyType == CurrencyData.eType.PREMIUM ? "HardCurrency" : "SoftCurrency" );
        }
    }

    public static string GetConsumableLocalisedName(ConsumableData lData) {
        // Matches the data name to an enum member without regard to case; Enum.Parse throws if
        // none matches.
        LocalisationEnum lEnum = (LocalisationEnum)Enum.Parse(typeof(LocalisationEnum), lData.Name, true);
        return SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lEnum);
    }
}
