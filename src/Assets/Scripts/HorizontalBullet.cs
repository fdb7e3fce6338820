using UnityEngine;

public class HorizontalBullet : PooledBehaviour {

	public float bulletForce;				// Assigned in inspector

	float maxDistance;

	// the initial X position of the bullet
	public float initialX;
	public float initialY;

	bool useDestroyPos;
	Vector3 destroyPos;

	/// <summary>
	/// Runs each time the bullet is taken from the pool; records the spawn point so travel distance
	/// and height are measured from it.
	/// </summary>
	protected override void localReinitialize () {
		initialX = transform.position.x; 
		initialY = transform.position.y;

		useDestroyPos = false;
		destroyPos = Vector3.zero;
		maxDistance = 3f;
	}

	// Update is called once per frame
	public override void localUpdate () {
		// Only rightward travel counts; the bullet is retired 3 units past its spawn x.
		if (transform.position.x - this.initialX > maxDistance) {
			this.destroyOnNextUpdate(true);
		}
	}

	public override void localFixedUpdate () {
		Vector3 pos = transform.position;
		// Moves a fixed bulletForce per physics step, so speed depends on the fixed timestep.
		pos.x += bulletForce;
		
		// if you're in the air, then your bullet should not be in the air
		pos.y = this.initialY;
		
		transform.position = pos;
	}

	void OnTriggerEnter2D(Collider2D collider) {
		string tagName = collider.gameObject.tag;
				
		if ("Rock".Equals(tagName)
		    || "Tank".Equals(tagName)
		    || "Boulder".Equals(tagName)
		    || "Meteor".Equals(tagName)
		    || "TankBullet".Equals(tagName)
		    || "MonsterInHole".Equals(tagName)
		    || "Hovercar".Equals(tagName)
		   ) {
				destroyOnNextUpdate(false);
			}
	}

	protected override Vector3 getDestroyPosition () {
		if (this.useDestroyPos) {
			return this.destroyPos;
		}
		return transform.position;
	}

	protected override bool destroyAnimatesOnGround() {
		return false;
	}

}
