// Stand-in for the Facebook Graph API (Facebook.Unity): an in-memory graph holding the local player, who has no
// friends. It answers "me", "{id}", "me/friends" and "{id}/picture"
// (redirect=false gives data.url, a picture served on this machine by LocalPictures, otherwise a blank texture),
// GET only, for a signed-in player. It knows the user each access token it issued stands for (as Facebook tells a
// game server that asks).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public static class LocalGraph
	{
		public static string PlayerId { get; } = "100000000000001";
		public static string PlayerName { get; } = "Local Player";

		private static readonly Dictionary<string, string> s_Tokens = new Dictionary<string, string>();

		/// <summary>The user an access token that FB issued stands for; null for a token it never issued.</summary>
		public static string UserOfToken(string lToken)
		{
			string lUser;
			return lToken != null && s_Tokens.TryGetValue(lToken, out lUser) ? lUser : null;
		}

		/// <summary>The ids of a user's friends (the local player has none).</summary>
		public static List<string> FriendsOf(string lUserId)
		{
			return new List<string>();
		}

		internal static void Issued(AccessToken lToken)
		{
			s_Tokens[lToken.TokenString] = lToken.UserId;
		}

		internal static LocalResult Answer(string query, HttpMethod method)
		{
			LocalResult lResult = new LocalResult();
			string[] lParts = (query ?? string.Empty).Split(new[] { '?' }, 2);
			string[] lPath = lParts[0].Trim('/').Split('/');
			string lArgs = lParts.Length > 1 ? lParts[1] : string.Empty;
			string lId = lPath[0] == "me" ? PlayerId : lPath[0];
			string lName = lId == PlayerId ? PlayerName : null;

			if (!FB.IsLoggedIn)
			{
				lResult.Error = "An active access token must be used to query information about the current user.";
			}
			else if (method != HttpMethod.GET)
			{
				lResult.Error = "The local graph answers GET requests only.";
			}
			else if (lName == null || lPath.Length > 2)
			{
				lResult.Error = "(#803) Some of the aliases you requested do not exist: " + lParts[0];
			}
			else if (lPath.Length == 1)
			{
				lResult.SetDictionary(Person(lId, lName));
			}
			else if (lPath[1] == "friends")
			{
				List<object> lFriends = FriendsOf(lId).Select(lFriend => (object)new Dictionary<string, object> { { "id", lFriend } }).ToList();
				lResult.ResultList = lFriends;
				lResult.SetDictionary(new Dictionary<string, object>
				{
					{ "data", lFriends },
					{ "summary", new Dictionary<string, object> { { "total_count", lFriends.Count } } }
				});
			}
			else if (lPath[1] == "picture")
			{
				if (lArgs.Split('&').Contains("redirect=false"))
				{
					lResult.SetDictionary(new Dictionary<string, object>
					{
						{ "data", new Dictionary<string, object>
							{
								{ "url", LocalPictures.Url(lId) },
								{ "is_silhouette", true },
								{ "width", 200 },
								{ "height", 200 }
							}
						}
					});
				}
				else
				{
					lResult.Texture = new Texture2D(200, 200, TextureFormat.ARGB32, false);
					lResult.SetDictionary(new Dictionary<string, object>());
				}
			}
			else
			{
				lResult.Error = "(#100) Unknown path components: /" + lPath[1];
			}
			return lResult;
		}

		private static Dictionary<string, object> Person(string lId, string lName)
		{
			return new Dictionary<string, object> { { "id", lId }, { "name", lName } };
		}
	}
}
