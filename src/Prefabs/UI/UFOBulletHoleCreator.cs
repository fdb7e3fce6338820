/*
 * Steers a saucer bullet onto a chosen ground piece and blasts a hole there. Only one such bullet
 * may be in flight, tracked by a static flag. Each fixed step moves it an equal share of the
 * remaining distance to a target that moves with the ground, so it arrives after 1.5 seconds. A
 * ground hit near the target's centre becomes a hole on the next Update.
 */
using UnityEngine;
using AssemblyCSharp;

public class UFOBulletHoleCreator : UFOBullet
{
	private const float SECONDS_TIL_IMPACT = 1.5f;
	public static bool bulletExists = false;
	
	public GameObject explodePrefab;
	public GameObject dirtPrefab;
	
	private GameObject targetGroundObj;
	private float updatesPerSec;
	private int updatesTilExactX;
	private float lastDx;
	private float lastDy;
	private bool needsShowHole;
	private GameObject groundHitGameObj;
	
	private bool resetBulletExistsOnDestroy;
	private GameObject groundParent;
	
	protected override void localReinitialize ()
	{
		base.localReinitialize();
		groundParent = GameObject.FindGameObjectWithTag ("GroundParent");
		resetBulletExistsOnDestroy = false;
		
		lastDx = 0;
		lastDy = 0;
		needsShowHole = false;
		groundHitGameObj = null;
		
		// A bullet that finds another already flying, or finds no target, destroys itself at once
		// and never claims the flag.
		targetGroundObj = bulletExists ? null : getLevelGenerator().findTargetGroundObjForHole(transform.position.x);
		if (targetGroundObj == null) {
			destroyObj();
			return;
		}
		bulletExists = true;
		// Only the bullet that set the flag clears it when disabled, so a rejected bullet cannot
		// release another bullet's claim.
		resetBulletExistsOnDestroy = true;
		
		updatesPerSec = 1/Time.fixedDeltaTime;
		// For example, a 0.02-second step gives 75 steps until impact.
		updatesTilExactX = (int)(updatesPerSec * SECONDS_TIL_IMPACT);
	}
	
	public override void localUpdate ()
	{
		base.localUpdate();
		if (needsShowHole) {
			showHole();
		}
	}
	
	private void OnDisable()
	{
		if (resetBulletExistsOnDestroy) {
			bulletExists = false;
		}
	}
	
	public override void localFixedUpdate ()
	{
		float groundPerSec = groundParent.rigidbody2D.velocity.x;
		float groundPerUpdate = groundPerSec/updatesPerSec;
		
		EdgeCollider2D c = targetGroundObj.GetComponent<EdgeCollider2D>();
		// Target x is where the ground piece's centre will be after the remaining steps at the
		// ground's current speed. Target y is the middle point of its edge collider, raised to
		// world height with a fixed offset.
		float targetX = groundPerUpdate*updatesTilExactX + targetGroundObj.renderer.bounds.center.x;
		float targetY = c.points[c.pointCount/2].y + groundParent.transform.position.y + (Constants.getGroundY()+1) - 1.28F;
		
		float dx = 0;
		float dy = -0.03f;
		
		// Each step covers 1/n of the remaining gap; for example, 2 units with 10 steps left moves
		// 0.2. Once the count runs out, the last step repeats.
		if (updatesTilExactX > 0) {	
			dx = (targetX - gameObject.transform.position.x)/updatesTilExactX;
			dy = (targetY - gameObject.transform.position.y)/updatesTilExactX;
		} else {
			dx = lastDx;
			dy = lastDy;
		}
		lastDx = dx;
		lastDy = dy;
		Vector3 curPos = gameObject.transform.position;
		curPos.x += dx;
		curPos.y += dy;
		gameObject.transform.position = curPos;
		updatesTilExactX--;
	}
	
	protected override void triggerEnter (Collider2D collider)
	{
		string tag = collider.gameObject.tag;
		// A non-box ground collider hit within 0.3 of the piece's centre defers the hole to the
		// next Update and skips the normal destruction.
		if (tag.Equals("Ground") && !(collider is BoxCollider2D)) {
			float x = gameObject.renderer.bounds.center.x;
			float cX = collider.gameObject.renderer.bounds.center.x;
			if (Mathf.Abs(cX - x) < 0.3f) {
				needsShowHole = true;
				groundHitGameObj = collider.gameObject;
				return;
			}
		}
		
		base.triggerEnter(collider);
	}
	
	private void showHole()
	{
		float x = groundHitGameObj.renderer.bounds.center.x;
		Vector3 position = new Vector3(x, transform.position.y, transform.position.z);
		LevelGenerator g = getLevelGenerator();
		if (g.showHoleForGroundObjIfPossible(groundHitGameObj)) {
			position.y -= 0.1f;
			GameObjectUtil.instantiateSinglePlayParticleObj(explodePrefab, position, true);
			GameObjectUtil.instantiateSinglePlayParticleObj(dirtPrefab, position, true);
			SoundPlayer.getInstance().playGroundHoleExplode();
			
			destroy (false);
		}
		// The request is cleared either way; if the generator refuses the hole, the bullet keeps
		// flying.
		needsShowHole = false;
	}
	
	private LevelGenerator getLevelGenerator()
	{
		return FindObjectOfType(typeof(LevelGenerator)) as LevelGenerator;
	}
}
