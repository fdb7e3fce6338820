/*
 * Drives the player's car, a body plus an array of wheel objects, as a MonoBehaviour. Update turns
 * keyboard keys, touch drags and on-screen button flags into request flags (jump, move left, move
 * right), and FixedUpdate acts on those flags. FixedUpdate then runs body and wheel physics for
 * the current state: on the ground, jumping or in a hole. Death and explosion state live in the
 * LifeManager singleton and pausing in Pauser, and most methods check both. Collision callbacks
 * such as hitRock, wheelHitHole and hitLevelText lead to die, explodeCar, level advance or the end
 * panels. While paused, body and wheel velocities are stored and the rigidbodies made kinematic,
 * then restored on resume.
 */
using System;
using System.Collections;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

/**
 * Component for player movement.
 */
public class PlayerMovement : MonoBehaviour, INotificationObserver
{
	private enum RotationDirection
	{
		FORWARD = 0, BACKWARD = 1, NONE = 2
	};

	private const float AIR_JUMP_THRESHOLD = 0.04f;

	/// <summary>
	/// Bounds on the x of the body's SliderJoint2D anchor. setCarPosition applies a move only while
	/// the anchor stays strictly between 0 and 3. The anchor x is the negated car x offset, so in
	/// absolute mode the car x must lie between -3 and 0.
	/// </summary>
	private const float MAX_LEFT_ANCHOR = 3;
	private const float MAX_RIGHT_ANCHOR = 0;

	/// <summary>
	/// A static bool that defaults to false. When it is true, Update enables the N key to restart
	/// the level and the G key to toggle godMode.
	/// </summary>
	private static bool DEBUG_MODE;

	/// <summary>
	/// When true, horizontal movement keeps working during a jump. When false, movement is blocked
	/// in the air, and a jump press clears the move flags and ends Update early.
	/// </summary>
	private static bool MARIO_JUMP = true;


	/** objects in scene */
	public GameObject gameOverPanel;
	public Text gameOverPanelScore;
	public Text gameOverPanelLevel;
	public Text gameOverPanelMoreLivesButtonText;
	public Text gameOverPanelInfiniteLivesButtonText;
	public Text gameOverPanelRestartLevelButtonText;
	public GameObject pauseButton;
	public GameObject congratsPanel;
	public Text congratsPanelScore;
	public GameObject midStagePanel;
	public Text  midStagePanelText;
	public Text midStagePanelScore;
	public Text startLevelText;	//"Level X" that appears at beginning of screen
	public Text tutorialText;	//"Jump over holes!" etc displayed at bottom of screen
	/// <summary>
	/// Counts fixed steps of the stage-start countdown. -1 means the movement phase has started and
	/// updateLevelText does nothing.
	/// </summary>
	private int levelTextCounter;
	public GameObject carBody;
	public GameObject[] wheels;
	public GameObject[] destroyParticlePrefabs;

	/// <summary>
	/// Per-wheel velocities stored while paused, indexed by wheel position. Because the arrays hold
	/// 3 entries, wheels must not have more than 3.
	/// </summary>
	private Vector3[] wheelSavedVel = new Vector3[3];
	private bool[] wheelVelWasSaved = new bool[3];
	private Vector3 carBodySavedVel;
	private bool carBodyVelWasSaved;

	/** Some public configurable values */
	public float jumpForce;
	public bool inHole;
	public bool godMode;
	public float carGravity;


	/** private variables */
	private float wheelWidth;
	/// <summary>
	/// float.MinValue marks that no jump is in progress. Otherwise it holds the body y at takeoff,
	/// which is the height the landing check snaps back to.
	/// </summary>
	private float jumpStartY = float.MinValue;
	private bool needsJump;
	/// <summary>
	/// A jump buffered while the car is falling. It fires as a normal jump on the step the car
	/// lands.
	/// </summary>
	private bool needsImmediateJumpAfterLand;
	private bool jumping;
	private bool needsMoveRight;
	private bool needsMoveLeft;
	private BoxCollider2D hole;
	private int holeRotationCounter;
	private bool moveLeftButtonIsDown;
	private bool moveRightButtonIsDown;
	private bool jumpTouched;
	/// <summary>
	/// Magnitude of the current touch drag. 0 makes move fall back to its default step.
	/// </summary>
	private float moveHorizAmt = -1;

	private RotationDirection holeRotationDir = RotationDirection.NONE;

	/// <summary>
	/// Number of Update calls after death before a key or touch may restart. Restart becomes
	/// possible once the value drops below zero, which is after 61 dead frames.
	/// </summary>
	private int restartAllowedCountdown = 60;

	#region Unity functions

