/*
 * Handles client networking for the EvneDor API and keeps a persistent anonymous player
 * identifier. AnonymousIdentifierManager stores that identifier in PlayerPrefs and asks the
 * primary ConnectivityMonitor to refresh the session whenever it changes. BasicFuzzNetter batches
 * FuzzNetRequest objects into one JSON body `{"r": [...]}`, posts it to "/api" through
 * FuzzNetWWWSpool, and matches the "r" array in the reply back to the requests by position. It
 * then fills each request's fuzznetResponse or fuzznetError and runs the callbacks.
 * EncryptedFuzzNetter and AuthenticatedFuzzNetter add body scrambling, compression and session
 * headers by overriding header population and byte generation. FuzzNetSerialisable supplies the
 * hand-written JSON writer that every request and response type shares.
 */
namespace EvneDor
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Linq;
	using UnityEngine;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	using Unity.IO.Compression;
	using EvneDor.MiniJSON;

/// <summary>
/// Every member is static, so the identifier and the change callback are shared by the whole
/// process and live across runs through PlayerPrefs.
/// </summary>
public class AnonymousIdentifierManager
{
	public delegate void AnonymousIdentifierChangedCallback();
	/// <summary>
	/// Null means not yet loaded from PlayerPrefs; the getter loads it lazily on first read.
	/// </summary>
	static string _anonymousIdentifier;
	public static AnonymousIdentifierChangedCallback OnAnonymousIdentifierChanged { get; set; }
	/// <summary>
	/// Reading this may write to PlayerPrefs: on first use with no stored value it generates a new
	/// provisional identifier. Assigning through the private setter always marks the identifier as
	/// not provisional.
	/// </summary>
	public static string AnonymousIdentifier {
		get {
			if (_anonymousIdentifier == null) {
				_anonymousIdentifier = PlayerPrefs.GetString ("AnonymousIdentifier", "");
				if (string.IsNullOrEmpty (_anonymousIdentifier)) {
					GenerateNewAnonymousIdentifier ();
				}
			}
			return _anonymousIdentifier;
		}
		private set {
			_SetAnonymousIdentifier (value);
		}
	}
	/// <summary>
	/// Saves immediately so the identifier and its provisional flag survive a crash or quit. The
	/// flag is stored as the strings "true" or "false", which AnonymousIdentifierIsProvisional
	/// compares against.
	/// </summary>
	static void _SetAnonymousIdentifier (string value, bool provisional = false) {
		_anonymousIdentifier = value;
		PlayerPrefs.SetString ("AnonymousIdentifier", _anonymousIdentifier);
		PlayerPrefs.SetString ("AnonymousIdentifierIsProvisional", provisional ? "true" : "false");
		PlayerPrefs.Save ();
	}
	static void GenerateNewAnonymousIdentifier () {
		// Thirty random bytes encode to exactly 40 Base64 characters with no '=' padding, because
		// 30 is a multiple of 3 (30 / 3 * 4 = 40).
		byte[] bytes = new byte[30];

		//generate cryptographically safe byte array to use as bearer ID
		RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider ();
		rand.GetBytes (bytes);

		//convert to a base 64 string to use as your ID.
		_anonymousIdentifier = Convert.ToBase64String (bytes);

		//anonymous identifier should be considered provisional until login or data exchange with server is established
		_SetAnonymousIdentifier (_anonymousIdentifier, true);
	}

	/// <summary>
	/// Adopts the identifier from a social login. The changed-identifier callback and the
	/// completion callback only run after the session refresh completes. If no primary monitor
	/// exists when the identifier differs, neither callback is invoked.
	/// </summary>
	public static void OnSocialNetworkLogin (string Identifier, Action newIdentifierProcessComplete)
	{
		if (Identifier != AnonymousIdentifier) {
			// Goes through the private setter, so the new identifier is persisted and marked
			// non-provisional before the session refresh starts.
			AnonymousIdentifier = Identifier;
			if (ConnectivityMonitor.Primary != null) {
				ConnectivityMonitor monitor = ConnectivityMonitor.Primary.Monitor;
				monitor.RefreshSession ((req) => {
					if (OnAnonymousIdentifierChanged != null) {
						OnAnonymousIdentifierChanged ();
					}
					if (newIdentifierProcessComplete != null) {
						newIdentifierProcessComplete ();
					}
				});
			}
		} else {
			Debug.Log ("[AnonymousIdentifier] Incoming Identifier (from Social Login) is already in place, no session refresh required!");
			if (newIdentifierProcessComplete != null) {
				newIdentifierProcessComplete ();
			}
		}
	}

