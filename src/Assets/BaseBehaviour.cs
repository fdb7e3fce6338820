/*
 * Base for game behaviours. Start clears the destroy flags and calls localStart, and Update and
 * FixedUpdate hand off to localUpdate and localFixedUpdate unless Pauser reports a pause.
 * Destruction is deferred: destroyOnNextUpdate sets flags, Update then stops calling localUpdate,
 * and the next unpaused FixedUpdate runs beforeDestroy and destroy. destroy may spawn particles
 * and play a sound before destroyObj. Subclasses that return true from needsRigidBodyPause have
 * their rigidbody paused and resumed around a pause.
 */
using UnityEngine;
using AssemblyCSharp;

public abstract class BaseBehaviour : MonoBehaviour {
	
	public GameObject[] destroyParticlePrefabs;
	
	private RigidBodyPauseHandler pauseHandler;
	
	private bool needsDestroy;
	private bool animateDestroy;
	
	/// <summary>
	/// Clears any pending destruction so a reused object starts live; Start calls this before
	/// localStart.
	/// </summary>
	public virtual void reinitialize () {
		needsDestroy = false;
		animateDestroy = false;
	}
	
	// Use this for initialization
	public virtual void Start () {
		reinitialize ();
		localStart ();	
	}
	
	public virtual void localStart () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {

		if (handlePause ()) {
			return;
		}
		
		if (needsDestroy) {
			return;
		}
		
		localUpdate ();
	}
	
	public virtual void localUpdate () {
		
	}
	
	public virtual void FixedUpdate () {
		
		if (handlePause ()) {
			return;
		}
		
		if (needsDestroy) {
			// Cleared before the teardown so it runs once, even if an override of destroyObj
			// leaves the object alive.
			needsDestroy = false;
			beforeDestroy ();
			destroy (animateDestroy);
			return;
		}
		
		localFixedUpdate ();
	}
	
	public virtual void localFixedUpdate () {

	}
	
	protected virtual bool needsRigidBodyPause () {
		return false;
	}
	
	protected void destroyOnNextUpdate (bool animate) {
		needsDestroy = true;
		// animate can only switch the flag on, so a later non-animated request keeps an earlier
		// animated one.
		if (animate) {
			animateDestroy = true;
		}
	}
	
	protected void destroy (bool animate) {
		if (animate && destroyParticlePrefabs != null && destroyParticlePrefabs.Length > 0) {
			bool layer = this.destroyAnimatesOnGround();
			string animateLayerName = layer ? Constants.LAYER_GROUND_BEHIND : null;
			GameObjectUtil.instantiateSinglePlayParticleObjs (destroyParticlePrefabs, this.getDestroyPosition(), layer, animateLayerName);
			this.playDestroySound();
		}
		destroyObj ();
	}

	public virtual void destroyObj () {
		Object.Destroy (this.gameObject);
	}
	
	protected virtual bool destroyAnimatesOnGround () {
		return false;
	}
	
	protected virtual void beforeDestroy () {
		// intentionally blank
	}
	
	protected virtual void playDestroySound () {
	}
	
	protected virtual Vector3 getDestroyPosition () {
		return this.transform.position;
	}
	
	/// <summary>
	/// Returns true when the caller should skip this frame. One handler is created per pause and
	/// dropped on resume, so each new pause captures fresh rigidbody state.
	/// </summary>
	private bool handlePause () {

		if (needsRigidBodyPause ()) {
			if (Pauser.getInstance ().isPaused ()) {
				
				if (pauseHandler == null) {
					pauseHandler = new RigidBodyPauseHandler ();
					pauseHandler.pause (this.rigidbody2D);
				}
				
				return true;
			} else if (pauseHandler != null) {
				pauseHandler.resume (this.rigidbody2D);
				pauseHandler = null;
			}
		} else if (Pauser.getInstance ().isPaused ()) {
			return true;
		}
		
		return false;
	}
}
