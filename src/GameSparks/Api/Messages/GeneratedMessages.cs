// Generated GameSparks script message classes of this game (one per script message extCode of its backend).
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class ScriptMessage_FRIEND_ONLINE : ScriptMessage
	{
		public new static Action<ScriptMessage_FRIEND_ONLINE> Listener;

		public ScriptMessage_FRIEND_ONLINE(GSData data) : base(data)
		{
		}
	}

	public class ScriptMessage_INMATCH_STATUS_CHANGE : ScriptMessage
	{
		public new static Action<ScriptMessage_INMATCH_STATUS_CHANGE> Listener;

		public ScriptMessage_INMATCH_STATUS_CHANGE(GSData data) : base(data)
		{
		}
	}
}