	/// <summary>
	/// Logging out replaces the identifier with a fresh provisional one, so the next session no
	/// longer carries the social identity. The callback runs after the session refresh, or straight
	/// away when there is no primary monitor.
	/// </summary>
	public static void OnSocialNetworkLogout (Action callback = null)
	{
		GenerateNewAnonymousIdentifier ();
		if (ConnectivityMonitor.Primary != null) {
			ConnectivityMonitor monitor = ConnectivityMonitor.Primary.Monitor;
			monitor.RefreshSession ((req) => {
				if (callback != null) {
					callback ();
				}
			});
			return;
		}
		if (callback != null) {
			callback ();
		}
	}
	
	/// <summary>
	/// Reads PlayerPrefs each time instead of a cached field, so it reflects the most recent
	/// _SetAnonymousIdentifier call. It defaults to false when nothing was ever stored.
	/// </summary>
	public static bool AnonymousIdentifierIsProvisional {
		get {
			return PlayerPrefs.GetString ("AnonymousIdentifierIsProvisional", "false") == "true";
		}
	}

	public static void OnNewIdentifierProvidedByServer (string Identifier) {
		Debug.Log ("[AnonymousIdentifier] New Identifier has been provided by server, clash must have been detected.");
		AnonymousIdentifier = Identifier;
	}

	/// <summary>
	/// Re-assigning the current value routes it through the setter, which rewrites the provisional
	/// flag as "false" without changing the identifier.
	/// </summary>
	internal static void ConfirmProvisionalIdentifier()
	{
		//this just forces the casing need by the property.
		AnonymousIdentifier = AnonymousIdentifier;
	}
}


/// <summary>
/// Sends batches of requests and routes the results. The path is: Send, then optional pre-send
/// hook, then header and body build, then spool request, then timeout/response/HTTP-error handler,
/// then optional response hook, then HandleCallbacks.
/// </summary>
public class BasicFuzzNetter
{
	/// <summary>
	/// Sent to the server as its integer value in the "errormode" header, so THROW_ERROR becomes
	/// "0" and REPORT_ERROR becomes "1".
	/// </summary>
	public enum ErrorMode {
		THROW_ERROR = 0, 
		REPORT_ERROR, 
	};
	public delegate void HttpErrorCallbackDelegate (WWW www);
	/// <summary>
	/// The hook receives the batch plus a continuation; it must call the continuation itself, or
	/// the per-request callbacks never run.
	/// </summary>
	public delegate void AllRequestResponsesDelegate (FuzzNetRequest[] request, HandleCallbacksDelegate continueProcessingCallback);
	public delegate void AllRequestsPreSendDelegate (FuzzNetRequest[] request, HandleCallbacksDelegate continueProcessingCallback);

	public List<string> endPointUrls { get; set; }
	
	public string ClientVersion;
	public string ClientPlatform;
	public string ClientBuildType;
	public string ClientLocale;

	private string requiredClientVersion;

	protected ConnectivityMonitor connectivityMonitor; 
	protected string m_ForcedEndPoint;

	/// <summary>
	/// A negative value is passed through to FuzzNetWWWSpool for every /api request.
	/// </summary>
	public float RequestTimeout = -1.0f;

	[System.Serializable]
	public class Options
	{
		public ErrorMode errorMode;
		/// <summary>
		/// When true, timeouts and HTTP failures are written into each request's fuzznetError so
		/// callbacks still fire. When false, those requests end with neither response nor error and
		/// HandleCallbacks skips them.
		/// </summary>
		public bool networkErrorAsFuzzNetError;
	}

