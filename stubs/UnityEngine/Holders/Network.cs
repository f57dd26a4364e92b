// Stand-in for UnityEngine (engine): WWW, real HTTP through the framework's HttpClient (GET, or POST when there is a body),
// usable as a coroutine yield; UnityEngine.Networking (UnityWebRequest) is there for the game's using directive.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly object m_Lock = new object();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		/// <summary>Starts the request at once: a POST with the body when there is one, else a GET.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage lRequest;
			try
			{
				lRequest = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					lRequest.Content = new ByteArrayContent(postData);
					lRequest.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> kv in headers)
					{
						if (lRequest.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							lRequest.Content.Headers.Remove(kv.Key);
							lRequest.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
						else
							lRequest.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				}
			}
			catch (Exception e)
			{
				Finish(null, null, e.Message);
				return;
			}
			Send(lRequest);
		}

		async void Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage lResponse = await s_Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
				{
					byte[] lBytes = await lResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> lHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					lHeaders["STATUS"] = "HTTP/" + lResponse.Version + " " + (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> kv in lResponse.Headers)
						lHeaders[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> kv in lResponse.Content.Headers)
						lHeaders[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					string lError = lResponse.IsSuccessStatusCode ? null : (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
					Finish(lBytes, lHeaders, lError);
				}
			}
			catch (Exception e)
			{
				Finish(null, null, m_Cancel.IsCancellationRequested ? "Aborted" : (e.InnerException ?? e).Message);
			}
			finally
			{
				request.Dispose();
			}
		}

		void Finish(byte[] bytes, Dictionary<string, string> headers, string error)
		{
			lock (m_Lock)
			{
				m_Bytes = bytes ?? new byte[0];
				m_Headers = headers ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				m_Error = error;
			}
			m_Done = true;
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Only ever 0 or 1 here, with no values in between while the body downloads, unlike
		/// Unity's WWW, which reports fractional download progress.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public override bool keepWaiting { get { return !m_Done; } }

		/// <summary>Null when the response was 2xx, else "&lt;code&gt; &lt;reason&gt;" or the failure's message.</summary>
		public string error { get { lock (m_Lock) return m_Done ? m_Error : null; } }
		public byte[] bytes { get { lock (m_Lock) return m_Bytes; } }
		public string text { get { return m_Done ? System.Text.Encoding.UTF8.GetString(bytes) : ""; } }

		/// <summary>Header names in upper case, as Unity gives them, looked up in any case, with the status line under STATUS.</summary>
		public Dictionary<string, string> responseHeaders { get { lock (m_Lock) return m_Headers; } }

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					if (m_Done)
						m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		/// <summary>
		/// Returns the same readable texture as texture, unlike Unity, whose textureNonReadable
		/// gives a texture that is not readable from script.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex != null)
				tex.LoadImage(bytes);
		}

		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
