// Stand-in for UnityEngine (engine): Social and UnityEngine.SocialPlatforms. The platform signs in a local player
// when the game asks (Authenticate succeeds); there are no friends, scores or achievements behind it.
using System;

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	/// <summary>The local player: signed in by Authenticate.</summary>
	public class LocalUser : ILocalUser
	{
		public string userName { get; set; } = "LocalPlayer";
		public string id { get; set; } = "local";
		public bool isFriend { get { return false; } }
		public UserState state { get { return authenticated ? UserState.Online : UserState.Offline; } }
		public Texture2D image { get; set; }
		public IUserProfile[] friends { get; set; } = new IUserProfile[0];
		public bool authenticated { get; private set; }
		public bool underage { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			// This stub marks the player signed in and calls back with true at once, every time;
			// on a device, Unity's active social platform (such as Game Center) signs in
			// asynchronously and can report failure.
			authenticated = true;
			callback?.Invoke(true);
		}

		public void Authenticate(Action<bool, string> callback)
		{
			authenticated = true;
			callback?.Invoke(true, null);
		}

		public void LoadFriends(Action<bool> callback) { callback?.Invoke(true); }
	}

	public class Local : ISocialPlatform
	{
		readonly LocalUser m_User = new LocalUser();

		public ILocalUser localUser { get { return m_User; } }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
