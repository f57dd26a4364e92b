/*
 * Presents an event's reward pack and lets the player collect it. ShowMenu with an item builds a
 * card-pack preview under the anchor and stores a completion callback. Collecting consumes the
 * item through the store manager. On success, each bundled pack that matches a ChestRewards entry
 * by type gets that entry's coin and cash values and is shown in the pack opening screen, and then
 * the popup hides. Every hide runs the completion callback.
 */
using UnityEngine;
using GameSparks.Core;

public class EventCompletePopup : UIPopup
{
	[SerializeField]
	private TweenGroupController	m_TweenController = null;

	[SerializeField]
	private GameObject m_EventInfo_CardPackAnchor;  
	[SerializeField]  
	private GameObject m_EventInfo_CardPackPrefab;	
	[SerializeField]  
	private UILabel m_EventInfo_CardPackName;

    [SerializeField]
    private string  m_ShowMenuTweenName = string.Empty;

	private GSStore.StoreItem	m_RewardItem = null;
	private System.Action		m_CompleteCallback = null;	

	protected override string	m_ScreenName { get { return "EventCompleteInner"; } }	

    public void ShowMenu( GSStore.StoreItem lStoreItem,  System.Action lCompleteCallback )
    {
        // Ignored while the popup is already showing, so the visible reward and callback are not
        // replaced.
        if ( IsScreenActive == false )
        {
            m_RewardItem = lStoreItem;
            UpdateRewardPack();

            m_CompleteCallback = lCompleteCallback;
        
            ShowMenu();
        }
    }

	public override void ShowMenu ()
	{
		base.ShowMenu ();

		// The show tween plays only when a controller and a tween name are both set.
		if ( m_TweenController != null && string.IsNullOrEmpty( m_ShowMenuTweenName ) == false )
			m_TweenController.PlayTweenGroupForward( m_ShowMenuTweenName, false, true);
	}

	public override void HideMenu()
	{
        if ( m_CompleteCallback != null )
            m_CompleteCallback();        

		base.HideMenu();
	}

    void UpdateRewardPack()
    {
		// The old preview is removed first, so repeated shows do not stack packs.
		Generic.DestroyChildren( m_EventInfo_CardPackAnchor );

		if ( m_RewardItem != null )
		{
			GameObject packObj = NGUITools.AddChild( m_EventInfo_CardPackAnchor, m_EventInfo_CardPackPrefab );

			if ( packObj != null )
			{
				UICardPackCard cardPackwithPrice = packObj.GetComponent<UICardPackCard>();

				if ( cardPackwithPrice != null )
				{
					cardPackwithPrice.InitWithStoreItem( m_RewardItem );
					m_EventInfo_CardPackName.text = LocalisationManager.Instance.GetLocalisation( m_RewardItem.Name );
                }
            }
        }
    }

    private void Callback_ConsumeReward(string lItemID, GSStore.eStoreStatus lStoreStatus, GSData lAdditionalData)
    {
        if ( lStoreStatus == GSStore.eStoreStatus.Success )
        {                        
            PackOpeningScreen packOpeningScreen = UI.Instance.GetScreen<PackOpeningScreen>();

            if ( packOpeningScreen != null )
            {
                System.Collections.Generic.List<GSData> chestRewardList = null;
                if ( lAdditionalData != null && lAdditionalData.ContainsKey( "ChestRewards" ) )
                {
                    chestRewardList = lAdditionalData.GetGSDataList( "ChestRewards" );
                }

                if ( chestRewardList != null )
                {
                    // Bundled packs are keyed by a type string. Each pack takes the first
                    // ChestRewards entry whose "Type" equals that key, and packs with no matching
                    // entry are not shown.
                    var bundledPackDict = RewardPackUtility.GetPacksFromStoreItemBundledItems( FenmevoGSStoreManager.Instance.FindItem( lItemID ) );

                    foreach ( var bundledPack in bundledPackDict )
                    {
                        GSData chestRewardData = null;
                        foreach ( var reward in chestRewardList )
                        {
                            if ( bundledPack.Key == reward.GetString("Type") )
                            {
                                chestRewardData = reward;
                                break;
                            }
                        }

                        if ( chestRewardData != null )
                        {
                            bundledPack.Value.SoftCurrencyRewardValue = (int)chestRewardData.GetInt("Coin");
                            bundledPack.Value.HardCurrencyRewardValue = (int)chestRewardData.GetInt("Cash");
                            
                            packOpeningScreen.ShowWithPack( bundledPack.Value );
                        }
                    }
                }
            }

            // Hides after any successful consume, even when the pack screen or reward list is
            // missing. On failure the popup stays open, so the player can try again.
            HideMenu();
        }
    }
    

    public void ButtonEvent_CollectReward()
    {
        // Without a reward item, the button only closes the popup, which still runs the completion
        // callback.
        if ( m_RewardItem != null )
        {
            FenmevoGSStoreManager.Instance.Consume( m_RewardItem, 1, "Event", Callback_ConsumeReward );            
        }
        else
        {
            HideMenu();
        }
    }
}
