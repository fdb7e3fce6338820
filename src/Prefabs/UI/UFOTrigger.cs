/*
 * Spawns a wave of UFOs when the car body enters it, then marks itself with destroyOnNextUpdate.
 * ufoPrefab, patterns and numUfos must be set first; each UFO comes from its prefab's pool, or is
 * a new instance when the pool gives none.
 */
using UnityEngine;
using AssemblyCSharp;

public class UFOTrigger : PooledBehaviour
{
	public GameObject ufoPrefab { get; set; }
	public UFOMovementPattern[] patterns { get; set; }
	public float timeUntilDone { get; set; }
	public int numUfos { get; set; }

	protected override void localReinitialize ()
	{
	}

	void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.gameObject.tag.Equals ("CarBody")) {
			createUfos ();
			destroyOnNextUpdate (false);
		}
	}

	void createUfos ()
	{
		GameObjectPool pool = ObjectPools.getPool (ufoPrefab.GetComponent<UFO> ().poolKey);
		for (int i = 0; i < numUfos; i++) {
			// An empty patterns array throws here when numUfos is above zero.
			UFOMovementPattern pattern = patterns [i % patterns.Length];
			Vector3 pos = getStartPosition (pattern, i);
			GameObject ufoObj = pool.takeObject (pos);
			if (ufoObj == null) {
				ufoObj = (GameObject)GameObject.Instantiate (ufoPrefab, pos, Quaternion.identity);
			}
			UFO ufo = ufoObj.GetComponent<UFO> ();
			ufo.movementPattern = pattern;
			ufo.timeUntilDone = timeUntilDone;
		}
	}

	// just off screen, on the side the pattern enters from
	Vector3 getStartPosition (UFOMovementPattern pattern, int index)
	{
		Bounds ufoBounds = ufoPrefab.renderer.bounds;
		float left = ScreenUtil.getLeftmostScreenPointX ();
		if (pattern.startVector.y < 0) {
			// With numUfos 3, UFOs entering from the top sit a quarter, a half and three quarters
			// of the way across the screen.
			float x = left + (index + 1) * ScreenUtil.getScreenWidthInPoints () / (numUfos + 1);
			return new Vector3 (x, ScreenUtil.getTopScreenPointY () + ufoBounds.size.y, -1F);
		}
		float y = ScreenUtil.getTopPlayableScreenPointY () - 1F;
		// UFOs entering from the left queue one UFO width apart, the first one width off the left
		// edge.
		return new Vector3 (left - ufoBounds.size.x * (index + 1), y, -1F);
	}
}