	void Start()
	{
		// On first launch, all setup is skipped, including the pause subscription and car
		// placement.
		if (Pauser.getInstance().isFirstLaunch())
		{
			return;
		}

		LifeManager.getInstance().dead = false;
		LifeManager.getInstance().exploded = false;

		NotificationCenter.getInstance().subscribe(NotificationCenter.GAME_PAUSED_BY_USER, this);

		if (TutorialManager.getInstance().shouldShowTutorial())
		{
			tutorialText.gameObject.SetActive(true);
			tutorialText.CrossFadeAlpha(0, 0, false);
		}

		// The width of the first wheel is cached for wheelJump, which positions wheels against the
		// body's bottom edge.
		wheelWidth = wheels[0].renderer.bounds.size.x;

		Level curLevel = LevelManager.getInstance().curLevel;
		float offset = 0.07f;
		// Example: the start y is groundY + 0.93. If the level's first platform sits at location
		// 0, 0.07 + 0.14 is added back, giving groundY + 1.14.
		float newLoc = Constants.getGroundY() + 1 - offset;
		if (curLevel.PlatformLocations != null && curLevel.PlatformLocations.Count > 0 && curLevel.PlatformLocations[0].location == 0)
		{
			newLoc += offset + 0.14f;	//adjust start position of car when start of game is on a platform
		}

		// An absolute x of -1 sets the slider anchor x to 1, which is inside the allowed (0, 3)
		// range.
		setCarPosition(-1f, newLoc, true);

		// At stage start while paused, the "Level N" text shows and the countdown begins from 0.
		// Otherwise the counter is set to -1 so no countdown runs.
		if (LevelManager.getInstance().isStartOfStage() && Pauser.getInstance().isPaused())
		{
			stageStart();
		}
		else
		{
			levelTextCounter = -1;
		}
	}

	void Update()
	{
		if (Pauser.getInstance().isFirstLaunch())
		{
			return;
		}

		// Checks run in a fixed order. First launch and debug keys are handled before the pause
		// check, Escape only while running, and death before any movement input.
		if (DEBUG_MODE && Input.GetKeyDown(KeyCode.N))
		{
			Pauser.getInstance().restartLevel(true);
			return;
		}
		if (DEBUG_MODE && Input.GetKeyDown(KeyCode.G))
		{
			godMode = !godMode;
		}

		if (Pauser.getInstance().isPaused())
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Pauser.getInstance().pauseGame();
			return;
		}

		// While dead, the request flags are cleared so FixedUpdate cannot move the car. After the
		// countdown, any key or touch restarts the level if a life remains, otherwise it shows
		// game over. A click on the pause button does not count.
		if (dead())
		{
			needsJump = false;
			needsMoveLeft = false;
			needsMoveRight = false;
			if (restartAllowedCountdown < 0)
			{
				if (Input.anyKeyDown || Input.touchCount > 0)
				{
					if (!ignoreClick())
					{
						//restart level
						if (LifeManager.getInstance().hasLifeLeft())
						{
							Pauser.getInstance().restartLevel(true);
						}
						else
						{
							gameOver(false);
						}
					}
				}
			}
			else
			{
				restartAllowedCountdown--;
			}
			return;
		}

		ControlsManager controls = ControlsManager.getInstance();

		// A press on the ground requests a jump. A press while falling buffers a jump for landing,
		// but only on non-touch devices. A press while rising, or while a buffered jump is already
		// pending, is ignored.
		if (jumpTouched || Input.GetKeyDown(controls.jumpKey) || TouchControlHandler.getInstance().jumped())
		{
			jumpTouched = false;
			if (!needsImmediateJumpAfterLand)
			{
				//allow change from left to right (during jump)
				Rigidbody2D carBodyRigidBody2D = carBody.GetComponent<Rigidbody2D>();
				bool falling = carBodyRigidBody2D.velocity.y < 0;
				if (!jumping || falling)
				{
					if (!jumping)
					{
						needsJump = true;
					}
					else
					{
						bool supportsImmediateJump = supportsImmediateJumpAfterLand();
						if (supportsImmediateJump)
						{
							needsImmediateJumpAfterLand = true;
						}
						//will call jump() when car lands since the jump button was pressed again while car is in air
					}
					if (!MARIO_JUMP)
					{
						needsMoveLeft = false;
						needsMoveRight = false;
						return;
					}
				}
			}
		}

		float dragAmt = TouchControlHandler.getInstance().getTouchMvmtAmount();
		// A move is requested from a held button, a held key or the sign of the drag. FixedUpdate
		// checks left first, so left wins if both flags are set.
		needsMoveLeft = (moveLeftButtonIsDown || Input.GetKey(controls.moveLeftKey) || dragAmt < 0) && (!jumping || MARIO_JUMP);
		needsMoveRight = (moveRightButtonIsDown || Input.GetKey(controls.moveRightKey) || dragAmt > 0) && (!jumping || MARIO_JUMP);

