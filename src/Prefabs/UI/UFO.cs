/*
 * Drives a pooled enemy saucer each physics step. It flies in from its pattern's start direction,
 * then eases into sine-wave roaming that turns near the screen edges, and fires bullets on a
 * random timer. When its time runs out it climbs away and despawns once off-screen. Player bullets
 * are counted until numHitsToKill, with a brief hit sprite in between. Rotating saucers move
 * through a parent container so their spin does not bend the path, and destruction posts
 * UFO_DESTROYED.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AssemblyCSharp;

public class UFO : PooledBehaviour
{
	private const float rotationSpeed = 5f;
	
	public UFOMovementPattern movementPattern { get; set; }
	public GameObject bulletPrefab;
	public GameObject explodeHitPrefab;
	public Sprite spriteHit;
	private Sprite spriteNormal;
	
	public int fireRateMin = 8;
	public int fireRateMax = 30;
	public float bulletForce;
	public bool rotates;
	public int numHitsToKill;
	private float _timeUntilDone = 12;
	
	private GameObject rotationContainer;
	private bool initialEntryDone;
	private bool transitionAfterInitialEntry;
	private Vector3 curVector;
	private Vector3 newVector;
	private float transitionCounter;
	private float timeUntilDoneCounter;
	private float colorHitCounter;
	private int canTryRandomTurnCounter;
	private float bulletTimer;
	private float numRots;
	private int hitCount;
	private Vector3 bulletHitPos;
	
	
	/// <summary>
	/// Setting the lifetime restarts the step countdown, so a new value counts from the moment it
	/// is set.
	/// </summary>
	public float timeUntilDone {
		get {
			return _timeUntilDone;
		}
		set {
			_timeUntilDone = value;
			resetTimeUntilDoneCounter();
		}
	}
	
	public override void localStart ()
	{
		spriteNormal = ((SpriteRenderer)renderer).sprite;

		// The container sits at the sprite centre between the saucer and its parent. translate
		// moves the container while Rotate spins the saucer inside it.
		if (rotates)
		{
			GameObject rotatedObj = new GameObject();
			rotatedObj.name = "rot_" + transform.gameObject.name;
			rotatedObj.transform.position = renderer.bounds.center;
			rotatedObj.transform.parent = transform.parent;
			transform.parent = rotatedObj.transform;
			rotationContainer = rotatedObj;
		}
	}
	
	protected override void localReinitialize ()
	{
		curVector = Vector3.zero;
		newVector = Vector3.zero;
		canTryRandomTurnCounter = 0;
		initialEntryDone = false;
		transitionAfterInitialEntry = false;
		numRots = 0;
		bulletTimer = 0;
		hitCount = 0;
		transitionCounter = -1;
		// int.MinValue marks that no hit sprite is showing, so nothing needs restoring.
		colorHitCounter = int.MinValue;
		bulletHitPos = Vector3.zero;
		
		resetTimeUntilDoneCounter();
		initBulletTimer();
		// destroyObj deactivates the container, so a reused saucer switches it back on here.
		if (rotationContainer != null) {
			rotationContainer.SetActive(true);
		}
	}
	
	private void resetTimeUntilDoneCounter()
	{
		// Converts seconds into physics steps; for example, 12 seconds at a 0.02-second step gives
		// 600 steps.
		timeUntilDoneCounter = (1/Time.fixedDeltaTime) * timeUntilDone;	
	}
	
	private void initBulletTimer()
	{
		bulletTimer = UnityEngine.Random.Range (fireRateMin, fireRateMax);
	}
	
	public override void localFixedUpdate ()
	{
		// A zero position means no hit is pending. A hit recorded by the trigger gets its
		// explosion here, on the following step.
		if (bulletHitPos != Vector3.zero) {
			if (explodeHitPrefab != null) {
				GameObjectUtil.instantiateSinglePlayParticleObj(explodeHitPrefab, bulletHitPos, false);
			}
			bulletHitPos = Vector3.zero;
		}
		
		timeUntilDoneCounter--;
		if (colorHitCounter > int.MinValue) {
			colorHitCounter--;
			if (colorHitCounter <= 0) {
				colorHitCounter = int.MinValue;
				if (spriteHit != null) {
					((SpriteRenderer)renderer).sprite = spriteNormal;
				}
			}
		}
		
		if (!initialEntryDone) {
			flyInitialEntry();
		} else if (transitionAfterInitialEntry) {
			flyTransitionAfterInitialEntry();
		} else if (isDone()) { 
			flyDone();
		} else {
			flyRandom();
		}
		
		// The timer drains at three times the step time, so a draw of 8 to 29 fires after roughly
		// 2.7 to 9.7 seconds. Once the saucer is done it stops firing.
		bulletTimer -= Time.deltaTime * 3;
		if (bulletTimer < 0 && !isDone()) {
			shoot();
			initBulletTimer();
		}
		
		if (rotates) {
			numRots += rotationSpeed;
			transform.Rotate(Vector3.back * (rotationSpeed-UnityEngine.Random.Range(-5, 6)/rotationSpeed));	 
		}
	}
	
	private bool isDone()
	{
		// A turn still easing keeps the saucer roaming until the turn finishes, even after the
		// countdown has expired.
		return timeUntilDoneCounter < 0 && transitionCounter < 0;
	}
	
	private void flyInitialEntry()
	{
		float left = ScreenUtil.getLeftmostScreenPointX();
		float top = ScreenUtil.getTopPlayableScreenPointY();
		Vector3 v = movementPattern.startVector;
		Vector3 curV = new Vector3(v.x, v.y, 0);
		bool xFly = false;
		bool yFly = false;
		// Entering from above adds a small sideways wobble from the height, and that axis counts
		// as in place. Entering from the left adds a vertical wobble from x, and that axis counts
		// as in place instead.
		if (v.y < 0) {
			curV.x = Mathf.Sin (transform.position.y) * 0.3f;
			xFly = true;
		} else if (v.x > 0){
			curV.y = Mathf.Sin (transform.position.x) * 0.2f;
			yFly = true;
		}
		translate(curV * movementPattern.speed);
		
		if (renderer.bounds.center.x - renderer.bounds.size.x/2 > left + 0.25f) {
			xFly = true;
		}
		
		if (renderer.bounds.center.y + renderer.bounds.size.y/2 < top -0.9f) {
			yFly = true;
		}
		
		// Entry ends when both axes are in place; the edge tests need the left edge 0.25 inside
		// the screen or the top 0.9 below the playable top. The saucer then heads right when left
		// of x 0, otherwise left, easing from its entry velocity.
		if (xFly && yFly){
			initialEntryDone = true;
			transitionAfterInitialEntry = true;
			Vector3 startV = Vector3.zero;
			startV.y = flyFunc(transform.position.x);
			if (renderer.bounds.center.x < 0) {
				startV.x = 1;
			} else {
				startV.x = -1;
			}
			transitionCounter = 0.05f;
			curVector = curV;
			newVector = startV;	
		}
	}
	
	private void flyTransitionAfterInitialEntry()
	{
		// The easing factor climbs 0.05, 0.2, 0.35 and so on and passes 1 after seven steps; -1
		// then marks that no transition is running.
		curVector = Vector3.Lerp(curVector, newVector, transitionCounter);
		transitionCounter += 0.15f;
		if (transitionCounter >= 1){
			transitionCounter = -1;
			transitionAfterInitialEntry = false;
		}
		translate(curVector * movementPattern.speed);
	}
	private void flyRandom()
	{
		if (transitionCounter >= 0 && transitionCounter < 1) {
			curVector = Vector3.Lerp (curVector, newVector, transitionCounter);
			transitionCounter += 0.15f;
			if (transitionCounter >= 1)
			{
				transitionCounter = -1;
			}
		} else {
			turnIfNeeded ();
		}
		
		// The vertical speed is replaced each step by the sine curve of x, so easing only shapes
		// horizontal motion. Below CAMERA_Y plus 2, a downward value is flipped upward to keep the
		// saucer high.
		curVector.y = flyFunc(transform.position.x);
		
		float highestPointToGoDown = Constants.CAMERA_Y + 2f;
		if (curVector.y < 0) {
			if (transform.position.y < highestPointToGoDown) {
				curVector.y = -curVector.y;
			}
		}
		
		translate(curVector * movementPattern.speed);	
	}
	
	private float flyFunc(float x)
	{
		float a = 0.2f;
		float b = 0.1f;
		return a*Mathf.Sin (2*x) + b*Mathf.Sin (5*x);
	}
	
	private void flyDone()
	{
		curVector.y = 0.5f;
		translate(curVector * movementPattern.speed);	
		if (!renderer.isVisible) {
			destroyOnNextUpdate(false);
		}
	}
	
	private void turnIfNeeded()
	{
		// A turn is forced past x 3 on the right or within 1 of the left screen edge. After more
		// than one forced turn, crossing the midpoint between those limits allows a random turn
		// with a 2-in-3 chance, since r is 1 to 3 and r below 3 turns.
		float rightmostP = 3;
		float leftmostP = ScreenUtil.getLeftmostScreenPointX();
		float middleP = (rightmostP + leftmostP)/2f;
		
		if (curVector.x > 0) { //moving right
			if (renderer.bounds.center.x > rightmostP) {
				turnLeft();
				canTryRandomTurnCounter++;
				return;
			} 
		} else if (curVector.x < 0) { //moving left
			if (renderer.bounds.center.x < leftmostP + 1) {
				turnRight();	
				canTryRandomTurnCounter++;
				return;
			}
		}
		if (canTryRandomTurnCounter > 1) {
			int r = UnityEngine.Random.Range(1, 4);
			if (curVector.x > 0) { //moving right
				if (renderer.bounds.center.x > middleP) {
					canTryRandomTurnCounter = 0;
					if (r < 3)
					{
						turnLeft();
					}
				}
			} else if (curVector.x < 0) { //moving left
				if (renderer.bounds.center.x < middleP) {
					canTryRandomTurnCounter = 0;
					if (r < 3) {
						turnRight();
					}
				}
			}
		}
	}
	
	private void turnLeft()
	{
		transitionCounter = 0.1f;
		newVector = curVector;
		newVector.x = -1;
	}
	
	private void turnRight()
	{
		transitionCounter = 0.1f;
		newVector = curVector;
		newVector.x = 1;
	}
	
	private void shoot()
	{
		Vector3 p = gameObject.transform.position;
		
		SpriteRenderer spriteRenderer= gameObject.GetComponent<SpriteRenderer>();
		float ufoWidth = spriteRenderer.bounds.size.x;
		float ufoHeight = spriteRenderer.bounds.size.y;
		// The bullet spawns at the lower-left corner of the sprite bounds, measured from the
		// transform position, and reuses a pooled bullet when one is free.
		Vector3 shootPos = new Vector3(p.x - ufoWidth/2, p.y - ufoHeight/2, p.z);

		string poolKey = bulletPrefab.GetComponent<UFOBullet>().poolKey;
		GameObjectPool pool = ObjectPools.getPool(poolKey);
		GameObject bullet = pool.takeObject(shootPos);
		if (bullet == null) {
			bullet = (GameObject)Instantiate(bulletPrefab, shootPos, Quaternion.identity);
		}
		
		//don't do bullet holes
		UFOBulletHoleCreator holeCreator = bullet.GetComponent("UFOBulletHoleCreator") as UFOBulletHoleCreator;
		// Hole-creating bullets steer themselves, so only plain bullets get a push: downward by
		// bulletForce, and sideways along the travel direction by half of bulletForce less 1 to
		// 20.
		if (holeCreator == null) {
			Vector2 shootDir = new Vector2(curVector.x * (bulletForce/2 + UnityEngine.Random.Range(-20, 0)), -bulletForce);
			bullet.rigidbody2D.velocity = Vector3.zero;
			bullet.rigidbody2D.AddForce(shootDir);
		}
	}
	
	private void translate(Vector3 v)
	{
		Transform toRotate = rotates ? rotationContainer.transform : transform;
		toRotate.Translate (v);
	}
	
	//bullet
	void OnTriggerEnter2D(Collider2D collider)
	{
		string t = collider.gameObject.tag;
		if (t.Equals("VertBullet")) {
			hitCount++;
			bulletHitPos = collider.gameObject.transform.position;
			// The killing hit adds 25 points. Earlier hits show the hit sprite for four steps and
			// play a sound.
			if (needsDestroy()) {
				ScoreManager.getInstance().addToScore(25);
				destroyOnNextUpdate(true);
			} else {
				if (spriteHit != null) {
					((SpriteRenderer)renderer).sprite = spriteHit;
				}
				colorHitCounter = 4;
				SoundPlayer.getInstance().playHitUfo();
			}
		}
	}
	
	private bool needsDestroy() {
		if (hitCount >= numHitsToKill) {
			return true;
		}
		return false;
	}
	
	public override void destroyObj ()
	{
		if (rotationContainer != null) {
			rotationContainer.SetActive(false);
		}
		base.destroyObj();
		Dictionary<string, GameObject> d = new Dictionary<string, GameObject>();
		d["ufo"] = gameObject;
		
		NotificationCenter.getInstance().postNotification(NotificationCenter.UFO_DESTROYED, d);
	}
	
	protected override bool destroyAnimatesOnGround ()
	{
		return false;
	}
	
	protected override void playDestroySound ()
	{
		SoundPlayer.getInstance().playUfoDestroy();
	}
}
