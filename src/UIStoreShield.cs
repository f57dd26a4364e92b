/*
 * Displays one currency store item as a shield tile and hands presses to the callback given at
 * Init, first hiding any active tutorial pointer on it. It also plays its own pop-in tween, with a
 * delay set by the owning group.
 */
using System;

using UnityEngine;


public class UIStoreShield : MonoBehaviour
{
    [SerializeField] UILabel m_NameLabel = null;
    [SerializeField] UILabel m_CountLabel = null;
    [SerializeField] UISprite m_ItemSprite = null;
    [SerializeField] UISprite m_ShieldColourSprite = null;
    [SerializeField] UICostDisplay m_CostDisplay = null;
    
    [SerializeField] GameObject m_FreeFlare = null;
    [SerializeField] TutorialPointerMarker m_PointerMarker = null;
    [SerializeField] TweenScale m_ShopPopInTween = null;

    private Action<UIStoreShield> m_OnPress = null;

    public GSStore.StoreItem Item { get; private set; }

    public void Init(GSStore.StoreItem lItem, Action<UIStoreShield> lOnPress, Color lColor)
    {
        Item = lItem;
        m_OnPress = lOnPress;

        // The GameObject is renamed to the short code, and the localisation key is "StoreItem_"
        // plus that code.
        gameObject.name = lItem.ShortCode;
        m_NameLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation($"StoreItem_{gameObject.name}");
        // Only the first bundled good sets the count and the tint; with no bundled goods, both
        // keep their previous values.
        foreach (var lBundle in Item.BundledGoods)
        {
            m_CountLabel.text = lBundle.Qty.ToString();
            m_ShieldColourSprite.gradientBottom = lColor;
            break;
        }

        // The free flare's visibility follows the bool returned by SetCost.
        m_FreeFlare.SetActive(m_CostDisplay.SetCost(lItem));

        // The sprite is chosen by short code and keeps its height; the scale is then reset to one.
        SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_ItemSprite, lItem.ShortCode, UI.eSpriteAspectMode.PreserveHeight);
        m_ItemSprite.transform.localScale = Vector3.one;
    }

    public void Purchase()
    {
        if (m_PointerMarker != null && SingletonMonoBehaviour<TutorialPointer>.Instance.IsMarkerActive(m_PointerMarker))
        {
            SingletonMonoBehaviour<TutorialPointer>.Instance.Hide(m_PointerMarker);
        }

        if (m_OnPress != null)
        {
            m_OnPress(this);
        }
    }

    public void TriggerTween(float lDelay)
    {
        // With no tween assigned the call does nothing; otherwise the tween restarts from the
        // beginning after the given delay.
        if (m_ShopPopInTween != null)
        {
            m_ShopPopInTween.delay = lDelay;
            m_ShopPopInTween.ResetToBeginning();
            m_ShopPopInTween.PlayForward();
        }
    }
}
