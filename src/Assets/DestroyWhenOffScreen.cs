using UnityEngine;

public class DestroyWhenOffScreen : MonoBehaviour {
	
	// only destroy if the object has actually been seen on the screen (otherwise it's getting spawned here and is already offscreen)
	private bool destroyIfInvisible;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
		// Inactive objects are skipped.
		if (!gameObject.activeSelf) {
			return;
		}
		
		Renderer rend = this.renderer;
		if (rend.isVisible) {
			destroyIfInvisible = true;
		} else if (destroyIfInvisible) {
			PooledBehaviour pooledBehaviour = this.gameObject.GetComponent<PooledBehaviour> ();
			// PooledBehaviour objects go through destroyObj, which subclasses may override.
			if (pooledBehaviour != null) {
				pooledBehaviour.destroyObj ();	
			} else {
				Destroy(this.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Resets the seen flag, so a reused object must become visible again before it is removed.
	/// </summary>
	public void willBePooled () {
		destroyIfInvisible = false;
	}
}
