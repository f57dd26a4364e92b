using UnityEngine;

namespace EvneDor {
	/// <summary>
	/// Manages FuzzNet Api level definitions and setup.
	/// </summary>
	public class FuzzNetterManager : MonoBehaviour {
		private static FuzzNetterManager m_Instance;
		private bool m_UseEncryption = false;

		[SerializeField]
		private FuzzNetterDefinitions m_FuzznetConnections;
		private bool m_Initialized = false;
		private bool m_Encrypt = false;

		/// <summary>
		/// The instance of the FuzzNetterManager.  <remarks>Note: this will create an instance if it does not already exist.</remarks>
		/// </summary>
		public static FuzzNetterManager Instance {
			get {
				// FindObjectOfType lets a manager already placed in a scene be reused before a new
				// GameObject is made.
				if (m_Instance == null) {
					m_Instance = FindObjectOfType<FuzzNetterManager>();
					if (m_Instance == null) {
						// create instance
						GameObject wObj = new GameObject("FuzzNet");
						m_Instance = wObj.AddComponent<FuzzNetterManager>();
					}
				}
				// Covers both a manager found before its Awake ran and one added here, since
				// AddComponent runs Awake, which sets m_Instance.
				if (!m_Instance.m_Initialized)
					m_Instance._Init();
				return m_Instance;
			}
		}

		/// <summary>
		/// The type of build as defined in BuildConfig.cs
		/// </summary>
		public string ClientBuildType { get; private set; }
		/// <summary>
		/// The version string of the app as defined in BuildConfig.cs.  This is not the FuzzNet version string.
		/// </summary>
		public string AppVersion { get; private set; }

		/// <summary>
		/// Toggles whether FuzzNet encrypts traffic between the client and the server.
		/// </summary>
		public bool UsingEncryption {
			set {
				// The value is pushed to every connection already built. Connections built later
				// take it through Init.
				m_UseEncryption = value;
				if (m_FuzznetConnections != null) {
					for (int i = 0; i < m_FuzznetConnections.GetFuzzNetterCount(); i++) {
						if (m_FuzznetConnections.GetFuzzNetter(i).m_FuzzNetter != null) {
							m_FuzznetConnections.GetFuzzNetter(i).m_FuzzNetter.EncryptionEnabled = m_UseEncryption;
						}
					}
				}
			}
			get {
				return m_UseEncryption;
			}
		}

		/// <summary>
		/// Should the FuzzNetter use the Dev seed server list (is <see langword="true"/>) or the Live seed server list (is <see langword="false"/> ).
		/// </summary>
		public bool UseDevServer { get; private set; }
		public string ServerType { get { return UseDevServer ? "Dev" : "Live"; } }

		/// <summary>
		/// Gets the FuzzNetter object of the given name
		/// </summary>
		/// <value>The FuzzNetter object of the given name.</value>
		/// <param name="lName">The name of the FuzzNetter connection object defined in the Editor</param>
		public AuthenticatedFuzzNetter this[string lName] {
			get {
				return GetFuzzNetter(lName);
			}
		}

		void Awake() {
			if (m_Instance == null) {
				// The first manager to wake becomes the singleton. Any later one destroys itself.
				m_Instance = this;
				_Init();
			}
			else if (this != m_Instance) {
				Debug.Log(@"FuzzNetterManager already exists. Destroying new duplicate.");
				Destroy(gameObject);
			}
		}

		void Update() {
			// Init ran on every entry once m_Initialized is set, so every m_FuzzNetter is non-null
			// here.
			if (m_Initialized && m_FuzznetConnections != null && m_FuzznetConnections.GetFuzzNetterCount() > 0) {
				for (int i = 0; i < m_FuzznetConnections.GetFuzzNetterCount(); i++) {
					m_FuzznetConnections.GetFuzzNetter(i).m_FuzzNetter.Update();
				}
			}
		}

		void OnDestroy() {
			Debug.LogWarning(@"FuzzNetterManager is being destroyed, cleaning up associated FuzzNetters.");
			if (m_Instance == this && m_FuzznetConnections != null && m_FuzznetConnections.GetFuzzNetterCount() > 0) {
				for (int i = 0; i < m_FuzznetConnections.GetFuzzNetterCount(); i++) {
					Debug.LogWarning(@"Destroying FuzzNetter: " + m_FuzznetConnections.GetFuzzNetter(i).Name);
					// If initialization never finished, m_FuzzNetter is null and is skipped.
					if (m_FuzznetConnections.GetFuzzNetter(i).m_FuzzNetter != null)
						m_FuzznetConnections.GetFuzzNetter(i).m_FuzzNetter.Destroy();
				}
			}
		}

