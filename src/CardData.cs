/*
 * Defines an immutable card record tied to a club by ClubID, holding a player's names and
 * position, asset names for head mesh, portrait, kits and tattoo, and unlock state. Json.NET reads
 * and writes the private readonly fields marked JsonProperty, while the public getters are
 * JsonIgnore so each value appears only once in the JSON. Instances are built through the
 * JsonConstructor, which copies the incoming strings; the copy constructor and CreateDummyData
 * both route through it, so the same empty-string rules apply everywhere.
 */
using Newtonsoft.Json;

[JsonObject]
public sealed class CardData : ItemData
{
    /// <summary>
    /// Matches the ID of a ClubData entry; BigDataUtils.FindCardDataStoreFromClubID compares it on
    /// the key-1 card of each store.
    /// </summary>
    [JsonProperty]
    private readonly int m_ClubID;
    [JsonProperty]
    private readonly string m_FirstName;
    [JsonProperty]
    private readonly string m_LastName;
    [JsonProperty]
    private readonly string m_Position;
    [JsonProperty]
    private readonly string m_HeadMeshAssetName;
    [JsonProperty]
    private readonly string m_PortraitSpriteAssetName;
    [JsonProperty]
    private readonly string m_KitName;
    [JsonProperty]
    private readonly string m_AwayKitName;
    [JsonProperty]
    private readonly string m_TattooTextureAssetName;
    [JsonProperty]
    private readonly string m_KitMeshAssetName;
    [JsonProperty]
    private readonly bool m_IsUsable;
    [JsonProperty]
    private readonly int m_UnlockLevel;

    /// <summary>
    /// Used by Json.NET when loading and by the other constructors. First name, portrait, kit, away
    /// kit, tattoo and kit mesh become string.Empty when null or empty, but last name, position and
    /// head mesh stay null in that case, so callers must null-check those three.
    /// </summary>
    [JsonConstructor]
    public CardData(int id, int clubID, string firstName, string lastName, string position, string headMeshAssetName, string portraitSpriteAssetName, 
                    string kitName, string awayKitName, string tattooTextureAssetName, string kitMeshAssetName, bool isUsable, int unlockLevel) : 
        base(id)
    {
        m_ClubID = clubID;

        if (!string.IsNullOrEmpty(firstName))
        {
            // string.Copy gives the card its own string instance rather than sharing the caller's.
            m_FirstName = string.Copy(firstName);
        }
        else
        {
            m_FirstName = string.Empty;
        }

        if (!string.IsNullOrEmpty(lastName))
        {
            m_LastName = string.Copy(lastName);
        }

        if (!string.IsNullOrEmpty(position))
        {
            m_Position = string.Copy(position);
        }

        if (!string.IsNullOrEmpty(headMeshAssetName))
        {
            m_HeadMeshAssetName = string.Copy(headMeshAssetName);
        }

        if (!string.IsNullOrEmpty(portraitSpriteAssetName))
        {
            m_PortraitSpriteAssetName = string.Copy(portraitSpriteAssetName);
        }
        else
        {
            m_PortraitSpriteAssetName = string.Empty;
        }

        if (!string.IsNullOrEmpty(kitName))
        {
            m_KitName = string.Copy(kitName);
        }
        else
        {
            m_KitName = string.Empty;
        }

        if (!string.IsNullOrEmpty(awayKitName))
        {
            m_AwayKitName = string.Copy(awayKitName);
        }
        else
        {
            m_AwayKitName = string.Empty;
        }

        if (!string.IsNullOrEmpty(tattooTextureAssetName))
        {
            m_TattooTextureAssetName = string.Copy(tattooTextureAssetName);
        }
        else
        {
            m_TattooTextureAssetName = string.Empty;
        }

        if (!string.IsNullOrEmpty(kitMeshAssetName))
        {
            m_KitMeshAssetName = string.Copy(kitMeshAssetName);
        }
        else
        {
            m_KitMeshAssetName = string.Empty;
        }

        m_IsUsable = isUsable;

        m_UnlockLevel = unlockLevel;
    }

    /// <summary>
    /// Clones through the public getters, so a source with a null last name also yields a clone
    /// with a null last name.
    /// </summary>
    public CardData(CardData lCardData) : 
        this(lCardData.ID, lCardData.ClubID, lCardData.FirstName, lCardData.LastName, lCardData.Position, lCardData.HeadMeshAssetName, 
            lCardData.PortraitSpriteAssetName, lCardData.KitName, lCardData.AwayKitName, lCardData.TattooTextureAssetName, lCardData.KitMeshAssetName, lCardData.IsUsable, lCardData.UnlockLevel)
    {

    }

    [JsonIgnore]
    public int ClubID
    {
        get
        {
            return m_ClubID;
        }
    }

    [JsonIgnore]
    public string FirstName
    {
        get
        {
            return m_FirstName;
        }
    }

    [JsonIgnore]
    public string LastName
    {
        get
        {
            return m_LastName;
        }
    }

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            string lDisplayName = string.Empty;

            // Builds an initial plus surname when both parts exist, so first name "Ab" and last
            // name "Cd" give "A.Cd"; otherwise it returns whichever part exists, or an empty
            // string when neither does.
            if (!string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName))
            {
                lDisplayName = string.Format("{0}.{1}", FirstName[0], LastName);
            }
            else if (string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName))
            {
                lDisplayName = LastName;
            }
            else if (!string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName))
            {
                lDisplayName = FirstName;
            }

            return lDisplayName;
        }
    }

    [JsonIgnore]
    public string Position
    {
        get
        {
            return m_Position;
        }
    }

    [JsonIgnore]
    public string HeadMeshAssetName
    {
        get
        {
            return m_HeadMeshAssetName;
        }
    }

    [JsonIgnore]
    public string PortraitSpriteAssetName
    {
        get
        {
            return m_PortraitSpriteAssetName;
        }
    }

    [JsonIgnore]
    public string KitName
    {
        get
        {
            return m_KitName;
        }
    }

    [JsonIgnore]
    public string AwayKitName
    {
        get
        {
            return m_AwayKitName;
        }
    }

    [JsonIgnore]
    public string TattooTextureAssetName
    {
        get
        {
            return m_TattooTextureAssetName;
        }
    }

    [JsonIgnore]
    public string KitMeshAssetName
    {
        get
        {
            return m_KitMeshAssetName;
        }
    }

    [JsonIgnore]
    public bool IsUsable
    {
        get
        {
            return m_IsUsable;
        }
    }

    [JsonIgnore]
    public int UnlockLevel
    {
        get
        {
            return m_UnlockLevel;
        }
    }

    public static CardData CreateDummyData()
    {
        // Because empty strings are passed, the constructor leaves LastName, Position and
        // HeadMeshAssetName null on the dummy while the other strings are empty; both IDs use
        // ItemData.NULL_ID.
        CardData lDummyData = new CardData(ItemData.NULL_ID, ItemData.NULL_ID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                string.Empty, string.Empty, string.Empty, string.Empty, false, 0);

        return lDummyData;
    }
}
