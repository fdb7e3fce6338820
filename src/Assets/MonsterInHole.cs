/*
 * Handles a pooled monster that bobs up and down inside its hole. It is worth 30 points when shot
 * and is destroyed without score when a meteor hits it. localStart fixes its vertical range from
 * its first rendered bounds, and localFixedUpdate moves it one step per physics tick, reversing at
 * either end.
 */
using UnityEngine;
using AssemblyCSharp;

public class MonsterInHole : PooledBehaviour {
	
	private const float monsterSpeed = 0.016f;
	
	private float initialMonsterY;
	private float maxMonsterY;
	private float minMonsterY;
	private bool moveDown = false;

	public override void localStart () {
		this.initialMonsterY = this.renderer.bounds.center.y - 0.3f;
		float depthOffset = -0.35f;
		// The range works out to initial+0.15 at the top and initial-0.65 at the bottom. That is
		// 0.8 units, or 50 steps of 0.016 per sweep.
		this.maxMonsterY = this.initialMonsterY + 0.5f + depthOffset;
		this.minMonsterY = this.initialMonsterY - 0.3f + depthOffset;
		// The integer range returns 0 or 1, so half of the monsters start moving down.
		if(Random.Range(0, 2) == 0) {
			this.moveDown = true;
		}
	}
	
	protected override void localReinitialize() {
		
	}

	public override void localFixedUpdate () {
		Vector3 mPoint = this.rigidbody2D.transform.position;
		if(this.moveDown) {
			mPoint.y -= MonsterInHole.monsterSpeed;
			// The direction flips after the move, so the position can pass a limit by up to one
			// step.
			if(mPoint.y <= this.minMonsterY) {
				this.moveDown = false;
			}
		} else {
			mPoint.y += MonsterInHole.monsterSpeed;
			if(mPoint.y >= this.maxMonsterY) {
				this.moveDown = true;
			}
		}
		this.rigidbody2D.transform.position = mPoint;
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if(collider.gameObject.tag.Equals("Bullet")) {
			ScoreManager.getInstance().addToScore(30);
			this.destroyOnNextUpdate(true);
		} else if(collider.gameObject.tag.Equals("Meteor")) {
			this.destroyOnNextUpdate(true);
		}
	}

	protected override bool destroyAnimatesOnGround() {
		return true;
	}

    protected override void playDestroySound()
    {
        SoundPlayer.getInstance().playMonsterDestroy();
    }
}
