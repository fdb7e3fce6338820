/*
 * Plays the level music through this object's AudioSource. The clip is chosen by the current
 * level's musicIndex and swapped on LEVEL_CHANGED. The static musicOn is re-read from PlayerPrefs
 * on MUSIC_CHANGED. Update pauses playback whenever the game is paused or music is off, and plays
 * it otherwise.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;

public class MusicPlayer : MonoBehaviour, INotificationObserver {
	
	private static MusicPlayer instance;
	
	public AudioClip[] musicClips;
	private static bool musicOn;

	// Use this for initialization
	void Start () {
		instance = this;
		refreshMusicPref();
		this.refreshClip();
		NotificationCenter.getInstance().subscribe(NotificationCenter.MUSIC_CHANGED, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.LEVEL_CHANGED, this);
	}
	
	void Update () {
		// While paused, this only pauses. Unpaused, it starts or pauses the audio to match
		// musicOn, so a newly swapped clip begins on the next frame.
		if(Pauser.getInstance().isPaused() && this.audio.isPlaying) {
			this.audio.Pause();
		} else if(!Pauser.getInstance().isPaused()) {
			if(!this.audio.isPlaying && musicOn) {
				this.audio.Play();
			} else if(this.audio.isPlaying && !musicOn) {
				this.audio.Pause();
			}
		}
	}
	
	void OnDestroy() {
		NotificationCenter.getInstance().unsubscribeAll(this);
		MusicPlayer.instance = null;
	}
	
	public static bool musicIsOn() {
		return (MusicPlayer.instance != null) && musicOn;
	}
	
	public void notificationPosted(string name, System.Collections.IDictionary args)
	{
		if(name.Equals(NotificationCenter.MUSIC_CHANGED)) {
			refreshMusicPref();
		} else if(name.Equals(NotificationCenter.LEVEL_CHANGED)) {
			this.refreshClip();
		}
	}
	
	private void refreshClip() {
		Level curLevel = LevelManager.getInstance().curLevel;
		if(curLevel != null) {
			int musicIndx = curLevel.musicIndex;
			if(musicIndx >= 0) {
				// Wraps the index over the available clips: index 5 with 3 clips picks clip 2. A
				// negative index keeps the current clip.
				musicIndx = musicIndx % musicClips.Length;
				if(this.audio.clip != musicClips[musicIndx]) {
					if(this.audio.isPlaying) {
						this.audio.Stop();
					}
					this.audio.clip = musicClips[musicIndx];
				}
			}
		}
	}
	
	public static void stopMusic() {
		// Stays off until a MUSIC_CHANGED notification, or another Start, re-reads the preference.
		MusicPlayer.musicOn = false;
	}
	
	private static void refreshMusicPref() {
		musicOn = !(PlayerPrefs.GetInt(Constants.PREF_DISABLE_MUSIC, 0) == 1);
	}
}