	private HttpErrorCallbackDelegate httpErrorCallback;
	private Action<FuzzNetRequest> defaultFuzzNetErrorCallback_;
	public Options defaultOptions { get; set; }
	public Action<FuzzNetRequest> defaultFuzzNetErrorCallback { get { return defaultFuzzNetErrorCallback_;} }
	protected AllRequestResponsesDelegate _OnResponseReceivedForRequests;
	/// <summary>
	/// Holds at most one handler: adding replaces any existing one, with an error log, and removing
	/// clears it regardless of which handler is passed.
	/// </summary>
	public event AllRequestResponsesDelegate OnResponseReceivedForRequests
	{
		add {
			if (_OnResponseReceivedForRequests != null) Debug.LogError ("[FuzzNet] OnResponseReceivedForRequests is being set, but it is not null! Replacing existing callback...");
			_OnResponseReceivedForRequests = value;
		}
		remove {
			_OnResponseReceivedForRequests = null;
		}
	}

	protected AllRequestsPreSendDelegate _OnRequestsPreSend;
	public event AllRequestsPreSendDelegate OnRequestsPreSend
	{
		add {
			if (_OnRequestsPreSend != null) Debug.LogError ("[FuzzNet] OnRequestsPreSend is being set, but it is not null! Replacing existing callback...");
			_OnRequestsPreSend = value;
		}
		remove {
			_OnRequestsPreSend = null;
		}
	}

	/// <summary>
	/// Maps the runtime platform to a platform string, with any unlisted platform reported as
	/// "ios". It then asks the server for the minimum client version and creates the connectivity
	/// monitor that Update and Destroy drive.
	/// </summary>
	public BasicFuzzNetter (List<string> endPointUrls, int lPollingIntervalInSeconds = 30)
	{
		this.endPointUrls = endPointUrls;
		defaultOptions = new Options();
		defaultOptions.errorMode = ErrorMode.THROW_ERROR;

		switch (Application.platform) {
		case RuntimePlatform.IPhonePlayer:
			ClientPlatform = "ios";
			break;
		case RuntimePlatform.Android:
			ClientPlatform = "android";
			break;
		case RuntimePlatform.WebGLPlayer:
			ClientPlatform = "webgl";
			break;
		default:
			ClientPlatform = "ios";
			break;
		}

		string[] urlsToUse = endPointUrls.ToArray ();
		if (!string.IsNullOrEmpty (m_ForcedEndPoint)) {
			urlsToUse = new string[1] { m_ForcedEndPoint };
		}
		// Asynchronous; until it completes requiredClientVersion stays null. On failure it becomes
		// "0", so no version is enforced.
		FuzzNetWWWSpool.SendRequest (urlsToUse, "/required-client-version/" + ClientPlatform, (www, timedOut) => {
			if (string.IsNullOrEmpty (www.error)) {
				requiredClientVersion = www.text;
				Debug.Log ("[FuzzNet] Minimum Client Version for platform '" + ClientPlatform + "' is " + requiredClientVersion);
			} else {
				// hopefully there will be other connectivity succeses eventually.
				requiredClientVersion = "0";
				Debug.LogError ("[FuzzNet] Could not get required client version from fuzznet!");

			}
		}, -1.0f);

		connectivityMonitor = new ConnectivityMonitor (this, lPollingIntervalInSeconds);
	}
	/// <summary>
	/// Runs the full base constructor first, including the version request, and only then replaces
	/// the default options.
	/// </summary>
	public BasicFuzzNetter (List<string> endPointUrls, Options defaultOptions, int lPollingIntervalInSeconds = 30) : 
		this (endPointUrls, lPollingIntervalInSeconds)
	{
		this.defaultOptions = defaultOptions;
	}

	virtual internal void Update ()
	{
		if (connectivityMonitor != null)
			connectivityMonitor.Update ();
	}

	virtual internal void Destroy ()
	{
		if (connectivityMonitor != null)
			connectivityMonitor.Destroy ();
	}

	public void SafelyAddEndpoint (string endpointkey)
	{
		foreach (string endpoint in endPointUrls)
		{
			if (endpoint.ToLowerInvariant () == endpointkey.ToLowerInvariant ())
				return;
		}
		endPointUrls.Add (endpointkey);
	}

