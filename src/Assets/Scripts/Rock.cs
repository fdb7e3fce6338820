/*
 * Pooled rock obstacle. A bullet hit adds 10 points and a meteor hit destroys it without points,
 * both through destroyOnNextUpdate. The overrides select the rock sound and a destruction that
 * animates on the ground.
 */
using AssemblyCSharp;
using UnityEngine;

public class Rock : PooledBehaviour {

	protected override void localReinitialize() {
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if(collider.gameObject.tag.Equals("Bullet")) {
			ScoreManager.getInstance().addToScore(10);
			destroyOnNextUpdate(true);
		}
		else if(collider.gameObject.tag.Equals("Meteor")) {
			destroyOnNextUpdate(true);
		}
	}
	
	protected override void playDestroySound() {
		SoundPlayer.getInstance().playRockDestroy();
	}
	
	protected override bool destroyAnimatesOnGround() {
		return true;
	}
}
