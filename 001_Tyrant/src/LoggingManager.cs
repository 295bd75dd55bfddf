/*
 * Sends a message to the Unity console only when both its tier and its channel appear in the
 * inspector-set arrays, and picks the console level from its verbosity. The manager has no loading
 * step and reports Started as soon as Startup runs.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Logging Manager")]
public class LoggingManager : GameManager {
    public TTier[] ActiveTiers;
    public TChannel[] ActiveChannels;
    public TVerbosity Verbosity;

    public override void Startup() {
        _status = TManagerStatus.Started;
    }
    
    public override void Shutdown() {
        _status = TManagerStatus.Shutdown;
    }
    
    private bool IsTierActive(TTier tier) {
        // A linear scan, so an empty array blocks every message for that dimension.
        foreach ( var t in ActiveTiers ) {
            if ( t == tier ) return true;
        }
        return false;
    }
    
    private bool IsChannelActive(TChannel channel) {
        foreach ( var c in ActiveChannels ) {
            if ( c == channel ) return true;
        }
        return false;
    }
    
    private bool IsVerbosityActive(TVerbosity verbosity) {
        return true;
    }
    
    public void Log(TTier tier, TChannel channel, TVerbosity verbosity, string message) {
        if ( IsTierActive( tier ) && IsChannelActive( channel ) && IsVerbosityActive( verbosity ) ) {
            // Error maps to LogError, Important maps to LogWarning, and all other verbosities map
            // to plain Log.
            if ( verbosity == TVerbosity.Error ) {
                Debug.LogError( message );
            }
            else if ( verbosity == TVerbosity.Important ) {
                Debug.LogWarning( message );
            }
            else {
                Debug.Log( message );
            }
        }
    }
}