	public void Send (FuzzNetRequest request)
	{
		Send (new FuzzNetRequest[] { request }, null);
	}

	public void Send (FuzzNetRequest request, Options options)
	{
		Send (new FuzzNetRequest[] { request }, options);
	}

	public delegate void HandleCallbacksDelegate (FuzzNetRequest[] requests);

	/// <summary>
	/// A null options argument means defaultOptions, and the same options object is used for
	/// headers and for every result handler in this batch.
	/// </summary>
	public virtual void Send (FuzzNetRequest[] incomingRequests, Options options)
	{
		if (options == null) {
			options = defaultOptions;
		}

		// this little sub method is here in case anything wants to put some delay of their own before the send takes place
		// eg for profiling, delaying the proper start of the serveritem, etc.
		// in general it should remain a blind grapper
		HandleCallbacksDelegate actuallySend = (requests) => {
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			// Headers are built before the body bytes. EncryptedFuzzNetter relies on this order so
			// that the key it advances here is the same key GenerateRequestBytes uses.
			PopulateRequestHeaders (headers, options);

			StringBuilder requestString = new StringBuilder ();
			requestString.Append ("{\"r\": [");
			foreach (FuzzNetRequest request in requests) {
				// Compares by reference, so a comma goes before every element except the first. If
				// the same request object appeared twice, its second copy would get no comma.
				if (request != requests [0]) {
					requestString.Append (",");
				}
				requestString.Append (request.Serialise ());

				//This request is now shedading the data it received.
				request.fuzznetError = null;
				request.fuzznetResponse = null;
			}
			requestString.Append ("]}");
			
			// A set m_ForcedEndPoint overrides the whole endpoint list with that single URL.
			string[] urlsToUse = endPointUrls.ToArray ();
			if (!string.IsNullOrEmpty (m_ForcedEndPoint)) {
				urlsToUse = new string[1] { m_ForcedEndPoint };
			}

			FuzzNetWWWSpool.SendRequest (urlsToUse, "/api", GenerateRequestBytes (requestString.ToString ()), headers, (www, timedOut) => {
				if (timedOut) {
					HandleTimeout (www, requests, options);
				} else if (string.IsNullOrEmpty (www.error)) {
					HandleResponses (www, requests, options);
				} else {
					HandleHTTPError (www, requests, options);
				}
				// The response hook can delay or wrap delivery, but it is handed HandleCallbacks
				// as the continuation that finally notifies each request.
				if (_OnResponseReceivedForRequests != null) {
					_OnResponseReceivedForRequests (requests, HandleCallbacks);
				} else {
					HandleCallbacks (requests);
				}
			}, RequestTimeout);
		};
		
		if (_OnRequestsPreSend != null) {
			_OnRequestsPreSend (incomingRequests, actuallySend);
		} else {
			actuallySend (incomingRequests);
		}
	}

	virtual protected byte[] GenerateRequestBytes (string requestString)
	{
		UTF8Encoding encoding = new UTF8Encoding ();
		return encoding.GetBytes (requestString);
	}
	
	/// <summary>
	/// Cancelled requests and requests with neither result nor error are skipped. Otherwise the
	/// request's own callback runs first, and then, for errors only, the shared default error
	/// callback.
	/// </summary>
	protected void HandleCallbacks (FuzzNetRequest[] requests)
	{
		for (int i = 0; i < requests.Length; i++) {
			if (requests [i].Cancelled)
				continue;
						
			if (requests [i].fuzznetError == null && requests [i].fuzznetResponse == null) {
				// Request was aborted and is now a noop.
				Debug.LogWarning ("[FuzzNet] FuzzNetResponse is empty and no FuzzNetError generated. Skipping callback.");
				continue;
			}
			
			if (requests [i].fuzznetRequestCompleteCallback != null) {
				requests [i].fuzznetRequestCompleteCallback (requests [i]);
			}
			
			if (requests [i].fuzznetError != null) {
				if (defaultFuzzNetErrorCallback != null) {
					defaultFuzzNetErrorCallback (requests [i]);
				}
			}
			
		}
	}
	
