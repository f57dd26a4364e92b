/*
 * Contract for social login providers kept as assets: log in on the client, then exchange the
 * authentication data it returns for a GameSparks AuthenticationResponse, with a timeout in
 * seconds.
 */
using System;
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace BrivaRo.GameSparks.SocialModules
{
	public abstract class BaseSocialModule : ScriptableObject
	{
		public abstract void LoginToClient(Action<object> lCallback);
		public abstract void AuthenticateWithGameSparks(object lAuthenticationData, Action<AuthenticationResponse> lCallback, int lTimeoutSeconds = 15, GSRequestData lRequestData = null);
		
		public abstract bool IsPlatformDefault { get; }
	}
}
