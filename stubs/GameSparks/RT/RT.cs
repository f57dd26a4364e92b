// Stand-in for GameSparks (Unity SDK, GameSparks.RT): realtime sessions. RTData/RTVector/RTPacket hold
// values; GameSparksRTUnity joins an in-process session (keyed by host:port) whose peers get each
// other's packets on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;

namespace GameSparks.RT
{
	public static class GameSparksRT
	{
		public enum DeliveryIntent
		{
			RELIABLE,
			UNRELIABLE,
			UNRELIABLE_SEQUENCED
		}
	}

	public struct RTVector
	{
		public float? x;
		public float? y;
		public float? z;
		public float? w;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "|{0}|{1}|{2}|{3}|", x, y, z, w);
		}
	}

	/// <summary>Values keyed by a uint index: int/long kept as long, float, double, string, nested RTData, RTVector.</summary>
	public class RTData : IDisposable
	{
		private readonly SortedDictionary<uint, object> m_Values = new SortedDictionary<uint, object>();

		/// <summary>
		/// Each call makes a new object, and Dispose below only empties it. The SDK's RTData.Get
		/// hands out pooled objects that Dispose returns to the pool. Here a disposed RTData stays
		/// usable and can be filled and sent again.
		/// </summary>
		public static RTData Get()
		{
			return new RTData();
		}

		private RTData Put(uint lIndex, object lValue)
		{
			m_Values[lIndex] = lValue;
			return this;
		}

		private object Value(uint lIndex)
		{
			object lValue;
			return m_Values.TryGetValue(lIndex, out lValue) ? lValue : null;
		}

		public RTData SetInt(uint lIndex, int lValue) { return Put(lIndex, (long)lValue); }
		public RTData SetLong(uint lIndex, long lValue) { return Put(lIndex, lValue); }
		public RTData SetFloat(uint lIndex, float lValue) { return Put(lIndex, lValue); }
		public RTData SetString(uint lIndex, string lValue) { return Put(lIndex, lValue); }
		public RTData SetData(uint lIndex, RTData lValue) { return Put(lIndex, lValue); }
		public RTData SetRTVector(uint lIndex, RTVector lValue) { return Put(lIndex, lValue); }

		public int? GetInt(uint lIndex)
		{
			object lValue = Value(lIndex);
			return lValue is long ? (int)(long)lValue : (int?)null;
		}

		public long? GetLong(uint lIndex)
		{
			object lValue = Value(lIndex);
			return lValue is long ? (long)lValue : (long?)null;
		}

		public float? GetFloat(uint lIndex)
		{
			object lValue = Value(lIndex);
			return lValue is float ? (float)lValue : (lValue is double ? (float)(double)lValue : (float?)null);
		}

		public double? GetDouble(uint lIndex)
		{
			object lValue = Value(lIndex);
			return lValue is double ? (double)lValue : (lValue is float ? (double)(float)lValue : (double?)null);
		}

		public string GetString(uint lIndex) { return Value(lIndex) as string; }
		public RTData GetData(uint lIndex) { return Value(lIndex) as RTData; }

		public RTVector? GetRTVector(uint lIndex)
		{
			object lValue = Value(lIndex);
			return lValue is RTVector ? (RTVector)lValue : (RTVector?)null;
		}

		/// <summary>A deep copy (nested RTData copied too), taken when a packet is sent.</summary>
		public RTData Copy()
		{
			RTData lCopy = new RTData();
			foreach (KeyValuePair<uint, object> lPair in m_Values)
			{
				lCopy.m_Values[lPair.Key] = lPair.Value is RTData ? ((RTData)lPair.Value).Copy() : lPair.Value;
			}
			return lCopy;
		}

		/// <summary>Rough wire size in bytes: a key byte plus the value.</summary>
		public int Size
		{
			get
			{
				int lSize = 0;
				foreach (object lValue in m_Values.Values)
				{
					lSize += 1 + (lValue is string ? Encoding.UTF8.GetByteCount((string)lValue) + 1 : lValue is RTData ? ((RTData)lValue).Size + 2 : lValue is RTVector ? 16 : 8);
				}
				return lSize;
			}
		}

		public void Dispose()
		{
			m_Values.Clear();
		}

		public override string ToString()
		{
			StringBuilder lText = new StringBuilder(" {");
			foreach (KeyValuePair<uint, object> lPair in m_Values)
			{
				lText.Append(" [").Append(lPair.Key).Append(' ').Append(lPair.Value is string ? "\"" + lPair.Value + "\"" : Convert.ToString(lPair.Value, CultureInfo.InvariantCulture)).Append("] ");
			}
			return lText.Append("} ").ToString();
		}
	}

	public class RTPacket
	{
		public RTPacket(int lOpCode, int lSender, RTData lData, int lPacketSize)
		{
			OpCode = lOpCode;
			Sender = lSender;
			Data = lData;
			PacketSize = lPacketSize;
		}

		public int OpCode { get; private set; }
		public int Sender { get; private set; }
		public RTData Data { get; private set; }
		public int PacketSize { get; private set; }

		public override string ToString()
		{
			return "OpCode=" + OpCode + ",Sender=" + Sender + ",streamExists=false,StreamLength=0,Data=" + Data;
		}
	}

}

