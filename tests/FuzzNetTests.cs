using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvneDor;
using EvneDor.Ribbit.LoadBalancing;
using EvneDor.Session.Simple;
using EvneDor.SimpleIAP.SimpleVerification;
using EvneDorServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the stand-in backend on a free port of 127.0.0.1 and points the shipped
/// FuzzNetterDefinitions seed at it.
/// </summary>
public abstract class FuzzNetTestBase : IDisposable
{
	protected readonly FuzzNetServer m_Server;
	/// <summary>
	/// Host and port with no scheme, used both as the seed end point and as the text the
	/// definitions now carry.
	/// </summary>
	protected readonly string m_Seed;

	protected FuzzNetTestBase()
	{
		Engine.Reset();
		// The spool queue is cleared so requests queued by an earlier test are not carried into
		// this one.
		FuzzNetWWWSpool.ResetWWWSpoolQueue();
		m_Server = new FuzzNetServer(FreePort());
		m_Seed = "127.0.0.1:" + m_Server.Port;
		RegisterDefinitions();
	}

	protected void RegisterDefinitions()
	{
		FuzzNetterDefinitions lDefinitions = ScriptableObject.CreateInstance<FuzzNetterDefinitions>();
		string lJson = File.ReadAllText(Path.Combine(Resources.Root, FuzzNetterDefinitions.ASSET_NAME + ".asset.json"));
		// The asset names the server's default port; swapping that text for this test's seed sends
		// every request it describes to this test's server.
		JsonUtility.FromJsonOverwrite(lJson.Replace("127.0.0.1:" + FuzzNetServer.DEFAULT_PORT, m_Seed), lDefinitions);
		// Tests that reset the engine call this again, because after a reset the game would not
		// get these definitions by name.
		Resources.Register(FuzzNetterDefinitions.ASSET_NAME, lDefinitions);
	}

	public virtual void Dispose()
	{
		m_Server.Dispose();
	}

	protected static int FreePort()
	{
		// Port 0 makes the OS pick an unused port; the listener is stopped straight after so the
		// server can bind that port.
		TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
		lListener.Start();
		int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
		lListener.Stop();
		return lPort;
	}

	/// <summary>
	/// Runs frames (at most 3000, a few seconds) until the condition holds, giving the HTTP and
	/// socket threads time between frames.
	/// </summary>
	protected static bool Wait(Func<bool> lCondition)
	{
		return Engine.RunUntil(() =>
		{
			if (lCondition())
				return true;
			// The sleep lets the HTTP and socket threads finish their work between frames, since
			// replies arrive off the frame loop.
			Thread.Sleep(1);
			return false;
		}, 3000);
	}

	protected static bool Answered(FuzzNetRequest lRequest)
	{
		// A response and an error both count as answered; this is false only when neither came
		// within the frame limit.
		return Wait(() => lRequest.fuzznetResponse != null || lRequest.fuzznetError != null);
	}

	/// <summary>
	/// A fuzznetter whose one end point is a listener on 127.0.0.1 that never answers, so its
	/// requests time out after a second; the caller stops the listener.
	/// </summary>
	protected BasicFuzzNetter SilentFuzzNetter(out TcpListener lSilent)
	{
		// Started but never accepting, so a connection to it gets no reply until the request times
		// out.
		lSilent = new TcpListener(IPAddress.Loopback, 0);
		lSilent.Start();
		BasicFuzzNetter lFuzzNetter = new BasicFuzzNetter(new List<string> { m_Seed });
		// The seed is kept, but the end points are replaced so requests reach only the silent
		// listener.
		lFuzzNetter.endPointUrls = new List<string> { "127.0.0.1:" + ((IPEndPoint)lSilent.LocalEndpoint).Port };
		lFuzzNetter.RequestTimeout = 1f;
		return lFuzzNetter;
	}
}

