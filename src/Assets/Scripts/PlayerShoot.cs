/*
 * Handles player firing. Update reads three inputs: the keyboard shoot key, touches on the right
 * half of the screen, and flags set by shootTouchButtonDown/Up. It turns them into pending
 * horizontal and vertical shot flags, and FixedUpdate then spawns the bullets. No input is read
 * while the player is dead or the game is paused. A press or a release fires both kinds at once
 * and restarts both timers. Holding fires horizontal shots about every 0.35 s and vertical ones
 * about every 0.15 s. Bullets come from the object pools, or from a new prefab instance when a
 * pool hands none out.
 */
using UnityEngine;

public class PlayerShoot : MonoBehaviour {
	public GameObject carBody;
	public GameObject horizBulletPrefab;
	public GameObject verticalBulletPrefab;
	private bool needsVertShoot = false;
	private bool needsHorizShoot = false;
	private float vertShotTimer = 0;
	private float horizShotTimer = 0;
	/// <summary>
	/// These are repeat intervals in seconds, and a timer must exceed its limit to fire. At 50
	/// frames per second (0.02 s each), a held button fires a vertical shot every 8th frame (0.16
	/// &gt; 0.15) and a horizontal shot every 18th frame (0.36 &gt; 0.35).
	/// </summary>
	private float VERT_MAX_SHOT_TIMER = 0.15f;
	private float HORIZ_MAX_SHOT_TIMER = 0.35f;
	/// <summary>
	/// Set by the touch button methods. shootButtonUp is a one-shot flag that checkShootKeyDown
	/// clears when it consumes it.
	/// </summary>
	private bool shootButtonIsDown = false;
	private bool shootButtonUp = false;
	/// <summary>
	/// Result of getShootTouchState: NONE when no touch qualifies, DOWN while a right-half touch is
	/// held, UP on the frame that touch ends.
	/// </summary>
	private enum ShootState {
		NONE,
		DOWN,
		UP
	}

	void Start () {
	
	}

	void Update () {
		if(!AssemblyCSharp.LifeManager.getInstance().dead)
			checkShootKeyDown();
	}
	
	/// <summary>
	/// Spawning happens in the physics step, so flags set over several Update frames collapse into
	/// one shot of each kind.
	/// </summary>
	void FixedUpdate() {
		if(needsHorizShoot || needsVertShoot)
			shoot();
	}

	void checkShootKeyDown() {
		if(AssemblyCSharp.Pauser.getInstance().isPaused())
			return;

		AssemblyCSharp.ControlsManager controlsManager = AssemblyCSharp.ControlsManager.getInstance();
		ShootState touchState = getShootTouchState();

		// The release branch is checked before the held branch. Lifting a finger or the UI button,
		// and the first frame of a key press, therefore fire both kinds immediately and restart
		// both timers.
		if(shootButtonUp || touchState == ShootState.UP || Input.GetKeyDown(controlsManager.shootKey)) {
			shootButtonUp = false;
			vertShotTimer = 0;
			horizShotTimer = 0;
			needsHorizShoot = true;
			needsVertShoot = true;
	        
		} else if (shootButtonIsDown || touchState == ShootState.DOWN || Input.GetKey(controlsManager.shootKey)) {
			// While input is held, both timers add up frame time, and each fires and resets on its
			// own once past its limit.
			horizShotTimer += Time.deltaTime;
			vertShotTimer += Time.deltaTime;
			if(horizShotTimer > HORIZ_MAX_SHOT_TIMER) {
				horizShotTimer = 0;
				needsHorizShoot = true;
			}
			if(vertShotTimer > VERT_MAX_SHOT_TIMER) {
				vertShotTimer = 0;
				needsVertShoot = true;
			}
		}
		else {
			// With nothing pressed, both timers reset, so the next hold counts from zero.
			vertShotTimer = 0;
			horizShotTimer = 0;
		}
	}

	/// <summary>
	/// Returns the state of the first right-half touch whose phase is Began, Stationary, Moved or
	/// Ended. A Canceled touch falls through the switch, and the loop moves on to the next touch.
	/// </summary>
	ShootState getShootTouchState() {
		if(Input.touchCount > 0) {
			foreach(Touch touch in Input.touches) {
				if(touchIsInShootArea(touch)) {
					switch(touch.phase) {
						case TouchPhase.Began:
							return ShootState.DOWN;
						case TouchPhase.Stationary:
							return ShootState.DOWN;
						case TouchPhase.Moved:
							return ShootState.DOWN;
						case TouchPhase.Ended:
							return ShootState.UP;
					}
				}
			}
		}
		return ShootState.NONE;
	}

	/// <summary>
	/// Screen.width / 2 is integer division, so on a 1137-pixel-wide screen x must exceed 568.
	/// </summary>
	bool touchIsInShootArea(Touch touch) {
		//Shoot area is the right half of the screen
		if(touch.position.x > Screen.width / 2)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Sizes come from the car sprite's world-space bounds, so bullet offsets follow the car's
	/// scale.
	/// </summary>
	void shoot() {
		Vector3 playerPos = carBody.transform.position;
		SpriteRenderer carSpriteRenderer = carBody.GetComponent<SpriteRenderer>();
		float carWidth = carSpriteRenderer.bounds.size.x;
		float carHeight = carSpriteRenderer.bounds.size.y;

		if(needsHorizShoot) {
			needsHorizShoot = false;
			// The horizontal bullet starts at the car's right edge, a quarter of its height below
			// centre.
			Vector3 bulletPos = new Vector3(playerPos.x + carWidth/2, 
			                                playerPos.y - carHeight/4, 0);

			GameObject horizTakenObj = AssemblyCSharp.ObjectPools.getPool(AssemblyCSharp.ObjectPools.HORIZ_BULLET).takeObject(bulletPos);
			// A null from the pool means no pooled bullet was handed out, so a new instance is
			// created.
			if(horizTakenObj == null)
				Instantiate(horizBulletPrefab, bulletPos, Quaternion.identity);

		}
		if(needsVertShoot) {
			needsVertShoot = false;
			// The vertical bullet starts 0.35 units left of centre, at the car's top edge.
			Vector3 bulletPos = new Vector3(playerPos.x - 0.35f, 
			                                playerPos.y + carHeight/2, 0);

			GameObject vertTakenObj = AssemblyCSharp.ObjectPools.getPool(AssemblyCSharp.ObjectPools.VERT_BULLET).takeObject(bulletPos);
			if(vertTakenObj == null)
				Instantiate(verticalBulletPrefab, bulletPos, Quaternion.identity);
		}

	}

	/// <summary>
	/// Public hooks for an on-screen shoot button. The up call also clears the held state, so the
	/// release branch runs on the next poll.
	/// </summary>
	public void shootTouchButtonDown() {
		shootButtonIsDown = true;
		shootButtonUp = false;
	}

	public void shootTouchButtonUp() {
		shootButtonIsDown = false;
		shootButtonUp = true;
	}
}