/// <summary>One player's connection to a realtime session (global namespace, as in the SDK).</summary>
public class GameSparksRTUnity : MonoBehaviour
{
	private static readonly Dictionary<string, List<GameSparksRTUnity>> s_Sessions = new Dictionary<string, List<GameSparksRTUnity>>();

	private string m_Session;
	private int? m_WantedPeerId;
	private Action<int> m_OnPlayerConnect;
	private Action<int> m_OnPlayerDisconnect;
	private Action<bool> m_OnReady;
	private Action<RTPacket> m_OnPacket;

	public int? PeerId { get; private set; }
	public bool Ready { get; private set; }
	public string AccessToken { get; private set; }

	public void Configure(MatchFoundMessage lMessage, Action<int> lOnPlayerConnect, Action<int> lOnPlayerDisconnect, Action<bool> lOnReady, Action<RTPacket> lOnPacket)
	{
		Configure(lMessage.Host, (int)(lMessage.Port ?? 0), lMessage.AccessToken, lOnPlayerConnect, lOnPlayerDisconnect, lOnReady, lOnPacket);
		string lUserId = GSServer.Player == null ? null : GSServer.Player.Id;
		if (lMessage.Participants != null)
		{
			foreach (MatchFoundMessage._Participant lParticipant in lMessage.Participants)
			{
				if (lParticipant.Id == lUserId && lParticipant.PeerId.HasValue)
				{
					m_WantedPeerId = (int)lParticipant.PeerId.Value;
				}
			}
		}
	}

	public void Configure(string lHost, int lPort, string lAccessToken, Action<int> lOnPlayerConnect, Action<int> lOnPlayerDisconnect, Action<bool> lOnReady, Action<RTPacket> lOnPacket)
	{
		m_Session = lHost + ":" + lPort;
		// The token is only stored, and nothing in this stub checks it. The SDK presents it to the
		// realtime server when connecting, and that server can refuse it.
		AccessToken = lAccessToken;
		m_OnPlayerConnect = lOnPlayerConnect;
		m_OnPlayerDisconnect = lOnPlayerDisconnect;
		m_OnReady = lOnReady;
		m_OnPacket = lOnPacket;
	}

	private List<GameSparksRTUnity> Peers()
	{
		List<GameSparksRTUnity> lPeers;
		return m_Session != null && s_Sessions.TryGetValue(m_Session, out lPeers) ? lPeers : new List<GameSparksRTUnity>();
	}

