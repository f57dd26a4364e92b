/*
 * Fills a pack-contents panel from a BoosterPack: the title, a tier colour, the type badge and
 * league through UILootItemUtils, card and consumable counts, and a coin amount or range.
 * InitForPack is the only entry point, and it keeps the pack in a field.
 */
using UnityEngine;
using GameSparks.Core;

public class CardPackContentsDisplay : MonoBehaviour
{
	[SerializeField]
	private UILabel			m_CardQuantityLabel = null;
	[SerializeField]
	private UILabel			m_CoinQuantityLabel = null;
	[SerializeField]
	private UILabel			m_ConsumableLabel = null;
	[SerializeField]
	private UILabel			m_PackTitle = null;
	[SerializeField]
	private UILabel			m_PackType = null;
	[SerializeField]
	private UISprite		m_BadgeSprite = null;
	[SerializeField]
	private UISprite        m_BadgeIcon = null;
    [SerializeField]
    private UILabel         m_LeagueLabel = null;
	
    private BoosterPack     m_DataPack;

    //==========================================================================================
    //==========================================================================================
	public void InitForPack( BoosterPack lPackData, bool lIsRewardPack = false )
	{
        m_DataPack = lPackData;

        // Reward packs keep whatever title the label already shows. Only non-reward packs get the
        // localised PackTitle.
        if ( lIsRewardPack == false )
            m_PackTitle.text = LocalisationManager.Instance.GetLocalisation( m_DataPack.PackTitle );

		// The consumable label takes its colour from the pack tier, looked up in the general UI
		// palette.
		m_ConsumableLabel.color		= UI.Instance.GeneralPalette.GetColour( m_DataPack.PackTier );

        UILootItemUtils.SetupUILootItemComponents( m_DataPack, m_PackType, m_BadgeSprite, m_BadgeIcon, m_LeagueLabel );            

        m_CardQuantityLabel.text = string.Format( "x{0}", m_DataPack.CardAmount );

		m_ConsumableLabel.text	 = string.Format( "x{0}", m_DataPack.ConsumablesAmount );

        // A fixed coin amount shows as one number, such as 50. Differing bounds show a range, such
        // as "50 - 120".
        if ( m_DataPack.SoftCurrencyMin == m_DataPack.SoftCurrencyMax )
            m_CoinQuantityLabel.text = string.Format( "{0}", m_DataPack.SoftCurrencyMin );
        else
            m_CoinQuantityLabel.text = string.Format( "{0} - {1}", m_DataPack.SoftCurrencyMin, m_DataPack.SoftCurrencyMax );
    }
}
