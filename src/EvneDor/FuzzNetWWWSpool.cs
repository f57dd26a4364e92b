using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvneDor {
	public class FuzzNetWWWSpool : MonoBehaviour {

		const string PROTOCOL_PREFIX = "http://";
		const string PROTOCOL_PREFIX_SECURE = "https://";
		const string DEFAULT_MAINTENANCE_PENDING_MESSAGE = "Server will go offline for maintenance in %TIMELEFT%";
		const string DEFAULT_MAINTENANCE_ACTIVE_MESSAGE = "Server is currently offline for maintenance.";

		/// <summary>
		/// Static state is shared by every spool; only one request is in flight at a time.
		/// </summary>
		static int lastSelectedServerIndex;
		/// <summary>
		/// Attempt count per endpoint of the current task. It is reset each time a task is
		/// dequeued.
		/// </summary>
		static int[] endpointConnectionAttempts;

		public class WWWTask {
			public static int indexCounter = 0;

			/// <summary>
			/// A process-wide sequence number used only in log messages.
			/// </summary>
			public int index = indexCounter++;

			/// <summary>
			/// Array of endpoints to for failover.
			/// </summary>
			public string[] endPoints;

			/// <summary>
			/// The endpoint-relative path to send requests to.
			/// </summary>
			public string path;
			public byte[] postData;
			public Dictionary<string, string> headers;
			public Action<WWW, bool> onWebRequestFinished;
			public float Timeout = -1;
			public WWW www;
			public float StartTime;
		}

		private static Queue<WWWTask> wwwQueue = new Queue<WWWTask>();
		private static WWWTask currentTask = null;

		private static FuzzNetWWWSpool m_Instance;

		/// <summary>Set to `true` to bypass the webserver Maintenance Mode</summary>
		public static bool BypassMaintenanceMode = false;

		private static string m_MaintenancePendingMessage = "Server will go offline for maintenance in %TIMELEFT%";
		/// <summary>Message that will be appended to the scene when webserver Maintenance password has been issued but is not yet engaged. Use %TIMELEFT% to inject the time left.</summary>
		public static string MaintenancePendingMessage {
			get {
				return m_MaintenancePendingMessage;
			}
			set {
				m_MaintenancePendingMessage = value;
			}
		}

		private static string m_MaintenanceActiveMessage = "Server is currently offline for maintenance.";
		/// <summary>Message that will be appended to the scene when webserver Maintenance password is actively engaged.</summary>
		public static string MaintenanceActiveMessage {
			get {
				return m_MaintenanceActiveMessage;
			}
			set {
				m_MaintenanceActiveMessage = value;
			}
		}

		private static long? m_MaintenanceStartTime;

		/// <summary>
		/// Includes the in-flight request as well as the queued ones.
		/// </summary>
		public static int Count { get { return wwwQueue.Count + (currentTask == null ? 0 : 1); } }

		public static eMaintenanceStatus CurrentMaintenanceStatus {
			get {
				if (m_MaintenanceStartTime.HasValue) {
					// m_MaintenanceStartTime is compared as epoch milliseconds in estimated server
					// time.
					if (m_MaintenanceStartTime > FuzzNetTime.Convert(FuzzNetTime.UtcNow)) {
						return eMaintenanceStatus.Pending;
					}
					else {
						return eMaintenanceStatus.UnderMaintenance;
					}
				}
				return eMaintenanceStatus.None;
			}
		}

		public enum eMaintenanceStatus {
			None,
			Pending,
			UnderMaintenance
		}

		protected GUIStyle m_MaintenanceMessageStyle;
		public void OnGUI() {
			if (m_MaintenanceStartTime.HasValue) {
				// The GUI is laid out for a 1024x576 reference screen and scaled to the real one.
				float widthScale = Screen.width / 1024f;
				float heightScale = Screen.height / 576f;
				GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(widthScale, heightScale, 1));
				long wCurtime = FuzzNetTime.Convert(FuzzNetTime.UtcNow);
				// The 1x1 black background texture is made lazily on the first draw and then
				// reused.
				if (m_MaintenanceMessageStyle.normal.background == null) {
					Texture2D wTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					wTex.SetPixel(0, 0, Color.black);
					wTex.Apply();
					m_MaintenanceMessageStyle.normal.background = wTex;
				}

				string message = m_MaintenanceActiveMessage;
				if (m_MaintenanceStartTime != null && m_MaintenanceStartTime > wCurtime) {
					long wTimeleftMs = (long)m_MaintenanceStartTime - wCurtime;
					// Example: 125000 ms left shows as "2:05".
					long minutes = wTimeleftMs / 1000 / 60;
					long seconds = wTimeleftMs / 1000 % 60;
					message = m_MaintenancePendingMessage.Replace("%TIMELEFT%", minutes + ":" + seconds.ToString("D2"));
				}
				GUI.Label(new Rect(0, 0, 300, 30), message, m_MaintenanceMessageStyle);
			}
		}

		void Awake() {
			m_MaintenanceMessageStyle = new GUIStyle();
			m_MaintenanceMessageStyle.normal = new GUIStyleState() { textColor = Color.yellow, background = null };
			m_MaintenanceMessageStyle.alignment = TextAnchor.MiddleCenter;

			// The newest spool wins: the old instance's GameObject is destroyed. If the manager
			// owns that object, the manager goes with it.
			if (m_Instance != null) {
				Debug.LogError("ASSERT: Reassigning FuzzNetWWWSpool. Is this intentional? Probably not.");
				Destroy(m_Instance.gameObject);
			}

			DontDestroyOnLoad(gameObject);
		}

		void Update() {
			_SpoolUpdate();
		}

		public static void TriggerSpoolUpdateManually() { // special case where the user needs it to update faster than the next Update() cycle
			_SpoolUpdate();
		}

		private static void _SpoolUpdate() {
			if (currentTask == null) {
				if (wwwQueue.Count > 0) {
					currentTask = wwwQueue.Dequeue();
					DebugLog("Unqueuing a request: " + currentTask.index);
					endpointConnectionAttempts = new int[currentTask.endPoints.Length];

					if (!PerformWWWInitiation()) {
						DebugLog("Nulling a request: " + currentTask.index);
						currentTask = null;
					}
				}
			}
			else {
				// Uses unscaled time so pausing or slowing Time.timeScale does not stretch the
				// timeout.
				bool timedOut = currentTask.Timeout > 0 && Time.unscaledTime - currentTask.StartTime > currentTask.Timeout;
				if (currentTask.www.isDone || !string.IsNullOrEmpty(currentTask.www.error) || timedOut) {
					DebugLog("Finished a request: " + currentTask.index);
					// A timeout does not fail over. The callback receives true as its second
					// argument and the task is dropped.
					if (timedOut) {
						if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
							Debug.LogWarning(@"FuzzNetWWWSpool: HTTP Error. Request timed out.");
						}

						// Pass request message to callback
						try {
							currentTask.onWebRequestFinished(currentTask.www, true);
						}
						catch (Exception e) { // Handle exceptions gracefully or user code will kill our system
							Debug.LogException(e);
						}

						DebugLog("After retry, nulling a request: " + currentTask.index);
						currentTask = null;
						return;
					}
					else {
						// Every finished response resets the maintenance state: the header either
						// sets a start time or clears it.
						if (currentTask.www != null && currentTask.www.responseHeaders != null && currentTask.www.responseHeaders.ContainsKey("maintenancepending")) {
							// long.Parse throws on a malformed header value.
							m_MaintenanceStartTime = long.Parse(currentTask.www.responseHeaders["maintenancepending"]);
						}
						else {
							m_MaintenanceStartTime = null;
						}
						if (string.IsNullOrEmpty(currentTask.www.error)) {
							// Pass request message to callback
							try {
								DebugLog("Calling onWebRequestFinished for request: " + currentTask.index);
								currentTask.onWebRequestFinished(currentTask.www, false);
							}
							catch (Exception e) { // Handle exceptions gracefully or user code will kill our system
								Debug.LogException(e);
							}
							currentTask = null;
						}
						else {
							if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
								Debug.LogWarning(@"FuzzNetWWWSpool: HTTP Error. Failing over to another node. (" + currentTask.www.error + ")");
							}
							// A failed request is retried on another endpoint chosen at random,
							// until each endpoint has had RETRIES_PER_NODE attempts.
							if (!PerformWWWInitiation()) {
								if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
									Debug.LogWarning(@"FuzzNetWWWSpool: HTTP Error.  No more nodes to failover on. Passing error back to application. (" + currentTask.www.error + ")");
								}

								// Pass request message to callback
								try {
									currentTask.onWebRequestFinished(currentTask.www, false);
								}
								catch (Exception e) { // Handle exceptions gracefully or user code will kill our system
									Debug.LogException(e);
								}
								DebugLog("After retry, nulling a request: " + currentTask.index);
								currentTask = null;
							}
						}
					}
				}
			}
		}

		public static void SendRequest(string[] endPoints, string path, Action<WWW, bool> onWebRequestFinished, float timeout = -1) {
			wwwQueue.Enqueue(
				new WWWTask {
					endPoints = endPoints,
					path = path,
					onWebRequestFinished = onWebRequestFinished,
					Timeout = timeout
				});
		}

		public static void SendRequest(string[] endPoints, string path, byte[] postData, Action<WWW, bool> onWebRequestFinished, float timeout = -1) {
			wwwQueue.Enqueue(
				new WWWTask {
					endPoints = endPoints,
					path = path,
					onWebRequestFinished = onWebRequestFinished,
					postData = postData,
					Timeout = timeout
				});
		}

		public static void SendRequest(string[] endPoints, string path, byte[] postData, Dictionary<string, string> headers, Action<WWW, bool> onWebRequestFinished, float timeout = -1) {
			var request = new WWWTask {
				endPoints = endPoints,
				path = path,
				onWebRequestFinished = onWebRequestFinished,
				postData = postData,
				headers = headers,
				Timeout = timeout
			};
			wwwQueue.Enqueue(request);
			DebugLog("Queuing a request: " + request.index);
		}

		/// <summary>
		/// Each endpoint gets at most this many attempts per task. Example: 3 endpoints allow up to
		/// 6 attempts in total.
		/// </summary>
		const int RETRIES_PER_NODE = 2;

		/// <summary>
		/// Will select a server node and initiate a WWW request for the current spool subject.
		/// Will create the WWW object using either GET or POST, depending on the data in the currentTask object
		/// </summary>
		/// <returns><c>true</c>, if there are more nodes to retry with, false if all node had failed (past RETRIES_PER_NODE) or if there were unexpected errors.</returns>
		private static bool PerformWWWInitiation() {

			bool moreToTry = false;
			for (int i = 0; i < endpointConnectionAttempts.Length; i++) {
				if (endpointConnectionAttempts[i] < RETRIES_PER_NODE) {
					moreToTry = true;
				}
			}

			if (!moreToTry) {
				return false;
			}

			// The check above guarantees at least one endpoint still under the limit, so this loop
			// ends. An empty endPoints array returns false earlier and never reaches it.
			do {
				lastSelectedServerIndex = UnityEngine.Random.Range(0, currentTask.endPoints.Length);
			} while (endpointConnectionAttempts[lastSelectedServerIndex] >= RETRIES_PER_NODE);

			if (currentTask.postData == null) {
				currentTask.www = new WWW(SanitiseEndpointUrl(currentTask.endPoints[lastSelectedServerIndex] + currentTask.path));
				DebugLog("Started GET for request: " + currentTask.index);
			}
			else if (currentTask.headers == null) {
				currentTask.www = new WWW(SanitiseEndpointUrl(currentTask.endPoints[lastSelectedServerIndex] + currentTask.path), currentTask.postData);
				DebugLog("Started POST (without headers) for request: " + currentTask.index);
			}
			else {
				// The bypass header is only sent on POST requests that carry headers. GET requests
				// and POST requests without headers never get it.
				if (BypassMaintenanceMode) {
					currentTask.headers["maintenance"] = "bypass";
				}

				currentTask.www = new WWW(SanitiseEndpointUrl(currentTask.endPoints[lastSelectedServerIndex] + currentTask.path), currentTask.postData, currentTask.headers);
				DebugLog("Started POST (with headers) for request: " + currentTask.index);
			}
			currentTask.StartTime = Time.unscaledTime;
			endpointConnectionAttempts[lastSelectedServerIndex]++;

			return true;
		}

		private static string SanitiseEndpointUrl(string url) {
			if (url.ToLowerInvariant().StartsWith(PROTOCOL_PREFIX) || url.ToLowerInvariant().StartsWith(PROTOCOL_PREFIX_SECURE)) {
				return url;
			}
			// URLs with no scheme default to plain http.
			return PROTOCOL_PREFIX + url;
		}

		/// <summary>
		/// Log a message. This can be silenced in release builds if needed to.
		/// </summary>
		/// <param name="msg">Message.</param>
		public static void DebugLog(string msg) {
			// silent in prod
		}

		public static void ResetWWWSpoolQueue() {
			if (wwwQueue != null) {
				while (wwwQueue.Count > 0) {
					wwwQueue.Dequeue();
				}
			}
			if (currentTask != null) {
				// The in-flight request keeps running, but its result is thrown away through a
				// callback that does nothing.
				currentTask.onWebRequestFinished = (ignored, timedOut) => { };
			}
		}
	}
}
