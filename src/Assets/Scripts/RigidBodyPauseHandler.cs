/*
 * Freezes a 2D rigidbody by saving its linear and angular velocity and making it kinematic, then
 * restores both on resume. There is a single saved slot, so pause and resume must be paired for
 * one body.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class RigidBodyPauseHandler
	{
		Vector3 savedVelocity;
		float savedAngularVelocity;

		public RigidBodyPauseHandler ()
		{

		}

		public void pause(Rigidbody2D rb) {
			savedVelocity = rb.velocity;
			savedAngularVelocity = rb.angularVelocity;
			rb.isKinematic = true;
		}

		public void resume(Rigidbody2D rb) {
			rb.velocity = savedVelocity;
			rb.angularVelocity = savedAngularVelocity;
			rb.isKinematic = false;
			// WakeUp makes the body simulate again right after its velocities are restored.
			rb.WakeUp();
		}
	}
}
