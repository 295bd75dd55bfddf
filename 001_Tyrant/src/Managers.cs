/*
 * Holds the game's managers in one place and runs their startup and shutdown. Awake caches every
 * manager component from this GameObject into static fields, builds a fixed start order, and waits
 * for two sign-in flags. When both flags are set, Initialize calls PreInit on every manager and
 * then starts them one at a time. Each manager must reach Started before the next one begins, and
 * when all are Started, IsReady turns true and MANAGERS_BECAME_READY is broadcast. A connection
 * error stops startup, shuts down the running managers in reverse order and loads the
 * LostConnection scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(ScreenManager))]
[RequireComponent(typeof(AudioManager))]
[RequireComponent(typeof(SpriteManager))]
[RequireComponent(typeof(CombatManager))]
[RequireComponent(typeof(MissionManager))]
[RequireComponent(typeof(PlayerManager))]
[RequireComponent(typeof(CardManager))]
[RequireComponent(typeof(ItemManager))]
[RequireComponent(typeof(FusionManager))]
[RequireComponent(typeof(CodexManager))]
[RequireComponent(typeof(AchievementManager))]
[RequireComponent(typeof(StoreManager))]
[RequireComponent(typeof(StatsManager))]
[RequireComponent(typeof(AuthenticationManager))]
[RequireComponent(typeof(DeckManager))]
[RequireComponent(typeof(DataManager))]
[RequireComponent(typeof(RewardManager))]
[RequireComponent(typeof(LoggingManager))]
[RequireComponent(typeof(InitializationManager))]
[RequireComponent(typeof(TimeManager))]
[RequireComponent(typeof(NewsManager))]
[RequireComponent(typeof(EffectsManager))]
[RequireComponent(typeof(TutorialManager))]
[RequireComponent(typeof(AppManager))]
[RequireComponent(typeof(IAPManager))]
[RequireComponent(typeof(IAPAppleManager))]
[RequireComponent(typeof(IAPAmazonManager))]
[RequireComponent(typeof(IAPWebManager))]
[RequireComponent(typeof(IAPDroidManager))]
[AddComponentMenu("Tyrant/Managers/Managers")]
public class Managers : MonoBehaviour {
    /// <summary>
    /// These fields are static, so the properties below reach them from any class without a
    /// reference; each is null until Awake runs.
    /// </summary>
    private static ScreenManager screenManager;
    private static AudioManager audioManager;
    private static SpriteManager spriteManager;
    private static CombatManager combatManager;
    private static MissionManager missionManager;
    private static PlayerManager playerManager;
    private static CardManager cardManager;
    private static ItemManager itemManager;
    private static FusionManager fusionManager;
    private static CodexManager codexManager;
    private static AchievementManager achievementManager;
    private static StoreManager storeManager;
    private static StatsManager statsManager;
    private static AuthenticationManager authenticationManager;
    private static DeckManager deckManager;
    private static DataManager dataManager;
    private static RewardManager rewardManager;
    private static LoggingManager loggingManager;
    private static AnalyticsManager analyticsManager;
    private static InitializationManager initializationManager;
    private static TimeManager timeManager;
    private static NewsManager newsManager;
    private static EffectsManager effectsManager;
    /// <summary>
    /// Typed as the purchase interface, but Awake always assigns the IAPAppleManager component here
    /// on every platform.
    /// </summary>
    private static IPurchaseManager iapManager;
    private static TutorialManager tutorialManager;
    private static AppManager appManager;
    private static GuildManager guildManager;

    public static ScreenManager ScreenMgr { get { return screenManager; } }
    public static AudioManager Audio { get { return audioManager; } }
    public static SpriteManager Sprite { get { return spriteManager; } }
    public static CombatManager Combat { get { return combatManager; } }
    public static MissionManager Mission { get { return missionManager; } }
    public static PlayerManager Player { get { return playerManager; } }
    public static CardManager Card { get { return cardManager; } }
    public static ItemManager Item { get { return itemManager; } }
    public static FusionManager Fusion { get { return fusionManager; } }
    public static CodexManager Codex { get { return codexManager; } }
    public static AchievementManager Achievement { get { return achievementManager; } }
    public static StoreManager Store { get { return storeManager; } }
    public static StatsManager Stats { get { return statsManager; } }
    public static AuthenticationManager Authentication { get { return authenticationManager; } }
    public static DeckManager Deck { get { return deckManager; } }
    public static DataManager Data { get { return dataManager; } }
    public static RewardManager Reward { get { return rewardManager; } }
    public static LoggingManager Logging { get { return loggingManager; } }
    public static AnalyticsManager Analytics { get { return analyticsManager; } }
    public static InitializationManager Initialization { get { return initializationManager; } }
    public static TimeManager GameTime { get { return timeManager; } }
    public static NewsManager News { get { return newsManager; } }
    public static EffectsManager Effects { get { return effectsManager; } }
    public static IPurchaseManager IAP { get { return iapManager; } }
    public static TutorialManager Tutorial { get { return tutorialManager; } }
    public static AppManager App { get { return appManager; } }
    public static GuildManager Guild { get { return guildManager; } }
    
    /// <summary>
    /// _isReady only becomes true at the end of a startup where no connection failure occurred; the
    /// two sign-in flags only ever go from false to true.
    /// </summary>
    private static bool _isReady = false;
    private static bool _gcLogged = false;
    private static bool _kongLogged = false;
    
    public static bool IsReady { get { return _isReady; } }
    
    /// <summary>
    /// The order in this list is the dependency order: startup walks it forward and shutdown walks
    /// it backward.
    /// </summary>
    private static List<IGameManager> _startSequence;
    
    void Awake() {    
        _isReady = false;
        Debug.Log( "current platform: " + tk2dSystem.CurrentPlatform );
        
        // Registered before any manager starts, so connection failures raised during startup are
        // already handled.
        Messenger<string>.AddListener( "CONNECTION_WWW_ERROR", OnConnectionWWWError );
        Messenger<string>.AddListener( "CONNECTION_BAD_RESPONSE", OnConnectionBadResponse );
                                
        screenManager = GetComponent<ScreenManager>();
        audioManager = GetComponent<AudioManager>();
        spriteManager = GetComponent<SpriteManager>();
        combatManager = GetComponent<CombatManager>();
        missionManager = GetComponent<MissionManager>();
        playerManager = GetComponent<PlayerManager>();
        cardManager = GetComponent<CardManager>();
        itemManager = GetComponent<ItemManager>();
        fusionManager = GetComponent<FusionManager>();
        codexManager = GetComponent<CodexManager>();
        achievementManager = GetComponent<AchievementManager>();
        storeManager = GetComponent<StoreManager>();
        statsManager = GetComponent<StatsManager>();
        authenticationManager = GetComponent<AuthenticationManager>();
        deckManager = GetComponent<DeckManager>();
        dataManager = GetComponent<DataManager>();
        rewardManager = GetComponent<RewardManager>();
        loggingManager = GetComponent<LoggingManager>();
        analyticsManager = GetComponent<AnalyticsManager>();
        initializationManager = GetComponent<InitializationManager>();
        timeManager = GetComponent<TimeManager>();
        newsManager = GetComponent<NewsManager>();
        effectsManager = GetComponent<EffectsManager>();
        guildManager = GetComponent<GuildManager>();
        iapManager = GetComponent<IAPAppleManager>();
        tutorialManager = GetComponent<TutorialManager>();
        appManager = GetComponent<AppManager>();
        
        // Later managers may read earlier ones during Startup. ItemManager, for example, reads
        // Data.ItemsData and Initialization.LastResponse, so moving an entry ahead of a manager it
        // reads from breaks it.
        _startSequence = new List<IGameManager>();
        _startSequence.Add( screenManager );
        _startSequence.Add( loggingManager );
        _startSequence.Add( analyticsManager );
        _startSequence.Add( spriteManager );
        _startSequence.Add( authenticationManager ); 
        _startSequence.Add( initializationManager );
        _startSequence.Add( dataManager );
        _startSequence.Add( timeManager );							
        _startSequence.Add( cardManager );
        _startSequence.Add( itemManager );
        _startSequence.Add( fusionManager );
        _startSequence.Add( codexManager );
        _startSequence.Add( missionManager );
        _startSequence.Add( playerManager );
        _startSequence.Add( deckManager );
        _startSequence.Add( storeManager );
        _startSequence.Add( rewardManager );
        _startSequence.Add( statsManager );
        _startSequence.Add( audioManager );
        _startSequence.Add( effectsManager );
        _startSequence.Add( newsManager );
        _startSequence.Add( guildManager );
        // The explicit cast is needed because the field is declared as the purchase interface, not
        // as IGameManager.
        _startSequence.Add( (IGameManager)iapManager );
        _startSequence.Add( tutorialManager );
        _startSequence.Add( appManager );
        
         // Game Center sign-in runs only on iPhone and only until it has reported. Otherwise both
         // sign-in flags are set here, so startup does not wait for Sollenex either.
         if( Application.platform == RuntimePlatform.IPhonePlayer && !_gcLogged )
        {
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner( true );

            Social.localUser.Authenticate( OnGameCenter );
        } else {
            _gcLogged = true;
            _kongLogged = true;
        }
             
		// Off iPhone both flags are already true, so this call starts the managers at once. On
		// iPhone it does nothing until OnGameCenter and OnKongLogged have both run.
		Initialize();
    }
    
    public void Initialize()
    {
        Debug.Log( "Initialize... " + _kongLogged + " " + _gcLogged );
        // Startup begins only when both sign-ins have reported and the managers are not yet ready,
        // so later calls after a finished startup do nothing.
        if( _kongLogged && _gcLogged && !_isReady  ) {
            InitManagers();
            StartCoroutine( StartupManagers() );
        }
	}
    
    /// <summary>
    /// Startup does not depend on success: a failed Game Center sign-in still sets the flag and
    /// lets startup go on.
    /// </summary>
    private void OnGameCenter( bool success ) {
        Debug.Log( "GameCenter authentication " + success );
        _gcLogged = true;
        Initialize();
    }
    
    /// <summary>
    /// Called from outside, by the Sollenex event handler, once the player is a guest or holds an
    /// auth token.
    /// </summary>
    public void OnKongLogged() {
        _kongLogged = true;
        Initialize();
    }
    
    void OnDestroy(){
        Messenger<string>.RemoveListener( "CONNECTION_WWW_ERROR", OnConnectionWWWError );
        Messenger<string>.RemoveListener( "CONNECTION_BAD_RESPONSE", OnConnectionBadResponse );
    }
    
    /// <summary>
    /// Static and set on the first error, so later error messages are ignored until
    /// ShutdownManagers clears it.
    /// </summary>
    private static bool _connectionFailure = false;
    
    private void OnConnectionWWWError( string msg ) {
		if( _connectionFailure ) return;
        Debug.LogError( "connection www error: " + msg );
        _connectionFailure = true;
        // StartCoroutine runs the shutdown up to its first yield before LoadLevel is called, so
        // the first running manager from the end is already asked to shut down.
        StartCoroutine( ShutdownManagers() );
		Application.LoadLevel( "LostConnection" );
    }
    
    private void OnConnectionBadResponse( string response ) {
		if( _connectionFailure ) return;
        Debug.LogError( "connection bad response: " + response );
        _connectionFailure = true;
        StartCoroutine( ShutdownManagers() );
		Application.LoadLevel( "LostConnection" );
    }
    
    /// <summary>
    /// PreInit runs for every manager in sequence order before any Startup call.
    /// </summary>
    private static void InitManagers() {    
        foreach( IGameManager manager in _startSequence ) {
            manager.PreInit();
        }
    }
    
    public static IEnumerator StartupManagers() {
        foreach( var manager in _startSequence ) {
            // Managers that are already Started are not started again, but the loop still waits a
            // frame before moving to the next one.
            if( manager.Status != TManagerStatus.Started ) {
                Debug.LogWarning( "starting up: " + manager.ToString() + ", " + _startSequence.Count );
                manager.Startup();
            }    
            // Polls once per frame until this manager reports Started. A connection failure ends
            // the coroutine here, so later managers never start and IsReady stays false.
            while( manager.Status != TManagerStatus.Started ) {
                if( _connectionFailure ) {
                    Debug.LogWarning( "startup failed" );
                    yield break;
                }
                yield return 0;
            }
            if( _connectionFailure ) {
                Debug.LogWarning( "startup failed" );
                yield break;
            }
            yield return 0;
        }
        
        // The failure flag is cleared after a full startup so that a later connection error is
        // handled again.
        _isReady = true;
        _connectionFailure = false;
        Messenger.Broadcast("MANAGERS_BECAME_READY");
    }
    
    /// <summary>
    /// Walks the sequence from the end, so managers stop in the reverse of their start order and
    /// each stops before the ones it depends on.
    /// </summary>
    public static IEnumerator ShutdownManagers() {
        // only things that are currently operational
        for( int i = _startSequence.Count - 1; i >= 0; i-- ) {
            IGameManager manager = _startSequence[i];
            // Only managers that reached Started are shut down; managers that were never started
            // are skipped.
            if( manager.Status == TManagerStatus.Started ) {
                Debug.LogWarning( "shutting down: " + manager.ToString() + ", " + _startSequence.Count );
                manager.Shutdown();
                // Waits for each manager to leave Started before moving on to the previous one in
                // the list.
                while( manager.Status == TManagerStatus.Started ) {
                    yield return 0;
                }
            }
        }
        // Clearing the flag lets a later connection error start a new shutdown; MANAGERS_SHUTDOWN
        // tells listeners that every started manager has stopped.
        _connectionFailure = false;
        Messenger.Broadcast("MANAGERS_SHUTDOWN");
    }
}
