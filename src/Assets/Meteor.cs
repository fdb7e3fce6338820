/*
 * Handles a pooled falling meteor that takes three bullet hits. The first two hits spawn a small
 * explosion and a sound; the third adds 100 points and destroys it. Touching a mine destroys both
 * the mine and the meteor. Ground contact sets destroyOnGround, which the destroy animation reads
 * and hit explosions receive, and localReinitialize resets hits, physics and spin on every reuse.
 */
using UnityEngine;
using AssemblyCSharp;

public class Meteor : PooledBehaviour {
	
	private static int MAX_HITS = 3;
	
	private int numHits;
	private bool destroyOnGround = false;
	public GameObject explodeHitPrefab;
    
    protected override bool needsRigidBodyPause() {
        return true;
    }
	
	protected override void localReinitialize() {
		this.numHits = 0;
		this.destroyOnGround = false;
		this.collider2D.enabled = true;
		this.rigidbody2D.velocity = Vector2.zero;
		this.rigidbody2D.angularVelocity = 0;
		// The integer Random.Range excludes its maximum, so the torque is -80, -60 or -40.
		this.rigidbody2D.AddTorque(Random.Range(-4, -1) * 20);
	}

	public override void localStart () {
		
	}

	public override void localFixedUpdate () {
		
	}
	
	void OnTriggerEnter2D(Collider2D c) {
		if(c.gameObject.tag.Equals("Bullet") || c.gameObject.tag.Equals("VertBullet")) {
			// Hits at numHits 0 and 1 only count. The hit at numHits 2 kills, and any later
			// bullets fall through both branches.
			if(this.numHits < Meteor.MAX_HITS - 1) {
				this.numHits++;
				if(this.explodeHitPrefab != null) {
					Vector3 explodePosition = c.gameObject.transform.position;
					if(c.gameObject.tag.Equals("VertBullet")) {
						// For vertical bullets, the explosion is moved to where the meteor will be
						// three physics steps later. With velocity.y -5 and a step of 0.02, that
						// is 0.3 lower.
						float moveMeteor = this.gameObject.rigidbody2D.velocity.y * Time.fixedDeltaTime;
						explodePosition.y += 3 * moveMeteor;
					}
					GameObjectUtil.instantiateSinglePlayParticleObj(this.explodeHitPrefab, explodePosition, this.destroyOnGround);
					SoundPlayer.getInstance().playHitMeteor();
				}
			} else if(this.numHits == Meteor.MAX_HITS - 1) {
				this.numHits++;
				ScoreManager.getInstance().addToScore (100);
				this.destroyOnNextUpdate(true);
			}
		} else if(c.gameObject.tag.Equals("Mine")) {
			c.gameObject.GetComponent<Mine>().destroyObj();
			this.destroyOnNextUpdate(true);
		}
	}
	
	void OnCollisionEnter2D(Collision2D c) {
		if(c.gameObject.tag.Equals("Ground") || c.gameObject.tag.Equals("GroundParent")) {
			this.destroyOnGround = true;
		}
	}
	
	protected override Vector3 getDestroyPosition() {
		return this.transform.position;
	}
	
	protected override bool destroyAnimatesOnGround() {
		return this.destroyOnGround;
	}

    protected override void playDestroySound()
    {
        SoundPlayer.getInstance().playMeteorDestroy();
    }
}