		// Only the drag magnitude is kept. Direction comes from the flags above.
		if (dragAmt != 0)
		{
			moveHorizAmt = Math.Abs(dragAmt);
		}
		else
		{
			moveHorizAmt = 0;
		}
	}

	void OnDestroy()
	{
		NotificationCenter.getInstance().unsubscribeAll(this);
	}

	void FixedUpdate()
	{
		// The countdown is gated by isGamePaused rather than isPaused. It has to run while the
		// level waits at stage start, and it is beginMovement that resumes the level.
		if (!Pauser.getInstance().isGamePaused())
		{
			updateLevelText();
		}

		if (!Pauser.getInstance().isPaused())
		{
			if (needsJump)
			{
				jump();
			}
			if (needsMoveLeft)
			{
				moveLeft();
			}
			else if (needsMoveRight)
			{
				moveRight();
			}
		}

		//update all physics on car body and its wheels
		fixedUpdateCarBody();

		int i = 0;
		foreach (GameObject wheel in wheels)
		{
			fixedUpdateWheel(wheel, i);
			i++;
		}
	}
	#endregion

	/** true if player has died or pressed reboot */
	private bool dead()
	{
		return LifeManager.getInstance().dead;
	}

	/** true if car has exploded from dying */
	private bool didExplode()
	{
		return LifeManager.getInstance().exploded;
	}

	private void moveLeft()
	{
		move(false);
	}

	private void moveRight()
	{
		move(true);
	}

	private void move(bool right)
	{
		// Example: a left drag of 0.2 moves x by -0.2, and a held left key with no drag moves it
		// by -0.05.
		float horizAmt = moveHorizAmt > 0 ? moveHorizAmt : 0.05f;
		if (!right)
		{
			horizAmt *= -1;
		}
		setCarPosition(horizAmt, false);
	}

	private void setCarPosition(float x, bool absolute)
	{
		setCarPosition(x, float.MinValue, absolute);
	}

	/** Ignores left and right clicks, for instance while game is paused */
	private bool ignoreClick()
	{
		Vector3 clickLocOnScreen;
		if (Input.anyKeyDown && Input.GetMouseButtonDown(0))
		{
			clickLocOnScreen = Input.mousePosition;
		}
		else if (Input.touchCount > 0)
		{
			clickLocOnScreen = Input.touches[0].position;
		}
		else
		{
			return false;
		}

		//ignore clicked if it is on pause button
		Vector3 position = pauseButton.transform.position;
		RectTransform rt = (RectTransform)pauseButton.transform;
		float width = rt.rect.width;
		float height = rt.rect.height;

		float left = position.x - width / 2;
		float bottom = position.y - height / 2;
		if (clickLocOnScreen.x > left && clickLocOnScreen.x < left + width && clickLocOnScreen.y > bottom && clickLocOnScreen.y < bottom + height)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The slider anchor x moves opposite to the car x. Example: with anchor 1, a move of +0.05
	/// gives anchor 0.95 and adds 0.05 to the car x. If the new anchor is out of range, the whole
	/// call is skipped, including any y change. A y of float.MinValue keeps the current y.
	/// </summary>
	private void setCarPosition(float x, float y, bool absolute)
	{
		//check if x movement will hit start of end of screen, then stop if needed
		SliderJoint2D wheelJointSlider = carBody.GetComponent<SliderJoint2D>();
		Vector2 left = wheelJointSlider.anchor;
		if (absolute)
		{
			left.x = -1 * x;
		}
		else
		{
			left.x -= x;
		}
		if (left.x < MAX_LEFT_ANCHOR && left.x > MAX_RIGHT_ANCHOR)
		{
			wheelJointSlider.anchor = left;
			//update car position
			Vector2 gameObjectPosVec = gameObject.transform.position;
			if (y > float.MinValue)
			{
				gameObjectPosVec.y = y;
			}
			if (absolute)
			{
				gameObjectPosVec.x = x;
			}
			else
			{
				gameObjectPosVec.x += x;
			}
			gameObject.transform.position = gameObjectPosVec;
		}
	}

	/** Called from wheel when it hits a hole.	*/
	public void wheelHitHole(GameObject wheel, BoxCollider2D hole)
	{
		// After the first death, later hole hits return here, so hole only records the first hole
		// reached.
		if (godMode || dead())
		{
			return;
		}
		die();
		if (!inHole)
		{
			this.hole = hole;
			inHole = true;
		}
	}

	/** Called on jump button pressed, or automatically when a second jump was requested before landing */
	private void jump()
	{
		needsJump = false;
		needsImmediateJumpAfterLand = false;
		// A second call while airborne only clears the request flags.
		if (jumping)
		{
			return;
		}
		jumping = true;
		Rigidbody2D carBodyRigidBody2D = carBody.GetComponent<Rigidbody2D>();
		carBodyRigidBody2D.isKinematic = true;
		// The takeoff y is recorded only when none is set, so the landing height is the height of
		// the first takeoff.
		if (jumpStartY == float.MinValue)
		{
			jumpStartY = carBodyRigidBody2D.transform.position.y;
		}
		Vector2 vel = carBodyRigidBody2D.velocity;
		vel.y = jumpForce;
		carBodyRigidBody2D.velocity = vel;

		SoundPlayer.getInstance().playJump();
	}

	//fix the body so it can move vertically, and get velocity from wheels if possible, also set gravity explicitly
	private void fixedUpdateCarBody()
	{
		if (inHole)
		{
			carBodyInHole();
		}
		else if (jumping)
		{
			carBodyJumping();
		}
	}

	/// <summary>
	/// Moves the body through the jump by hand. While paused, it stores the velocity once and
	/// freezes the body. On resume it restores the velocity, adds carGravity * 0.03 to the vertical
	/// speed each step, and lands when the body falls back to jumpStartY.
	/// </summary>
	private void carBodyJumping()
	{
		Rigidbody2D carBodyRigidBody2D = carBody.GetComponent<Rigidbody2D>();
		if (Pauser.getInstance().isPaused())
		{
			//take over velocity so physics doesn't change when paused
			if (!carBodyVelWasSaved)
			{
				carBodyVelWasSaved = true;
				carBodySavedVel = carBodyRigidBody2D.velocity;
				carBodyRigidBody2D.velocity = Vector3.zero;
				carBodyRigidBody2D.isKinematic = true;
			}
		}
		else
		{
			if (carBodyVelWasSaved)
			{
				carBodyRigidBody2D.velocity = carBodySavedVel;
				carBodyRigidBody2D.isKinematic = false;
				carBodyVelWasSaved = false;
			}
			//when jump button pressed, fix linear velocity with kinematic, update its position,
			//then set vel and turn off kinematic
			Vector3 pos = carBodyRigidBody2D.transform.position;
			Vector2 vel = carBodyRigidBody2D.velocity;
			vel.y += carGravity * 0.03f;
			// Landing needs both a downward speed and a y at or below takeoff, so the first step
			// of the jump, still at takeoff height but rising, does not end it.
			if (pos.y <= jumpStartY && vel.y < 0)
			{
				//reached end of jump anim
				pos.y = jumpStartY;
				jumpStartY = float.MinValue;
				vel.y = 0;
				jumping = false;
				carBodyRigidBody2D.transform.position = pos;
				if (needsImmediateJumpAfterLand)
				{
					// The buffered second jump becomes a normal request that FixedUpdate runs on
					// the next step, now that jumping is false.
					needsJump = true;
					needsImmediateJumpAfterLand = false;
				}
			}

			carBodyRigidBody2D.velocity = vel;
			carBodyRigidBody2D.isKinematic = false;
		}
	}

	/** jump again on landing with second jump is allowed, but not on touch devices due to bounding box overlap problems. */
	private bool supportsImmediateJumpAfterLand()
	{
		return !PlatformUtil.isTouchDevice();
	}

	private void fixedUpdateWheel(GameObject wheel, int wheelNum)
	{
		// Velocities are stored and restored only when the car is not jumping or has exploded.
		// During a jump the wheels follow the body instead. When paused, the state handling below
		// is skipped.
		if (!jumping || didExplode())
		{
			//take over or give back wheel velocity so physics don't change when paused
			if (Pauser.getInstance().isPaused())
			{
				saveWheelVelIfNeeded(wheel, wheelNum);
				return;
			}
			else
			{
				loadWheelVelIfNeeded(wheel, wheelNum);
			}
		}
		if (inHole)
		{
			wheelInHole(wheel, wheelNum);
		}
		else if (jumping)
		{
			wheelJump(wheel, wheelNum);
		}
		else
		{
			wheelJumpFinished(wheel, wheelNum);
		}
	}

	private void saveWheelVelIfNeeded(GameObject wheel, int wheelNum)
	{
		Rigidbody2D wheelRigidBody2D = wheel.GetComponent<Rigidbody2D>();
		if (!wheelVelWasSaved[wheelNum])
		{
			wheelVelWasSaved[wheelNum] = true;
			wheelSavedVel[wheelNum] = wheelRigidBody2D.velocity;
			wheelRigidBody2D.isKinematic = true;
			wheelRigidBody2D.velocity = Vector3.zero;
		}
	}

	private void loadWheelVelIfNeeded(GameObject wheel, int wheelNum)
	{
		Rigidbody2D wheelRigidBody2D = wheel.GetComponent<Rigidbody2D>();
		if (wheelVelWasSaved[wheelNum])
		{
			wheelRigidBody2D.velocity = wheelSavedVel[wheelNum];
			wheelRigidBody2D.isKinematic = false;
			wheelVelWasSaved[wheelNum] = false;
		}
	}

	/// <summary>
	/// Runs its body only while the wheel is still kinematic, which is the first grounded step
	/// after a jump. It swaps the edge collider back to the circle collider and re-enables the
	/// wheel's slider joint.
	/// </summary>
	private void wheelJumpFinished(GameObject wheel, int wheelNum)
	{
		Rigidbody2D wheelRigidBody2D = wheel.GetComponent<Rigidbody2D>();
		if (wheelRigidBody2D.isKinematic)
		{
			//when jump button not pressed, using wheel collider, always make sure not kinematic, in case wheels
			//are suddenly at a bump
			CircleCollider2D wheelCollider = wheel.GetComponent<CircleCollider2D>();
			SliderJoint2D jointAxisSlider = wheel.GetComponent<SliderJoint2D>();
			wheelRigidBody2D.isKinematic = false;
			wheelCollider.enabled = true;
			wheel.GetComponent<EdgeCollider2D>().enabled = false;
			jointAxisSlider.enabled = true;
		}
	}

	/// <summary>
	/// Pins each wheel under the body during a jump, using an edge collider in place of the circle
	/// collider and a disabled slider joint. It matches the body's vertical speed and zeroes
	/// horizontal speed.
	/// </summary>
	private void wheelJump(GameObject wheel, int wheelNum)
	{
		Bounds bodyBounds = carBody.renderer.bounds;
		Rigidbody2D wheelRigidBody2D = wheel.GetComponent<Rigidbody2D>();
		CircleCollider2D wheelCollider = wheel.GetComponent<CircleCollider2D>();
		SliderJoint2D jointAxisSlider = wheel.GetComponent<SliderJoint2D>();
		wheelRigidBody2D.isKinematic = true;

		//off while jump..
		Rigidbody2D carBodyRigidBody2D = carBody.GetComponent<Rigidbody2D>();

		wheelCollider.enabled = false;
		wheel.GetComponent<EdgeCollider2D>().enabled = true;
		jointAxisSlider.enabled = false;

		Vector2 vel = wheelRigidBody2D.velocity;
		Vector3 pos = wheelRigidBody2D.transform.position;
		// Example: a body centered at y 2 with height 1 and a wheelWidth of 0.5 places the wheel
		// at 1.5 + 0.1 = 1.6.
		pos.y = bodyBounds.center.y - (bodyBounds.size.y / 2) + (wheelWidth / 2) * 0.4f;
		pos.x = bodyBounds.center.x + wheel.GetComponent<Wheel>().initialX;
		vel.y = carBodyRigidBody2D.velocity.y;

		vel.x = 0;
		wheelRigidBody2D.transform.position = pos;
		wheelRigidBody2D.velocity = vel;
	}

	private void wheelInHole(GameObject wheel, int wheelNum)
	{
	}

	/// <summary>
	/// On the first call, while the slider joint is still on, the body is released from the joint
	/// and allowed to rotate. The rotation direction is chosen once. For 9 steps a FORWARD tip
	/// rotates the car by 0.075 on the quaternion z each step. Any other direction, or a jump in
	/// progress, explodes at once. From step 10 on, explodeCar is called again, but it returns
	/// early once the car has exploded.
	/// </summary>
	private void carBodyInHole()
	{
		Rigidbody2D carRigidBody2D = carBody.GetComponent<Rigidbody2D>();
		SliderJoint2D carWheelsSliderJoint = carBody.GetComponent<SliderJoint2D>();

		//turn on rigidbody and turn off limits on slider joint
		if (carWheelsSliderJoint.enabled)
		{
			carRigidBody2D.isKinematic = false;
			carWheelsSliderJoint.enabled = false;

			carRigidBody2D.fixedAngle = false;
		}

		holeRotationCounter++;
		if (holeRotationCounter < 10)
		{
			Quaternion rotation = gameObject.transform.rotation;

			if (holeRotationDir == RotationDirection.NONE)
			{
				holeRotationDir = getRotationDirection();
			}
			if (holeRotationDir != RotationDirection.NONE)
			{
				if (holeRotationDir == RotationDirection.FORWARD && !jumping)
				{
					float amt = holeRotationDir == RotationDirection.FORWARD ? 0.075f : -0.03f;
					rotation.z -= amt;
					gameObject.transform.rotation = rotation;
				}
				else
				{
					explodeCar(true);
				}
			}
			else
			{
				carRigidBody2D.fixedAngle = true;
				explodeCar(true);
			}
		}
		else
		{
			//rotation is done
			carRigidBody2D.fixedAngle = true;

			//turn car into seperate parts...
			explodeCar(true);

		}
	}

	/// <summary>
	/// Compares the horizontal spans of the car body and the hole. Example with a hole spanning 4
	/// to 6: a car spanning 3 to 5 has its right edge over the hole and returns FORWARD. A car
	/// spanning 5 to 7 returns BACKWARD. A car spanning 4.5 to 5.5, inside the hole, returns NONE.
	/// </summary>
	private RotationDirection getRotationDirection()
	{
		Vector3 holePos = hole.transform.position;
		float holeWidth = hole.size.x;
		float holeLeft = holePos.x - (holeWidth / 2);
		float holeRight = holePos.x + (holeWidth / 2);

		float carX = carBody.transform.position.x;
		float carWidth = carBody.renderer.bounds.size.x;
		float carLeft = carX - (carWidth / 2);
		float carRight = carX + (carWidth / 2);

		if ((carLeft >= holeLeft && carRight <= holeRight) || (carLeft <= holeLeft && carRight >= holeRight))
		{
			//flat car
			return RotationDirection.NONE;
		}
		if (carRight >= holeLeft && carRight <= holeRight)
		{
			//forward
			return RotationDirection.FORWARD;
		}
		return RotationDirection.BACKWARD;
	}

	#region bubble functions of game logic
	public void hitRock()
	{
		hitDeathObject(false);
	}

	/// <summary>
	/// The mine is destroyed only if this hit is what kills the car.
	/// </summary>
	public void hitMine(GameObject mine)
	{
		if (!dead())
		{
			mine.GetComponent<Mine>().destroyObj();
		}
		hitDeathObject(false);
	}

	/// <summary>
	/// ignoreDead lets a monster explode a car that has already died by falling into a hole. die
	/// returns early in that case, but explodeCar still runs.
	/// </summary>
	public void hitMonsterInHole()
	{
		hitDeathObject(true, true);
	}

	public void hitTank()
	{
		hitDeathObject(false);
	}

	public void hitBoulder()
	{
		hitDeathObject(true);
	}

	public void hitMeteor()
	{
		hitDeathObject(true);
	}

	public void hitTankBullet()
	{
		hitDeathObject(true);
	}

	public void hitHovercar()
	{
		hitDeathObject(true);
	}

	public void hitUfoBullet()
	{
		hitDeathObject(true);
	}

	public void hitLevelText()
	{
		if (dead())
		{
			return;
		}
		LevelManager levelMgr = LevelManager.getInstance();
		TutorialManager tutorialMgr = TutorialManager.getInstance();
		if (tutorialMgr.shouldShowTutorial() && levelMgr.isTutorialLevel())
		{
			tutorialMgr.tutorialDone();
		}

		// breakAfterComplete is read before advancing, so it belongs to the level just finished.
		// isEnd is read after advancing, from the new level.
		bool endSubStage = levelMgr.curLevel.breakAfterComplete;
		levelMgr.goToNextLevel();
		if (levelMgr.curLevel.isEnd)
		{
			endSubStage = true;
		}

		if (endSubStage)
		{
			subStageComplete();
		}
		else
		{
			startLevelText.gameObject.SetActive(true);
			startLevelText.text = levelMgr.curLevel.name;
			startLevelText.color = UIUtil.levelTextHitColor();
			startLevelText.CrossFadeAlpha(1, 0, false);	//cancel the fade
			SoundPlayer.getInstance().playNewStageLetter();
			// Invoke looks the method up by name, so renaming fadeLetterText breaks the fade
			// silently.
			Invoke("fadeLetterText", 1f);
		}
	}

	private void fadeLetterText()
	{
		startLevelText.CrossFadeAlpha(0, 1, false);
	}

	/** effect that happens when explodes or is hole with or without car body itself visually disappearing */
	private void hitDeathObject(bool disappearIfInHole)
	{
		hitDeathObject(disappearIfInHole, false);
	}

	/// <summary>
	/// A car in a hole with disappearIfInHole false stays visible in the hole, and carBodyInHole
	/// explodes it later.
	/// </summary>
	private void hitDeathObject(bool disappearIfInHole, bool ignoreDead)
	{
		if (godMode)
		{
			return;
		}
		if (!ignoreDead && dead())
		{
			return;
		}
		die();

		//car doesn't blow up on hole side, so just stay in hole
		if (!inHole || disappearIfInHole)
		{
			explodeCar(false);
		}
	}

	/// <summary>
	/// The dead flag makes this run once per life, so a life is removed and the score adjusted only
	/// once even when several hits arrive.
	/// </summary>
	private void die()
	{
		if (dead())
		{
			return;
		}
		LifeManager.getInstance().dead = true;
		LifeManager.getInstance().removeLife();
		ScoreManager.getInstance().adjustScoreAfterDeath();
	}

	/// <summary>
	/// The exploded flag limits this to one run. It hides the body, then launches each wheel by
	/// index: 0 back, 1 middle, and any later index front. Forces are scaled by 50, so the back
	/// wheel gets (-900, 2000).
	/// </summary>
	public void explodeCar(bool onGround)
	{
		if (didExplode())
		{
			return;
		}
		LifeManager.getInstance().exploded = true;

		carBody.renderer.enabled = false;
		carBody.collider2D.enabled = false;

		int i = 0;
		foreach (GameObject wheel in wheels)
		{
			Rigidbody2D wheelRigidBody2D = wheel.GetComponent<Rigidbody2D>();
			float xForce;
			float yForce;
			if (i == 0)
			{
				//back wheel
				xForce = -18;
				yForce = 40;
			}
			else if (i == 1)
			{
				//middle wheel
				xForce = 5;
				yForce = 35;
			}
			else
			{
				//front wheel
				xForce = 17;
				yForce = 38;
			}

			// A kinematic wheel means the car was mid-jump. The jump state is cleared and the
			// wheel's ground colliders and joint are restored before the wheel is launched.
			if (wheelRigidBody2D.isKinematic)
			{
				jumping = false;
				needsImmediateJumpAfterLand = false;
				wheelJumpFinished(wheel, i);
			}
			SliderJoint2D jointAxisSlider = wheel.GetComponent<SliderJoint2D>();
			jointAxisSlider.enabled = false;
			wheelRigidBody2D.fixedAngle = false;
			wheelRigidBody2D.isKinematic = false;

			CircleCollider2D wheelCollider = wheel.GetComponent<CircleCollider2D>();
			wheelCollider.sharedMaterial = new PhysicsMaterial2D();
			wheelCollider.sharedMaterial.bounciness = 0.4f;
			wheelCollider.enabled = false;
			wheelCollider.enabled = true;

			float forceMultiplier = 50;

			xForce *= forceMultiplier;
			yForce *= forceMultiplier;

			Vector2 force = new Vector2(xForce, yForce);
			wheelRigidBody2D.AddForce(force);

			i++;
		}

		GameObjectUtil.instantiateSinglePlayParticleObjs(destroyParticlePrefabs, transform.position, onGround, Constants.LAYER_GROUND_BEHIND);

		SoundPlayer.getInstance().playPlayerExplode();

		MusicPlayer.stopMusic();
	}

	private void setCarVisible(bool vis)
	{
		carBody.renderer.enabled = vis;
		carBody.collider2D.enabled = vis;
		foreach (GameObject wheel in wheels)
		{
			wheel.renderer.enabled = vis;
			wheel.collider2D.enabled = vis;
		}
	}


	/** Called when substage ends, so some text pops up, and car goes invisible and unmovable, then level restart or advance after text dies */
	private void subStageComplete()
	{
		Pauser.getInstance().endSubStage();
		int stage = LevelManager.getInstance().getStageNumber();
		int newStage = stage + 1;
		bool endGame = LevelManager.getInstance().curLevel.isEnd;
		if (endGame)
		{
			LevelManager.getInstance().unlockStage(newStage);

			if (LevelManager.getInstance().curLevel.isEndGame)
			{
				gameOver(true);
				return;
			}
		}

		if (endGame)
		{
			midStagePanelText.text = "Level " + stage + " Complete!";
			PlayerPrefs.Save();
			SoundPlayer.getInstance().playLevelComplete();
		}
		else
		{
			midStagePanelText.text = "Reached Level " + LevelManager.getInstance().getStageAndLevelString();
			SoundPlayer.getInstance().playSubStageEnd();
		}
		ScoreManager scoreMgr = ScoreManager.getInstance();
		midStagePanelScore.text = "Score: " + scoreMgr.score;
		midStagePanel.SetActive(true);
	}

	private void gameOver(bool won)
	{
		// The panel check stops repeated taps after death from saving scores or replaying sounds
		// again.
		if (gameOverPanel.activeSelf || congratsPanel.activeSelf)
		{
			return;
		}

		bool saved = ScoreManager.getInstance().saveHighScore();
		LevelManager.getInstance().saveHighStageAndLevel();

		string scorePrefix = saved ? "New High Score: " : "Score: ";
		string score = scorePrefix + ScoreManager.getInstance().score;

		if (won)
		{
			LevelManager.getInstance().clearSavedLevelState();
			congratsPanel.SetActive(true);
			congratsPanelScore.text = score;
			SoundPlayer.getInstance().playWin();
		}
		else
		{
			gameOverPanelLevel.text = "Level: " + LevelManager.getInstance().getStageAndLevelString();
			gameOverPanelScore.text = score;
			bool infiniteLivesUnlocked = LifeManager.getInstance().infiniteLivesUnlocked;
			// The price suffix is left off both buttons once unlimited lives are unlocked.
			gameOverPanelInfiniteLivesButtonText.text = "Unlimited lives" + (infiniteLivesUnlocked ? string.Empty : (" (" + Constants.INF_LIVES_COST + ")"));
			gameOverPanelMoreLivesButtonText.text = "+" + Constants.PLUS_NUM_LIVES + " lives" + (infiniteLivesUnlocked ? string.Empty : " (" + Constants.PLUS_NUM_LIVES_COST + ")");
			gameOverPanelRestartLevelButtonText.text = "Restart Level";
			gameOverPanel.SetActive(true);
			SoundPlayer.getInstance().playGameOver();
		}
	}
	#endregion

	#region substage start functions
	private void stageStart()
	{
		SoundPlayer.getInstance().playBeginStage();
		startLevelText.text = levelText();
		startLevelText.gameObject.SetActive(true);
	}

	private void updateLevelText()
	{
		//return as soon as movement phase starts
		if (levelTextCounter < 0)
		{
			return;
		}
		levelTextCounter++;

		float seconds = SoundPlayer.getInstance().getBeginStageDuration() + 0.5f;
		seconds = 7;
		// With seconds at 7 and a fixed step of 0.02, the threshold is 7 / 0.02 * 0.5 = 175 steps,
		// about 3.5 s, before movement begins.
		if (levelTextCounter > (seconds / Time.fixedDeltaTime) * 0.5f)
		{
			beginMovement();
		}
	}
	#endregion

	#region tutorial text
	public void hitTutorialTrigger(TutorialManager.TutorialTextType textType)
	{
		TutorialManager tutorialMgr = TutorialManager.getInstance();
		if (!tutorialMgr.shouldShowTutorial())
		{
			return;
		}

		showTutorialText(tutorialMgr.getTextForType(textType));
	}

	/// <summary>
	/// Fades the text in over 0.4 s and schedules a fade out 4 s later. Triggers that fire close
	/// together each schedule their own fade out.
	/// </summary>
	private void showTutorialText(string text)
	{
		tutorialText.text = text;
		tutorialText.CrossFadeAlpha(1, 0.4f, false);
		Invoke("hideTutorialText", 4f);
	}

	private void hideTutorialText()
	{
		tutorialText.CrossFadeAlpha(0, 0.4f, false);
	}
	#endregion

	#region substage movement start
	private void beginMovement()
	{
		levelTextCounter = -1;

		startLevelText.CrossFadeAlpha(0, 1, false);
		startLevelText.text = levelText() + "\nGo!";

		Pauser.getInstance().resumeLevel();
	}

	private string levelText()
	{
		int displayStageNum = LevelManager.getInstance().getStageNumber();
		return "Level " + displayStageNum;
	}
	#endregion

	#region public functions called from other objects
	/// <summary>
	/// Pressing one direction button releases the other, so at most one touch direction is held at
	/// a time.
	/// </summary>
	public void moveLeftTouchButtonDown()
	{
		moveRightTouchButtonUp();	//undo the right if was pressed
		moveLeftButtonIsDown = true;
	}

	public void moveLeftTouchButtonUp()
	{
		moveLeftButtonIsDown = false;
	}

	public void moveRightTouchButtonDown()
	{
		moveLeftTouchButtonUp();		//undo the left if was pressed
		moveRightButtonIsDown = true;
	}

	public void moveRightTouchButtonUp()
	{
		moveRightButtonIsDown = false;
	}

	public void jumpTouchButtonPressed()
	{
		// This flag is read and cleared by the next Update that reaches the jump check.
		jumpTouched = true;
	}

	public void notificationPosted(string name, IDictionary args)
	{
		if (name.Equals(NotificationCenter.GAME_PAUSED_BY_USER))
		{
			//stop any sounds when pausing
			if (levelTextCounter >= 0)
			{
				SoundPlayer.getInstance().stop();
			}
		}
	}
	#endregion
}