public class FuzzNetTests : FuzzNetTestBase
{
	[Fact]
	public void TypedRequestGetsItsReplyPlainAndEncrypted()
	{
		AuthenticatedFuzzNetter lFuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter();
		// Encryption is on for the manager's fuzznetter; the basic one built below carries the
		// plain request.
		FuzzNetterManager.Instance.UsingEncryption = true;
		SimpleSignIn lSignIn = new SimpleSignIn(AnonymousIdentifierManager.AnonymousIdentifier);
		lFuzzNetter.Send(lSignIn);
		Assert.True(Answered(lSignIn));
		Assert.Null(lSignIn.fuzznetError);
		Assert.False(string.IsNullOrEmpty(Assert.IsType<SimpleSignInResponse>(lSignIn.fuzznetResponse).SessionId));

		BasicFuzzNetter lBasic = new BasicFuzzNetter(new List<string> { m_Seed });
		m_Server.ClockOffsetMillis = 60000;
		GetServerList lList = new GetServerList();
		lBasic.Send(lList);
		Assert.True(Answered(lList));
		long lServerTime = Assert.IsType<GetServerListResponse>(lList.fuzznetResponse).dateTime;
		// With the server's clock a minute ahead, its stamp minus the later local time is at most
		// 60000 ms and a little less after the round trip.
		Assert.InRange(lServerTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 50000, 60000);
	}

	[Fact]
	public void FailsOverOnHttpErrorAndReportsItWhenEveryEndpointFails()
	{
		AuthenticatedFuzzNetter lFuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter();
		// Waits until the spool is empty, so no earlier queued request is still pending when the
		// seed is set.
		Assert.True(Wait(() => Time.frameCount > 1 && FuzzNetWWWSpool.Count == 0));
		// This path answers 404; the seed makes the spool pick it first.
		string lBroken = "http://127.0.0.1:" + m_Server.Port + "/down";
		int lSeed = 0;
		// UnityEngine.Random wraps a System.Random built from this seed, so a seed whose first
		// Next(0, 2) is 0 makes a first two-way pick choose index 0, the broken URL.
		while (new System.Random(lSeed).Next(0, 2) != 0)
			lSeed++;
		UnityEngine.Random.InitState(lSeed);
		lFuzzNetter.endPointUrls = new List<string> { lBroken, m_Seed };
		SimpleSignIn lSignIn = new SimpleSignIn("failover");
		lFuzzNetter.Send(lSignIn);
		Assert.True(Answered(lSignIn));
		Assert.IsType<SimpleSignInResponse>(lSignIn.fuzznetResponse);

		// With only the broken end point there is nowhere to fail over to, so its 404 comes back
		// as the error.
		lFuzzNetter.endPointUrls = new List<string> { lBroken };
		lSignIn = new SimpleSignIn("failover");
		lFuzzNetter.Send(lSignIn);
		Assert.True(Answered(lSignIn));
		Assert.StartsWith("404", Assert.IsType<FuzznetNetworkAccessError>(lSignIn.fuzznetError).message);
	}

	[Fact]
	public void TimedOutRequestBecomesNetworkAccessError()
	{
		// The manager brings the spool that sends every request.
		_ = FuzzNetterManager.Instance;
		BasicFuzzNetter lFuzzNetter = SilentFuzzNetter(out TcpListener lSilent);
		try
		{
			GetServerList lList = new GetServerList();
			lFuzzNetter.Send(lList, new BasicFuzzNetter.Options { networkErrorAsFuzzNetError = true });
			Assert.True(Answered(lList));
			Assert.Equal("Timed Out", Assert.IsType<FuzznetNetworkAccessError>(lList.fuzznetError).message);
		}
		finally
		{
			// Stopped in finally so the port is released even when an assertion fails.
			lSilent.Stop();
		}
	}

	[Fact]
	public void ConnectivityMonitorKeepsServerListAndClockInStep()
	{
		string lListed = "http://" + m_Seed;
		// The listed entry is the same server with a scheme; the expected end points are the seed
		// first, then this entry.
		m_Server.ServerList.Add(lListed);
		m_Server.ClockOffsetMillis = 3600000;
		AuthenticatedFuzzNetter lFuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter();
		Assert.True(Wait(() => lFuzzNetter.endPointUrls.Count == 2));
		Assert.Equal(new[] { m_Seed, lListed }, lFuzzNetter.endPointUrls);
		// The clock is an hour ahead; the range allows up to five seconds of delay between the
		// reply and the delta being taken.
		Assert.InRange(FuzzNetTime.ServerDeltaMillis, 3595000, 3600000);

		// The next poll, 30 seconds on, takes the server's new clock.
		m_Server.ClockOffsetMillis = -60000;
		Engine.RunSeconds(31f);
		Assert.True(Wait(() => FuzzNetTime.ServerDeltaMillis < 0));
		Assert.InRange(FuzzNetTime.ServerDeltaMillis, -65000, -60000);

		// With the server gone, the poll fails and the list falls back to the seeds.
		m_Server.Dispose();
		Engine.RunSeconds(31f);
		Assert.True(Wait(() => lFuzzNetter.endPointUrls.Count == 1));
		Assert.Equal(new[] { m_Seed }, lFuzzNetter.endPointUrls);
		// With the poll failing, the delta keeps the last value the server gave.
		Assert.InRange(FuzzNetTime.ServerDeltaMillis, -65000, -60000);
	}

