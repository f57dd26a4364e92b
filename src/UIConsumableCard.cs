/*
 * Displays one consumable item as a card showing its remaining uses, value, icon and level
 * background, plus a shine animation and a stamina fill bar. SetConsumable shows the usable state,
 * or hands off to SetConsumableEmpty when no uses remain. Only SetConsumableEmpty looks up and
 * stores ConsumableData, which RefreshStaminaBar then reads. ApplyPress applies the consumable to
 * the card selected on CardInfoScreen and starts a scale tween. When that tween finishes it calls
 * UpdateConsumable, which unhooks itself, resets the tween object and asks the screen to refresh
 * its consumables.
 */
using UnityEngine;
using System.Collections.Generic;
using FyberPlugin;
using IxmeZa;

public class UIConsumableCard : MonoBehaviour
{
    /// <summary>
    /// Alpha of the fade root: full for a card with uses left, half for an empty slot.
    /// </summary>
    private const float ITEM_AVAILABLE_ALPHA = 1f;
    private const float ITEM_NOT_AVAILABLE_ALPHA = 0.5f;

    [SerializeField]
    private UILabel m_QuantityLabel;
    [SerializeField]
    private UILabel m_ValueLabel;
    [SerializeField]
    private UISprite m_IconSprite;
    [SerializeField]
    private UISprite m_AmountSprite;
    [SerializeField]
    private UIDragScrollView m_DragScrollView;
    [SerializeField]
    private TweenScale m_ScaleTween;
    [SerializeField]
    private UISprite m_StaminaSprite;
    [SerializeField]
    private UISprite m_BackgroundSprite;
    [SerializeField]
    private TweenFill m_AmountFillBarTween;
    [SerializeField]
    private TweenFill m_StaminaFillBarTween;

    [SerializeField]
    private TweenGroupController m_TweenGroupController;
    [SerializeField]
    private float m_ShineTimer = 0f;

    [SerializeField]
    private UIWidget m_AlphaFadeRoot;

    [Header("- Audio -")]
    [SerializeField]
    private FFSoundMarker m_ApplyStaminaSound;
    [SerializeField]
    private FFSoundMarker m_FailedApplyStaminaSound;
    [SerializeField]
    private FFSoundMarker m_ApplyContractSound;

    public UILabel QuantityLabel { get { return m_QuantityLabel; } }

    public UIDragScrollView DragScrollView { get { return m_DragScrollView; } }

    public GameObject TweenContainer { get { return m_ScaleTween.gameObject; } }

    public Consumable Consumable { get; private set; }

    public ConsumableData ConsumableData { get; private set; }

    public void SetConsumable( Consumable lConsumable )
    {
        // Zero or negative uses switch to the empty view, using the consumable's own type and data
        // level. In that case the Consumable property is not updated.
        if (lConsumable.UsesCount <= 0)
        {
            SetConsumableEmpty(lConsumable.Type, lConsumable.Data.Level);
        }
        else
        {
            Consumable = lConsumable;
            m_AlphaFadeRoot.alpha = ITEM_AVAILABLE_ALPHA;

            // For example, 3 uses shows "x 3".
            QuantityLabel.text = "x " + lConsumable.UsesCount.ToString();

            ResetShineTween();
        }
    }

