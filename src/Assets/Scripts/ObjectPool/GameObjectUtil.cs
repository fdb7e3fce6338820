using UnityEngine;

namespace AssemblyCSharp
{
	public class GameObjectUtil
	{
		/// <summary>
		/// Cached after the first lookup; Unity's null check on a destroyed object makes it look up
		/// again after a scene reload.
		/// </summary>
		private static GameObject groundParent;

		public GameObjectUtil ()
		{
		}

		// private method, is generic and gets reused.
		private static GameObject instantiateParticle(GameObject prefab, Vector3 pos) {
			// Only prefabs with SinglePlayParticle can be used; its poolKey picks the pool.
			SinglePlayParticle script = prefab.GetComponent<SinglePlayParticle>();
			
			if (script == null) {
				throw new System.Exception("No particle script attached");
			}

			GameObject obj = ObjectPools.getPool(script.poolKey).takeObject(pos);
			
			if (obj == null) {
				// An empty pool falls back to a fresh instance; a pooled one is restarted with
				// Play instead.
				obj = GameObject.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
			}
			else {
				obj.particleSystem.Play();
			}

			// NOTE: this bit SHOULD NEVER EVER need to change
			obj.transform.parent = null;

			return obj;
		}

		private static GameObject getGroundParent() {
			if (groundParent == null) {
				groundParent = GameObject.FindGameObjectWithTag("GroundParent");
			}
			
			return groundParent;
		}

		// instantiates particle and sets its parent object to be the top-level ground.
		// so that when the ground moves, it stays in place.
		private static GameObject instantiateParticleOnGround(GameObject obj, Vector3 pos) {
			GameObject instantiatedObj = instantiateParticle(obj, pos);
			
			GameObject groundParent = getGroundParent();
			// Parented after creation so the particle scrolls with the ground instead of staying
			// in place.
			instantiatedObj.transform.parent = groundParent.transform;

			return instantiatedObj;
		}

		// the main method to use. onGround should be true, if the generated particle system
		// will be moving as the ground moves
		public static GameObject instantiateSinglePlayParticleObj(GameObject obj, Vector3 pos, bool onGround) {
			return GameObjectUtil.instantiateSinglePlayParticleObj(obj, pos, onGround, "Ground");
		}

		public static GameObject instantiateSinglePlayParticleObj(GameObject obj, Vector3 pos, bool onGround, string sortingLayer) {
			GameObject instantiatedObj;

			if (onGround) {
				instantiatedObj = instantiateParticleOnGround(obj, pos);
			}
			else {
				instantiatedObj = instantiateParticle(obj, pos);
			}

			// Applied to every particle, pooled or new, so settings from an earlier use don't
			// carry over.
			instantiatedObj.particleSystem.loop = false;
			instantiatedObj.particleSystem.renderer.sortingLayerName = sortingLayer;
			instantiatedObj.particleSystem.renderer.sortingOrder = 2;

			return instantiatedObj;
		}

		// signature uses onGround if there's only one object to generate.
		// this is usually because you want the object move fine, you just don't 
		// want to use multiples of this method. the caller doesn't know about the parent
		// which is being moved.
		public static GameObject instantiateSinglePlayParticleObj(GameObject obj, Vector3 pos) {
			// Defaults to on-ground and the "Ground" sorting layer.
			return instantiateSinglePlayParticleObj(obj, pos, true);
		}
		
		// this second argument onGround indicates whether the particle should
		// be instantiated the same as the grounds current parent, so that is is 
		// moved as well
		public static void instantiateSinglePlayParticleObjs(GameObject[] objs, Vector3 pos, bool onGround) {
			GameObjectUtil.instantiateSinglePlayParticleObjs(objs, pos, onGround, "Ground");
		}

		// overload with sortingLayer
		public static void instantiateSinglePlayParticleObjs(GameObject[] objs, Vector3 pos, bool onGround, string sortingLayer) {
		    // All objects share one position; each is taken from its own pool.
		    foreach (GameObject obj in objs) {
				GameObjectUtil.instantiateSinglePlayParticleObj(obj, pos, onGround, sortingLayer);
		    }
		}

		public static void constructScoreTrigger(GameObject obj, GameObject scoreTriggerPrefab, int score) {
    		Vector3 triggerPos = obj.transform.position;
			GameObject scoreTriggerObj = GameObject.Instantiate (scoreTriggerPrefab, triggerPos, Quaternion.identity) as GameObject;
			ScoreTrigger scoreTrigger = scoreTriggerObj.GetComponent ("ScoreTrigger") as ScoreTrigger;
			scoreTrigger.score = score;
			// Parented to obj so the trigger moves with it and is destroyed with it.
			scoreTriggerObj.transform.parent = obj.transform;
		}
	}
}
