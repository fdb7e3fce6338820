using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	/// <summary>
	/// Counts shouldShowItem calls; when the count equals the next entry's location an item spawns.
	/// Locations must be ascending, since the count only grows and an entry below it is never
	/// reached.
	/// </summary>
	public class ItemGenerator
	{

		public ItemGenerator ()
		{
		}

		/// <summary>
		/// locationIdx is the next entry to match; locationCounter is the number of calls since
		/// Locations was set.
		/// </summary>
		int locationIdx;
		int locationCounter;

		int score;
		GameObject scoreTriggerPrefab;

		public ItemGenerator(List<ItemLocation> locs) {
			this.Locations = locs;
		}

		public ItemGenerator(List<ItemLocation> locs, GameObject[] prefabs) {
			this.Locations = locs;
			this.objectPrefabs = prefabs;
		}

		public ItemGenerator(GameObject[] prefabs) {
			this.objectPrefabs = prefabs;
		}
		
		public ItemGenerator(GameObject[] prefabs, int score, GameObject scoreTriggerPrefab) {
			this.objectPrefabs = prefabs;
			this.score = score;
			this.scoreTriggerPrefab = scoreTriggerPrefab;
		}

		private List<ItemLocation> _locations;

		public List<ItemLocation> Locations { 
			get {
				return this._locations;
			}
			set {
				this._locations = value;
				// Assigning Locations restarts the walk from the first entry.
				this.locationIdx = 0;
				this.locationCounter = 0;
			}
		}

		public GameObject[] objectPrefabs;

		int prefabIdx;

		public delegate void AfterObjectInstantiated (GameObject prefab, GameObject objInstance, ItemLocation loc);

		public ItemGeneratorResponse generateItemIfNeeded(float x, float y, float z, bool verticalCenter) {
			return generateItemIfNeeded(x, y, z, verticalCenter, null);
		}
		
		// the response's needsAdditional is true if the calling code should make another call to generateItem
		public ItemGeneratorResponse generateItemIfNeeded(float x, float y, float z, bool verticalCenter, AfterObjectInstantiated func) {
			ItemGeneratorResponse response = new ItemGeneratorResponse ();
		    bool showItem = this.shouldShowItem();
		    if (showItem) {
		        ItemLocation loc = this.getNextItemLocation();

		        GameObject obj = getNextItem(loc);
				
				if (verticalCenter) {
					// normally, it's assumed objects are placed at their base
					// so you start stacking up a tower, pile, whatever
					// but this one moves the origin to the center, which i need
					// for hole generation, so the artists drew holes with a 
					// centered origin. this one might be needed for tall building
					// you know? well here ya go:

					float height = obj.renderer.bounds.size.y;
			    	// With a centred origin, a base y of 0 and height 2 places the object at y 1.
			    	y = y + height / 2;
				}
				
				Vector3 pos = new Vector3(x + loc.deltaX, y, z);
				
				GameObject objInstance = null;
				
				// pool instantiation is used for projectiles only
				PooledBehaviour pooler = obj.GetComponent<PooledBehaviour>();
				if (pooler != null) {
					// takeObject returns null on an empty pool, which falls through to
					// Instantiate.
					objInstance = ObjectPools.getPool(pooler.poolKey).takeObject(pos);
				}
				
				// project other objects have Instantiate()
				if (objInstance == null) {
					objInstance = GameObject.Instantiate(obj, pos, Quaternion.identity) as GameObject;

					// Only new instances get a score trigger; pooled objects get none here.
					if (this.score > 0) {
				        GameObjectUtil.constructScoreTrigger(objInstance, this.scoreTriggerPrefab, this.score);
					}
				}

				if (func != null) {
					// func receives the prefab as well as the instance, which may be pooled.
					func(obj, objInstance, loc);
				}
				
				response.gameObject = objInstance;
				
				// With entries at 5 and 5: call 6 matches the first and leaves the counter at 6;
				// stepping it back to 5 lets the next call match the second.
				if (this.Locations.Count > this.locationIdx && this.locationCounter - 1 == this.Locations[this.locationIdx].location) {
					// this is necessary if you have a list of items to generate in the same location.
					this.locationCounter --; 
					response.needsAdditional = true;
				}
		    }
			
			return response;
		}
		
		public bool shouldShowItem() {
		    bool show = false;
		    // A null or exhausted list never shows an item, and the counter stops advancing.
		    if (this.Locations != null && this.Locations.Count > locationIdx) {
				if (this.locationCounter == this.Locations[this.locationIdx].location) {
					show = true;
					this.locationIdx++;
				}

				this.locationCounter ++;
			}
		    
		    return show;
		}
		
		ItemLocation getNextItemLocation() {
		    // Valid only right after shouldShowItem returned true and advanced locationIdx.
		    return this.Locations[this.locationIdx - 1];
		}
		
		GameObject getNextItem(ItemLocation loc) {
			// A negative type cycles through prefabs in order; prefabIdx advances even when a type
			// is given, so explicit types shift the cycle.
			int type = loc.type >= 0 ? loc.type : this.prefabIdx;
			
		    GameObject obj = this.objectPrefabs[type];

		    // this is used in cases where you're not passing particular indexes.
		    // it goes through every item in sequential order
		    this.prefabIdx ++;
		    if (this.prefabIdx >= this.objectPrefabs.Length) {
		        this.prefabIdx = 0;
		    }
			
			return obj;
		}
	}

	public class ItemGeneratorResponse {
		public ItemGeneratorResponse () {}
		
		public bool needsAdditional { get; set; }
		public GameObject gameObject { get; set;}
	}


	public class ItemLocation {
		
		public float deltaX;

		public ItemLocation (int location) : this(location, -1) { }

		public ItemLocation (int location, int type) : this(location, type, 0f) { }

		public ItemLocation (int location, int type, float deltaX) {
			this.location = location;
			this.type = type;
			this.deltaX = deltaX;
		}

		public int location { get; set; }
		public int type { get; set; }
	}
}
