/*
 * Handles a pooled saucer bullet. What the bullet touches decides its destruction particles,
 * whether its destruction plays on the ground, and which sound plays. A ground impact is shifted
 * with the moving ground. The particle choice and the flags are reset each time the pool reuses
 * the bullet.
 */
using UnityEngine;
using AssemblyCSharp;

public class UFOBullet : PooledBehaviour
{
	public GameObject[] secondaryDestroyParticlePrefabs;
	public bool holeCreator;
	
	private GameObject[] initialDestroyParticlePrefabs;
	private bool destroyShouldAnimateOnGround;
	private Vector3 destroyPosition;
	private bool destroyedByBullet;
	private PlayerMovement playerMvmt;
	private LevelGenerator levelGenerator;
	
	public override void localStart ()
	{
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		playerMvmt = (PlayerMovement)player.GetComponent("PlayerMovement");
		GameObject groundParent = GameObject.FindGameObjectWithTag("GroundParent");
		levelGenerator = (LevelGenerator)groundParent.GetComponent("LevelGenerator");
		// The inspector-set particles are saved so that a reused bullet gets them back after a hit
		// has swapped in the secondary set.
		initialDestroyParticlePrefabs = destroyParticlePrefabs;
	}
	
	protected override void localReinitialize ()
	{
		if (initialDestroyParticlePrefabs != null) {
			destroyParticlePrefabs = initialDestroyParticlePrefabs;
		}
		destroyedByBullet = false;
		destroyShouldAnimateOnGround = true;
		destroyPosition = Vector3.zero;
		if (SoundPlayer.getInstance().soundIsOn()) {
			audio.Play();
		}
	}
	
	void OnTriggerEnter2D(Collider2D collider)
	{
		triggerEnter(collider);
	}
	
	protected virtual void triggerEnter(Collider2D collider)
	{
		string t = collider.gameObject.tag;
		// Touching the car reports the hit to the player movement and removes the bullet.
		if (t.Equals("CarBody") || t.Equals("Wheel")) {
			playerMvmt.hitUfoBullet();
			destroyOnNextUpdate(false);
		} else if (t.Equals("Ground") || t.Equals("Hovercar") || t.Equals("Rock") || t.Equals("Boulder") || t.Equals("Meteor") || t.Equals("Tank") || t.Equals("Mine") || t.Equals("VertBullet") || t.Equals("MonsterInHole")) {

			// Box colliders on the ground are passed through; only the ground's other collider
			// types destroy the bullet.
			if (t.Equals("Ground") && collider is BoxCollider2D) {
				return;
			}
			// Ground, rocks and mines keep the default particles and the ground animation.
			// Boulders and meteors use the secondary particles without the ground animation. The
			// remaining listed tags use the secondary set, and player bullets and hovercars also
			// skip the ground animation.
			if (t.Equals("Ground") || t.Equals("Rock") || t.Equals("Mine") || t.Equals("Boulder") || t.Equals("Meteor")) {
				if (t.Equals("Boulder") || t.Equals("Meteor")) {
					destroyParticlePrefabs = secondaryDestroyParticlePrefabs;
					destroyShouldAnimateOnGround = false;
				}
			} else {
				if (t.Equals("VertBullet") || t.Equals("Hovercar")) { 
					destroyShouldAnimateOnGround = false;
					if (t.Equals("VertBullet")) {
						destroyedByBullet = true;
					}
				}
				destroyParticlePrefabs = secondaryDestroyParticlePrefabs;
			}
			destroyOnNextUpdate(true);
		}
	}
	
	protected override void beforeDestroy()
	{
		if (destroyShouldAnimateOnGround && !holeCreator) {
			destroyPosition = transform.position;
			// Above 0.7 over ground level, the explosion is shifted right by horizontal speed ×
			// step × 2.7 × ground speed; for example, 2 × 0.02 × 2.7 × 1 moves it 0.108.
			if (destroyPosition.y >= Constants.getGroundY()+0.7f) {
				destroyPosition.x += System.Math.Abs(rigidbody2D.velocity.x)*Time.fixedDeltaTime*2.7f*levelGenerator.getGroundSpeed();
			}	
		}
	}
	
	protected override Vector3 getDestroyPosition ()
	{
		// A zero position means beforeDestroy stored none, so the current position is used.
		if (destroyPosition == Vector3.zero) {
			return transform.position;
		}
		return destroyPosition;
	}
	
	protected override bool needsRigidBodyPause ()
	{
		return true;
	}
	
	protected override bool destroyAnimatesOnGround ()
	{
		return destroyShouldAnimateOnGround;
	}

	protected override void playDestroySound ()
	{
		if (destroyedByBullet) {
			SoundPlayer.getInstance().playBulletHitBullet();
		} else {
			SoundPlayer.getInstance().playBulletHitGround();
		}
	}

}
