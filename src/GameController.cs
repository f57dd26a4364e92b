/*
 * Singleton that owns the game's state stack and drives boot, loading, match start and restart.
 * Start creates the stack and defers EnterLoadState through a zero-delay Invoke. EnterLoadState
 * builds a LoadingStateData with an ordered task list and pushes a LoadingState. That data's
 * completion callback, OnLoadComplete, runs post-load initializers, replaces the loading state
 * with the front end, and then either starts the tutorial match or hides the loading screen.
 * RestartGame clears the state and UI stacks and re-enters loading, reusing earlier loading data
 * unless a reload is forced. Service accessors find their components with FindObjectOfType and
 * cache them.
 */
using UnityEngine;
using GameStates;
using System;
using BriviRix.Multiplayer;
using BrivaRo.Metrics;

using AdvancedInspector;
using Random = UnityEngine.Random;

[AdvancedInspector.AdvancedInspector( true, false )]
public class GameController : SingletonMonoBehaviour<GameController>
{
	public static event Action OnPreRestart;
	
	[SerializeField]
	private FTUXRequest m_FTUXRequest_StartTutorialMatch;
	
	public FFStates.StateStack		StateStack			{ get; private set; }
	/// <summary>
	/// Returns the top state only when it is a GameState and null for any other state. StateStack
	/// is null until Start runs, so reading this earlier throws.
	/// </summary>
	public GameStates.GameState		GameState			{ get { return ( StateStack.Peek() is GameStates.GameState ) ? ( StateStack.Peek() as GameStates.GameState ) : null; } }
	
	/// <summary>
	/// True only while the top state is an BriviRixGameState; a screen pushed on top of a match
	/// makes this false.
	/// </summary>
	public bool						IsInMatch			{ get { FFStates.State lState = StateStack.Peek(); return ( lState is GameStates.BriviRixGameState ); } }
	
	public bool						Initialized			{ get; private set; }
	
	[SerializeField]
	private int m_TargetFrameRate = 60;
	[SerializeField]
	private int m_ScreenSleepTimeSeconds = 180;

	// IGameSparksModule management
	private GameSparksManager			m_GameSparks;

	public GameSparksManager GameSparksManager {
		get {
			// The result is cached only once a manager is found; while none exists, every access
			// repeats the scene search.
			if (m_GameSparks == null) {
				m_GameSparks = GameObject.FindObjectOfType<GameSparksManager>();
			}
			return m_GameSparks;
		}
	}
	private BrivaRo.GameSparks.SocialModules.FacebookSocialModule m_FacebookManager;
	public BrivaRo.GameSparks.SocialModules.FacebookSocialModule Facebook {
		get {
			if (m_FacebookManager == null) {
				GameSparksManager lGameSparks = GameObject.FindObjectOfType<GameSparksManager> ();
				m_FacebookManager = lGameSparks.GetSocialModule<BrivaRo.GameSparks.SocialModules.FacebookSocialModule> ();
			}
			return m_FacebookManager;
		}
	}

	private MusicAmbienceController		m_MusicController;
	public MusicAmbienceController		MusicController		{ get { if ( m_MusicController == null ) { m_MusicController = GameObject.FindObjectOfType< MusicAmbienceController >(); } return m_MusicController; } }
	
	public GenericConfig				GenericConfiguration { get; private set; }

	private GSTime						m_GSTime;
	/// <summary>
	/// UtcNow and UtcNowTimestamp depend on this, so they need a GameSparksManager with a GSTime
	/// module in the scene.
	/// </summary>
	public GSTime						GameSparksTime		{ get { if (m_GSTime == null) { var sparks = GameObject.FindObjectOfType<GameSparksManager> (); if (sparks != null) {m_GSTime = sparks.GetModule<GSTime> ();} } return m_GSTime; } }
	public DateTime						UtcNow				{ get { return GameSparksTime.ServerTime; } }
	public float						DebugUTCMinuteOffset{ get { return m_DebugUTCMinuteOffset; } }

	public long							UtcNowTimestamp		{ get { return GameSparksTime.ServerTimestamp; } }

	private float						m_DebugMinuteAdd;
	private float						m_DebugUTCMinuteOffset;

	public bool							FirstBoot			{ get { return User.Instance.FirstBoot; } set {User.Instance.FirstBoot = value; } }
	
