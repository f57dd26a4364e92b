using UnityEngine;


/// <summary>
/// Shows player position and statistics for a table.
/// </summary>
public class PlayerTable : UIComponent
{
    /// <summary>
    /// Player name label.
    /// </summary>
    [SerializeField]
    [Tooltip("Player name label.")]
    private UILabel m_PlayerName;

    /// <summary>
    /// Position the player plays.
    /// </summary>
    [SerializeField]
    [Tooltip("Position the player plays.")]
    private UILabel m_PositionName;

    /// <summary>
    /// Portrait image for the player.
    /// </summary>
    [SerializeField]
    [Tooltip("Portrait image for the player.")]
    private UITexture m_PortraitImage;

    /// <summary>
    /// Stats bars representing ATK, DEF, FIT, SKI
    /// (in that order).
    /// </summary>
    [SerializeField]
    [Tooltip("Stats bars representing ATK, DEF, FIT, SKI (in that order).")]
    private StatsBar[] m_StatsBars;

    /// <summary>
    /// Background sprites that need colouring based on player's
    /// position.
    /// </summary>
    [SerializeField]
    [Tooltip("Background sprites that need colouring based on player's position.")]
    private UISprite[] m_ColourisedBackgroundSprites;

    /// <summary>
    /// Colour when player is in position.
    /// </summary>
    [SerializeField]
    [Tooltip("Colour when player is in position")]
    private Color m_InPositionColor = Color.green;

    /// <summary>
    /// Colour when player is out of position
    /// </summary>
    [SerializeField]
    [Tooltip("Colour when player is out of position")]
    private Color m_OutOfPositionColor = new Color(1.0f, 0.6f, 0.00f);

    /// <summary>
    /// Assigned once in OnSetup, so UpdateInformation must not run before setup.
    /// </summary>
    private GameAssetBundleSystem.AssetProvider m_AssetProvider;
    private LevelStats m_CardStatsInPosition;
    private LevelStats m_CardStatsOutOfPosition;

    protected override void OnSetup(UIScreen lUIScreen)
    {
        m_AssetProvider = GameAssetBundleSystem.Instance.GetAssetProvider();
        m_CardStatsInPosition = new LevelStats();
        m_CardStatsOutOfPosition = new LevelStats();
    }

    /// <summary>
    /// Updates the information.
    /// </summary>
    /// <param name="lCard">Card.</param>
    public void UpdateInformation(Card lCard, bool lIsOutOfPosition)
    {
        UpdatePlayerName(lCard);
        UpdatePortraitImage(lCard);
        // Bars take the out-of-position value first and the in-position value second, so the label
        // shows the out-of-position number.
        UpdateStatsBars(lCard, lIsOutOfPosition);
        UpdateBackgroundColours(lCard);
        UpdatePlayerPosition(lCard);
    }

    private void UpdatePlayerName(Card lCard)
    {
        m_PlayerName.text = lCard.DisplayName;
    }

    private void UpdatePortraitImage(Card lCard)
    {
        Texture lPortrait = m_AssetProvider.LoadAsset<Texture>(lCard.ClubData.AssetBundleName,
            lCard.PortaitAssetName
        );
        m_PortraitImage.mainTexture = lPortrait;
    }

    private void UpdateStatsBars(Card lCard, bool lIsOutOfPosition)
    {
        // First calculate stats for that card when considering this card is in-position
        TeamManagementController.Instance.CalculateLevelStatsForCard(lCard, ref m_CardStatsInPosition, false);

        // Then calculate stats for that card when considering it's out of position
        TeamManagementController.Instance.CalculateLevelStatsForCard(lCard, ref m_CardStatsOutOfPosition, lIsOutOfPosition);

        // Update the attack, defence and fitness stats...
        m_StatsBars[0].SetValue((float)m_CardStatsOutOfPosition.Attack, (float)m_CardStatsInPosition.Attack);
        // Overrides the colour SetValue chose from comparing the two values, so the label follows
        // the flag passed in.
        m_StatsBars[0].SetValueLabelColour(!lIsOutOfPosition);
        m_StatsBars[1].SetValue((float)m_CardStatsOutOfPosition.Defence, (float)m_CardStatsInPosition.Defence);
        m_StatsBars[1].SetValueLabelColour(!lIsOutOfPosition);
        m_StatsBars[2].SetValue((float)m_CardStatsOutOfPosition.Fitness, (float)m_CardStatsInPosition.Fitness);
        m_StatsBars[2].SetValueLabelColour(!lIsOutOfPosition);
        m_StatsBars[3].SetValue((float)m_CardStatsOutOfPosition.Skill, (float)m_CardStatsInPosition.Skill);
        m_StatsBars[3].SetValueLabelColour(!lIsOutOfPosition);
    }

    private void UpdateBackgroundColours(Card lCard)
    {
        foreach (UISprite lSprite in m_ColourisedBackgroundSprites)
        {
            // The position lookup does not depend on the sprite and gives the same colour for
            // every one in the loop.
            FootballPositionUtils.Position lPos = FootballPositionUtils.GetPosition(lCard.Data.Position);
            lSprite.color = UI.Instance.GeneralPalette.GetColour(lPos.colour);
        }
    }

    private void UpdatePlayerPosition(Card lCard)
    {
        // Uses lCard.Position, while the background colour uses lCard.Data.Position, so the two
        // can disagree.
        m_PositionName.text = LocalisationManager.Instance.GetLocalisation(FootballPositionUtils.GetPosition(lCard.Position).shortNameKey);
    }
}
