// Stand-in for the EvneDor (FuzzNet) backend, a server the tree does not hold: HTTP on 127.0.0.1
// answering GET /required-client-version/<platform> and POST /api ({"r":[...]} in, {"r":[...]} out,
// one reply per request, in order, named by "$classname"), plus the realtime channel relay
// (ChannelRelay.cs). It knows the server list and clock, simple sign-in, channel connection info
// and static data; any other request gets an EvneDor.FuzzNetError unless a test adds an answer.
// It never signs a receipt.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvneDorServer
{
	public sealed class FuzzNetServer : IDisposable
	{
		/// <summary>
		/// The port the shipped FuzzNetterDefinitions seed list points at.
		/// </summary>
		public const int DEFAULT_PORT = 28600;

		private readonly HttpListener m_Listener = new HttpListener();
		private readonly Dictionary<string, Func<JObject, JObject>> m_Answers = new Dictionary<string, Func<JObject, JObject>>();
		private readonly Dictionary<string, JObject> m_Documents = new Dictionary<string, JObject>();
		private readonly object m_Lock = new object();

		public int Port { get; private set; }
		public ChannelRelay Channels { get; private set; }

		/// <summary>
		/// Endpoints handed out by GetServerList besides the seeds.
		/// </summary>
		public List<string> ServerList = new List<string>();
		/// <summary>
		/// How far the server's clock runs ahead of this machine's, in milliseconds.
		/// </summary>
		public long ClockOffsetMillis;
		public string RequiredClientVersion = "0";
		public int ChannelHeartbeat = 5;

		public FuzzNetServer(int lPort = DEFAULT_PORT, int lChannelPort = 0)
		{
			Port = lPort;
			Channels = new ChannelRelay(lChannelPort);
			m_Listener.Prefixes.Add("http://127.0.0.1:" + lPort + "/");
			m_Listener.Start();
			Task.Run(Serve);
		}

		/// <summary>
		/// Answers requests of the given class with the reply the function builds (a JSON object
		/// carrying "$classname"), in place of the built-in answer or the error.
		/// </summary>
		public void Answer(string lRequestClassname, Func<JObject, JObject> lReply)
		{
			lock (m_Lock)
			{
				m_Answers[lRequestClassname] = lReply;
			}
		}

		/// <summary>
		/// Publishes a static data document (a JSON object) under its name.
		/// </summary>
		public void SetStaticData(string lDocumentName, string lJsonObject, long lTimeStamp, string lVariationName = "Default")
		{
			lock (m_Lock)
			{
				m_Documents[lDocumentName] = new JObject(new JProperty("StaticData", JObject.Parse(lJsonObject)), new JProperty("TimeStamp", lTimeStamp), new JProperty("VariationName", lVariationName));
			}
		}

		public void Dispose()
		{
			try
			{
				m_Listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			Channels.Dispose();
		}

		private async Task Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext lContext;
				try
				{
					lContext = await m_Listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(lContext);
				}
				catch (Exception e)
				{
					Reply(lContext, 500, Encoding.UTF8.GetBytes(e.Message), null);
				}
			}
		}

		private void Handle(HttpListenerContext lContext)
		{
			string lPath = lContext.Request.Url.AbsolutePath;
			if (lContext.Request.HttpMethod == "GET" && lPath.StartsWith("/required-client-version/"))
			{
				Reply(lContext, 200, Encoding.UTF8.GetBytes(RequiredClientVersion), null);
				return;
			}
			if (lContext.Request.HttpMethod != "POST" || lPath != "/api")
			{
				Reply(lContext, 404, Encoding.UTF8.GetBytes("Not found"), null);
				return;
			}

			byte[] lBody;
			using (MemoryStream lBuffer = new MemoryStream())
			{
				lContext.Request.InputStream.CopyTo(lBuffer);
				lBody = lBuffer.ToArray();
			}
			string lKey = lContext.Request.Headers["obfusc"];
			if (!string.IsNullOrEmpty(lKey))
			{
				lBody = Obfuscation.Reveal(lBody, lKey);
			}

			JArray lReplies = new JArray();
			JObject lBatch = ParseObject(Encoding.UTF8.GetString(lBody));
			JArray lRequests = lBatch == null ? null : lBatch["r"] as JArray;
			if (lRequests == null)
			{
				Reply(lContext, 400, Encoding.UTF8.GetBytes("Expected {\"r\": [...]}"), null);
				return;
			}
			foreach (JToken lRequest in lRequests)
			{
				lReplies.Add(AnswerRequest(lRequest as JObject));
			}

			byte[] lOut = Encoding.UTF8.GetBytes(new JObject(new JProperty("r", lReplies)).ToString(Formatting.None));
			string lReplyKey = null;
			if (!string.IsNullOrEmpty(lKey))
			{
				lReplyKey = Obfuscation.NewKey();
				lOut = Obfuscation.Hide(lOut, lReplyKey);
			}
			Reply(lContext, 200, lOut, lReplyKey);
		}

		private JObject AnswerRequest(JObject lRequest)
		{
			string lClass = lRequest == null ? null : (string)lRequest["$classname"];
			Func<JObject, JObject> lAnswer;
			lock (m_Lock)
			{
				m_Answers.TryGetValue(lClass ?? "", out lAnswer);
			}
			if (lAnswer != null)
			{
				return lAnswer(lRequest);
			}
			switch (lClass)
			{
				case "EvneDor.Ribbit.LoadBalancing.GetServerList":
					lock (m_Lock)
					{
						return Make("EvneDor.Ribbit.LoadBalancing.GetServerListResponse", "serverList", new JArray(ServerList.ToArray()),
							"dateTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockOffsetMillis);
					}
				case "EvneDor.Session.Simple.SimpleSignIn":
					return Make("EvneDor.Session.Simple.SimpleSignInResponse", "NewIdentifier", null,
						"SessionId", Guid.NewGuid().ToString("N"), "SessionHandler", "EvneDorServer");
				case "EvneDor.RealtimeChannel.Connect.GetChannelConnectionInfo":
					return Make("EvneDor.RealtimeChannel.Connect.ChannelConnectionInfo", "ChannelIdentifier", (string)lRequest["ChannelIdentifier"],
						"Hostname", "127.0.0.1", "Port", Channels.Port, "Heartbeat", ChannelHeartbeat);
				case "EvneDor.StaticDataAPI.Core.GetStaticDataRequest":
				case "EvneDor.StaticDataAPI.Core.GetStaticDataRequestIfNewer":
				case "EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampRequest":
					return AnswerStaticData(lClass, lRequest);
				default:
					return Error("The stand-in server does not answer " + (lClass ?? "a request without $classname"));
			}
		}

		private JObject AnswerStaticData(string lClass, JObject lRequest)
		{
			string lName = (string)lRequest["DocumentName"];
			JObject lDocument;
			lock (m_Lock)
			{
				m_Documents.TryGetValue(lName ?? "", out lDocument);
			}
			if (lDocument == null)
			{
				return Error("No static data document named " + lName);
			}
			long lTheirs = lRequest["TimeStamp"] != null && lRequest["TimeStamp"].Type == JTokenType.Integer ? (long)lRequest["TimeStamp"] : long.MinValue;
			bool lSendData = lClass.EndsWith("GetStaticDataRequest") || (lClass.EndsWith("IfNewer") && (long)lDocument["TimeStamp"] > lTheirs);
			JObject lReply = (JObject)lDocument.DeepClone();
			if (!lSendData)
			{
				lReply.Remove("StaticData");
			}
			lReply.AddFirst(new JProperty("$classname", lSendData ? "EvneDor.StaticDataAPI.Core.GetStaticDataResponse" : "EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampResponse"));
			return lReply;
		}

		public static JObject Error(string lMessage)
		{
			return Make("EvneDor.FuzzNetError", "message", lMessage);
		}

		/// <summary>
		/// A reply object: its "$classname" then name/value pairs.
		/// </summary>
		public static JObject Make(string lClassname, params object[] lNamesAndValues)
		{
			JObject lObject = new JObject(new JProperty("$classname", lClassname));
			for (int i = 0; i + 1 < lNamesAndValues.Length; i += 2)
			{
				lObject[(string)lNamesAndValues[i]] = lNamesAndValues[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(lNamesAndValues[i + 1]);
			}
			return lObject;
		}

		internal static JObject ParseObject(string lText)
		{
			try
			{
				JsonTextReader lReader = new JsonTextReader(new StringReader(lText));
				lReader.DateParseHandling = DateParseHandling.None;
				return JToken.ReadFrom(lReader) as JObject;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static void Reply(HttpListenerContext lContext, int lStatus, byte[] lBody, string lObfuscKey)
		{
			lContext.Response.StatusCode = lStatus;
			if (lObfuscKey != null)
			{
				lContext.Response.Headers["OBFUSC"] = lObfuscKey;
			}
			lContext.Response.ContentLength64 = lBody.Length;
			lContext.Response.OutputStream.Write(lBody, 0, lBody.Length);
			lContext.Response.Close();
		}
	}

	/// <summary>
	/// The client's request obfuscation, undone and redone: a key "Z" + 32 hex digits seeds a
	/// xorshift128 keystream (big-endian words) that is XORed over the gzip of the body.
	/// </summary>
	internal static class Obfuscation
	{
		public static string NewKey()
		{
			byte[] lSeed = System.Security.Cryptography.RandomNumberGenerator.GetBytes(16);
			lSeed[0] |= 1;
			return "Z" + Convert.ToHexString(lSeed).ToLowerInvariant();
		}

		public static byte[] Reveal(byte[] lBytes, string lKey)
		{
			lBytes = Xor(lBytes, lKey);
			if (!lKey.StartsWith("Z"))
			{
				return lBytes;
			}
			using (GZipStream lZip = new GZipStream(new MemoryStream(lBytes), CompressionMode.Decompress))
			using (MemoryStream lOut = new MemoryStream())
			{
				lZip.CopyTo(lOut);
				return lOut.ToArray();
			}
		}

		public static byte[] Hide(byte[] lBytes, string lKey)
		{
			if (lKey.StartsWith("Z"))
			{
				using (MemoryStream lOut = new MemoryStream())
				{
					using (GZipStream lZip = new GZipStream(lOut, CompressionMode.Compress))
					{
						lZip.Write(lBytes, 0, lBytes.Length);
					}
					lBytes = lOut.ToArray();
				}
			}
			return Xor(lBytes, lKey);
		}

		private static byte[] Xor(byte[] lBytes, string lKey)
		{
			string lHex = lKey.StartsWith("Z") ? lKey.Substring(1) : lKey;
			int[] lState = new int[4];
			for (int i = 0; i < 4; i++)
			{
				lState[i] = Convert.ToInt32(lHex.Substring(i * 8, 8), 16);
			}
			byte[] lOut = (byte[])lBytes.Clone();
			int lWord = 0;
			for (int i = 0; i < lOut.Length; i++)
			{
				if (i % 4 == 0)
				{
					int lT = lState[0] ^ (lState[0] << 11);
					lState[0] = lState[1];
					lState[1] = lState[2];
					lState[2] = lState[3];
					lState[3] = lState[3] ^ (lState[3] >> 19) ^ (lT ^ (lT >> 8));
					lWord = lState[3];
				}
				lOut[i] ^= (byte)(lWord >> (24 - 8 * (i % 4)));
			}
			return lOut;
		}
	}
}
