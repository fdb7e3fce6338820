/*
 * Defines a pooled mine whose destruction always animates as on the ground; Meteor destroys it on
 * contact.
 */
using UnityEngine;
using AssemblyCSharp;

public class Mine : PooledBehaviour {
	
	protected override void localReinitialize() {
		
		
	}
	
	public override void localFixedUpdate() {

	}

	protected override bool destroyAnimatesOnGround() {
		return true;
	}
}
