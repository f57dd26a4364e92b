// The server stand-in's match events (CreateBotMatch, EndActiveMatch, CancelActiveMatch). The rules it applies:
// - CreateBotMatch builds a bot match from the player's saved state: the club selected in the "Data" document
//   (m_CurrentClubSelection, 1 when unset), that club's lineup there (m_ActiveTeamLookup, in slot order), each card's tier
//   and level from the "Inventory" deck of the club (premium cards from the "Data" document's m_PremiumInventory), its
//   position from the card data of the shipped item database, its stamina the card's m_CurrentStamina or, never tired,
//   the maximum the shipped position stats give its tier and level; the formation m_ActiveFormationId, else the first
//   formation the game ships. The player is side A. The bot (side B) plays a club drawn by the clubs' bot selection
//   weights, in the player's formation, with a card of its club for each of the player's positions at the same tier and
//   level, at full stamina; its play settings are the data file BotMatch. The match is the player's one active match (a
//   new one replaces it) until it is ended or cancelled, and the sign-in's script data carries it as "ActiveMatch".
// - EndActiveMatch ends the player's active match of that id (another id answers an error). The result is the
//   reported scores (gameEndData's GameEndPlayerData, the player's against the other's). The league is the one the
//   wallet's trophies reach in the shipped tournament config: a win adds its Reward coins and WinTrophies trophies; a
//   loss takes its LoseTrophies trophies, down to none; suppressTrophyChange 1 keeps trophies. A win or a loss adds the
//   player's goals to the Goal balance (the goal chest's), up to the game's ChallengeData goals. A draw moves nothing.
//   The league's Cost is not charged: the game shows no entry fee and its end flow counts the coins only of a win.
//   It answers the wallet before and after (CurrencyOLD, CurrencyNEW), no virtual goods changes, the seconds since the
//   match was created, and the challenge event the match was created for.
// - CancelActiveMatch drops the player's active match of that id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	public static partial class GSServer
	{
		private static readonly Dictionary<string, string> s_PositionStats = new Dictionary<string, string> { { "GK", "Goalkeeper" }, { "DF", "Defender" }, { "MF", "Midfielder" }, { "ST", "Striker" } };

		static partial void MatchEvents()
		{
			On("CreateBotMatch", CreateBotMatch);
			On("EndActiveMatch", EndActiveMatch);
			On("CancelActiveMatch", lRequest =>
			{
				ActiveMatch(lRequest.GetString("matchId"));
				Player.State.BaseData.Remove("ActiveMatch");
				return null;
			});
		}

		/// <summary>A saved card tier's index, written as a number or as its name ("COMMON"...); -1 for a name it doesn't know.</summary>
		private static int TierIndex(JToken lTier)
		{
			return lTier == null ? 0 : lTier.Type == JTokenType.Integer ? (int)lTier : Array.FindIndex(s_Tiers, lName => lName.ToUpperInvariant() == (string)lTier);
		}

		private static JObject Puck(int lCardId, string lPosition, int lTier, int lLevel, float? lStamina, bool lPremium)
		{
			JToken lStats = StaticData(s_PositionStats[lPosition] + "PositionStats")["m_CardTierStatsManagers"][lTier]["m_PuckStats"];
			float lFull = (float)lStats[Math.Clamp(lLevel - 1, 0, ((JArray)lStats).Count - 1)]["Stamina"];
			return new JObject { { "CardId", lCardId }, { "Position", lPosition }, { "Tier", lTier }, { "Level", lLevel },
				{ "Stamina", new JObject { { "m_RawValue", (int)((lStamina ?? lFull) * 65536) } } }, { "IsPremium", lPremium } };
		}

		private static GSData CreateBotMatch(GSRequestData lRequest)
		{
			JObject lData = Doc("Data"), lInventory = Doc("Inventory");
			JObject lStores = (JObject)StaticData("ItemDatabase")["m_DataStores"];
			int lClub = (int?)lData["m_CurrentClubSelection"] > 0 ? (int)lData["m_CurrentClubSelection"] : 1;
			JToken lTeam = (lData["m_ActiveTeamLookup"] as JArray ?? new JArray()).FirstOrDefault(lOne => (int?)lOne["m_ClubDataID"] == lClub);
			JArray lPucks = new JArray();
			foreach (JToken lSlot in lTeam == null ? new JArray() : lTeam["m_ActiveCards"] as JArray ?? new JArray())
			{
				int lId = (int)lSlot["cardID"], lTier = TierIndex(lSlot["cardTier"]);
				bool lPremium = (bool?)lSlot["isPremium"] == true;
				IEnumerable<JToken> lOwned = lPremium ? lData["m_PremiumInventory"] as JArray : lInventory.SelectToken("m_CardInventory.m_Decks." + lClub + ".m_Cards") as JArray;
				JToken lCard = (lOwned ?? new JArray()).FirstOrDefault(lOne => (int?)lOne["m_CardDataID"] == lId && TierIndex(lOne["m_Tier"]) == lTier);
				JToken lCardData = lStores[(string)lStores["Clubs"]["m_Items"][lClub.ToString()]["cardDataStoreName"]]["m_Items"][lId.ToString()];
				if (lCard != null && lCardData != null)
				{
					lPucks.Add(Puck(lId, (string)lCardData["position"], lTier, (int?)lCard["m_Level"] ?? 1, (float?)lCard["m_CurrentStamina"], lPremium));
				}
			}
			if (lPucks.Count == 0)
			{
				throw new GSServerException("MatchData", "NO_ACTIVE_TEAM");
			}
			string lFormation = (string)lData["m_ActiveFormationId"];
			if (string.IsNullOrEmpty(lFormation))
			{
				lFormation = (string)JObject.Parse(File.ReadAllText(Path.Combine(UnityEngine.Resources.Root, "FormationController.asset.json")))["m_Formations"][0]["m_FormationId"];
			}
			long lTrophies = Balance("Trophy");
			int lSeed = new Random().Next();
			Random lDraw = new Random(lSeed);

			// The bot: a club by weight, a card of that club for each of the player's positions.
			List<JProperty> lClubs = ((JObject)lStores["Clubs"]["m_Items"]).Properties().Where(lOne => (bool?)lOne.Value["isUsable"] != false).ToList();
			double lPick = lDraw.NextDouble() * lClubs.Sum(lOne => (double?)lOne.Value["lBotSelectionWeight"] ?? 0);
			JToken lBotClub = lClubs.FirstOrDefault(lOne => (lPick -= (double?)lOne.Value["lBotSelectionWeight"] ?? 0) < 0)?.Value ?? lClubs[0].Value;
			List<JToken> lBotCards = ((JObject)lStores[(string)lBotClub["cardDataStoreName"]]["m_Items"]).Properties().Select(lOne => lOne.Value).Where(lOne => (bool?)lOne["isUsable"] != false).ToList();
			JArray lBotPucks = new JArray();
			foreach (JToken lPuck in lPucks)
			{
				List<JToken> lFits = lBotCards.Where(lOne => (string)lOne["position"] == (string)lPuck["Position"]).ToList();
				JToken lCard = lFits.Count > 0 ? lFits[lDraw.Next(lFits.Count)] : lBotCards[lDraw.Next(lBotCards.Count)];
				lBotCards.Remove(lCard);
				lBotPucks.Add(Puck((int)lCard["id"], (string)lCard["position"], (int)lPuck["Tier"], (int)lPuck["Level"], null, false));
			}

			JObject lBotMatch = JObject.Parse(Data("BotMatch"));
			string lMatchId = Hash(Player.Id + "/" + Now + "/" + lSeed).Substring(0, 24), lBotId = "bot-" + lMatchId;
			JObject lMatch = new JObject
			{
				{ "MatchId", lMatchId }, { "Seed", lSeed }, { "CreatedBy", Player.Id }, { "CreatedOn", Now }, { "Type", 1 },
				{ "BotConfig", lBotMatch["BotConfig"] },
				{ "ParticipantPlayerIds", new JArray(Player.Id, lBotId) },
				{ "ParticipantDetails", new JArray(
					new JObject { { "PlayerId", Player.Id }, { "Formation", lFormation }, { "ClubId", lClub }, { "UserName", Player.DisplayName }, { "TrophyCount", lTrophies },
						{ "KitSelection", lTeam["m_CurrentKitSelection"] }, { "Pucks", lPucks } },
					new JObject { { "PlayerId", lBotId }, { "Formation", lFormation }, { "ClubId", lBotClub["id"] }, { "UserName", lBotMatch["UserName"] }, { "TrophyCount", lTrophies },
						{ "KitSelection", lBotClub["namedKits"]?.FirstOrDefault() }, { "Pucks", lBotPucks } }) }
			};
			if (lRequest.GetString("challengeEventId") != null)
			{
				lMatch["ChallengeEventId"] = lRequest.GetString("challengeEventId");
			}
			GSRequestData lStored = new GSRequestData(lMatch.ToString());
			Player.State.AddObject("ActiveMatch", lStored);
			return new GSRequestData().AddObject("MatchData", lStored);
		}

		/// <summary>The player's active match of this id; an error answer when it has none of it.</summary>
		private static GSData ActiveMatch(string lMatchId)
		{
			GSData lMatch = Player.State.GetGSData("ActiveMatch");
			if (lMatch == null || lMatchId == null || lMatch.GetString("MatchId") != lMatchId)
			{
				throw new GSServerException("matchId", "NOT_ACTIVE");
			}
			return lMatch;
		}

		/// <summary>The league the wallet's trophies reach (the "Extras" of the shipped tournament config's last league
		/// whose PromotionTrophies they reach, else its first).</summary>
		private static JToken League()
		{
			long lTrophies = Balance("Trophy");
			return StaticData("TournamentConfig")["Configs"].Select(c => c["Extras"]).Where((e, i) => i == 0 || lTrophies >= (long)e["PromotionTrophies"]).Last();
		}

		private static GSData EndActiveMatch(GSRequestData lRequest)
		{
			GSData lMatch = ActiveMatch(lRequest.GetString("matchId"));
			JArray lScores = JObject.Parse(lRequest.JSON).SelectToken("gameEndData.GameEndPlayerData") as JArray ?? new JArray();
			int lMine = lScores.Where(lOne => (string)lOne["PlayerId"] == Player.Id).Sum(lOne => (int?)lOne["Score"] ?? 0);
			int lTheirs = lScores.Where(lOne => (string)lOne["PlayerId"] != Player.Id).Sum(lOne => (int?)lOne["Score"] ?? 0);
			GSRequestData lOld = new GSRequestData(Player.Wallet);
			long lTrophies = Balance("Trophy");
			JToken lLeague = League();
			bool lKeepTrophies = lRequest.GetLong("suppressTrophyChange") == 1;
			if (lMine > lTheirs)
			{
				Pay("Coin", (long)lLeague["Reward"]);
				Player.Wallet.AddNumber("Trophy", lKeepTrophies ? lTrophies : lTrophies + (long)lLeague["WinTrophies"]);
			}
			else if (lMine < lTheirs)
			{
				Player.Wallet.AddNumber("Trophy", lKeepTrophies ? lTrophies : Math.Max(0, lTrophies - (long)lLeague["LoseTrophies"]));
			}
			if (lMine != lTheirs)
			{
				long lTarget = (long)StaticData("GenericConfiguration")["ChallengeData"]["goals"];
				Player.Wallet.AddNumber("Goal", Math.Min(lTarget, Balance("Goal") + lMine));
			}
			GSRequestData lAnswer = new GSRequestData().AddObject("CurrencyOLD", lOld).AddObject("CurrencyNEW", new GSRequestData(Player.Wallet))
				.AddObjectList("VirtualGoodsChanges", new List<GSData>()).AddNumber("MatchDurationSeconds", (Now - (lMatch.GetLong("CreatedOn") ?? Now)) / 1000);
			if (lMatch.GetString("ChallengeEventId") != null)
			{
				lAnswer.AddString("ChallengeEventId", lMatch.GetString("ChallengeEventId"));
			}
			Player.State.BaseData.Remove("ActiveMatch");
			return lAnswer;
		}
	}
}
