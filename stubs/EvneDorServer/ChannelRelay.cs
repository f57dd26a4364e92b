// Stand-in for the EvneDor realtime channel server (part of the backend stand-in, see
// FuzzNetServer.cs): a TCP relay on 127.0.0.1. Frames are JSON objects ended by "\r\nEOT\r\n".
// JoinChannel puts the connection in a channel, answers it with the ClientList and tells the
// others ClientListJoin; ClientMessageContainer frames go unchanged to the channel's other connections;
// Ping is taken silently; a connection that closes is announced by ClientListLeave.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace EvneDorServer
{
	public sealed class ChannelRelay : IDisposable
	{
		private const string EOT_TAG = "\r\nEOT\r\n";

		private sealed class Client
		{
			public TcpClient m_Socket;
			public NetworkStream m_Stream;
			public string m_Channel;
			public string m_Identifier;
		}

		private readonly TcpListener m_Listener;
		private readonly List<Client> m_Clients = new List<Client>();

		public int Port { get; private set; }

		public ChannelRelay(int lPort = 0)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, lPort);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		/// <summary>
		/// The client identifiers now in a channel.
		/// </summary>
		public string[] Members(string lChannel)
		{
			lock (m_Clients)
			{
				return m_Clients.FindAll(c => c.m_Channel == lChannel).ConvertAll(c => c.m_Identifier).ToArray();
			}
		}

		public void Dispose()
		{
			m_Listener.Stop();
			lock (m_Clients)
			{
				foreach (Client lClient in m_Clients)
				{
					lClient.m_Socket.Close();
				}
				m_Clients.Clear();
			}
		}

		private async Task Accept()
		{
			while (true)
			{
				TcpClient lSocket;
				try
				{
					lSocket = await m_Listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				Client lClient = new Client { m_Socket = lSocket, m_Stream = lSocket.GetStream() };
				lock (m_Clients)
				{
					m_Clients.Add(lClient);
				}
				_ = Task.Run(() => Read(lClient));
			}
		}

		private async Task Read(Client lClient)
		{
			byte[] lBuffer = new byte[4096];
			StringBuilder lIncoming = new StringBuilder();
			try
			{
				int lRead;
				while ((lRead = await lClient.m_Stream.ReadAsync(lBuffer, 0, lBuffer.Length)) > 0)
				{
					lIncoming.Append(Encoding.UTF8.GetString(lBuffer, 0, lRead));
					string lText = lIncoming.ToString();
					int lEnd;
					while ((lEnd = lText.IndexOf(EOT_TAG, StringComparison.Ordinal)) >= 0)
					{
						Handle(lClient, lText.Substring(0, lEnd));
						lText = lText.Substring(lEnd + EOT_TAG.Length);
					}
					lIncoming.Clear().Append(lText);
				}
			}
			catch (Exception)
			{
			}
			Leave(lClient);
		}

		/// <summary>
		/// Runs under the lock, so every client sees joins, messages and leaves in one order.
		/// </summary>
		private void Handle(Client lClient, string lFrame)
		{
			JObject lMessage = FuzzNetServer.ParseObject(lFrame);
			string lClass = lMessage == null ? null : (string)lMessage["$classname"];
			lock (m_Clients)
			{
				switch (lClass)
				{
					case "EvneDor.RealtimeChannel.Server.Channel.JoinChannel":
						lClient.m_Channel = (string)lMessage["ChannelIdentifier"];
						lClient.m_Identifier = (string)lMessage["ClientIdentifier"];
						Send(lClient, FuzzNetServer.Make("EvneDor.RealtimeChannel.Server.Channel.ClientList", "ClientIdentifiers", new JArray(Members(lClient.m_Channel))));
						JObject lJoin = FuzzNetServer.Make("EvneDor.RealtimeChannel.Server.Channel.ClientListJoin", "ClientIdentifier", lClient.m_Identifier);
						Others(lClient).ForEach(c => Send(c, lJoin));
						break;
					case "EvneDor.RealtimeChannel.Server.Channel.Ping":
						break;
					case "EvneDor.RealtimeChannel.Server.Channel.ClientMessageContainer":
						if (lClient.m_Channel == null)
						{
							Send(lClient, FuzzNetServer.Error("Join a channel before sending messages"));
							break;
						}
						Others(lClient).ForEach(c => Send(c, lFrame));
						break;
					default:
						Send(lClient, FuzzNetServer.Error("The channel relay does not take " + (lClass ?? "a frame without $classname")));
						break;
				}
			}
		}

		private List<Client> Others(Client lClient)
		{
			return m_Clients.FindAll(c => c != lClient && c.m_Channel != null && c.m_Channel == lClient.m_Channel);
		}

		private void Leave(Client lClient)
		{
			lock (m_Clients)
			{
				if (!m_Clients.Remove(lClient))
				{
					return;
				}
				lClient.m_Socket.Close();
				if (lClient.m_Channel != null)
				{
					JObject lLeave = FuzzNetServer.Make("EvneDor.RealtimeChannel.Server.Channel.ClientListLeave", "ClientIdentifier", lClient.m_Identifier);
					Others(lClient).ForEach(c => Send(c, lLeave));
				}
			}
		}

		private static void Send(Client lClient, JObject lMessage)
		{
			Send(lClient, lMessage.ToString(Newtonsoft.Json.Formatting.None));
		}

		private static void Send(Client lClient, string lFrame)
		{
			byte[] lBytes = Encoding.UTF8.GetBytes(lFrame + EOT_TAG);
			try
			{
				lClient.m_Stream.Write(lBytes, 0, lBytes.Length);
			}
			catch (Exception)
			{
			}
		}
	}
}
