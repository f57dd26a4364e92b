/*
 * Declares the tournament messages: an access request and its response, the match player list, and
 * several config, definition, response and error types that add nothing but their class names.
 * Every SerialiseMembers calls the base first and then writes $classname and its own fields, so
 * the subclass name replaces any name the base wrote. Every Deserialise reads its own fields first
 * and calls the base last. Each type writes and reads its fields under the same keys, so
 * serialising and then deserialising gives the values back.
 */
using System.Collections.Generic;

namespace EvneDor.MatchmakingV2.Tournament
{
	/// <summary>
	/// Asks to join a tournament of the given config; the reply names the lobby channel.
	/// </summary>
	public class TournamentAccessRequest : FuzzNetRequest
	{
		public string TournamentConfig;
		public string UserId;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.TournamentAccessRequest";
			// Both fields are written even when null, so these keys are always present in the
			// output.
			json["TournamentConfig"] = TournamentConfig;
			json["UserId"] = UserId;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			TournamentConfig = json.GetValueOrDefault<string>("TournamentConfig");
			UserId = json.GetValueOrDefault<string>("UserId");
			base.Deserialise(json);
		}
	}

	public class TournamentAccessResponse : FuzzNetResponse
	{
		public string LobbyIdentifier;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.TournamentAccessResponse";
			json["LobbyIdentifier"] = LobbyIdentifier;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			// The key read here must match the one written in SerialiseMembers; renaming it on one
			// side alone breaks the round trip.
			LobbyIdentifier = json.GetValueOrDefault<string>("LobbyIdentifier");
			base.Deserialise(json);
		}
	}

	/// <summary>
	/// The players of a tournament match, sent to the lobby.
	/// </summary>
	public class TournamentData : EvneDorSerialisable
	{
		public string[] Players;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.TournamentData";
			// The string array is stored as it is, while Deserialise reads this key back as a list
			// of objects.
			json["Players"] = Players;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			// Players is read as a list of objects, turned into an array, and then passed to
			// ConvertArray to get a string array.
			Players = EvneDorTools.ConvertArray<string>(json.GetValueOrDefault<List<object>>("Players").SafelyToArray());
			base.Deserialise(json);
		}
	}

	public class TournamentConfig : FuzzNetObject
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.TournamentConfig";
		}
	}

	public class MatchDef : FuzzNetObject
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.MatchDef";
		}
	}

	public class BracketDef : FuzzNetObject
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.BracketDef";
		}
	}

	public class TournamentConfigsResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.TournamentConfigsResponse";
		}
	}

	public class MaintenanceError : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.MatchmakingV2.Tournament.MaintenanceError";
		}
	}
}
