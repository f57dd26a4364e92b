/*
 * Gathers static helpers shared by the game's data layer: converting dotted version strings to and
 * from packed integers, reading the current reward type, Json.NET round-trips of the item database
 * and of arbitrary objects, FullSerializer output, and lookups of club and card stores in the item
 * database. Each serialise/deserialise pair shares TypeNameHandling.Auto, UTC dates, string enums
 * and LongTypeConverter, so JSON written by one method should be read back by its partner to keep
 * type names and enum text compatible. The lookups and GetTeamUpgradeDetails read the
 * BigDataController singleton's item database and, for ownership, the GSInventoryManager
 * singleton, so those must exist before these helpers are called.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ZenveVio.FullSerializer;
using System;

public static class BigDataUtils
{
    public static int GetVersionNumber(string lVersionNumberAsString)
    {
        // Each dotted part is parsed with TryParse, so a non-numeric part becomes 0, then padded
        // to three digits, and the first three parts are joined; "1.2.3" becomes "001" + "002" +
        // "003" and parses to 1002003. Fewer than three parts makes the indexing on the return
        // line throw, and any fourth part is ignored.
        string[] lSplitVersionStringArray = lVersionNumberAsString.Split('.');

        for (int i = 0; i < (lSplitVersionStringArray.Length); i++)
        {
            int lSplitVersion = 0;
            int.TryParse(lSplitVersionStringArray[i], out lSplitVersion);
            lSplitVersionStringArray[i] = lSplitVersion.ToString("000");
        }

        return int.Parse(lSplitVersionStringArray[0].ToString() + lSplitVersionStringArray[1].ToString() + lSplitVersionStringArray[2].ToString());
    }

    public static string GetVersionNumberAsString(int lVersionNumberAsInt)
    {
        // Unpacks the integer by thousands, keeping two digits of each group: 1002003 gives bug
        // 1002003 % 100 = 3, feature 1002 % 100 = 2 and release 1 % 100 = 1, so "1.2.3".
        int lBug = ((lVersionNumberAsInt / 1) % 100);
        int lFeature = ((lVersionNumberAsInt / 1000) % 100);
        int lRelease = ((lVersionNumberAsInt / 1000000) % 100);

        return string.Format("{0}.{1}.{2}", lRelease, lFeature, lBug);
    }

    public static int GetCurrentAppVersion()
    {
        // Packs the AppVersion string from BuildConfig with GetVersionNumber, so the result can be
        // compared numerically with other packed versions.
        return GetVersionNumber(BuildConfig.GetData("AppVersion"));
    }

    public static int CalculateRewardType()
    {
        // The player's saved RewardIndex selects an entry in the configured WinRewardCycle, whose
        // value is cast to int; the index must lie within the cycle's bounds.
        int lRewardIndex = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.RewardIndex.Value;
        return (int)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.WinRewardCycle[lRewardIndex];
    }

    public static string SerialiseItemDatabase(ItemDatabase lDatabase)
    {
        // TypeNameHandling.Auto writes a $type name only where an object's runtime type differs
        // from its declared type, which lets derived item data inside the database come back as
        // the same subclass through DeSerialiseItemDatabase.
        string lSerialisedDatabase = JsonConvert.SerializeObject(lDatabase,
                                                                 Formatting.None,
                                                                 new JsonSerializerSettings
                                                                 {
                                                                     TypeNameHandling = TypeNameHandling.Auto,
                                                                     DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                                                     Converters = new List<JsonConverter>
                                                                     {
                                                                         new Newtonsoft.Json.Converters.StringEnumConverter(),
                                                                         new LongTypeConverter()
                                                                     }
                                                                 });

        return lSerialisedDatabase;
    }

    public static ItemDatabase DeSerialiseItemDatabase(string lSerialisedDatabase)
    {
        // ObjectCreationHandling.Replace makes Json.NET build fresh collections and objects from
        // the JSON instead of adding to ones a constructor already filled, so defaults are not
        // duplicated on load.
        ItemDatabase lDatabase = JsonConvert.DeserializeObject<ItemDatabase>(lSerialisedDatabase,
                                                                             new JsonSerializerSettings
                                                                             {
                                                                                 TypeNameHandling = TypeNameHandling.Auto,
                                                                                 DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                                                                 ObjectCreationHandling = ObjectCreationHandling.Replace,
                                                                                 Converters = new List<JsonConverter>
                                                                                 {
                                                                                     new Newtonsoft.Json.Converters.StringEnumConverter(),
                                                                                     new LongTypeConverter()
                                                                                 }
                                                                             });

        return lDatabase;
    }

    public static string SerialiseObject(object lObject)
    {
        // Uses the same settings as SerialiseItemDatabase but for any object; read the result back
        // with DeSerialiseObject so the string enums and $type names are understood.
        string lSerialisedData = JsonConvert.SerializeObject(lObject,
                                                             Formatting.None,
                                                             new JsonSerializerSettings
                                                             {
                                                                 TypeNameHandling = TypeNameHandling.Auto,
                                                                 DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                                                 Converters = new List<JsonConverter>
                                                                 {
                                                                     new Newtonsoft.Json.Converters.StringEnumConverter(),
                                                                     new LongTypeConverter()
                                                                 }
                                                             });

        return lSerialisedData;
    }

    public static T DeSerialiseObject<T>(string lSerialisedObject)
    {
        // T is the declared root type; with Auto type names, nested values declared as a base type
        // are rebuilt as the subclass named in the JSON.
        T lObject = JsonConvert.DeserializeObject<T>(lSerialisedObject,
                                                     new JsonSerializerSettings
                                                     {
                                                         TypeNameHandling = TypeNameHandling.Auto,
                                                         DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                                         ObjectCreationHandling = ObjectCreationHandling.Replace,
                                                         Converters = new List<JsonConverter>
                                                         {
                                                             new Newtonsoft.Json.Converters.StringEnumConverter(),
                                                             new LongTypeConverter()
                                                         }
                                                     });

        return lObject;
    }
	
	//Serialising / Deserialising data objects in any of the Unity libraries
	//such as Vector3 etc. Would require the use of a separate JsonConverter
	//per data object and a unique single Serialiser that uses the JsonConverter
	//when serialising / deserialising	
    public static string SerialiseUnityObject(object lUnityObject)
    {
        // No converters are set here, and ReferenceLoopHandling.Ignore skips any property that
        // would point back to an object already being written instead of throwing.
        string lSerialisedData = JsonConvert.SerializeObject(lUnityObject,
                                                             Formatting.None,
                                                             new JsonSerializerSettings
                                                             {
                                                                 TypeNameHandling = TypeNameHandling.Auto,
                                                                 DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                                                 ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                                             });

        return lSerialisedData;
    }
	
	//If a custom JsonConverter is required, this function should be used instead.	
    public static T DeSerialiseUnityObject<T>(string lSerialisedUnityObject, List<JsonConverter> lJsonConverterList)
    {
        // The caller's list is used as the Converters collection exactly as given, so it must hold
        // a converter for every Unity type in the JSON that Json.NET cannot build on its own.
        T lObject = JsonConvert.DeserializeObject<T>(lSerialisedUnityObject,
                                                     new JsonSerializerSettings
                                                     {
                                                         TypeNameHandling = TypeNameHandling.Auto,
                                                         DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                                         ObjectCreationHandling = ObjectCreationHandling.Replace,
                                                         ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                                         Converters = lJsonConverterList
                                                     });

        return lObject;
    }

    public static ItemDataStore<CardData> FindCardDataStoreFromClubID(int lClubID)
    {
        List<ItemDataStore<CardData>> lCardDataStores = SingletonMonoBehaviour<BigDataController>.Instance.ItemDatabase.RetrieveDataStoreList<CardData>();
        ItemDataStore<CardData> lClubCardDataStore = null;

        foreach (ItemDataStore<CardData> lCardDataStore in lCardDataStores)
        {
            // Each card store is identified by the card stored under key 1: the first store whose
            // key-1 card has the requested ClubID wins, and null is returned when none matches.
            CardData lCardData = lCardDataStore.Retrieve(1);
            if (lCardData.ClubID == lClubID)
            {
                lClubCardDataStore = lCardDataStore;
                break;
            }
        }

        return lClubCardDataStore;
    }

    public static ClubData RetrieveClubData(int lClubID)
    {
        ItemDataStore<ClubData> lClubDataStore = BigDataController.RetrieveDataStore<ClubData>(ItemDatabaseDefines.CLUBS_DATA_STORE_NAME);

        // Exists is checked before Retrieve so an unknown club ID yields null for the caller to
        // handle.
        if (lClubDataStore.Exists(lClubID))
        {
            return lClubDataStore.Retrieve(lClubID);
        }
        else
        {
            return null;
        }
    }

	public static string TrySerializeUsingFsSerialiser<T>(T lObject)
	{
		fsSerializer lSerializer = SerializerConstructor.GetSerializer ();
		fsData lSerializedData;
		// AssertSuccessWithoutWarnings turns a failed or warning-producing serialisation into an
		// exception rather than returning partial output.
		lSerializer.TrySerialize<T>(lObject, out lSerializedData).AssertSuccessWithoutWarnings();
		// The returned JSON text is written without extra whitespace.
		return fsJsonPrinter.CompressedJson(lSerializedData);
	}

    public static void GetTeamUpgradeDetails(string lInternalTeamName, out ClubData lClubData, out string lCurrentTeamShortCode, out bool lUpgrade, out bool lPurchased)
    {
        // Every out value gets a default first so all paths, including an empty match list, return
        // defined results: no club, empty code, no upgrade and not purchased.
        lCurrentTeamShortCode = string.Empty;
        lClubData = null;
        lUpgrade = false;
        lPurchased = false;

        List<ClubData> lClubDataList = new List<ClubData>();

        ItemDataStore<ClubData> lClubDataStore = BigDataController.RetrieveDataStore<ClubData>(ItemDatabaseDefines.CLUBS_DATA_STORE_NAME);

        foreach (var lKeyValue in lClubDataStore)
        {
            // Only the stored name is lowercased, so lInternalTeamName must already be lowercase
            // to match; every club whose name starts with that prefix is collected.
            if (lKeyValue.Value.InternalName.ToLower().StartsWith(lInternalTeamName))
            {
                lClubDataList.Add(lKeyValue.Value);
            }
        }

        // Sorting by ascending ID puts the highest ID last, and the later steps treat that last
        // entry as the top one.
        lClubDataList.Sort((lA, lB) => lA.ID.CompareTo(lB.ID));

        int lIndex = 0;

        // Scanning from the highest ID down finds the highest-ID club the player owns; with IDs
        // 10, 20 and 30 and only 20 owned, lIndex becomes 1 and lPurchased becomes true.
        for (int lClubIndex = (lClubDataList.Count - 1); lClubIndex >= 0; lClubIndex--)
        {
            if (SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItemOwned(lClubDataList[lClubIndex].AssetBundleName))
            {
                lIndex = lClubIndex;
                lClubData = lClubDataList[lClubIndex];
                //There may also be an upgrade so look for
                lCurrentTeamShortCode = lClubDataList[lIndex].AssetBundleName;
                lPurchased = true;
                break;
            }
        }

        if (lClubData != null)
        {
            //This is a team that you have, so get code so you can get upgrade
            if (lIndex < (lClubDataList.Count - 1))
            {
                //We've only found a previous gen one, so search for upgrade                
                lIndex = (lClubDataList.Count - 1);
                lClubData = lClubDataList[lIndex];

                // Continuing the example, the club becomes ID 30 and the code becomes its bundle
                // name plus "_upgrade"; if that upgrade item is not owned, lUpgrade is set and
                // lPurchased cleared, otherwise lPurchased stays true. Owning ID 30 itself skips
                // this block entirely.
                lCurrentTeamShortCode = lClubData.AssetBundleName + "_upgrade";

                if (!SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItemOwned(lCurrentTeamShortCode))
                {
                    lUpgrade = true;
                    lPurchased = false;
                }
            }
        }
        else
        {
            // If we havent got a team then use the top team in the list.
            if (lClubDataList.Count > 0)
            {
                // With nothing owned, the highest-ID club and its plain bundle name are returned
                // with both flags still false.
                lClubData = lClubDataList[lClubDataList.Count - 1];
                lCurrentTeamShortCode = lClubData.AssetBundleName;
            }
        }
    }
}
