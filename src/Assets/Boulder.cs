/*
 * Pooled boulder that rolls left at a fixed speed while spinning, and breaks on the fourth bullet
 * hit. Each earlier hit spawns a hit particle and a sound. The fourth adds 100 points and queues
 * an animated destroy on the ground-behind layer with its own sound. At start it finds
 * LevelGenerator on the object tagged GroundParent to read the ground speed.
 */
using System;
using UnityEngine;
using AssemblyCSharp;

public class Boulder : PooledBehaviour
{
	public float speed = 5F;
	
	public float angularSpeed = 300F;
	
	private static int MAX_HITS = 4;

	private int numHits;
	
	public GameObject explodeHitPrefab;
	public float explodeHitOffset;
	
	private LevelGenerator levelGenerator;
	
	public override void localStart ()
	{
		GameObject ground = GameObject.FindGameObjectWithTag ("GroundParent");
		levelGenerator = (LevelGenerator)ground.GetComponent ("LevelGenerator");
	}

	protected override void localReinitialize ()
	{
		numHits = 0;
	}

	protected override bool needsRigidBodyPause ()
	{
		return true;
	}

	// Update is called once per frame
	public override void localFixedUpdate ()
	{	
		float bgSpeed = levelGenerator.getGroundSpeed ();
		float mySpeed = speed;
		// When the ground has stopped, 1.6 is taken off the speed, so 5 becomes 3.4.
		if (bgSpeed == 0F) {
			mySpeed -= 1.6F;
		} 
		rigidbody2D.velocity = new Vector2 (-mySpeed, 0);
		rigidbody2D.angularVelocity = angularSpeed;
	}
	
	void OnTriggerEnter2D (Collider2D c)
	{
		if (c.gameObject.tag.Equals ("Bullet")) {
			// A missing hit prefab still counts the hit but skips the effect and the sound.
			if (numHits < MAX_HITS - 1) {
				numHits++;
				
				if (explodeHitPrefab == null) return;
				
				Vector3 where = c.gameObject.transform.position;
				where.x -= explodeHitOffset;
				
				GameObjectUtil.instantiateSinglePlayParticleObj (explodeHitPrefab, where, true);
				SoundPlayer.getInstance().playHitBoulder();
			} else if (numHits == MAX_HITS - 1) {
				numHits++;
				ScoreManager.getInstance ().addToScore (100);
				
				destroyOnNextUpdate (true);
			}
		}
	}

	protected override bool destroyAnimatesOnGround ()
	{
		return true;
	}

	protected override void playDestroySound ()
	{
		SoundPlayer.getInstance().playBoulderDestroy();
	}
}