	virtual public void HandleResponses (WWW www, FuzzNetRequest[] requests, Options options)
	{
		HandleResponses (www.text, requests, options);
	}

	/// <summary>
	/// Responses are matched to requests by array position, so the server must answer in the same
	/// order the requests were serialised. A parse failure or a missing "r" array gives every
	/// request in the batch the same error object.
	/// </summary>
	virtual public void HandleResponses (string responseString, FuzzNetRequest[] requests, Options options)
	{
		// deserialise response
		// foreach one, match up to relevant object
		// check error / non-error callback.

		Dictionary<string, object> response = Json.Deserialize (responseString) as Dictionary<string, object>;
		if (response == null) {
			Debug.LogError ("[FuzzNet] Fatal Error: Returned data is not JSON parsable. " + responseString);
			FillRequestsWithErrors ("Fatal Error: Returned data is not JSON parsable.", requests);
			return;
		}
		
		List<object> responses = response ["r"] as List<object>;
		if (responses == null) {
			Debug.LogError ("[FuzzNet] Fatal Error: Returned JSON is not in correct format, must have a root array called r. " + responseString);
			
			FillRequestsWithErrors ("Fatal Error: Returned JSON is not in correct format.", requests);
			return;
		}
		
		int i = 0;
		foreach (Dictionary<string, object> thedata in responses) {
			// "$classname" selects the concrete response type through FuzzNetObjectCreator. An
			// unknown name turns only that slot into an error and still advances i, so later
			// responses stay aligned.
			FuzzNetResponse result = (FuzzNetResponse)FuzzNetObjectCreator.CreateObject ((string)thedata ["$classname"]);
			if (result == null) {
				Debug.LogError ("[FuzzNet] Server Error: " + (string)thedata ["$classname"] + " is not a valid return type.");
				requests [i].fuzznetError = new FuzzNetError ();
				requests [i].fuzznetError.message = "Server Error: " + (string)thedata ["$classname"] + " is not a valid return type.";
				requests [i].fuzznetResponse = null;
				i++;
				continue;
			}
			
			result.Deserialise (thedata);
			
			// A FuzzNetError is stored as the error and clears the response.
			// SessionAuthenticationError messages are logged only inside the editor, while other
			// server errors are always logged as warnings.
			if (result is FuzzNetError) {
				requests [i].fuzznetError = (FuzzNetError)result;
				requests [i].fuzznetResponse = null;
				if (result is SessionAuthenticationError) {
					if (Application.platform == RuntimePlatform.OSXEditor ||
						Application.platform == RuntimePlatform.WindowsEditor) {
						Debug.LogWarning ("[FuzzNet] SessionAuthenticationError message: " + requests [i].fuzznetError.message);
					}
				} else {
					Debug.LogWarning ("[FuzzNet] Server FuzzNetError message: " + requests [i].fuzznetError.message);
				}
			} else {
				requests [i].fuzznetError = null;
				requests [i].fuzznetResponse = result;
			}
			i++;
		}
	}
	
	/// <summary>
	/// Every request receives a reference to one shared FuzzNetError instance.
	/// </summary>
	private void FillRequestsWithErrors (string errorString, FuzzNetRequest[] requests)
	{
		FuzzNetError error = new FuzzNetError ();
		error.message = errorString;
		for (int i = 0; i < requests.Length; i++) {
			requests [i].fuzznetError = error;
		}
	}
	
	/// <summary>
	/// The registered HTTP error callback replaces the default log; the request errors are set
	/// first, so callbacks see them afterwards.
	/// </summary>
	virtual public void HandleHTTPError (WWW www, FuzzNetRequest[] requests, Options options)
	{
		if (options.networkErrorAsFuzzNetError) {
			FuzznetNetworkAccessError error = new FuzznetNetworkAccessError ();
			error.message = www.error;
			foreach (FuzzNetRequest request in requests) {
				request.fuzznetError = error;
			}
		}

		if (httpErrorCallback != null) {
			httpErrorCallback (www);
		} else {
			Debug.LogError ("[FuzzNet] Uncaught WWW Error: " + www.error);
		}
	}

