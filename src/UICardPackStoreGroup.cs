/*
 * Creates a card-pack tile for each storefront item, wires each tile to open the pack contents
 * popup on press, and staggers their pop-in tweens.
 */
using System.Collections.Generic;

using UnityEngine;


public class UICardPackStoreGroup : UIStoreCardGroup
{
	[SerializeField] private float m_DelayBetweenTweens = 0.0f;
    private List<UICardPackCard> m_CardPackList = new List<UICardPackCard>();

    public override void Init(FenmevoGSStoreManager lStoreManager)
    {
        base.Init(lStoreManager);

        if (m_StoreFront != null)
        {
            // Cleared so a repeated Init doesn't keep earlier tiles in the tween list.
            m_CardPackList.Clear();

            for (int i = 0; i < m_StoreFront.Items.Length; ++i)
            {
                GameObject lObject = AddNewItem();
                if (lObject == null) continue;

                UICardPackCard lCell = lObject.GetComponent<UICardPackCard>();
                if (lCell == null) continue;

                lCell.InitWithStoreItem(m_StoreFront.Items[i], PurchasePack, true);

                // Tiles whose object name contains "MiniShop" get no pop-in tween.
                if (!lCell.name.Contains("MiniShop"))
                {
                    m_CardPackList.Add(lCell);
                }
            }
        }
    }

    public void PurchasePack(UICardPackCard lItem)
    {
        PackContentsPopup lPopup = SingletonMonoBehaviour<UI>.Instance.GetScreen<PackContentsPopup>();
        lPopup.ShowForStoreItem(lItem.Item);
    }

    public override void TriggerTweens()
    {
        if( m_CardPackList != null )
        {
            for (int i = m_CardPackList.Count - 1; i >= 0; --i )
            {
                // The delay works out to (2 - i) * m_DelayBetweenTweens. With 0.2, indices 0, 1
                // and 2 get 0.4, 0.2 and 0, so earlier tiles pop later, and index 3 gets -0.2.
                float lRawDelay = 2 - i;
                m_CardPackList[i].TriggerTween(lRawDelay - (lRawDelay * (1.0f - m_DelayBetweenTweens)));
            }
        }
    }
}