	/// <summary>Joins the session: this peer becomes ready and every peer hears of the other.</summary>
	public void Connect()
	{
		if (m_Session == null || PeerId.HasValue)
		{
			return;
		}
		List<GameSparksRTUnity> lPeers;
		if (!s_Sessions.TryGetValue(m_Session, out lPeers))
		{
			s_Sessions[m_Session] = lPeers = new List<GameSparksRTUnity>();
		}
		// Peer ids are picked locally: the id this player was given in the match, else 1, stepped
		// up past ids already taken in this session. For example, with ids 1 and 2 taken and no id
		// given, the peer gets 3. In the SDK the realtime server assigns them.
		int lPeerId = m_WantedPeerId ?? 1;
		while (lPeers.Exists(lPeer => lPeer.PeerId == lPeerId))
		{
			lPeerId++;
		}
		PeerId = lPeerId;
		List<GameSparksRTUnity> lOthers = new List<GameSparksRTUnity>(lPeers);
		lPeers.Add(this);
		GSServer.Post(() =>
		{
			if (PeerId != lPeerId)
			{
				return;
			}
			Ready = true;
			if (m_OnReady != null) { m_OnReady(true); }
			foreach (GameSparksRTUnity lOther in lOthers)
			{
				if (lOther.PeerId.HasValue)
				{
					if (m_OnPlayerConnect != null) { m_OnPlayerConnect(lOther.PeerId.Value); }
					if (lOther.m_OnPlayerConnect != null) { lOther.m_OnPlayerConnect(lPeerId); }
				}
			}
		});
	}

	public void Disconnect()
	{
		if (!PeerId.HasValue)
		{
			return;
		}
		int lPeerId = PeerId.Value;
		List<GameSparksRTUnity> lPeers = Peers();
		lPeers.Remove(this);
		PeerId = null;
		List<GameSparksRTUnity> lOthers = new List<GameSparksRTUnity>(lPeers);
		if (lPeers.Count == 0)
		{
			s_Sessions.Remove(m_Session);
		}
		bool lWasReady = Ready;
		Ready = false;
		GSServer.Post(() =>
		{
			foreach (GameSparksRTUnity lOther in lOthers)
			{
				if (lOther.m_OnPlayerDisconnect != null && lOther.PeerId.HasValue) { lOther.m_OnPlayerDisconnect(lPeerId); }
			}
			if (lWasReady && m_OnReady != null) { m_OnReady(false); }
		});
	}

	/// <summary>
	/// Sends a copy of the data to the listed peers, or to every other peer when none is listed.
	/// Peer 0 is the session's server: those packets go to GSServer.RealtimeServer, if set.
	/// Returns the packet size, 0 when not connected.
	/// </summary>
	public int SendData(int lOpCode, GameSparksRT.DeliveryIntent lIntent, RTData lData, params int[] lTargetPlayers)
	{
		if (!PeerId.HasValue)
		{
			return 0;
		}
		int lSender = PeerId.Value;
		int lSize = 8 + (lData == null ? 0 : lData.Size);
		RTData lCopy = lData == null ? new RTData() : lData.Copy();
		List<int> lTargets = lTargetPlayers == null || lTargetPlayers.Length == 0 ? null : new List<int>(lTargetPlayers);
		string lSession = m_Session;
		// The delivery intent is ignored: every packet reaches every target peer on a later frame.
		// In the SDK, UNRELIABLE and UNRELIABLE_SEQUENCED packets can be lost.
		GSServer.Post(() =>
		{
			if (lTargets != null && lTargets.Contains(0) && GSServer.RealtimeServer != null)
			{
				GSServer.RealtimeServer(lSession, new RTPacket(lOpCode, lSender, lCopy.Copy(), lSize));
			}
			foreach (GameSparksRTUnity lPeer in new List<GameSparksRTUnity>(Peers()))
			{
				if (lPeer.PeerId.HasValue && lPeer.PeerId != lSender && (lTargets == null || lTargets.Contains(lPeer.PeerId.Value)) && lPeer.m_OnPacket != null)
				{
					lPeer.m_OnPacket(new RTPacket(lOpCode, lSender, lCopy.Copy(), lSize));
				}
			}
		});
		return lSize;
	}

	internal static void ResetSessions()
	{
		s_Sessions.Clear();
	}

	private void OnDestroy()
	{
		Disconnect();
	}
}