	/// <summary>
	/// A timeout only becomes a request error when networkErrorAsFuzzNetError is set; nothing is
	/// logged here.
	/// </summary>
	virtual public void HandleTimeout (WWW www, FuzzNetRequest[] requests, Options options)
	{
		if (options.networkErrorAsFuzzNetError) {
			FuzznetNetworkAccessError error = new FuzznetNetworkAccessError ();
			error.message = "Timed Out";
			foreach (FuzzNetRequest request in requests) {
				request.fuzznetError = error;
			}
		}
	}

	/// <summary>
	/// Uses the indexer rather than Add, so overrides can rewrite any key. Client fields left null
	/// are simply left out of the headers.
	/// </summary>
	virtual public void PopulateRequestHeaders (Dictionary<string, string> headers, Options options)
	{
		headers ["errormode"] = ((int)options.errorMode).ToString ();

		if (this.ClientVersion != null) {
			headers ["clientversion"] = this.ClientVersion;
		}
		
		if (this.ClientPlatform != null) {
			headers ["clientplatform"] = this.ClientPlatform;
		}
		
		if (this.ClientBuildType != null) {
			headers ["clientbuildtype"] = this.ClientBuildType;
		}
		
		if (this.ClientLocale != null) {
			headers ["clientlocale"] = this.ClientLocale;
		}
	}
}

/// <summary>
/// Scrambles request bodies with a keystream from FuzzNetRandom. A per-request seed string is sent
/// in the "obfusc" header, and any reply carrying an OBFUSC header is unscrambled with the seed the
/// server returns there.
/// </summary>
public class EncryptedFuzzNetter : BasicFuzzNetter
{
	public bool EncryptionEnabled;
	private FuzzNetRandom ObfuscKeyGenerator = new FuzzNetRandom ();

	public EncryptedFuzzNetter (List<string> endPointUrls, Options defaultOptions) : 
		base (endPointUrls, defaultOptions, 30)
	{
		SeedObfuscKeyGenerator();
	}

	/// <summary>
	/// Seeds from the clock's tick count split into its low and high 32-bit halves. The product and
	/// difference wrap silently under the default unchecked arithmetic.
	/// </summary>
	private void SeedObfuscKeyGenerator ()
	{
		var ticks = System.DateTime.Now.Ticks;
		var upper = (int)((ticks >> 32) & (0xFFFFFFFF));
		var lower = (int)((ticks >> 0) & (0xFFFFFFFF));
		
		ObfuscKeyGenerator.ReSeed (new int[] { lower, upper, lower*upper, lower-upper });
	}

	override public void HandleResponses (WWW www, FuzzNetRequest[] requests, Options options)
	{
		byte[] bytes = www.bytes;

		// Replies without the OBFUSC header are decoded as plain UTF-8.
		if (www.responseHeaders.ContainsKey ("OBFUSC")) {
			bytes = Encrypt (bytes, www.responseHeaders ["OBFUSC"], CompressionMode.Decompress);
		}
		UTF8Encoding encoding = new UTF8Encoding ();

		HandleResponses (encoding.GetString (bytes), requests, options);
	}

	/// <summary>
	/// The leading "Z" tells Encrypt to gzip the body as well as scramble it.
	/// </summary>
	virtual protected string GetEncryptionKey()
	{
		return "Z" + ObfuscKeyGenerator.ExportSeedHash();
	}

	protected override byte[] GenerateRequestBytes (string requestString)
	{
		var requestBytes = base.GenerateRequestBytes(requestString);

		if (EncryptionEnabled) {
			requestBytes = Encrypt (requestBytes, GetEncryptionKey(), CompressionMode.Compress);
		}

		return requestBytes;
	}

