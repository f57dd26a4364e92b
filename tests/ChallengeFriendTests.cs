using System.Collections.Generic;
using BrivaRo.KoS;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class ChallengeFriendTests
{
	private readonly List<GSRequestData> m_Challenges = new List<GSRequestData>();
	private readonly ChallengeFriendController m_Controller;

	public ChallengeFriendTests()
	{
		Engine.Reset();
		GSServer.Reset();
		GSServer.Synchronous = true;
		new DeviceAuthenticationRequest().Send(lResponse => { });
		GSServer.OnRequest(".CreateChallengeRequest", lRequest =>
		{
			m_Challenges.Add(lRequest);
			return new GSRequestData().AddString("challengeInstanceId", "challenge-1");
		});
		m_Controller = new GameObject("Social").AddComponent<ChallengeFriendController>();
		Engine.Frame();
	}

	[Fact]
	public void ChallengingAFriendSendsAPrivateChallengeToThem()
	{
		string lInstanceId = null;

		m_Controller.SendChallengeRequest("friend-7", lErrors => { }, lResponse => lInstanceId = lResponse.ChallengeInstanceId);

		Assert.Equal("challenge-1", lInstanceId);
		GSRequestData lChallenge = Assert.Single(m_Challenges);
		Assert.Equal(new[] { "friend-7" }, lChallenge.GetStringList("usersToChallenge"));
		Assert.Equal("friendlyChallenge", lChallenge.GetString("challengeShortCode"));
		Assert.Equal("PRIVATE", lChallenge.GetString("accessType"));
	}

	[Fact]
	public void NoRecipientReportsAnErrorAndSendsNothing()
	{
		bool lFailed = false;

		m_Controller.SendChallengeRequest("", lErrors => lFailed = lErrors == null, lResponse => { });

		Assert.True(lFailed);
		Assert.Empty(m_Challenges);
	}
}
