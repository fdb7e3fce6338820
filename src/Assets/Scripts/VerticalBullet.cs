/*
 * Moves up by bulletForce every fixed step and calls destroyOnNextUpdate once above the top of the
 * screen, or on touching an object tagged UFO, UFOBullet or Meteor.
 */
using UnityEngine;
using AssemblyCSharp;

public class VerticalBullet : PooledBehaviour {

	public float bulletForce;				// Assigned in inspector

	protected override void localReinitialize () {
	}

	public override void localFixedUpdate () {
		Vector3 pos = transform.position;
		pos.y += bulletForce;
		transform.position = pos;

		if (pos.y > ScreenUtil.getTopScreenPointY()) {
			this.destroyOnNextUpdate(false);
		}
	}

	void OnTriggerEnter2D(Collider2D collider) {
		string tagName = collider.gameObject.tag;

		if ("UFO".Equals(tagName)
		    || "UFOBullet".Equals(tagName)
		    || "Meteor".Equals(tagName)
		   ) {
				destroyOnNextUpdate(false);
			}
	}
}