	[Fact]
	public void RequestsGoOutAfterAReauthenticationThatFailsAtOnce()
	{
		ConnectivityMonitor.FuzzNetterLink lLink = new ConnectivityMonitor.FuzzNetterLink();
		// The handler reports failure at once instead of later.
		lLink.OnSessionRequiresReauthentication += (lFuzzNetter, lComplete) => lComplete(false);
		bool? lReauthenticated = null;
		lLink.FireOnSessionRequiresReauthentication(null, lSuccess => lReauthenticated = lSuccess);
		bool lSent = false;
		// Even after the failed reauthentication, the pre-send callback must still pass the batch
		// on, here an empty one.
		lLink.OnRequestPreSendCallback(new FuzzNetRequest[0], lRequests => lSent = true);

		Assert.False(lReauthenticated);
		Assert.True(lSent);
	}

	[Fact]
	public void ReceiptVerificationRefusesReplyThatIsNotSigned()
	{
		AuthenticatedFuzzNetter lFuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter();
		VerifyGooglePlayReceipt lVerify = new VerifyGooglePlayReceipt("receipt");
		lFuzzNetter.Send(lVerify);
		Assert.True(Answered(lVerify));
		Assert.NotNull(lVerify.fuzznetError);
		Assert.Null(lVerify.IsConfirmedAndProperlySigned);

		// The reply claims a valid receipt, but its signature does not check out, so the request
		// is confirmed yet flagged with a signing error.
		m_Server.Answer("EvneDor.SimpleIAP.SimpleVerification.VerifyGooglePlayReceipt", r => FuzzNetServer.Make(
			"EvneDor.SimpleIAP.SimpleVerification.VerifyReceiptResponse", "ResponseData", "IAPVALID", "Signature", Convert.ToBase64String(new byte[20])));
		lVerify = new VerifyGooglePlayReceipt("receipt");
		lFuzzNetter.Send(lVerify);
		Assert.True(Answered(lVerify));
		Assert.True(lVerify.IsConfirmed);
		Assert.True(lVerify.HasSigningError);
		Assert.False(lVerify.IsConfirmedAndProperlySigned);
	}

	[Fact]
	public void AnonymousIdentifierIsKeptAcrossRuns()
	{
		string lFile = Path.Combine(Path.GetTempPath(), "fuzznet-prefs-" + Guid.NewGuid().ToString("N") + ".json");
		// Each run gets its own PlayerPrefs file, so the identifier written here can be read back
		// after the engine resets.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", lFile);
		try
		{
			Engine.Reset();
			RegisterDefinitions();
			// The manager's connectivity monitor signs the new identifier in.
			_ = FuzzNetterManager.Instance;
			bool lSignedIn = false;
			// A new identifier is provisional until the server has taken it in a sign-in.
			AnonymousIdentifierManager.OnSocialNetworkLogout(() => lSignedIn = true);
			string lIdentifier = AnonymousIdentifierManager.AnonymousIdentifier;
			Assert.True(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
			Assert.True(Wait(() => lSignedIn));
			Assert.False(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);

			// A restart: PlayerPrefs come back from the file.
			Engine.Reset();
			// After the reset PlayerPrefs are reloaded from the file, so the stored identifier
			// must match the one that was signed in.
			Assert.Equal(lIdentifier, PlayerPrefs.GetString("AnonymousIdentifier"));
			Assert.False(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", null);
			File.Delete(lFile);
			// Reset again after the variable is cleared so later tests do not use PlayerPrefs tied
			// to the deleted file.
			Engine.Reset();
		}
	}
}
