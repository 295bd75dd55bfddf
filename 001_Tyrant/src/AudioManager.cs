/*
 * Plays background music and sound effects. Music uses two AudioSources that take turns: a new
 * clip starts on the idle source, iTween crossfades the volumes, and the roles are then swapped.
 * Mute flags follow the player's settings through the PLAYER_SETTING_UPDATED message. Music is
 * silenced when the app is paused and faded back in on resume. Sound effects use one shared
 * source, and when it is busy, extra one-shot sources are used instead.
 */
using System.Collections;
using System;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Audio Manager")]
public class AudioManager : GameManager {
	public AudioSource musicSource;
	public AudioSource musicSource2;
	public AudioSource soundfxSource;
	public AudioClip[] SoundBank;
	public AudioClip DefaultSound;
	public string BGMusic;
    public string BGCombat;
    public string BGBoss;

    /// <summary>
    /// The active source is the one currently heard, and the inactive one receives the next clip.
    /// FadeComplete swaps the two, so neither field always refers to the same source.
    /// </summary>
    protected AudioSource _activeMusicSource;
    protected AudioSource _inactiveMusicSource;
    /// <summary>
    /// Set while the resume fade runs, so that further pause or resume events are ignored until
    /// FadeResumeComplete clears it.
    /// </summary>
    protected bool _appResuming = false;

    public float MusicCrossFadeTime = 2.0f;

	public bool MusicMuted{
        // Reports true only when both music sources are muted.
        get { return musicSource.mute && musicSource2.mute; }
		set { musicSource.mute = value; musicSource2.mute = value; }
	}

	public bool SoundMuted{
        get { return soundfxSource.mute; }
		set { soundfxSource.mute = value; }
	}
	
