/*
 * Base class for pooled objects. destroyObj returns the object to the pool named by poolKey
 * instead of destroying it. reinitialize re-enables any child ScoreTrigger collider and then calls
 * the subclass's localReinitialize.
 */
using UnityEngine;

public abstract class PooledBehaviour : BaseBehaviour {
	public string poolKey;
	protected abstract void localReinitialize();
	 
	public override void reinitialize () {
		base.reinitialize();
		ScoreTrigger trigger = gameObject.GetComponentInChildren<ScoreTrigger>();
		if(trigger != null)
			trigger.gameObject.collider2D.enabled = true;
		localReinitialize();
	}

	public override void destroyObj() {
		getObjectPool().putBackObject(gameObject);
	}

	/// <summary>
	/// Throws when poolKey is unassigned instead of looking up a pool with a null key.
	/// </summary>
	protected AssemblyCSharp.GameObjectPool getObjectPool() {
		if(poolKey == null)
			throw new UnassignedReferenceException("Null pool key");
	
		return AssemblyCSharp.ObjectPools.getPool(poolKey);
	}

}