	/// <summary>
	/// Runs in both directions. For Compress it gzips first and then XORs; for Decompress it XORs
	/// and then gunzips. The keystream is re-derived from the key, so applying the XOR again with
	/// the same key restores the bytes.
	/// </summary>
	private byte[] Encrypt (byte[] bytes, string key, CompressionMode compressionMode)
	{
		bool useCompression = false;

		// Only a "Z" prefix turns on compression; the prefix is removed before seeding, so the
		// seed string itself never includes it.
		if (key.StartsWith("Z")) {
			key = key.Substring (1);
			useCompression = true;
		}

		FuzzNetRandom loRandomGen = new FuzzNetRandom();
		loRandomGen.ReSeed (key);

		if (useCompression && compressionMode == CompressionMode.Compress) {
			using (MemoryStream output = new MemoryStream ()) {
				using (GZipStream zip = new GZipStream (output, compressionMode)) {
					zip.Write (bytes, 0, bytes.Length);
				}
				bytes = output.ToArray ();
			}
		}
		{
			byte [] keyBytes = null;
			
			// Draws four fresh key bytes at every index divisible by 4. For a 6-byte body, draws
			// happen at indexes 0 and 4, and byte 5 is XORed with the second byte of the second
			// draw.
			for (int LoopCount = 0; LoopCount < bytes.Length; LoopCount++) {
				if (LoopCount%4 == 0) {
					keyBytes = loRandomGen.NextAsBytes();
				}
				
				// Writes over the input array in place, so when no compression step replaced it,
				// the caller's array is changed.
				bytes[LoopCount] = (byte)(bytes[LoopCount] ^ (keyBytes[LoopCount%4])); 
			}
		}
		
		if (useCompression && compressionMode == CompressionMode.Decompress) {
			using (MemoryStream input = new MemoryStream (bytes)) {
				using (GZipStream zip = new GZipStream (input, compressionMode)) {
					// Grows the output by copying into a new array after every 1024-byte read,
					// until Read returns 0.
					bytes = new byte[0];
					byte[] buffer = new byte[1024];
					int read;
					
					while ((read = zip.Read (buffer, 0, buffer.Length)) > 0) {
						byte[] newbytes = bytes;
						bytes = new byte[newbytes.Length + read];
						Array.Copy (newbytes, bytes, newbytes.Length);
						Array.Copy (buffer, 0, bytes, newbytes.Length, read);
					}
				}
			}
		}
		return bytes;
	}
	
	public override void PopulateRequestHeaders (Dictionary<string, string> headers, Options options)
	{
		base.PopulateRequestHeaders (headers, options);

		// Advances the generator once per request so each batch gets a different key.
		// GetEncryptionKey is then read again in GenerateRequestBytes without advancing, so the
		// header and the body agree.
		ObfuscKeyGenerator.Next();
		if (EncryptionEnabled)
			headers ["obfusc"] = GetEncryptionKey();
	}
}
	
public class AuthenticatedFuzzNetter : EncryptedFuzzNetter
{
	public AuthenticatedFuzzNetter(List<string> endPointUrls, Options defaultOptions) : base (endPointUrls, defaultOptions)
		{ }
		
	/// <summary>
	/// When null, no session headers are sent.
	/// </summary>
	public SelnoRelSession Session { get; set; }
	
	/// <summary>
	/// The base headers, including the advanced "obfusc" key, are added before the session fields.
	/// </summary>
	override public void PopulateRequestHeaders (Dictionary<string, string> headers, Options options)
	{
		base.PopulateRequestHeaders (headers, options);

		if (this.Session != null) {
			headers ["sessionid"] = this.Session.SessionId;
			headers ["sessionhandler"] = this.Session.SessionHandler;
		}
	}
}


///////////////////////////////////////////////////////// BOILERPLATE /////////////////////////////////////////////////////////

public abstract class FuzzNetSerialisable 
{
	protected abstract void SerialiseMembers (Dictionary<string, object> json);
	public abstract void Deserialise (Dictionary<string, object> json);
	
