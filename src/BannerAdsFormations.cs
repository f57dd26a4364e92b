/*
 * Banner whose Event_BannerShow centres the main menu swipe on its TeamPanel, then opens the
 * FormationsPopup menu.
 */
using UnityEngine;

public class BannerAdsFormations : BannerAdsBase
{
    public void Event_BannerShow()
    {
        MainMenu lMainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();        
        lMainMenu.SwipeMenu.CenterOnPanel(lMainMenu.GetMenuPanel("TeamPanel"));
        SingletonMonoBehaviour<UI>.Instance.GetScreen<FormationsPopup>().ShowMenu();
    }
}
