/*
 * Moves an enemy hovercar through three phases each physics step. It drives right until it is one
 * sprite width past the screen's left edge, hovers back and forth around that point for 200 steps,
 * then rushes right and destroys itself once it is no longer visible. Throughout, it bobs
 * vertically around its starting height, and its audio follows the sound setting and pause state.
 * Attack speed grows with the level generator's ground speed. A bullet hit scores 100 and destroys
 * it; a meteor destroys it without scoring.
 */
using UnityEngine;
using AssemblyCSharp;

public class Hovercar : BaseBehaviour {

	float initialSpeed = 0.02f;

	float bobSpeed = 0.001f;
	float bobThresholdUp = 0.02f;
	float bobThresholdDown = 0.02f;

	float hoverSpeed = 0.003f;
	float hoverThresholdLeft = .04f;
	float hoverThresholdRight = .04f;

	float attackSpeed = .08f;

	bool initialDriveComplete = false;

	bool hovering = false;
	bool attacking = false;

	float initialY;
	float hoverX;
	float countdownTilAttack;

	LevelGenerator levelGenerator;

	// Use this for initialization
	public override void localStart () {
		initialY = transform.position.y;
		GameObject obj = GameObject.FindGameObjectWithTag("GroundParent");
		levelGenerator = obj.GetComponent("LevelGenerator") as LevelGenerator;
	}

	public override void FixedUpdate () {
		bool soundsOn = SoundPlayer.getInstance().soundIsOn();
		
		// Plays only when sounds are on and the game isn't paused; otherwise pauses any playing
		// audio.
		if (soundsOn && !Pauser.getInstance().isPaused() && !audio.isPlaying) {
			audio.Play();
		}
		else if (!soundsOn || Pauser.getInstance().isPaused()) {
			if (audio.isPlaying) {
				audio.Pause();
			}
		}
		
		base.FixedUpdate();
	}

	public override void localFixedUpdate () {
		if (this.initialDriveComplete == false) {
			this.doInitialDrive();
		}
		else if (this.hovering) {
			this.hover();
		}
		else if (this.attacking) {
			this.attack();
		}
		this.bob();
	}

	void doInitialDrive() {
		Vector3 pos = this.transform.position;
		pos.x += initialSpeed;

		// Ends once x passes the screen's left edge plus one sprite width; hovering is then
		// centred on that x.
		if (pos.x > ScreenUtil.getLeftmostScreenPointX() + this.renderer.bounds.size.x) {
			this.initialDriveComplete = true;
			this.hoverX = pos.x;
			this.hovering = true;
			
			this.countdownTilAttack = 200f;
		}
		else {
			this.transform.position = pos;
		}
	}

	void hover() {
		Vector3 pos = transform.position;
		float xPos = pos.x + this.hoverSpeed;
		// Reverses direction when the next step would leave hoverX ±0.04, so it oscillates within
		// that band; bob does the same for y around initialY ±0.02.
		if (xPos > this.hoverX + this.hoverThresholdRight
		    || xPos < this.hoverX - this.hoverThresholdLeft) {
			this.hoverSpeed = -this.hoverSpeed;
			xPos = pos.x + this.hoverSpeed;
		}
		
		pos.x = xPos;
		
		transform.position = pos;

		this.countdownTilAttack --;
		if (this.countdownTilAttack <= 0) {
			this.hovering = false;
			this.attacking = true;
			
			SoundPlayer.getInstance().playHovercarAttack();
		}
	}

	void attack() {
		Vector3 pos = transform.position;
		
		float groundSpeed = this.levelGenerator.getGroundSpeed();
		float attackSpd = this.attackSpeed;
		if (groundSpeed > 4.0f) {
			// Example: a ground speed of 7 gives 0.08 + 3/30 = 0.18 per step.
			attackSpd += (groundSpeed - 4.0f) / 30f;
		}
		pos.x += attackSpd;
		
		this.transform.position = pos;
		
		if (!this.renderer.isVisible) {
			destroyOnNextUpdate(false);
		}
	}

	void bob() {
		Vector3 pos = transform.position;
		float yPos = pos.y + this.bobSpeed;
		if (yPos > this.initialY + this.bobThresholdUp
		    || yPos < this.initialY - this.bobThresholdDown) {
			this.bobSpeed = -this.bobSpeed;
			yPos = pos.y + this.bobSpeed;
		}
		
		pos.y = yPos;
		
		transform.position = pos;
	}

	void OnTriggerEnter2D(Collider2D collider) {
		string tagName = collider.gameObject.tag;
		
		if ("Bullet".Equals(tagName))
		{
			ScoreManager.getInstance().addToScore(100);
			destroyOnNextUpdate(true);
		} else if ("Meteor".Equals(tagName)) {
			destroyOnNextUpdate(true);
		}
	}

	protected override bool destroyAnimatesOnGround() {
		return false;
	}

	protected override void playDestroySound() {
		SoundPlayer.getInstance().playHovercarDestroy();
	}
}