	public override void Startup(){
        Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
        _activeMusicSource = musicSource;
        _inactiveMusicSource = musicSource2;
        // Saved settings are applied before the first track starts, so a player who turned music
        // off never hears it.
        OnPlayerSettingUpdated();
		PlayDefaultMusic();
        
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown(){
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		_status = TManagerStatus.Shutdown;
	}

    void OnPlayerSettingUpdated() {
        SoundMuted = !Managers.Player.SoundSetting;
        MusicMuted = !Managers.Player.MusicSetting;
    }

    /// <summary>
    /// Pausing silences the active track immediately, and resuming fades it back in. Calls that
    /// arrive while a resume fade is still running are ignored.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if(_appResuming || _activeMusicSource == null) {
            return;
        }
        if(paused) {
            _activeMusicSource.volume = 0;
        } else {
            _appResuming = true;
            DoResumeFade();
        }
    }
    
    void DoResumeFade() {
        if(_activeMusicSource == null) {
            _appResuming = false;
            return;
        }
        _activeMusicSource.volume = 0.0f; //Set it explicitly here so we don't get the default fade in on startup
		// Fades from 0.1 to 1.0 after a 1.8-second delay, over MusicCrossFadeTime. iTween calls
		// back by method name on this gameObject, so renaming FadeResumeCallBack or
		// FadeResumeComplete quietly breaks the fade.
		Hashtable args = new Hashtable();
		args.Add("from", 0.1f);
		args.Add("to", 1.0f);
		args.Add("delay", 1.8f);
		args.Add("time", MusicCrossFadeTime);
		args.Add ("onupdate", "FadeResumeCallBack");
		args.Add("oncomplete", "FadeResumeComplete");
		iTween.ValueTo(gameObject, args);
    }

    void FadeResumeCallBack(float newValue) {
        _activeMusicSource.volume = newValue;
    }

    void FadeResumeComplete() {
        _appResuming = false;
    }

    #region Muting
    public void MuteAll() {
        MusicMuted = true;
        SoundMuted = true;
    }
    #endregion

    #region Play music overloads
    public void PlayBossMusic(){
        PlayMusic(BGBoss);
    }

    public void PlayCombatMusic(){
        PlayMusic(BGCombat);
    }

	public void PlayDefaultMusic() {
		PlayMusic(BGMusic);
	}

	public void PlayMusic(string clipname) {
        PlayMusic(Resources.Load("Audio/Music/" + clipname) as AudioClip);
    }

    /// <summary>
    /// Does nothing if either source is already playing this clip. Otherwise the clip starts on the
    /// inactive source and is crossfaded in when the active source is playing; if nothing is
    /// playing, the roles are swapped at once.
    /// </summary>
    public void PlayMusic(AudioClip clip) {
        if(musicSource == null) {
            Debug.LogError("music source not set");
            return;
        }

        // If we are already playing this particular clip, do nothing
        if((_activeMusicSource.clip == clip && _activeMusicSource.isPlaying) ||
           (_inactiveMusicSource.clip == clip && _inactiveMusicSource.isPlaying)) {
            return;
        }

        _inactiveMusicSource.clip = clip;
        _inactiveMusicSource.Play();
        
        if (_activeMusicSource.isPlaying) {
            DoFade();        
        } else {
            FadeComplete(); // Nothing was playing so using it as our kick off            
        }
    }    
	
    public void DoFade() {
        _inactiveMusicSource.volume = 0.0f; // Set this explicitly so that we don't start with automatic fade in
        Hashtable args = new Hashtable();
        args.Add("from", 0.1f);
        args.Add("to", 1.0f);
        args.Add("time", MusicCrossFadeTime);
        args.Add ("onupdate", "FadeCallBack");
        args.Add("oncomplete", "FadeComplete");
        iTween.ValueTo(gameObject, args);
    }

    /// <summary>
    /// The two volumes always sum to 1. For example, 0.4 on the incoming track leaves 0.6 on the
    /// outgoing one.
    /// </summary>
    void FadeCallBack(float newValue) {
        _inactiveMusicSource.volume = newValue;
        _activeMusicSource.volume = 1.0f - newValue;
    }

    /// <summary>
    /// Stops the outgoing track and swaps the roles, so the source that just faded in becomes the
    /// active one.
    /// </summary>
    void FadeComplete() {
        _activeMusicSource.Stop();
        AudioSource temp = _inactiveMusicSource;
        _inactiveMusicSource = _activeMusicSource;
        _activeMusicSource = temp;
    }

    public void StopMusic() {
		_activeMusicSource.Stop();
	}
	
	public void PauseMusic() {
		_activeMusicSource.Pause();
	}
    #endregion

    #region Play sound overloads
    public void PlaySound(AudioClip clip){
		PlaySound(clip, true);
	}

    /// <summary>
    /// When the shared effects source is idle, the clip replaces whatever it held. When it is busy,
    /// the clip plays as a one-shot at the origin. That one-shot is skipped while muted, because
    /// PlayClipAtPoint creates its own source, which does not inherit soundfxSource.mute.
    /// </summary>
    public void PlaySound(AudioClip clip, bool playDefault) {
        if(clip == null && playDefault) {
            PlaySoundDefault();
        }
		if (soundfxSource != null && !soundfxSource.isPlaying) {
			soundfxSource.clip = clip;
			soundfxSource.Play ();
		}
		else if (clip != null && !SoundMuted) {
			AudioSource.PlayClipAtPoint (clip,  Vector3.zero);
		}
	}
	
	public void PlaySound(string clipName) {
		PlaySound(clipName, true);
	}
	
	/// <summary>
	/// Matches without regard to case, either exactly or by the requested name starting with a bank
	/// clip's name; for example, "hit_2" matches a bank clip named "hit". The loop does not stop at
	/// a match, so the last matching entry wins. When nothing matches, null is passed on.
	/// </summary>
	public void PlaySound(string clipName, bool playDefault) {
		AudioClip thisClip = null;
		for(int i = 0; i<SoundBank.Length;i++) {
			if(SoundBank[i].name.ToLower() == clipName.ToLower() ||
                clipName.ToLower().StartsWith(SoundBank[i].name.ToLower())) {
				thisClip = SoundBank[i];
			}
		}
		PlaySound(thisClip, playDefault);
	}
	
	public void PlaySoundDefault() {
		if(DefaultSound == null) return; 
		PlaySound(DefaultSound);
    }
    #endregion
}
