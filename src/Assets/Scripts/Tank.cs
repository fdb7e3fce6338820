/*
 * Pooled tank enemy that fires a pooled bullet on a fixed-step cycle while visible and takes three
 * bullet hits to destroy. localReinitialize resets the shot counter and hit count, so a reused
 * tank starts fresh.
 */
using System;
using UnityEngine;
using AssemblyCSharp;

public class Tank : PooledBehaviour
{
	public GameObject tankBulletPrefab;
	public GameObject explodeHitPrefab;
	int shotCounter = 0;
	int numHits = 0;

	public Tank ()
	{
	
	}

	protected override void localReinitialize() {
		shotCounter = 0;
		numHits = 0;
	}
	
	/// <summary>
	/// The counter runs from 0 to 200 and wraps to 0. A visible tank therefore fires once every 201
	/// fixed steps, first on the 16th, and off-screen the counter freezes.
	/// </summary>
	public override void localFixedUpdate() {
		Renderer rend = renderer;
		if (rend.isVisible) {
			if (shotCounter == 15) {
				shoot ();
			}
			shotCounter++;
			if (shotCounter > 200) {
				shotCounter = 0;
			}
		}
	}

	void shoot() {
		Vector3 tankPos = gameObject.transform.position;
		SpriteRenderer tankSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		float tankWidth = tankSpriteRenderer.bounds.size.x;
		// The bullet starts at the tank's left edge, 0.09 units above centre.
		Vector3 shootPos = new Vector3 (tankPos.x - tankWidth / 2, tankPos.y + 0.09f, 0);

		GameObject takenObj = AssemblyCSharp.ObjectPools.getPool (AssemblyCSharp.ObjectPools.TANK_BULLET).takeObject (shootPos);
		if (takenObj == null)
			Instantiate (tankBulletPrefab, shootPos, Quaternion.identity);

		SoundPlayer.getInstance().playTankShoot();
	}

	void OnTriggerEnter2D(Collider2D collider) {
		if(collider.gameObject.tag.Equals("Bullet")) {
			// The first two hits only play the hit effect and sound, and both need
			// explodeHitPrefab to be set. The third hit scores 50 and destroys the tank.
			if(numHits < 2) {
				numHits++;

				if(explodeHitPrefab != null) {
					Vector3 pos = collider.gameObject.transform.position;
					pos.x += 0.12f;
					GameObjectUtil.instantiateSinglePlayParticleObj(explodeHitPrefab, pos, true);
					SoundPlayer.getInstance().playHitTank();
				}
			} else if(numHits == 2) {
				// numHits moves to 3, so further hits before removal score nothing.
				numHits++;
				ScoreManager.getInstance().addToScore(50);
				destroyOnNextUpdate(true);
			}
		}
		else if(collider.gameObject.tag.Equals("Meteor")) {
			// A meteor destroys the tank without scoring.
			destroyOnNextUpdate(true);
		}
	}

	protected override bool destroyAnimatesOnGround() {
		return true;
	}

	protected override void playDestroySound() {
		SoundPlayer.getInstance().playTankDestroy();
	}
}