	/// <summary>
	/// Writes one value as JSON text. Strings get backslash, quote, newline, return and tab
	/// escaped; floats are widened to double and printed with invariant culture. Arrays and
	/// List&lt;object&gt; become JSON arrays, nested serialisable types serialise themselves, and
	/// any other value falls back to an invariant-culture Convert.ToString.
	/// </summary>
	protected void ParseJSONValueElement (StringBuilder output, object value)
	{
		if (value == null) {
			output.Append ("null");
		} else if (value is string) {
			string escapedString = value.ToString ()
													.Replace ("\\", "\\\\")
													.Replace ("\"", "\\\"")
													.Replace ("\n", "\\n")
													.Replace ("\r", "\\r")
													.Replace ("\t", "\\t");
			output.Append ("\"" + escapedString + "\"");
		} else if (value is bool) {
			output.Append (((bool)value) ? "true" : "false");
		} else if (value is float) {
			output.Append (((double)(float)value).ToString (System.Globalization.CultureInfo.InvariantCulture));
		} else if (value.GetType ().IsArray || value is List<object>) {
			if (value is List<object>) {
				value = (value as List<object>).ToArray ();
			}
			output.Append ("[");
			object[] array = ((Array)value).Cast<object> ().ToArray ();
			for (int j=0; j<array.Length; j++) {
				if (j > 0) {
					output.Append (",");
				}
				ParseJSONValueElement (output, array [j]);
			}
			output.Append ("]");
		} else if (value is EvneDorSerialisable) {
			// Checked before FuzzNetSerialisable, so a type matching both is written by
			// SelnoRelFullSerialiserBridge.
			output.Append (SelnoRelFullSerialiserBridge.Serialise (value));
		} else if (value is FuzzNetSerialisable) {
			output.Append (((FuzzNetSerialisable)value).Serialise ());
		} else if (value is Dictionary<string, object>) {
			Dictionary<string, object> dictionary = (Dictionary<string, object>)value;
			output.Append ("{");
			for (int j=0; j<dictionary.Count; j++) {
				if (j > 0) {
				output.Append (",");
				}
				// Keys are written without escaping, unlike string values.
				output.Append ("\"" + dictionary.Keys.ToArray () [j] + "\" : ");
				ParseJSONValueElement (output, dictionary.Values.ToArray() [j]);
			}
			output.Append ("}");
		} else {
			output.Append (Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Subclasses fill the dictionary through SerialiseMembers; without a "$classname" entry it
	/// throws, because the server and FuzzNetObjectCreator pick the type from that name. Entries
	/// are written in the dictionary's enumeration order, separated by ",\r\n".
	/// </summary>
	public string Serialise ()
	{
		Dictionary<string, object> json = new Dictionary<string, object> ();
		SerialiseMembers (json);

		if (!json.ContainsKey ("$classname")) {
			throw new Exception("$classname not set on FuzzNetSerialisable object. Possibly a FuzzNetSerialisable with no representation in FuzzNetGeneratedClasses.");
		}
		StringBuilder output = new StringBuilder ("{");
		String[] keys = json.Keys.ToArray ();
		object[] values = json.Values.ToArray ();

		for (int i=0; i<json.Count; i++) {
			output.Append (((i > 0) ? ",\r\n" : "") + "\"" + keys [i] + "\": ");
			ParseJSONValueElement (output, values [i]);
		}
		output.Append ("}");
		return output.ToString ();
	}
}
	
/// <summary>
/// Base for request and response types with no fields of its own; its empty overrides let
/// subclasses call base safely.
/// </summary>
public class FuzzNetObject : FuzzNetSerialisable
{
	protected override void SerialiseMembers (Dictionary<string, object> json)
	{
	}
	
	public override void Deserialise (Dictionary<string, object> json)
	{
	}
}
	
public class FuzzNetResponse : FuzzNetObject
{
}
	
/// <summary>
/// The type name written to "$classname" is the one the response reader uses to recognise server
/// errors.
/// </summary>
public class FuzzNetError : FuzzNetResponse
{
	public String message;
	
	protected override void SerialiseMembers (Dictionary<string, object> json)
	{
		base.SerialiseMembers (json);

		json ["$classname"] = "EvneDor.FuzzNetError";
		json ["message"] = message;
	}
	
	public override void Deserialise (Dictionary<string, object> json)
	{
		// A missing "message" key leaves whatever GetValueOrDefault returns for String.
		message = json.GetValueOrDefault<String> ("message");
		base.Deserialise (json);
	}
}
	
/// <summary>
/// Created locally for timeouts and HTTP failures when networkErrorAsFuzzNetError is set, so
/// callers can tell transport failures apart from errors returned by the server.
/// </summary>
public class FuzznetNetworkAccessError : FuzzNetError
{
}
}