	const long							MS_SUSPENSION_RESTART_THRESHOLD = 5 * 1000;
	
	public override void Awake()
	{
		base.Awake();
		BSOD.Initialise();
	}
	
	public void Start()
	{
		// Enforce a 60 FPS target framerate
		Time.timeScale = 1f;

		Application.targetFrameRate = m_TargetFrameRate;
		Screen.sleepTimeout = m_ScreenSleepTimeSeconds;
		Initialized = true;

		// The stack is created in Start, not Awake, so Update depends on Start having run; Unity
		// calls Start before the first Update of an enabled component.
		StateStack = new FFStates.StateStack( transform );
		// EnterLoadState runs through the name-based Invoke only after Start returns, so the
		// session listener and ApplicationData below are set up first.
		Invoke( "EnterLoadState", 0.0f );

		// When the server terminates the session, a localised concurrent-connection error is
		// shown, and its callback restarts without forcing a reload.
		GameSparks.Api.Messages.SessionTerminatedMessage.Listener = delegate(GameSparks.Api.Messages.SessionTerminatedMessage lMessage){
			Debug.LogError("SessionTerminatedMessage recieved.");

			GenericMessage lMessageScreen = UI.Instance.GetScreen<GenericMessage>();
			lMessageScreen.DisplaySimpleMessage( SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_ConcurrentConnection), () => {
				RestartGame( false );
			});
		};

