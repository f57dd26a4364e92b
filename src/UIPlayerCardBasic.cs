/*
 * Displays one player card and switches it between a normal and a dummy layout through a two-state
 * StateMachine. Init builds the state machine once, caches the child IPositionSensitive components
 * and stores the card. RefreshDisplay then passes the card's position to those children and picks
 * the DUMMY or NORMAL state from Card.IsDummy. Entering a state activates that state's parent
 * object and calls back into the owner to refresh the matching widgets; exiting deactivates it.
 * Every refresh reads Card, so Init with a non-null card has to come first.
 */
using System;
using UnityEngine;

public class UIPlayerCardBasic : MonoBehaviour
{
    public enum StateEnum
    {
        NORMAL = 0,
        DUMMY = 1
    }

    /// <summary>
    /// On entry it activates its parent object, then asks the owner to refresh the full set of
    /// widgets; on exit it hides the parent again.
    /// </summary>
    [Serializable]
    public class UIPlayerCardBasicNormalState : State<UIPlayerCardBasic>
    {
        [SerializeField, Tooltip("Parent gameobject that holds all other gameobjects for this state.")]
        private GameObject m_ParentGameObject;

        public override void Enter(UIPlayerCardBasic owner)
        {
            base.Enter(owner);

            SetParentGameObjectActive(true);
            owner.RefreshDisplayNormalState();
        }

        public override void Exit(UIPlayerCardBasic owner)
        {
            base.Exit(owner);
            SetParentGameObjectActive(false);
        }

        /// <summary>
        /// The null check lets a state with no parent object assigned still enter and exit.
        /// </summary>
        public void SetParentGameObjectActive(bool lIsActive)
        {
            if (m_ParentGameObject != null)
            {
                m_ParentGameObject.SetActive(lIsActive);
            }
        }
    }

    /// <summary>
    /// Built like the normal state, but its entry refresh only renames the object and hides the new
    /// marker.
    /// </summary>
    [Serializable]
    public class UIPlayerCardBasicDummyState : State<UIPlayerCardBasic>
    {
        [SerializeField, Tooltip("Parent gameobject that holds all other gameobjects for this state.")]
        private GameObject m_ParentGameObject;

        public override void Enter(UIPlayerCardBasic owner)
        {
            base.Enter(owner);

            SetParentGameObjectActive(true);
            owner.RefreshDisplayDummyState();
        }

        public override void Exit(UIPlayerCardBasic owner)
        {
            base.Exit(owner);
            SetParentGameObjectActive(false);
        }

        public void SetParentGameObjectActive(bool lIsActive)
        {
            if (m_ParentGameObject != null)
            {
                m_ParentGameObject.SetActive(lIsActive);
            }
        }
    }

    #region Editor Fields

    [Header("- Player Info -")]
    [SerializeField, Tooltip("Display for player name.")]
    protected UILabel m_NameLabel = null;
    [SerializeField, Tooltip("")]
    protected UITexture m_PortraitImage = null;
    [SerializeField, Tooltip("Display of players position (Goalkeeper, Defender, etc)")]
    private UILabel m_PositionLabel = null;

    [SerializeField, Tooltip("Background colour for formation position label")]
    private UISprite m_BgPositionSprite = null;

    [SerializeField, Tooltip("Progress bar display for player stamina.")]
    private UIProgressBar m_StaminaBar = null;
    [SerializeField, Tooltip("Progress bar for players duplciate progress.")]
    private UIProgressBar m_DuplicateBar = null;
    [SerializeField, Tooltip("Used for level appropriate sprite setting.")]
    protected UISprite m_DuplicateBarFillSprite = null;
    [SerializeField, Tooltip("Used for level appropriate sprite setting.")]
    protected UISprite m_DuplicateBarArrow = null;
    [SerializeField, Tooltip("Label display for the players duplicate count.")]
    private UILabel m_DuplicateLabel = null;
    [SerializeField, Tooltip("The parent game object for contracts")]
    private GameObject m_ContractParent = null;
    [SerializeField, Tooltip("Label to display the remaining contract count.")]
    private UILabel m_ContractLabel = null;
    [SerializeField, Tooltip("Star display for this cards level.")]
    private UIStarLevelDisplay m_StarLevelDisplay = null;
    [SerializeField, Tooltip("Main Badge sprite, required to swap between bronze, silver, gold based on player level.")]
    private UISprite m_BadgeSprite = null;

    [SerializeField, Tooltip("	Medic Symbol to show when the player is injured")]
    private UISprite m_InjuredSymbol = null;

