/*
 * Button for one country store item, identified by a kit code taken from the item's short code.
 * SetUpPurchase is used for store listings: it shows the cost or the owned state, with the glow
 * off. SetUpSelection is used for owned items: it leaves the button deselected with the glow on.
 * Both store the item and club and set the badge sprite from the kit code.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UICountryButton : UIPurchasedButton
{
#region VARIABLES

	[SerializeField] private GameObject m_Glow;
	[SerializeField] private UISprite m_Badge;
	[SerializeField] private UILabel m_CostLabel;
	[SerializeField] private GameObject m_Cost;

	private GSStore.StoreItem m_Item;
	public GSStore.StoreItem Item { get { return m_Item; } }

#endregion
#region FUNCTIONS

	public void SetUpPurchase(GSStore.StoreItem lItem, bool lPurchased, ClubData lClubData)
	{
		m_Item = lItem;
		m_ClubData = lClubData;

		// The cost text is written only for unowned items; owned items keep whatever text the
		// label had.
		if(!lPurchased && m_CostLabel != null)
		{
			m_CostLabel.text = lItem.Cost.ToString();
		}

		if(m_Glow != null)
		{
			m_Glow.SetActive(false);
		}

		// Owned items are shown selected with the cost hidden; unowned items are the reverse.
		SetSelected(lPurchased);
		DisplayCost(!lPurchased);
		ConvertCountryCode(lItem);
		SetCountry(m_Kit);
	}

	public void Purchased()
	{
		SetUpPurchase(m_Item, true, m_ClubData);
		// Clears every subscriber, so an owned button stops opening the purchase popup.
		OnPressed = null;
	}

	public void SetUpSelection(GSStore.StoreItem lItem, ClubData lClubData)
	{
		m_Item = lItem;
		m_ClubData = lClubData;

		SetSelected(false);

		if (m_Glow != null)
		{
			m_Glow.SetActive(true);
		}

		ConvertCountryCode(lItem);
		SetCountry(m_Kit);
	}

	private void ConvertCountryCode(GSStore.StoreItem lItem)
	{
		// Takes the second '_'-separated part, so "a_b_c" gives "b". The short code must contain
		// at least one underscore.
		m_Kit = lItem.ShortCode.Split('_')[1];
	}

	private void SetCountry(string lName)
	{
		m_Kit = lName;

		if (m_Badge != null)
		{
			// Example: kit "b" gives sprite "icon_kit_b".
			m_Badge.spriteName = string.Format("icon_kit_{0}", lName);
		}
	}

	private void DisplayCost(bool lShow)
	{
		if (m_Cost != null)
		{
			m_Cost.SetActive(lShow);
		}
	}

#endregion
}
