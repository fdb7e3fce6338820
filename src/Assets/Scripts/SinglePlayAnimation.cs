/*
 * When animationComplete is called, fades the object out and scales it to 1, then destroys it on
 * the next Update after the fade ends.
 */
using UnityEngine;
using System.Collections;

public class SinglePlayAnimation : MonoBehaviour {
	bool needsDestroy;

	void Start () {
	
	}
	
	void Update () {
		if(needsDestroy)
			Destroy(this.gameObject);
	}

	public void animationComplete() {
		Hashtable ht = new Hashtable();
		// iTween calls fadeDone on this object by name when the 0.1 s fade ends. The destroy is
		// deferred to Update through needsDestroy.
		ht["alpha"] = 0.0d;
		ht["time"] = 0.1f;
		ht["oncomplete"] = "fadeDone";
		iTween.FadeTo(gameObject, ht);

		Hashtable ht2 = new Hashtable();
		ht2["time"] = 0.06f;
		ht2["scale"] = new Vector3(1,1,1);
		iTween.ScaleTo(gameObject, ht2);
	}

	void fadeDone() {
		needsDestroy = true;
	}
}
