/*
 * Sets up one card-pack tile either from a store item or from a pack's tier name, and pushes the
 * chosen tier to every ITierSensitive child so they restyle together. Store-item setup keeps the
 * item and an optional press callback; a press then goes to that callback, or opens the contents
 * popup for Item when no callback was given.
 */
using System;

using UnityEngine;


public class UICardPackCard : MonoBehaviour
{
    [SerializeField] UILabel m_NameLabel = null;
    [SerializeField] UICostDisplay m_CostDisplay = null;
    [SerializeField] TweenScale m_ShopPopInTween = null;
    
    /// <summary>
    /// Null means a press opens the contents popup instead of calling back.
    /// </summary>
    private Action<UICardPackCard> m_OnPress = null;

    /// <summary>
    /// Filled on the first SetTier call and reused after that.
    /// </summary>
    private ITierSensitive[] m_TierSensitive = null;

    public GSStore.StoreItem Item { get; private set; }
    
    public void InitWithStoreItem(GSStore.StoreItem lItem, Action<UICardPackCard> lOnPress = null, bool lTitle = false)
    {
        Item = lItem;
        m_OnPress = lOnPress;

        if (lTitle)
        {
            m_NameLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lItem.Name);
            m_NameLabel.gameObject.SetActive(true);
        }
        else
        {
            m_NameLabel.gameObject.SetActive(false);
        }

        SetTier(RewardPackUtility.GetTierEnumForStoreItem(lItem));

        // Cost is shown only for cards that have a press handler; passing null to SetCost is used
        // for cards without one.
        if (lOnPress != null)
        {
            m_CostDisplay.SetCost(lItem);
        }
        else
        {
            m_CostDisplay.SetCost(null);
        }
    }

    public void InitWithPack(BoosterPack lPack)
    {
        // Challenge-goal packs always use the Gold tier, whatever their own PackTier says.
        if (lPack is ChallengeGoalPack)
        {
            SetupWithPackTier("Gold");
        }
        else
        {
            SetupWithPackTier(lPack.PackTier);
        }
    }

    public void InitWithPackOpeningResults(RewardPackUtility.PackOpeningResults lPackOpeningResults)
    {
        SetupWithPackTier(lPackOpeningResults.packTier);
    }

    /// <summary>
    /// The tier string serves both as the localisation key and as an eTier member name.
    /// </summary>
    private void SetupWithPackTier(string lPackTier)
    {
        m_NameLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lPackTier);
        // Enum.Parse throws ArgumentException when the string matches no eTier name, such as a
        // misspelt or differently cased tier.
        SetTier((UITierValueUtility.eTier)Enum.Parse(typeof(UITierValueUtility.eTier), lPackTier));

        if (m_CostDisplay != null)
        {
            m_CostDisplay.SetIAP(string.Empty);
        }
    }

    private void SetTier(UITierValueUtility.eTier lTier)
    {
        if (m_TierSensitive == null)
        {
            // Passing true includes inactive children; children added after the first call are not
            // picked up.
            m_TierSensitive = GetComponentsInChildren<ITierSensitive>(true);
        }

        for (int i = 0; i < m_TierSensitive.Length; ++i)
        {
            m_TierSensitive[i].SetTier(lTier);
        }
    }

    public void OverrideLabel(string lValue)
    {
        m_NameLabel.text = lValue;
    }

    public void OverrideCostDisplay(GSStore.StoreItem lItem)
    {
        m_CostDisplay.SetCost(lItem);
    }

    public void ButtonEvent_OnPressed()
    {
        if (m_OnPress != null)
        {
            m_OnPress(this);
        }
        else
        {
            OnPressedInfo();
        }
    }

    private void OnPressedInfo()
    {
        // Item holds whatever InitWithStoreItem last set; the pack-based setups leave it
        // unchanged.
        SingletonMonoBehaviour<UI>.Instance.GetScreen<CardPackContentsPopup>().ShowForStoreItem(Item);
    }

    public void TriggerTween(float lDelay)
    {
        if (m_ShopPopInTween != null)
        {
            m_ShopPopInTween.delay = lDelay;
            m_ShopPopInTween.ResetToBeginning();
            m_ShopPopInTween.PlayForward();
        }
    }


}
