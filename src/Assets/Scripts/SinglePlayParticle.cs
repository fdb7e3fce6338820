/*
 * Pooled particle effect that pauses its particle system while the game is paused and resumes it
 * afterwards. Once the system is no longer alive, it returns the object to the pool named by
 * poolKey. The frame that resumes skips the alive check.
 */
using UnityEngine;
using AssemblyCSharp;

public class SinglePlayParticle : MonoBehaviour {
	public string poolKey;
	bool particlePaused = false;

	void Start () {
	
	}

	void Update () {
		if(Pauser.getInstance().isPaused()) {
			transform.particleSystem.Pause();
			particlePaused = true;
		}
		else if(particlePaused) {
			particlePaused = false;
			transform.particleSystem.Play();
		}
		else if(!transform.particleSystem.IsAlive()) {
			ObjectPools.getPool(poolKey).putBackObject(gameObject);
		}
	}
}
