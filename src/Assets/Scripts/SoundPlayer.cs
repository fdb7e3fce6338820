/*
 * Plays the game's one-shot sound effects through the AudioSource on this object, with one method
 * per clip. Start registers this object as the static instance, reads the sound preference and
 * subscribes to sound-change notifications. OnDestroy unsubscribes and clears the instance, so
 * getInstance returns null before Start and after destruction. Every play method goes through
 * playSound, which does nothing while sound is off.
 */
using UnityEngine;
using AssemblyCSharp;

public class SoundPlayer : MonoBehaviour, INotificationObserver {
	/// <summary>
	/// Holds the last SoundPlayer that ran Start; cleared when that object is destroyed.
	/// </summary>
	static SoundPlayer instance;
	public AudioClip rockDestroyClip;
	public AudioClip hovercarDestroyClip;
	public AudioClip tankDestroyClip;
	public AudioClip boulderDestroyClip;
	public AudioClip meteorDestroyClip;
	public AudioClip monsterDestroyClip;
	public AudioClip ufoDestroyClip;
	public AudioClip bulletHitGroundClip;
	public AudioClip jumpClip;
	public AudioClip groundHoleExplodeClip;
	public AudioClip hitUfoClip;
	public AudioClip hitTankClip;
	public AudioClip hitMeteorClip;
	public AudioClip hitBoulderClip;
	public AudioClip playerExplodeClip;
	public AudioClip bulletHitBulletClip;
	public AudioClip hovercarAttackClip;
	public AudioClip subStageEndClip;
	public AudioClip winClip;
	public AudioClip gameOverClip;
	public AudioClip newStageLetterClip;
	public AudioClip beginStageClip;
	public AudioClip levelCompleteClip;
	public AudioClip tankShootClip;
	
	/// <summary>
	/// Cached from PlayerPrefs and re-read whenever a subscribed notification arrives.
	/// </summary>
	bool soundOn;
	
	void Start () {
		instance = this;
		
		refreshSoundPref();
		
		NotificationCenter.getInstance().subscribe(NotificationCenter.SOUND_CHANGED, this);
	}
	
	void Update () {
		
	}
	
	void OnDestroy() {
		NotificationCenter.getInstance().unsubscribeAll(this);
		instance = null;
	}
	
	public static SoundPlayer getInstance() {
		return instance;
	}

	public bool soundIsOn() {
		return soundOn;
	}

	/// <summary>
	/// The name and args are ignored: only SOUND_CHANGED is subscribed, and any call re-reads the
	/// preference.
	/// </summary>
	public void notificationPosted(string name, System.Collections.IDictionary args) {
		refreshSoundPref();
	}
	
	void refreshSoundPref() {
		// Sound is off only when the stored value is exactly 1. A missing key reads as 0, and 0 or
		// any other value means on.
		soundOn = PlayerPrefs.GetInt(Constants.PREF_DISABLE_SOUND, 0) == 1 ? false : true;
	}
	
	public void playRockDestroy() {
		playSound(rockDestroyClip);
	}
	
	public void playHovercarDestroy() {
		playSound(hovercarDestroyClip);
	}
	
	public void playUfoDestroy() {
		playSound(ufoDestroyClip);
	}
	
	public void playMonsterDestroy() {
		playSound(monsterDestroyClip);
	}
	
	public void playTankDestroy() {
		playSound(tankDestroyClip);
	}
	
	public void playBoulderDestroy() {
		playSound(boulderDestroyClip);
	}

	public void playMeteorDestroy() {
		playSound(meteorDestroyClip);
	}
	
	public void playBulletHitGround() {
		playSound(bulletHitGroundClip);
	}
	
	public void playJump() {
		playSound(jumpClip);
	}
	
	public void playGroundHoleExplode() {
		playSound(groundHoleExplodeClip);
	}
	
	public void playHitUfo() {
		playSound(hitUfoClip);
	}

	public void playHitTank() {
		playSound(hitTankClip);
	}
	
	public void playHitMeteor() {
		playSound(hitMeteorClip);
	}
	
	public void playHitBoulder() {
		playSound(hitBoulderClip);
	}
	
	public void playPlayerExplode() {
		playSound(playerExplodeClip);
	}
	
	public void playBulletHitBullet() {
		playSound(bulletHitBulletClip);
	}
	
	public void playHovercarAttack() {
		playSound(hovercarAttackClip);
	}
	
	public void playSubStageEnd() {
		playSound(subStageEndClip);
	}

	public void playGameOver() {
		playSound(gameOverClip);
	}

	public void playWin() {
		playSound(winClip);
	}

	public void playNewStageLetter() {
		playSound(newStageLetterClip);
	}

	public void playBeginStage() {
		playSound(beginStageClip);
	}

	/// <summary>
	/// Returns the clip length in seconds, even while sound is off.
	/// </summary>
	public float getBeginStageDuration() {
		return beginStageClip.length;
	}

	public void playLevelComplete() {
		playSound(levelCompleteClip);
	}

	public void playTankShoot() {
		playSound(tankShootClip);
	}

	/// <summary>
	/// Stops the shared AudioSource that every clip plays through.
	/// </summary>
	public void stop() {
		audio.Stop();
	}
	
	/// <summary>
	/// PlayOneShot lets clips overlap on the single source instead of replacing the one playing.
	/// </summary>
	void playSound(AudioClip theClip) {
		if(soundIsOn())
			audio.PlayOneShot(theClip);
	}
}
