using System.Collections.Generic;
using System.Linq;
using BrivaRo.KoS;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class ChallengeFriendTests
{
	private readonly ChallengeFriendController m_Controller;

	public ChallengeFriendTests()
	{
		Engine.Reset();
		GSServer.Reset();
		GSServer.Synchronous = true;
		GSServer.Players.Add(new GSPlayer { Id = "friend-7", DisplayName = "Friend" });
		new DeviceAuthenticationRequest().Send(lResponse => { });
		m_Controller = new GameObject("Social").AddComponent<ChallengeFriendController>();
		Engine.Frame();
	}

	List<ListChallengeResponse._Challenge> Listed()
	{
		List<ListChallengeResponse._Challenge> lListed = null;
		m_Controller.FetchChallengeList(lErrors => { }, lResponse => lListed = lResponse.ChallengeInstances.ToList());
		return lListed;
	}

	[Fact]
	public void AChallengeSentToAFriendIsListedAsIssuedByThePlayer()
	{
		string lInstanceId = null;

		m_Controller.SendChallengeRequest("friend-7", lErrors => { }, lResponse => lInstanceId = lResponse.ChallengeInstanceId);

		// Assert.Single fails unless exactly one challenge is listed.
		ListChallengeResponse._Challenge lChallenge = Assert.Single(Listed());
		Assert.Equal(lInstanceId, lChallenge.ChallengeId);
		Assert.Equal("ISSUED", lChallenge.State);
		Assert.Equal(GSServer.Player.Id, lChallenge.Challenger.Id);
	}

	[Fact]
	public void NoRecipientReportsAnErrorAndSendsNothing()
	{
		bool lFailed = false;

		// An empty recipient must fail through the error callback with null errors, and the
		// response callback must not run.
		m_Controller.SendChallengeRequest("", lErrors => lFailed = lErrors == null, lResponse => { });

		Assert.True(lFailed);
		Assert.Empty(Listed());
	}
}
