/*
 * Spawns a boulder just past the right screen edge when the car body enters this trigger, then
 * queues its own removal. The boulder comes from the pool keyed by its Boulder component, or is
 * instantiated when the pool returns null.
 */
using System;
using AssemblyCSharp;
using UnityEngine;

public class BoulderTrigger : PooledBehaviour
{
	
	public BoulderTrigger ()
	{
	}
	
	public GameObject boulderPrefab { get; set; }
	
	void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.gameObject.tag.Equals ("CarBody")) {
			createBoulder ();
			destroyOnNextUpdate (false);
		} 
	}
	
	protected override void localReinitialize ()
	{
	}
	
	void createBoulder ()
	{
		float boulderX = ScreenUtil.getLeftmostScreenPointX () + ScreenUtil.getScreenWidthInPoints ();
		float boulderY = Constants.getGroundY () + 0.75F;
		Bounds boulderBounds = boulderPrefab.renderer.bounds;
		boulderX += boulderBounds.size.x;
		boulderY += boulderBounds.size.y / 2F;
		Vector3 pos = new Vector3 (boulderX, boulderY, -1F);
		GameObjectPool pool = ObjectPools.getPool (boulderPrefab.GetComponent<Boulder> ().poolKey);
		GameObject newBoulder = pool.takeObject (pos);
		if (newBoulder == null) {
			newBoulder = (GameObject)GameObject.Instantiate (boulderPrefab, pos, Quaternion.identity);
		}
	}
}