    [SerializeField, Tooltip("Object that when turned on indicates that a player is new")]
    private GameObject m_NewDisplay = null;
    [SerializeField]
    private UISprite m_ContractSprite = null;

    /// <summary>
    /// Filled on the first Init that has a non-null card, including inactive children. Because it
    /// is only filled while null, it is never rebuilt after that.
    /// </summary>
    IPositionSensitive[] m_PositionSensitive = null;

    [SerializeField]
    protected GameObject m_LockedObject = null;

    #endregion States

    [Header("- States -")]
    [SerializeField]
    private UIPlayerCardBasicNormalState m_NormalState = null;
    [SerializeField]
    private UIPlayerCardBasicDummyState m_DummyState = null;

    private StateMachine<UIPlayerCardBasic> m_StateMachine;

    /// <summary>
    /// Read by the contract label and badge refreshes to decide whether zero contracts or an injury
    /// tint them red.
    /// </summary>
    [Header("Display Options"), SerializeField, Tooltip("Should sprite tinting be used for problems like injury or lack of contracts.")]
    protected bool m_TintForProblems = true;

    #region Accessors

    /// <summary>
    /// Set only by Init. Every refresh method dereferences it, so it must be non-null before
    /// RefreshDisplay or SetState runs.
    /// </summary>
    public Card Card { get; private set; }

    public UIProgressBar StaminaBar { get { return m_StaminaBar; } }
    public UILabel ContractsLabel { get { return m_ContractLabel; } }
    public UISprite ContractsSprite { get { return m_ContractSprite; } }
    protected GameObject ContractParent { get { return m_ContractParent; } }

    #endregion

    #region Public Functions

    /// <summary>
    /// The state machine is created before the null check, so Init(null) still prepares the states
    /// but leaves the previous Card and display unchanged.
    /// </summary>
    public virtual void Init(Card lCard)
    {
        InitialiseStates();

        if (lCard == null)
        {
            return;
        }

        if (m_PositionSensitive == null)
        {
            m_PositionSensitive = GetComponentsInChildren<IPositionSensitive>(true);
        }

        this.Card = lCard;
        RefreshDisplay();

    }

    public virtual void DisplayAsNew(bool lIsNew)
    {
        if (m_NewDisplay != null)
        {
            m_NewDisplay.SetActive(lIsNew);
        }
    }

    /// <summary>
    /// Updates the position-sensitive children first and then chooses the state; the rest of the
    /// widget refresh lives in each state's Enter.
    /// </summary>
    public virtual void RefreshDisplay()
    {
        RefreshPositionSensitiveObjects();

        if (Card.IsDummy == true)
        {
            SetState(StateEnum.DUMMY);
        }
        else
        {
            SetState(StateEnum.NORMAL);
        }
    }

    void RefreshPositionSensitiveObjects()
    {
        if (m_PositionSensitive != null)
        {
            for (int i = 0; i < m_PositionSensitive.Length; i++)
            {
                m_PositionSensitive[i].SetPosition(FootballPositionUtils.GetPosition(Card.Position));
            }
        }
    }

    private void RefreshDisplayDummyState()
    {
        RefreshGameObjectName();
        DisplayAsNew(false);
    }

    /// <summary>
    /// Runs the full refresh for a real card, one helper per widget. The new marker shows only when
    /// the card is new and is not a dummy.
    /// </summary>
    private void RefreshDisplayNormalState()
    {
        RefreshGameObjectName();
        RefreshNameLabel();
        RefreshPortraitImage();
        RefreshPositionLabel();
        RefreshContractParent();
        RefreshContractLabel();
        RefreshBackgroundPositionSprite();
        RefreshStaminaBar();
        RefreshDuplicateBar();
        RefreshBadgeSprite();
        RefreshStarLevelDisplay();
        DisplayAsNew(this.Card.IsNew && !this.Card.IsDummy);
    }

    /// <summary>
    /// Renames the GameObject itself, so a card whose display name is "Ace" becomes "Player_Ace" in
    /// the hierarchy.
    /// </summary>
    void RefreshGameObjectName()
    { 
        if(Card.IsDummy == true)
        {
            this.name = "DUMMY_PLAYER";
        }
        else
        {
            this.name = "Player_" + Card.Data.DisplayName;
        }
    }

    void RefreshNameLabel()
    {
        if (m_NameLabel != null)
        {
            m_NameLabel.text = Card.Data.DisplayName;
        }
    }

