/*
 * Pooled tank bullet that travels left in a straight line and removes itself on hitting the player
 * or another projectile.
 */
using UnityEngine;

public class TankBullet : PooledBehaviour {
	public float bulletForce;
	private float initialY;

	protected override void localReinitialize() {
		// Captured on each reuse, so the bullet keeps the height it was spawned at.
		initialY = transform.position.y;
	}
	
	public override void localFixedUpdate() {
		Vector3 pos = transform.position;
		// Moves a fixed distance per physics step, not scaled by time. A bulletForce of 0.1 at 50
		// steps per second gives 5 units a second.
		pos.x -= bulletForce;
		pos.y = initialY;
		transform.position = pos;
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		string tag = collider.gameObject.tag;
		bool collidedWithBullet = tag.Equals("Bullet") || 
			tag.Equals("Boulder") || tag.Equals("Meteor");
		
		if( tag.Equals("CarBody") || tag.Equals("Wheel") || collidedWithBullet ) {
			if(collidedWithBullet)
				SoundPlayer.getInstance().playBulletHitBullet();
			// Passes true only for projectile collisions (bullet, boulder, meteor), which also
			// play the bullet-hit sound. Hitting the car body or a wheel passes false, and other
			// tags are ignored.
			destroyOnNextUpdate(collidedWithBullet);
		}
	}
	
	protected override bool destroyAnimatesOnGround() {
		return true;
	}
}
