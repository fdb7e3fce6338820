using UnityEngine;
using AssemblyCSharp;

public class AudioWrapper : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void playAudio () {
		// Plays unless the preference is exactly 1; a missing value means sound is on.
		if (PlayerPrefs.GetInt(Constants.PREF_DISABLE_SOUND, 0) != 1) {
			audio.Play ();
		}
	}
}