    public void SetConsumableEmpty( ConsumableData.eType lType, ConsumableData.eLevel lLevel )
    {
        QuantityLabel.text = "x 0" ;
        // Zeroing the amount fill here means a later RefreshStaminaBar tweens up from an empty
        // bar.
        m_AmountSprite.fillAmount = 0f;
        m_StaminaSprite.fillAmount = 0f;
        m_AlphaFadeRoot.alpha = ITEM_NOT_AVAILABLE_ALPHA;

        // Set the display information on the defaults of empty inventory slot.
        ItemDataStore<ConsumableData> lDataStore = BigDataController.RetrieveDataStore<ConsumableData>(ItemDatabaseDefines.CONSUMABLES_DATA_STORE_NAME);
        // Takes the first entry whose type and level both match. If nothing matches,
        // ConsumableData keeps whatever value it held before.
        foreach (KeyValuePair<int, ConsumableData> lIterator in lDataStore)
        {
            ConsumableData lData = lIterator.Value;
            if ((lData.Type == lType) && (lData.Level == lLevel))
            {
                ConsumableData = lData;
                break;
            }
        }

        if (ConsumableData != null)
        {
            // For example, a Duration of 20 shows "+ 20". The CONTRACT case below replaces this
            // text.
            m_ValueLabel.text = string.Format("+ {0}", ConsumableData.Duration);
            UI.Instance.SetSpriteWithAspect(m_IconSprite, ConsumableData.SpriteAssetName, UI.eSpriteAspectMode.PreserveHeight);

            switch (lType)
            {
                case ConsumableData.eType.TRAINING_BOOST:
                    break;

                case ConsumableData.eType.STAMINA_BOOST:
                        RefreshStaminaBar();
                    break;

                case ConsumableData.eType.CONTRACT:
                    {
                        // Hide the Stamina elements as they don't make sense in this context.
                        m_AmountSprite.gameObject.SetActive( false );
                        m_StaminaSprite.gameObject.SetActive( false );

                        // A single contract uses its own localised text. For example, a Duration
                        // of 3 becomes "+ 3 " followed by the localised plural text, in a tinted
                        // colour.
                        if( ConsumableData.Duration == 1 )
                        {
                            m_ValueLabel.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.ContractSingle );
                        }
                        else
                        {
                            m_ValueLabel.text = string.Format( "+ {0} {1}",
                                                               ConsumableData.Duration,
                                                               LocalisationManager.Instance.GetLocalisation( LocalisationEnum.ContractMultiple ) );
                            m_ValueLabel.color = new Color( 1f, 0.87f, 0.65f, 1f );
                        }
                    }
                    break;
            }

            // Levels other than bronze, silver or gold leave the background sprite unchanged.
            switch (lLevel)
            {
                case ConsumableData.eLevel.BRONZE:
                    m_BackgroundSprite.spriteName = "BronzePlayerCard";
                    break;
                case ConsumableData.eLevel.SILVER:
                    m_BackgroundSprite.spriteName = "SilverPlayerCard";
                    break;
                case ConsumableData.eLevel.GOLD:
                    m_BackgroundSprite.spriteName = "GoldPlayerCard";
                    break;
                default:
                    break;
            }
        }
    }

    public void ApplyPress()
    {
        if (Consumable != null && Consumable.UsesCount > 0)
        {
            // Apply the Consumable to the currently selected Player.
            Card lSelectedCard = UI.Instance.GetScreen<CardInfoScreen>().SelectedCard;

            // A stamina boost is refused when the selected card is already at maximum stamina. The
            // failure sound and message play, and Apply is not called, so no use is spent.
            if(Consumable.Type == ConsumableData.eType.STAMINA_BOOST && lSelectedCard.CurrentStamina >= lSelectedCard.MaxStamina)
            {
                m_FailedApplyStaminaSound.Play();

                // Do a flash message with a cancel message.
                GenericMessage lMessageBox = UI.Instance.GetScreen<GenericMessage>();
                lMessageBox.DisplaySimpleMessage(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.AtMaxStamina));
            }
            else
            {
                switch( Consumable.Type )
                {
                    case ConsumableData.eType.STAMINA_BOOST:
                        m_ApplyStaminaSound.Play();
                        break;
                }

                // The listener is attached before the tween is played so that UpdateConsumable
                // runs when it finishes. UpdateConsumable removes it again, so it fires once per
                // press.
                EventDelegate.Add( m_ScaleTween.onFinished, UpdateConsumable );
                m_ScaleTween.ResetToBeginning();
                m_ScaleTween.PlayForward();
                
                // After Apply, SetConsumable refreshes the quantity label. If this press used the
                // last use, SetConsumable switches the card to the empty view.
                Consumable.Apply( lSelectedCard );

                // Update this Items Quantity Display
                SetConsumable( Consumable );
            }
        }
    }

    public void PlayShineTween()
    {
        // Plays the shine group forward only when the controller defines a group with that name.
        if (m_TweenGroupController.DoesGroupExist("ShineAnimation"))
            m_TweenGroupController.PlayTweenGroupForward("ShineAnimation", false, true);
    }

    public void ResetShineTween()
    {
        if(m_TweenGroupController != null && m_TweenGroupController.DoesGroupExist("ShineAnimation"))
        {
            m_TweenGroupController.Reset("ShineAnimation");
            // Invoke finds the method by its string name, so renaming PlayShineTween would
            // silently stop the delayed shine.
            Invoke("PlayShineTween", m_ShineTimer);
        }
    }

    public void RefreshStaminaBar()
    {
        if (m_StaminaSprite != null)
        {
            if (ConsumableData != null)
            {
                Card lSelectedCard = UI.Instance.GetScreen<CardInfoScreen>().SelectedCard;

                // Re-shows the amount sprite, which the CONTRACT case hides.
                m_AmountSprite.gameObject.SetActive( true );

                m_AmountFillBarTween.enabled = true;

                // Starting from the current fill makes the bar animate from wherever it already
                // stands, rather than jumping.
                m_AmountFillBarTween.from = m_AmountSprite.fillAmount;
                // The target is the boost's Duration relative to the selected card's maximum
                // stamina.
                m_AmountFillBarTween.to = ConsumableData.Duration / lSelectedCard.MaxStamina;

                m_AmountFillBarTween.ResetToBeginning();

                m_AmountFillBarTween.PlayForward();
            }
        }
    }

    public void UpdateConsumable()
    {
        // The handler is removed first, so a later press does not trigger this method a second
        // time for one tween.
        EventDelegate.Remove(m_ScaleTween.onFinished, UpdateConsumable);

        // Puts the tweened object back at its rest position and unit scale, so the next press
        // animates from a clean start.
        m_ScaleTween.gameObject.transform.localPosition = Vector3.zero;
        m_ScaleTween.enabled = false;
        m_ScaleTween.transform.localScale = Vector3.one;

        // Lets the screen rebuild its consumable display after this card's use has been applied.
        UI.Instance.GetScreen<CardInfoScreen>().UpdateConsumables(this);
    }
}