		ApplicationData();
	}
	
	void Update()
	{
		StateStack.UpdateStates();
	}

	void LateUpdate()
	{
		GameSparksUserData.ProcessQueue();
	}
	
	void EnterLoadState()
	{
		EnterLoadState( false );
	}
	
	void EnterLoadState( bool lForceReload )
	{
		FenmevoMetrics.Instance.LogBootStart_PreLogin();

		// Temporarily block restart until the game loads
		SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = true;
		
		// A forced reload drops the cached loading data so the full task list is built and run
		// again. Otherwise existing data skips loading and goes straight to OnLoadComplete.
		if ( lForceReload )
		{
			m_LoadingStateData = null;
		}

		if ( m_LoadingStateData == null )
		{
			// The config task is kept in a field so Event_OnConfigsLoaded can read its results;
			// that handler also removes the subscription.
			m_LoadingTaskConfig = new LoadingTask_Config();
			m_LoadingTaskConfig.OnHasLoaded += Event_OnConfigsLoaded;
			
			m_LoadingStateData = ScriptableObject.CreateInstance<LoadingStateData>();
			m_LoadingStateData.Init( OnLoadComplete, new LoadingTask[]
			{
				new LoadingTask_WaitForGamesparks(),
				new LoadingTask_Connection( ),
				new LoadingTask_DetectPerformance(),
				m_LoadingTaskConfig,
				new LoadingTask_ItemDatabase(),
				new LoadingTask_PlayerServerData(),
				new LoadingTask_PlayerData(),
				new LoadingTask_AssetBundles(),
				new LoadingTask_Stadium(),
				new LoadingTask_PlayerTeam(),
				new LoadingTask_PrepareGame()
			} );
		
			ShowLoadingScreen();
		
			StateStack.PushState( GameStates.LoadingState.CreateState( StateStack, m_LoadingStateData ) );
		}
		else 
		{
			OnLoadComplete();
		}
	}
	
	public void OnLoadComplete()
	{
		Debug.Log( "[GameController] OnLoadComplete: Fired" );
		
		FenmevoMetrics.Instance.LogBootLoadComplete();
		
		// Allow restart again
		SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = false;

		// Collects IPostLoadInitializer components anywhere under the root and calls PostLoadInit
		// on each before the front-end state is pushed.
		IPostLoadInitializer[] lEnablers = transform.root.GetComponentsInChildren<IPostLoadInitializer>();
		
		for ( int i = 0; i < lEnablers.Length; ++i )
		{
			lEnablers[i].PostLoadInit();
		}

		// Only a LoadingState is popped. On the cached-data path no loading state was pushed, so
		// the front end goes on top of what remains, which after RestartGame is an empty stack.
		if (StateStack.Peek() is LoadingState)
		{
			StateStack.PopState();
		}
		
		StateStack.PushState( GameStates.FrontEndState.CreateState( StateStack, null ) );
		
		// While the tutorial-match request is active, the loading screen stays up and a tutorial
		// match is started instead.
		if ( m_FTUXRequest_StartTutorialMatch.IsRequestActive )
		{
			StartTutorialMatch();
		}
		else
		{
			Debug.Log( "[GameController] OnLoadComplete: Hiding Loading Screen" );
			HideLoadingScreen();
		}
		Debug.Log( "[GameController] OnLoadComplete: Finished" );
	}
	
	public void StartTutorialMatch()
	{
		FenmevoMetrics.Instance.LogBootStartTutorial();
		
		m_FTUXRequest_StartTutorialMatch.CompleteRequest();
		LobbyManager lManager = GameObject.FindObjectOfType< LobbyManager >();
		lManager.CreateFtuxMatch();
		
		StartMatch( lManager );
	}
	
	public void StartMatch( LobbyManager lLobbyManager )
	{
		GameStates.BriviRixGameStateData lData = ScriptableObject.CreateInstance< GameStates.BriviRixGameStateData >();
		lData.Init( lLobbyManager );

		GameStates.BriviRixGameState lState = GameStates.BriviRixGameState.CreateState( StateStack, lData );
		StateStack.PushState( lState );
	}

	public void EnsureLobbyManagerState(LobbyManager lLobbyManager)
	{
		// A new match state is pushed only when one is not already on top, so repeated calls do
		// not stack duplicates.
		if (!(StateStack.Peek() is GameStates.BriviRixGameState)) {
			GameStates.BriviRixGameStateData lData = ScriptableObject.CreateInstance< GameStates.BriviRixGameStateData >();
			lData.Init (lLobbyManager);

			GameStates.BriviRixGameState lState = GameStates.BriviRixGameState.CreateState (StateStack, lData);
			StateStack.PushState (lState);
		}
	}

	private GameStates.LoadingStateData m_LoadingStateData;
	private LoadingTask_Config m_LoadingTaskConfig = null;

	public void ShowLoadingScreen()
	{
		LoadingScreen lScreen = UI.Instance.GetScreen< LoadingScreen >();

		if( ! lScreen.IsScreenActive )
		{
			lScreen.ShowMenu();
			
			lScreen.SetMessageLabel( LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Loading ) );
		}
	}

	public void HideLoadingScreen()
	{
		LoadingScreen lScreen = UI.Instance.GetScreen< LoadingScreen >();

		if( lScreen.IsScreenActive )
		{
			lScreen.HideMenu();
		}
	}
	
	public void RestartGame( bool lForceReload = false )
	{
		Debug.LogWarning( string.Format( ">>>>>> FORCE RESTART GAME ForcedReload = {0} <<<<<<", lForceReload ), gameObject );
		
		// Before Start creates the stack, this does nothing. Otherwise OnPreRestart listeners run
		// before the states and UI screens are cleared.
		if ( StateStack != null )
		{
			if ( OnPreRestart != null )
			{
				OnPreRestart();
			}

			StateStack.ClearStates();
			UIScreenBase.ClearStack( true );

			EnterLoadState( lForceReload );
		}
	}
	
	void Event_OnConfigsLoaded()
	{
		// Publishes the loaded generic and league configs, then unsubscribes and drops the task
		// reference; the next full load creates a new task.
		GenericConfiguration = m_LoadingTaskConfig.GenericConfig;
		GenericConfiguration.Initialize();		
		LeagueConfigUtility.SetConfigs( m_LoadingTaskConfig.LeagueConfigsList );

		m_LoadingTaskConfig.OnHasLoaded -= Event_OnConfigsLoaded;
		m_LoadingTaskConfig = null;
	}

	private void ApplicationData()
	{
		MoonBug.ApplicationData (0, "SUBMISSION");

		MoonBug.ApplicationData (0, string.Format("Device Sheet : {0}", LocalisationManager.Instance.GetLocalisation (LocalisationEnum._Platform)));

		string lVersion = BuildConfig.GetData("AppVersion");
		string lBuildConfig = BuildConfig.GetData("BuildNumber");

		MoonBug.ApplicationData (0, "Version: " + lVersion);
		MoonBug.ApplicationData (0, "Build: "+ lBuildConfig);

	}
}
