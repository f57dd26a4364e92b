/*
 * Resolves a store item to its BoosterPack and shows that pack's contents. If RewardPackUtility
 * finds no pack, nothing is initialised and the popup stays hidden.
 */
using UnityEngine;

public class CardPackContentsPopup : UIPopup
{
    [SerializeField]
    private CardPackContentsDisplay m_PackContentsObj = null;

	//==========================================================================================
	//==========================================================================================
	protected override string	m_ScreenName { get { return "RewardPackContentsInner"; } }
	
    //==========================================================================================
    //==========================================================================================
	public void ShowForStoreItem( GSStore.StoreItem lItem )
	{
        BoosterPack pack = RewardPackUtility.GetPackForStoreItem( lItem );
        
        if ( pack != null )
        {
            // Passing false makes the display set the localised pack title itself.
            m_PackContentsObj.InitForPack( pack, false );
            ShowMenu();
        }
    }
}
