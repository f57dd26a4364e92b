// The server stand-in's social side (part of GSServer: SocialEvents registers its handlers, SignedIn adds to each
// sign-in answer). The rules it applies:
// - Facebook sign-in: the login is keyed by the Facebook user the access token stands for, as the Facebook stand-in
//   tells (LocalGraph.UserOfToken), so each new token of that user reaches the same player; a token it never issued
//   is refused (error accessToken: INVALID).
// - Friends (GetFriendPresence): the other players on this server whose Facebook login is one of the player's
//   Facebook friends (LocalGraph.FriendsOf; the local player has none), under "friends" keyed by player id:
//   DisplayName, IsOnline and InMatch false (only the signed-in player's game runs here), LastSeen (their last
//   sign-in, ms), ExternalIds (FB) and VersusData (Wins and Losses: 0, as no challenge match is played out here).
// - Friendly challenges (Create/Accept/Decline/Withdraw/ListChallengeRequest), kept for every player: Create sends
//   the player's challenge to usersToChallenge (players on this server, else error usersToChallenge: INVALID), state
//   ISSUED, the challenger counting as accepted; Accept (by one challenged) adds them to accepted, RUNNING once
//   minPlayers have; Decline (by one challenged): DECLINED; Withdraw (by the challenger): WITHDRAWN; an id not kept,
//   or a player not in it: error challengeInstanceId: INVALID. A challenge past its endTime is EXPIRED. List gives the
//   player's challenges (sent or received) of the shortCode, in the states asked for. No message goes to the other
//   players (their games don't run here).
// - Teams (the requests GSTeam sends), kept by teamId (the one given, or a new one) with type, name, owner and
//   members: Create makes the player owner and member (an id taken: error teamId: NOT_UNIQUE); Join adds the player,
//   Leave takes them out, Drop (by the owner) deletes; a team is found by teamId, or by teamType and ownerId (the
//   player when none is given), none: error teamId: INVALID. GetMyTeams lists the player's teams (owned only, of the
//   teamTypes, when asked); ListTeams those whose name holds the filter, of the type asked, from offset, at most
//   entryCount. SendTeamChatMessage keeps the message; ListTeamChat gives the latest first.
// - The goal chest (OpenChallengeGoalChest) opens when the player's Goal balance reaches the game's ChallengeData goals
//   (StaticData_GenericConfiguration) and its cooldownHours have passed since the last chest opened here; all goals
//   are then spent, and the rewards are Coin and Cash rolled between the minimum and maximum of the card pack that
//   the player's league (by trophies, StaticData_TournamentConfig) gives as DailyChallengeChestReward
//   (StaticData_ItemDatabase). Answer: CanOpenChest, CurrencyRewardSoft, CurrencyRewardHard, CurrencyOLD, CurrencyNEW.
// - The manager name (SaveManagerName): a name holding a word of the data file Profanity is refused (error
//   ProfanityError); any other becomes the player's display name and manager name, answered as PlayerProfile
//   (ManagerName), which each later sign-in carries too.
// - Challenge events at sign-in: the data file SignIn's ChallengeEvents is a schedule that repeats, its cycle running
//   from the earliest Start to the latest End (ms); each event is sent at its first run not ended by the server clock,
//   its id followed by that run's number, in order of start.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	public static partial class GSServer
	{
		private static readonly List<GSRequestData> s_Challenges = new List<GSRequestData>();
		private static readonly List<GSRequestData> s_Teams = new List<GSRequestData>();

		static partial void SocialEvents()
		{
			s_Challenges.Clear();
			s_Teams.Clear();
			On("GetFriendPresence", lRequest => new GSRequestData().AddObject("friends", Friends()));
			On("OpenChallengeGoalChest", lRequest => OpenGoalChest());
			On("SaveManagerName", lRequest =>
			{
				string lName = lRequest.GetString("ManagerName") ?? "";
				foreach (string lWord in new GSRequestData(Data("Profanity")).GetStringList("Words"))
				{
					if (lName.IndexOf(lWord, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						throw new GSServerException("ProfanityError", lWord);
					}
				}
				Player.DisplayName = lName;
				Player.State.AddString("ManagerName", lName);
				return new GSRequestData().AddObject("PlayerProfile", new GSRequestData().AddString("ManagerName", lName));
			});
			ChallengeRequests();
			TeamRequests();
		}

		static partial void SignedIn(GSPlayer lPlayer, GSRequestData lScript)
		{
			lPlayer.State.AddNumber("LastSeen", Now);
			if (lPlayer.State.GetString("ManagerName") != null)
			{
				lScript.AddObject("PlayerProfile", new GSRequestData().AddString("ManagerName", lPlayer.State.GetString("ManagerName")));
			}
			List<GSData> lEvents = lScript.GetGSDataList("ChallengeEvents");
			if (lEvents == null || lEvents.Count == 0)
			{
				return;
			}
			long lFirst = lEvents.Min(e => e.GetLong("Start") ?? 0), lCycle = lEvents.Max(e => e.GetLong("End") ?? 0) - lFirst;
			List<GSData> lRuns = new List<GSData>();
			foreach (GSData lEvent in lEvents)
			{
				long lStart = lEvent.GetLong("Start") ?? 0, lEnd = lEvent.GetLong("End") ?? 0;
				long lRun = Now < lEnd ? 0 : (Now - lEnd) / lCycle + 1;
				lRuns.Add(new GSRequestData(lEvent).AddString("ChallengeEventId", lEvent.GetString("ChallengeEventId") + lRun)
					.AddNumber("Start", lStart + lRun * lCycle).AddNumber("End", lEnd + lRun * lCycle));
			}
			lScript.AddObjectList("ChallengeEvents", lRuns.OrderBy(e => e.GetLong("Start")).ToList());
		}

		/// <summary>The player's id, name and Facebook id as challenges and teams show players.</summary>
		private static GSData Detail(GSPlayer lPlayer)
		{
			return new GSRequestData().AddString("id", lPlayer.Id).AddString("name", lPlayer.DisplayName).AddObject("externalIds", ExternalIds(lPlayer));
		}

		private static GSData ExternalIds(GSPlayer lPlayer)
		{
			GSRequestData lIds = new GSRequestData();
			string lFacebook = lPlayer.Logins.FirstOrDefault(l => l.StartsWith("FB:"));
			return lFacebook == null ? lIds : lIds.AddString("FB", lFacebook.Substring(3));
		}

		/// <summary>The Facebook user a Facebook sign-in's access token stands for.</summary>
		private static string FacebookUser(string lAccessToken)
		{
			string lUser = Facebook.Unity.LocalGraph.UserOfToken(lAccessToken);
			if (lUser == null)
			{
				throw new GSServerException("accessToken", "INVALID");
			}
			return lUser;
		}

		private static GSData Friends()
		{
			GSRequestData lFriends = new GSRequestData();
			string lFacebook = ExternalIds(Player).GetString("FB");
			List<string> lIds = lFacebook == null ? new List<string>() : Facebook.Unity.LocalGraph.FriendsOf(lFacebook);
			foreach (GSPlayer lFriend in s_Players.Where(p => p != Player && lIds.Contains(ExternalIds(p).GetString("FB"))))
			{
				lFriends.AddObject(lFriend.Id, new GSRequestData().AddString("DisplayName", lFriend.DisplayName).AddBoolean("IsOnline", false)
					.AddNumber("LastSeen", lFriend.State.GetLong("LastSeen") ?? 0).AddBoolean("InMatch", false).AddObject("ExternalIds", ExternalIds(lFriend))
					.AddObject("VersusData", new GSRequestData().AddNumber("Wins", 0).AddNumber("Losses", 0)));
			}
			return lFriends;
		}

		/// <summary>The "Data" part of a static data file the game ships (Resources/PreCache/StaticData_NAME.json).</summary>
		private static JToken StaticData(string lName)
		{
			string lFile = System.IO.Path.Combine(UnityEngine.Resources.Root, "PreCache", "StaticData_" + lName + ".json");
			return JObject.Parse(System.IO.File.ReadAllText(lFile))["Data"];
		}

		private static GSData OpenGoalChest()
		{
			JToken lChallenge = StaticData("GenericConfiguration")["ChallengeData"];
			long lOpened = Player.State.GetLong("GoalChestOpened") ?? long.MinValue / 2;
			bool lOpen = Balance("Goal") >= (long)lChallenge["goals"] && Now - lOpened >= (long)lChallenge["cooldownHours"] * 3600000;
			GSRequestData lAnswer = new GSRequestData().AddBoolean("CanOpenChest", lOpen).AddObject("CurrencyOLD", Player.Wallet);
			if (lOpen)
			{
				JToken lPack = Pack((int)League()["DailyChallengeChestReward"]);
				int lCoins = s_Random.Next((int)lPack["minSoftCurrency"], (int)lPack["maxSoftCurrency"] + 1);
				int lCash = s_Random.Next((int)lPack["minHardCurrency"], (int)lPack["maxHardCurrency"] + 1);
				Player.Wallet.AddNumber("Goal", 0);
				Pay("Coin", lCoins);
				Pay("Cash", lCash);
				Player.State.AddNumber("GoalChestOpened", Now);
				lAnswer.AddNumber("CurrencyRewardSoft", lCoins).AddNumber("CurrencyRewardHard", lCash);
			}
			return lAnswer.AddObject("CurrencyNEW", Player.Wallet);
		}

		private static void ChallengeRequests()
		{
			OnRequest(".CreateChallengeRequest", lRequest =>
			{
				List<GSData> lChallenged = new List<GSData>();
				foreach (string lId in lRequest.GetStringList("usersToChallenge") ?? new List<string>())
				{
					GSPlayer lOne = s_Players.Find(p => p.Id == lId);
					if (lOne == null)
					{
						throw new GSServerException("usersToChallenge", "INVALID");
					}
					lChallenged.Add(Detail(lOne));
				}
				GSRequestData lChallenge = new GSRequestData().AddString("challengeId", Hash(Player.Id + Now + s_Challenges.Count).Substring(0, 24))
					.AddString("shortCode", lRequest.GetString("challengeShortCode")).AddString("state", "ISSUED").AddObject("challenger", Detail(Player))
					.AddObjectList("challenged", lChallenged).AddObjectList("accepted", new List<GSData> { Detail(Player) }).AddObjectList("declined", new List<GSData>())
					.AddNumber("minPlayers", lRequest.GetLong("minPlayers") ?? 2).AddString("endDate", lRequest.GetString("endTime"));
				s_Challenges.Add(lChallenge);
				return new GSRequestData().AddString("challengeInstanceId", lChallenge.GetString("challengeId"));
			});
			OnRequest(".AcceptChallengeRequest", lRequest => Answer(lRequest, false, lChallenge =>
			{
				List<GSData> lAccepted = lChallenge.GetGSDataList("accepted");
				lAccepted.Add(Detail(Player));
				lChallenge.AddObjectList("accepted", lAccepted).AddString("state", lAccepted.Count >= lChallenge.GetLong("minPlayers") ? "RUNNING" : "ISSUED");
			}));
			OnRequest(".DeclineChallengeRequest", lRequest => Answer(lRequest, false, lChallenge =>
			{
				List<GSData> lDeclined = lChallenge.GetGSDataList("declined");
				lDeclined.Add(Detail(Player));
				lChallenge.AddObjectList("declined", lDeclined).AddString("state", "DECLINED");
			}));
			OnRequest(".WithdrawChallengeRequest", lRequest => Answer(lRequest, true, lChallenge => lChallenge.AddString("state", "WITHDRAWN")));
			OnRequest(".ListChallengeRequest", lRequest =>
			{
				List<string> lStates = lRequest.GetStringList("states");
				return new GSRequestData().AddObjectList("challengeInstances", s_Challenges.Where(c => Involves(c, false) && Current(c).GetString("shortCode") == lRequest.GetString("shortCode")
					&& (lStates == null || lStates.Contains(c.GetString("state")))).Cast<GSData>().ToList());
			});
		}

		/// <summary>The challenge with its state brought up to the clock: one past its end date expires.</summary>
		private static GSRequestData Current(GSRequestData lChallenge)
		{
			DateTime lEnd;
			if ((lChallenge.GetString("state") == "ISSUED" || lChallenge.GetString("state") == "RUNNING") && DateTime.TryParse(lChallenge.GetString("endDate"), null, System.Globalization.DateTimeStyles.AdjustToUniversal, out lEnd) && lEnd < Clock())
			{
				lChallenge.AddString("state", "EXPIRED");
			}
			return lChallenge;
		}

		/// <summary>Whether the player sent the challenge (lSent) or, otherwise, sent or received it.</summary>
		private static bool Involves(GSData lChallenge, bool lSent)
		{
			return lChallenge.GetGSData("challenger").GetString("id") == Player.Id
				|| (!lSent && lChallenge.GetGSDataList("challenged").Any(p => p.GetString("id") == Player.Id));
		}

		/// <summary>Applies a change to the request's challenge when the player may make it (lSent: as its challenger,
		/// else as one challenged, while it waits for them); answers its id.</summary>
		private static GSData Answer(GSRequestData lRequest, bool lSent, Action<GSRequestData> lChange)
		{
			GSRequestData lChallenge = s_Challenges.Find(c => c.GetString("challengeId") == lRequest.GetString("challengeInstanceId"));
			bool lAllowed = lChallenge != null && Current(lChallenge).GetString("state") == "ISSUED" && (lSent ? Involves(lChallenge, true)
				: lChallenge.GetGSDataList("challenged").Any(p => p.GetString("id") == Player.Id) && !lChallenge.GetGSDataList("accepted").Any(p => p.GetString("id") == Player.Id));
			if (!lAllowed)
			{
				throw new GSServerException("challengeInstanceId", "INVALID");
			}
			lChange(lChallenge);
			return new GSRequestData().AddString("challengeInstanceId", lChallenge.GetString("challengeId"));
		}

		private static void TeamRequests()
		{
			OnRequest(".CreateTeamRequest", lRequest =>
			{
				string lId = lRequest.GetString("teamId") ?? Hash(Player.Id + Now + s_Teams.Count).Substring(0, 24);
				if (s_Teams.Any(t => t.GetString("teamId") == lId))
				{
					throw new GSServerException("teamId", "NOT_UNIQUE");
				}
				GSRequestData lTeam = new GSRequestData().AddString("teamId", lId).AddString("teamName", lRequest.GetString("teamName"))
					.AddString("teamType", lRequest.GetString("teamType")).AddObject("owner", Detail(Player)).AddObjectList("members", new List<GSData> { Detail(Player) })
					.AddObjectList("chat", new List<GSData>());
				s_Teams.Add(lTeam);
				return Shown(lTeam);
			});
			OnRequest(".GetMyTeamsRequest", lRequest =>
			{
				List<string> lTypes = lRequest.GetStringList("teamTypes");
				return new GSRequestData().AddObjectList("teams", s_Teams.Where(t => Member(t, lRequest.GetBoolean("ownedOnly") == true)
					&& (lTypes == null || lTypes.Contains(t.GetString("teamType")))).Select(Shown).ToList());
			});
			OnRequest(".GetTeamRequest", lRequest => Shown(Team(lRequest)));
			OnRequest(".ListTeamsRequest", lRequest =>
			{
				string lName = lRequest.GetString("teamNameFilter") ?? "", lType = lRequest.GetString("teamTypeFilter");
				return new GSRequestData().AddObjectList("teams", s_Teams.Where(t => (t.GetString("teamName") ?? "").Contains(lName) && (lType == null || t.GetString("teamType") == lType))
					.Skip((int)(lRequest.GetLong("offset") ?? 0)).Take((int)(lRequest.GetLong("entryCount") ?? 50)).Select(Shown).ToList());
			});
			OnRequest(".JoinTeamRequest", lRequest => Members(Team(lRequest), lMembers => lMembers.Add(Detail(Player))));
			OnRequest(".LeaveTeamRequest", lRequest => Members(Team(lRequest), lMembers => lMembers.RemoveAll(p => p.GetString("id") == Player.Id)));
			OnRequest(".DropTeamRequest", lRequest =>
			{
				GSRequestData lTeam = Team(lRequest);
				if (!Member(lTeam, true))
				{
					throw new GSServerException("teamId", "NOT_OWNER");
				}
				s_Teams.Remove(lTeam);
				return Shown(lTeam);
			});
			OnRequest(".SendTeamChatMessageRequest", lRequest =>
			{
				GSRequestData lTeam = Team(lRequest);
				List<GSData> lChat = lTeam.GetGSDataList("chat");
				lChat.Add(new GSRequestData().AddString("fromId", Player.Id).AddString("who", Player.DisplayName).AddString("message", lRequest.GetString("message")).AddNumber("when", Now));
				lTeam.AddObjectList("chat", lChat);
				return null;
			});
			OnRequest(".ListTeamChatRequest", lRequest => new GSRequestData().AddObjectList("messages", Enumerable.Reverse(Team(lRequest).GetGSDataList("chat"))
				.Skip((int)(lRequest.GetLong("offset") ?? 0)).Take((int)(lRequest.GetLong("entryCount") ?? 50)).ToList()));
		}

		/// <summary>The team a request names: by teamId, or by teamType and ownerId (the player when none is given).</summary>
		private static GSRequestData Team(GSRequestData lRequest)
		{
			string lId = lRequest.GetString("teamId"), lOwner = lRequest.GetString("ownerId") ?? Player.Id;
			GSRequestData lTeam = s_Teams.Find(t => lId != null ? t.GetString("teamId") == lId
				: t.GetString("teamType") == lRequest.GetString("teamType") && t.GetGSData("owner").GetString("id") == lOwner);
			if (lTeam == null)
			{
				throw new GSServerException("teamId", "INVALID");
			}
			return lTeam;
		}

		/// <summary>Whether the player owns the team (lOwner) or, otherwise, is one of its members.</summary>
		private static bool Member(GSData lTeam, bool lOwner)
		{
			return lOwner ? lTeam.GetGSData("owner").GetString("id") == Player.Id : lTeam.GetGSDataList("members").Any(p => p.GetString("id") == Player.Id);
		}

		private static GSData Members(GSRequestData lTeam, Action<List<GSData>> lChange)
		{
			List<GSData> lMembers = lTeam.GetGSDataList("members");
			lMembers.RemoveAll(p => p.GetString("id") == Player.Id);
			lChange(lMembers);
			lTeam.AddObjectList("members", lMembers);
			return Shown(lTeam);
		}

		/// <summary>A team as answers show it (without its chat).</summary>
		private static GSData Shown(GSRequestData lTeam)
		{
			GSRequestData lShown = new GSRequestData(lTeam);
			lShown.BaseData.Remove("chat");
			return lShown;
		}
	}
}
