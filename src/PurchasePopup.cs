/*
 * Confirms a store purchase: it shows the item's sprite and quantity and plays a sound chosen by
 * the currency type. ShowMenu reads only the first bundled good, maps its short code to a reward
 * type, resets the tweens, plays the sound and opens the popup. The close callback runs before the
 * base hide.
 */
using UnityEngine;

public class PurchasePopup : UIPopup
{
	private enum eRewardType
	{
			NULL = 0,
			HARD_CURRENCY,
			SOFT_CURRENCY,
	}

	[SerializeField, Header("Item Display"), Tooltip("Sprite used to convey what item was purchased.")]
	private UISprite m_ItemSprite;

	[SerializeField, Tooltip("Label used to convey the amount of an item that was purchased.")]
	private UILabel m_AmountLabel;

	[SerializeField] private IxmeZa.FFSoundMarker m_HardCurrencyRewardSound;
	[SerializeField] private IxmeZa.FFSoundMarker m_SoftCurrencyRewardSound;

	private System.Action m_OnClose;
	private TweenGroupController m_TweenController;

	private eRewardType m_RewardType;

	protected override string m_ScreenName { get { return "PurchasePopupInner"; } }

	public void ShowMenu( GSStore.StoreItem lItem, System.Action lOnClose = null )
	{
		m_OnClose = lOnClose;

		if( lItem != null && lItem.BundledGoods != null )
		{
			// Only the first bundled good is used; an empty list leaves the label and reward type
			// as they were.
			foreach( GameSparks.Api.Responses.ListVirtualGoodsResponse._VirtualGood._BundledGood item in lItem.BundledGoods )
			{
				m_AmountLabel.text = item.Qty.ToString();

				// "Coin" maps to soft currency and "Cash" to hard; any other short code leaves
				// m_RewardType unchanged.
				switch( item.ShortCode )
				{
					case("Coin"):
						m_RewardType = eRewardType.SOFT_CURRENCY;
					break;
					case("Cash"):
						m_RewardType = eRewardType.HARD_CURRENCY;
					break;
				}

				break; // only support 1 item
			}

			// The sprite is chosen from the store item's own short code, not the bundled good's.
			SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_ItemSprite, lItem.ShortCode, UI.eSpriteAspectMode.PreserveHeight);
		}
		else
		{
			m_RewardType = eRewardType.NULL;
		}

		// Found lazily on first use, including inactive children, and then cached.
		if( m_TweenController == null )
		{
			m_TweenController = GetComponentInChildren<TweenGroupController>(true);
		}
		m_TweenController.Reset();

		TryPlayCurrencySound();

		ShowMenu();
	}

	public override void HideMenu()
	{
		if( m_OnClose != null )
		{
			m_OnClose();
		}

		base.HideMenu();
	}

	/// <summary>
	/// Plays the matching reward sound; NULL or any other type plays nothing.
	/// </summary>
	private void TryPlayCurrencySound()
	{
		switch( m_RewardType )
		{
			case( eRewardType.HARD_CURRENCY ):
				m_HardCurrencyRewardSound.Play(null);
			break;
			case( eRewardType.SOFT_CURRENCY ):
				m_SoftCurrencyRewardSound.Play(null);
			break;
			default:
			break;
		}
	}
}