		/// <summary>
		/// Clearing the flag forces _Init to read BuildConfig again and rebuild every connection
		/// from the definitions asset.
		/// </summary>
		public void Reinitialize() {
			m_Initialized = false;
			_Init();
		}

		private void _Init() {
			if (Application.isPlaying)
				DontDestroyOnLoad(gameObject);

			if (!m_Initialized) {
				bool wVariablesLocated = false;
				// BuildConfig is looked up by name through reflection, so this assembly needs no
				// compile-time reference to it. The first assembly defining it wins.
				System.Reflection.Assembly[] wAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();

				foreach (var wAssembly in wAssemblies) {
					System.Type wBuildConfigType = wAssembly.GetType("BuildConfig");
					if (wBuildConfigType != null) {
						System.Reflection.MethodInfo wGetMethod = wBuildConfigType.GetMethod("GetData");
						if (wGetMethod != null) {
							ClientBuildType = wGetMethod.Invoke(null, new object[] { "ClientBuildType" }) as string;
							// bool.Parse throws if GetData returns null or text other than true or
							// false, and that exception ends initialization.
							UseDevServer = bool.Parse(wGetMethod.Invoke(null, new object[] { "FuzzNetUseDevServer" }) as string);
							AppVersion = wGetMethod.Invoke(null, new object[] { "AppVersion" }) as string;
							UsingEncryption = bool.Parse(wGetMethod.Invoke(null, new object[] { "FuzzNetUseEncryption" }) as string);
							wVariablesLocated = true;
							break;
						}
					}
				}

				if (!wVariablesLocated) {
					Debug.LogError(@"Unable to locate BuildConfig.GetData in any available assembly, fuzznet will initialize with default settings.");
					// The fallback points at the dev seed list. Encryption keeps whatever value it
					// already had.
					UseDevServer = true;
					ClientBuildType = "Default";
					AppVersion = "0.0.0";
				}

				FuzzNetWWWSpool wSpool = GameObject.FindObjectOfType<FuzzNetWWWSpool>();
				if (wSpool == null) {
					// The request spool has to exist before any connection can queue work, so it
					// is added to this object when the scene has none.
					wSpool = this.gameObject.AddComponent<FuzzNetWWWSpool>();
				}

				m_FuzznetConnections = Resources.Load<FuzzNetterDefinitions>(FuzzNetterDefinitions.ASSET_NAME);

				if (m_FuzznetConnections == null) {
					Debug.LogError("Error loading FuzzNetterDefinitions asset, ensure definitions asset exists in editor: " + FuzzNetterDefinitions.EDITOR_FULL_PATH);
					// Returning leaves m_Initialized false, so the next Instance access tries
					// again.
					return;
				}

				for (int i = 0; i < m_FuzznetConnections.GetFuzzNetterCount(); i++) {
					m_FuzznetConnections.GetFuzzNetter(i).Init(this, AppVersion, ClientBuildType, UsingEncryption, UseDevServer);
				}

				m_Initialized = true;

				Debug.Log("[FuzzNetterManager] Initialization complete, FuzzNetter count = " + m_FuzznetConnections.GetFuzzNetterCount());
			}
		}

		public AuthenticatedFuzzNetter GetFuzzNetter(string lName = null){
			if (!m_Initialized) {
				Debug.LogWarning("Attempting to get FuzzNetter before they have been initialized. Wait until Initialized.");
				return null;
			}
			if (m_FuzznetConnections.GetFuzzNetterCount() > 0) {
				// With no name, the first defined connection is returned.
				if (string.IsNullOrEmpty (lName)) {
					return m_FuzznetConnections.GetFuzzNetter(0).m_FuzzNetter;
				} else {
					for (int i = 0; i < m_FuzznetConnections.GetFuzzNetterCount(); i++) {
						if (m_FuzznetConnections.GetFuzzNetter(i).Name.Equals(lName)) {
							return m_FuzznetConnections.GetFuzzNetter(i).m_FuzzNetter;
						}
					}
				}
			}
			// Also returned when no connection has the given name.
			return null;
		}
	}
}
