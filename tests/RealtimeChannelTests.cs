using System.Collections.Generic;
using EvneDor.RealtimeChannel.Connect;
using EvneDor.RealtimeChannel.RealtimeChannelManager;
using EvneDor.RealtimeChannel.Server.Channel;
using UnityEngine;
using Xunit;
using RealtimeChannel = EvneDor.RealtimeChannel.RealtimeChannel.RealtimeChannel;

public class RealtimeChannelTests : FuzzNetTestBase
{
	/// <summary>
	/// The channels are closed (with their manager) before the relay goes.
	/// </summary>
	public override void Dispose()
	{
		Engine.Reset();
		base.Dispose();
	}

	[Fact]
	public void JoinsChannelAndRelaysMessageToSecondClient()
	{
		RealtimeChannelManager lManager = new GameObject("Realtime").AddComponent<RealtimeChannelManager>();
		RealtimeChannel lFirst = null;
		lManager.GetChannelConnection("lobby", c => lFirst = c);
		Assert.True(Wait(() => lFirst != null));
		Assert.True(lFirst.Stable);
		string[] lOthers = null;
		bool lJoined = false;
		lFirst.OnReceiveInitialClientList += l => lOthers = l;
		lFirst.OnOtherClientConnect += c => lJoined = true;
		FuzzNetRealtimeMatch lMatch = new FuzzNetRealtimeMatch(lFirst);
		Assert.True(Wait(() => lOthers != null));
		Assert.Empty(lOthers);

		RealtimeChannel lSecond = lManager.OpenChannel(lFirst.Info);
		ClientMessageContainer lReceived = null;
		lSecond.OnMessageReceived += m => lReceived = m;
		Assert.True(Wait(() => lJoined));
		Assert.Equal(2, m_Server.Channels.Members("lobby").Length);
		Assert.Single(lMatch.ConnectedClientIDs);

		lFirst.SendData(new SimpleMessage { Sender = "first", Message = "hello" });
		Assert.True(Wait(() => lReceived != null));
		SimpleMessage lMessage = Assert.IsType<SimpleMessage>(lReceived.Message);
		Assert.Equal("first", lMessage.Sender);
		Assert.Equal("hello", lMessage.Message);
		Assert.True(lReceived.SentTimestamp > 0);

		// The lobby match forgets a client that leaves the channel (a closed channel lets its socket
		// go once its pending read ends, here at the next message).
		lManager.CloseChannel(lSecond);
		lFirst.SendData(new SimpleMessage { Sender = "first", Message = "bye" });
		Assert.True(Wait(() => lMatch.ConnectedClientIDs.Count == 0));
	}
}

public class LobbyMessageTests
{
	/// <summary>
	/// LobbyController.SendData wraps a message and serialises it; OnMessageReceived parses the
	/// text with MiniJSON and deserialises the container.
	/// </summary>
	[Fact]
	public void GameMessageRoundTripsThroughClientMessageContainer()
	{
		ClientMessageContainer lWrapper = new ClientMessageContainer();
		lWrapper.Message = new ForceControllData(1, 4, new Vector3(0.5f, -2f, 3f), 0.75f);
		string lText = lWrapper.Serialise();

		ClientMessageContainer lDataWrapper = new ClientMessageContainer();
		lDataWrapper.Deserialise(BrivaRo.MiniJSON.Json.Deserialize(lText) as Dictionary<string, object>);
		ForceControllData lData = Assert.IsType<ForceControllData>(lDataWrapper.Message);
		Assert.Equal(1, lData.teamIndex);
		Assert.Equal(4, lData.puckIndex);
		Assert.Equal(new Vector3(0.5f, -2f, 3f), lData.force);
		Assert.Equal(0.75f, lData.forcePercentage);
	}
}
