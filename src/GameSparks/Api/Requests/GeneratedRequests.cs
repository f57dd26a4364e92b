// Generated GameSparks request classes of this game (one per LogEventRequest event key of its backend:
// event key = the name after "LogEventRequest_", one Set_ per event attribute).
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// GSTypedRequest takes this class as its first type argument so that each Set_ can return the
	/// concrete type, and it takes LogEventResponse as the type handed to the Send callback.
	/// </summary>
	public class LogEventRequest_AdvertCompleteNext : GSTypedRequest<LogEventRequest_AdvertCompleteNext, LogEventResponse>
	{
		/// <summary>
		/// ".LogEventRequest" names the request type that is sent; the eventKey added next tells
		/// the backend which event this is.
		/// </summary>
		public LogEventRequest_AdvertCompleteNext() : base(".LogEventRequest")
		{
			// Added in the constructor, so every instance carries its eventKey before any Set_
			// runs.
			request.AddString("eventKey", "AdvertCompleteNext");
		}

		public LogEventRequest_AdvertCompleteNext Set_AdvertKey(string value)
		{
			// Each Set_ writes one attribute into the request data and returns this, so calls
			// chain: new LogEventRequest_AdvertCompleteNext().Set_AdvertKey(k).Set_AppVersion(3).
			request.AddString("AdvertKey", value);
			return this;
		}

		public LogEventRequest_AdvertCompleteNext Set_AppVersion(long value)
		{
			// AppVersion goes out through AddNumber as a long, as it does in every class here
			// except CheckServerValidity.
			request.AddNumber("AppVersion", value);
			return this;
		}
	}

	public class LogEventRequest_AdvertStart : GSTypedRequest<LogEventRequest_AdvertStart, LogEventResponse>
	{
		public LogEventRequest_AdvertStart() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "AdvertStart");
		}

		public LogEventRequest_AdvertStart Set_AdvertID(string value)
		{
			// AdvertID is spelled with a capital D, unlike AdvertKey above; key strings are sent
			// exactly as written, case included.
			request.AddString("AdvertID", value);
			return this;
		}

		public LogEventRequest_AdvertStart Set_Meta(GSData value)
		{
			// AddObject nests the GSData as a sub-object under Meta rather than merging its fields
			// into the request.
			request.AddObject("Meta", value);
			return this;
		}
	}

	public class LogEventRequest_BuyCardPackFromShop : GSTypedRequest<LogEventRequest_BuyCardPackFromShop, LogEventResponse>
	{
		public LogEventRequest_BuyCardPackFromShop() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "BuyCardPackFromShop");
		}

		public LogEventRequest_BuyCardPackFromShop Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}

		public LogEventRequest_BuyCardPackFromShop Set_PackId(long value)
		{
			// PackId and PackShortCode are separate attributes; the request carries only those the
			// caller sets.
			request.AddNumber("PackId", value);
			return this;
		}

		public LogEventRequest_BuyCardPackFromShop Set_PackShortCode(string value)
		{
			request.AddString("PackShortCode", value);
			return this;
		}
	}

	public class LogEventRequest_CancelActiveMatch : GSTypedRequest<LogEventRequest_CancelActiveMatch, LogEventResponse>
	{
		public LogEventRequest_CancelActiveMatch() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "CancelActiveMatch");
		}

		public LogEventRequest_CancelActiveMatch Set_matchId(string value)
		{
			// matchId starts with a lower-case letter, unlike most keys in this file, and the
			// backend receives it in that case.
			request.AddString("matchId", value);
			return this;
		}
	}

	public class LogEventRequest_CheckServerValidity : GSTypedRequest<LogEventRequest_CheckServerValidity, LogEventResponse>
	{
		public LogEventRequest_CheckServerValidity() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "CheckServerValidity");
		}

		public LogEventRequest_CheckServerValidity Set_appversion(string value)
		{
			// Here the version key is the lower-case appversion and is sent as a string, not a
			// number.
			request.AddString("appversion", value);
			return this;
		}

		public LogEventRequest_CheckServerValidity Set_os(string value)
		{
			// os is a free string; nothing here limits its values.
			request.AddString("os", value);
			return this;
		}
	}

	public class LogEventRequest_CreateBotMatch : GSTypedRequest<LogEventRequest_CreateBotMatch, LogEventResponse>
	{
		public LogEventRequest_CreateBotMatch() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "CreateBotMatch");
		}

		public LogEventRequest_CreateBotMatch Set_challengeEventId(string value)
		{
			// The only attribute of this event is the challengeEventId string.
			request.AddString("challengeEventId", value);
			return this;
		}
	}

	public class LogEventRequest_EndActiveMatch : GSTypedRequest<LogEventRequest_EndActiveMatch, LogEventResponse>
	{
		public LogEventRequest_EndActiveMatch() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "EndActiveMatch");
		}

		public LogEventRequest_EndActiveMatch Set_gameEndData(GSData value)
		{
			// gameEndData and turnData are both nested GSData objects, while matchId and
			// suppressTrophyChange are plain values.
			request.AddObject("gameEndData", value);
			return this;
		}

		public LogEventRequest_EndActiveMatch Set_matchId(string value)
		{
			request.AddString("matchId", value);
			return this;
		}

		public LogEventRequest_EndActiveMatch Set_suppressTrophyChange(long value)
		{
			// suppressTrophyChange is sent as a number through AddNumber, whatever long the caller
			// passes.
			request.AddNumber("suppressTrophyChange", value);
			return this;
		}

		public LogEventRequest_EndActiveMatch Set_turnData(GSData value)
		{
			request.AddObject("turnData", value);
			return this;
		}
	}

	public class LogEventRequest_GetFriendPresence : GSTypedRequest<LogEventRequest_GetFriendPresence, LogEventResponse>
	{
		public LogEventRequest_GetFriendPresence() : base(".LogEventRequest")
		{
			// There are no Set_ methods, so the request carries only the eventKey.
			request.AddString("eventKey", "GetFriendPresence");
		}
	}

	/// <summary>
	/// Same attribute shape as StaticDataRetrieve below, but without DataAppVersion.
	/// </summary>
	public class LogEventRequest_GetStaticData : GSTypedRequest<LogEventRequest_GetStaticData, LogEventResponse>
	{
		public LogEventRequest_GetStaticData() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "GetStaticData");
		}

		public LogEventRequest_GetStaticData Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}

		public LogEventRequest_GetStaticData Set_Collection(string value)
		{
			request.AddString("Collection", value);
			return this;
		}

		public LogEventRequest_GetStaticData Set_DataTimestamp(long value)
		{
			// DataTimestamp is a long that is passed through unchanged; the code does not fix its
			// unit.
			request.AddNumber("DataTimestamp", value);
			return this;
		}
	}

	public class LogEventRequest_HealPlayer : GSTypedRequest<LogEventRequest_HealPlayer, LogEventResponse>
	{
		public LogEventRequest_HealPlayer() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "HealPlayer");
		}

		public LogEventRequest_HealPlayer Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}

		public LogEventRequest_HealPlayer Set_CardId(long value)
		{
			// CardId and CardTier are sent as separate numbers, under the same keys that
			// UpgradePlayer uses.
			request.AddNumber("CardId", value);
			return this;
		}

		public LogEventRequest_HealPlayer Set_CardTier(long value)
		{
			request.AddNumber("CardTier", value);
			return this;
		}

		public LogEventRequest_HealPlayer Set_PayForFullHeal(long value)
		{
			// PayForFullHeal is a long sent through AddNumber; the code puts no range on it.
			request.AddNumber("PayForFullHeal", value);
			return this;
		}
	}

	public class LogEventRequest_OpenChallengeGoalChest : GSTypedRequest<LogEventRequest_OpenChallengeGoalChest, LogEventResponse>
	{
		public LogEventRequest_OpenChallengeGoalChest() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "OpenChallengeGoalChest");
		}

		public LogEventRequest_OpenChallengeGoalChest Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}
	}

	public class LogEventRequest_OpenFreePack : GSTypedRequest<LogEventRequest_OpenFreePack, LogEventResponse>
	{
		public LogEventRequest_OpenFreePack() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "OpenFreePack");
		}

		public LogEventRequest_OpenFreePack Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}
	}

	public class LogEventRequest_OpenPackInInventorySlotNext : GSTypedRequest<LogEventRequest_OpenPackInInventorySlotNext, LogEventResponse>
	{
		public LogEventRequest_OpenPackInInventorySlotNext() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "OpenPackInInventorySlotNext");
		}

		public LogEventRequest_OpenPackInInventorySlotNext Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}

		public LogEventRequest_OpenPackInInventorySlotNext Set_PayForQuickUnlock(long value)
		{
			// PayForQuickUnlock is a long sent as given, like PayForFullHeal in HealPlayer.
			request.AddNumber("PayForQuickUnlock", value);
			return this;
		}

		public LogEventRequest_OpenPackInInventorySlotNext Set_SlotIndex(long value)
		{
			// SlotIndex is sent as given, with no range check here.
			request.AddNumber("SlotIndex", value);
			return this;
		}
	}

	public class LogEventRequest_ResetPlayerServerData : GSTypedRequest<LogEventRequest_ResetPlayerServerData, LogEventResponse>
	{
		public LogEventRequest_ResetPlayerServerData() : base(".LogEventRequest")
		{
			// Only the eventKey is sent; nothing in the request names a player or a field.
			request.AddString("eventKey", "ResetPlayerServerData");
		}
	}

	public class LogEventRequest_SaveManagerName : GSTypedRequest<LogEventRequest_SaveManagerName, LogEventResponse>
	{
		public LogEventRequest_SaveManagerName() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "SaveManagerName");
		}

		public LogEventRequest_SaveManagerName Set_ManagerName(string value)
		{
			// The name string is passed to AddString unchanged, with no trimming or length check
			// here.
			request.AddString("ManagerName", value);
			return this;
		}
	}

	public class LogEventRequest_StaticDataRetrieve : GSTypedRequest<LogEventRequest_StaticDataRetrieve, LogEventResponse>
	{
		public LogEventRequest_StaticDataRetrieve() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "StaticDataRetrieve");
		}

		public LogEventRequest_StaticDataRetrieve Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}

		public LogEventRequest_StaticDataRetrieve Set_Collection(string value)
		{
			request.AddString("Collection", value);
			return this;
		}

		public LogEventRequest_StaticDataRetrieve Set_DataAppVersion(long value)
		{
			// DataAppVersion is a number separate from AppVersion, so the two can differ within
			// one request.
			request.AddNumber("DataAppVersion", value);
			return this;
		}

		public LogEventRequest_StaticDataRetrieve Set_DataTimestamp(long value)
		{
			// DataTimestamp is passed through unchanged, as in GetStaticData.
			request.AddNumber("DataTimestamp", value);
			return this;
		}
	}

	public class LogEventRequest_StorePerformanceResults : GSTypedRequest<LogEventRequest_StorePerformanceResults, LogEventResponse>
	{
		public LogEventRequest_StorePerformanceResults() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "StorePerformanceResults");
		}

		public LogEventRequest_StorePerformanceResults Set_Device(string value)
		{
			// Device and QualityLevel are strings, and YearClass is the only number among this
			// class's three attributes.
			request.AddString("Device", value);
			return this;
		}

		public LogEventRequest_StorePerformanceResults Set_QualityLevel(string value)
		{
			request.AddString("QualityLevel", value);
			return this;
		}

		public LogEventRequest_StorePerformanceResults Set_YearClass(long value)
		{
			request.AddNumber("YearClass", value);
			return this;
		}
	}

	public class LogEventRequest_UpgradePlayer : GSTypedRequest<LogEventRequest_UpgradePlayer, LogEventResponse>
	{
		public LogEventRequest_UpgradePlayer() : base(".LogEventRequest")
		{
			request.AddString("eventKey", "UpgradePlayer");
		}

		public LogEventRequest_UpgradePlayer Set_AppVersion(long value)
		{
			request.AddNumber("AppVersion", value);
			return this;
		}

		public LogEventRequest_UpgradePlayer Set_CardId(long value)
		{
			request.AddNumber("CardId", value);
			return this;
		}

		public LogEventRequest_UpgradePlayer Set_CardTier(long value)
		{
			// Same CardId and CardTier keys as HealPlayer, without PayForFullHeal.
			request.AddNumber("CardTier", value);
			return this;
		}
	}
}