    /// <summary>
    /// For real cards, loads the portrait texture through the asset bundle provider and resets the
    /// tint to white. For dummies, keeps whatever texture was already set and tints it black.
    /// </summary>
    void RefreshPortraitImage()
    {
        if (m_PortraitImage != null)
        {
            if (Card.IsDummy == false)
            {
                GameAssetBundleSystem.AssetProvider lPortraitAssetProvider = SingletonMonoBehaviour<GameAssetBundleSystem>.Instance.GetAssetProvider();
                Texture lPortrait = lPortraitAssetProvider.LoadAsset<Texture>(Card.PortaitAssetName);
                m_PortraitImage.mainTexture = lPortrait;
                m_PortraitImage.color = Color.white;
            }
            else
            {
                m_PortraitImage.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Reads the position from Card.Data, while the background sprite and the position-sensitive
    /// children use Card.Position.
    /// </summary>
    void RefreshPositionLabel()
    {
        if (m_PositionLabel != null)
        {
            if (Card.IsDummy == false)
            {
                FootballPositionUtils.Position lPosition = FootballPositionUtils.GetPosition(Card.Data.Position);
                m_PositionLabel.text = LocalisationManager.Instance.GetLocalisation(lPosition.shortNameKey);
            }
            else
            {
                m_PositionLabel.text = string.Empty;
            }
        }
    }

    void RefreshContractParent()
    {
        if (m_ContractParent != null)
        {
            m_ContractParent.SetActive(Card.IsPermanent == false);
        }
    }

    void RefreshContractLabel()
    {
        if (m_ContractLabel != null)
        {
            m_ContractLabel.text = Card.Contracts.ToString();
            // With tinting on, zero contracts turn the count red; any other count, or tinting off,
            // uses a fixed dark grey.
            m_ContractLabel.color = Card.Contracts == 0 && m_TintForProblems == true ? Color.red : new Color(0.33f, 0.33f, 0.33f, 1.0f);

        }
    }

    void RefreshBackgroundPositionSprite()
    {
        if (m_BgPositionSprite != null)
        {
            // GK and DF share the defence colour and MF uses midfield. ST and any other string,
            // including null or empty, fall through to the attack colour.
            switch (Card.Position)
            {
                case "GK":
                    m_BgPositionSprite.color = UI.Instance.GeneralPalette.GetColour("Defence");
                    break;
                case "DF":
                    m_BgPositionSprite.color = UI.Instance.GeneralPalette.GetColour("Defence");
                    break;
                case "MF":
                    m_BgPositionSprite.color = UI.Instance.GeneralPalette.GetColour("Midfield");
                    break;
                case "ST":
                    m_BgPositionSprite.color = UI.Instance.GeneralPalette.GetColour("Attack");
                    break;
                default:
                    m_BgPositionSprite.color = UI.Instance.GeneralPalette.GetColour("Attack");
                    break;
            }
        }
    }

    void RefreshStaminaBar()
    {
        if (m_StaminaBar != null)
        {
            // The bar is hidden for dummies, but its value is still written as current over
            // maximum stamina. The child colourizer is then refreshed with that same value.
            m_StaminaBar.gameObject.SetActive(!Card.IsDummy);
            m_StaminaBar.value = (Card.CurrentStamina / Card.MaxStamina);
            UIProgressColourizer lColourizer = m_StaminaBar.gameObject.GetComponentInChildren<UIProgressColourizer>();
            lColourizer.Refresh(m_StaminaBar.value);
        }
    }

    void RefreshDuplicateBar()
    {
        // CanUpgrade fills the status through the ref argument before any widget check, so
        // duplicatesNeeded is ready for the fraction below.
        Card.UpgradeStatus lUpgradeStatus = new Card.UpgradeStatus();
        Card.CanUpgrade(ref lUpgradeStatus);

        if (m_DuplicateBar != null)
        {
            // Only the bar itself is null-checked, so the arrow, label and fill sprite must also
            // be assigned whenever the bar is.
            if (Card.IsDummy == false)
            {
                m_DuplicateBarArrow.gameObject.SetActive(true);
                m_DuplicateBar.gameObject.SetActive(true);
                m_DuplicateLabel.gameObject.SetActive(true);
                m_DuplicateBarFillSprite.gameObject.SetActive(true);

                UI.Instance.SetSprite(m_DuplicateBarFillSprite, UITierValueUtility.UpgradeBar.GetForCardTier(Card.Tier));

                // At max level the bar is pinned full and the label shows the localised max-level
                // text instead of a count.
                if (Card.IsAtMaxLevel == true)
                {
                    m_DuplicateBar.value = 1.0f;
                    m_DuplicateLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.MaxLevel);
                    UI.Instance.SetSprite(m_DuplicateBarArrow, UITierValueUtility.UpgradeArrow.GetForCardTier(Card.Tier));
                }
                else
                {
                    // Progress is duplicates held over duplicatesNeeded; 3 held of 10 needed gives
                    // a value of 0.3 and the label "3/10".
                    m_DuplicateBar.value = (float)Card.DuplicateCount / (float)lUpgradeStatus.duplicatesNeeded;
                    m_DuplicateLabel.text = string.Format("{0}/{1}", Card.DuplicateCount, lUpgradeStatus.duplicatesNeeded);
                    UI.Instance.SetSprite(m_DuplicateBarArrow, UITierValueUtility.UpgradeArrow.GetForCardTier(Card.Tier));
                }
            }
            else
            {
                m_DuplicateBarArrow.gameObject.SetActive(false);
                m_DuplicateBar.gameObject.SetActive(false);
                m_DuplicateLabel.gameObject.SetActive(false);
                m_DuplicateBarFillSprite.gameObject.SetActive(false);
            }
        }
    }

    void RefreshBadgeSprite()
    {
        if (m_BadgeSprite != null)
        {
            UI.Instance.SetSprite(m_BadgeSprite, UITierValueUtility.PlayerBadge.GetForCardTier(Card.Tier));
            // Follows the same rule as the contract label: a non-null Injury with tinting on turns
            // the badge red, otherwise it is white.
            m_BadgeSprite.color = Card.Injury != null && m_TintForProblems == true ? Color.red : Color.white;
        }
    }

    void RefreshInjuredSymbol()
    {
        if (m_InjuredSymbol != null)
        {
            m_InjuredSymbol.gameObject.SetActive((Card.Injury != null) ? true : false);
        }
    }

    void RefreshStarLevelDisplay()
    {
        if (m_StarLevelDisplay != null)
        {
            m_StarLevelDisplay.SetLevel(Card.Level, false);
        }
    }

    /// <summary>
    /// Rewinds the alpha, position and rotation tweens on the contract label's parent to their
    /// start and disables them, then writes the current contract count. The parent must carry all
    /// three tween components.
    /// </summary>
    public void ShowNewContract()
    {
        if (m_ContractLabel != null && this.Card != null)
        {
            m_ContractLabel.transform.parent.GetComponent<TweenAlpha>().ResetToBeginning();
            m_ContractLabel.transform.parent.GetComponent<TweenPosition>().ResetToBeginning();
            m_ContractLabel.transform.parent.GetComponent<TweenRotation>().ResetToBeginning();
            m_ContractLabel.transform.parent.GetComponent<TweenRotation>().enabled = false;
            m_ContractLabel.transform.parent.GetComponent<TweenAlpha>().enabled = false;
            m_ContractLabel.transform.parent.GetComponent<TweenPosition>().enabled = false;
            m_ContractLabel.text = Card.Contracts.ToString();
        }
    }

    #endregion

    /// <summary>
    /// Runs only once per card view. The machine is sized from the count of StateEnum names, and
    /// the states are added Normal then Dummy to match the enum values that SetState and
    /// GetCurrentState use as indices.
    /// </summary>
    private void InitialiseStates()
    {
        if (m_StateMachine == null)
        {
            m_StateMachine = new StateMachine<UIPlayerCardBasic>(this, System.Enum.GetNames(typeof(StateEnum)).Length);
            m_NormalState.SetParentGameObjectActive(false); // Turn off the specific gameobjects ahead of state transition as they may have been turned on inside the prefab, violating MVC
            m_DummyState.SetParentGameObjectActive(false);
            m_StateMachine.AddState(m_NormalState);
            m_StateMachine.AddState(m_DummyState);
        }
    }

    /// <summary>
    /// Requires InitialiseStates to have run, which Init does; before the first Init the state
    /// machine is null.
    /// </summary>
    public void SetState(StateEnum newState)
    {
        m_StateMachine.ChangeState((int)newState);
    }

    /// <summary>
    /// Casts the machine's current index back to StateEnum, relying on the add order set in
    /// InitialiseStates.
    /// </summary>
    public StateEnum GetCurrentState()
    {
        return (StateEnum)(m_StateMachine.CurrentStateIndex);
    }
}
