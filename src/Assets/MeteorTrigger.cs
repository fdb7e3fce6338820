/*
 * Handles a pooled trigger that drops one meteor from just above the top of the screen when the
 * car body enters it, then removes itself. The meteor is taken from its pool, or instantiated when
 * the pool returns none.
 */
using UnityEngine;
using AssemblyCSharp;

public class MeteorTrigger : PooledBehaviour {
	
	public float location;
    public GameObject meteorPrefab
    {
        get;
        set;
    }
	
	protected override void localReinitialize() {
		
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if(collider.gameObject.tag.Equals("CarBody")) {
			this.createMeteor();
			this.destroyOnNextUpdate(false);
		}
	}
	
	private void createMeteor() {
		float screenWidth = ScreenUtil.getScreenWidthInPoints();
		// The location is in tenths of screen width: 0 is the left edge, 5 the middle and 10 the
		// right edge.
		float xPos = ScreenUtil.getLeftmostScreenPointX() + this.location * screenWidth / 10;
		float yPos = ScreenUtil.getTopScreenPointY();
		Bounds meteorBounds = this.meteorPrefab.renderer.bounds;
		// Raising the spawn point by the meteor's own height makes it start fully off screen.
		yPos += meteorBounds.size.y;
		Vector3 spawnPt = new Vector3(xPos, yPos, -1f);
        GameObjectPool meteorPool = ObjectPools.getPool(this.meteorPrefab.GetComponent<Meteor>().poolKey);
        GameObject activeObject = meteorPool.takeObject(spawnPt);
        if(activeObject == null) {
            GameObject.Instantiate(this.meteorPrefab, spawnPt, Quaternion.identity);
        }
	}
}
