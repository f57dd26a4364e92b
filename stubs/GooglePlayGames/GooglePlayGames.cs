// Stand-in for Google Play Games for Unity (GooglePlayGames, Com.Google.Android.Gms): the types the tree's own SDK files
// (src/GooglePlayGames, src/Com/Google) name but do not hold, and PlayGamesPlatform for the game's sign-in,
// which hands out a server auth code for the local player.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform s_Instance;
		private readonly string m_ServerAuthCode = Guid.NewGuid().ToString("N");

		public static PlayGamesPlatform Instance
		{
			get { return s_Instance ?? (s_Instance = new PlayGamesPlatform()); }
		}

		/// <summary>
		/// Returns a random code made once per run, whether or not any sign-in happened, unlike the
		/// Google Play Games plugin, which gives a server auth code only after the player has
		/// signed in.
		/// </summary>
		public string GetServerAuthCode()
		{
			return m_ServerAuthCode;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		Success = 0,
		SignInRequired = 4,
		NetworkError = 7,
		InternalError = 8,
		Timeout = 15,
		Canceled = 16
	}

	public enum ResponseStatus
	{
		Success = 1,
		SuccessWithStale = 2,
		InternalError = -2,
		NotAuthorized = -3,
		Timeout = -5
	}

	public struct PlayGamesClientConfiguration
	{
	}

	public class PlayerStats
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}

namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails
	{
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
	}

	public struct SavedGameMetadataUpdate
	{
	}

	public enum SavedGameRequestStatus
	{
		Success = 1,
		TimeoutError = -1,
		InternalError = -2,
		AuthenticationError = -3,
		BadInputError = -4
	}

	public enum SelectUIStatus
	{
		SavedGameSelected = 1,
		UserClosedUI = 2,
		InternalError = -1,
		TimeoutError = -2,
		AuthenticationError = -3,
		BadInputError = -4
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}

	public class TokenClient
	{
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
