using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	/// <summary>
	/// FIFO pool; every queued object was deactivated by putBackObject.
	/// </summary>
	public class GameObjectPool
	{
		// contains a queue of GameObjects, all of which are suitable to be pulled from the pool
	    private Queue<GameObject> objects = new Queue<GameObject>();
		
		public bool poolIsEmpty() {
			return this.size() == 0;
		}

		public int size() {
			return objects.Count;
		}
		
		// a call to this must be followed by deactivateObject when the object is done
		// being used. it will then be placed back in the pool.
		// returns null if an object isn't available
		public GameObject takeObject(Vector3 position) {
			if (!this.poolIsEmpty()) {
		        GameObject obj = objects.Dequeue();
				
				// Set before activation so OnEnable and reinitialize already see the new position.
				obj.transform.position = position;

				// we must call SetActive(true) **before** the script methods are called,
				// so the OnEnable() Unity method is called before we call reinitialize().
				// if we don't, Coroutines cannot be restarted
				obj.SetActive(true);

				PooledBehaviour script = obj.GetComponent("PooledBehaviour") as PooledBehaviour;
				if (script != null) {
					script.reinitialize();
				}

		        return obj;
		    }
			return null;
		}
		
		public void putBackObject(GameObject o) {
			DestroyWhenOffScreen s = o.GetComponent<DestroyWhenOffScreen>();
			
			if (s != null) {
				// Called before SetActive(false), while the component is still active.
				s.willBePooled();
			}
		
			o.SetActive(false);
			objects.Enqueue(o);
		}

		public void clear() {
			// Destroys only idle objects; objects currently taken out are untouched and can still
			// be put back later.
			foreach (GameObject obj in objects) {
				GameObject.Destroy(obj);
			}
			objects.Clear();
		}
	}
}
