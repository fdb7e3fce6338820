/*
 * Scrolls a looping row of background strips by setting the parent's rigidbody velocity, and moves
 * any strip that leaves the left edge to the right end of the row. start lays out two copies of
 * the prefab set from x = 0 and can also add one-shot filler strips leftward to cover the screen
 * until they scroll away. fixedUpdate needs start to have run first. It freezes and restores
 * velocity around a pause, stops scrolling about 20 steps after death, and recycles at most one
 * strip per call. A positive score attaches a score trigger to every strip created.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class BgItemGenerator
	{
		private GameObject[] prefabs;
		private GameObject parentGameObject;
		
		private Vector3 savedVel = Vector3.zero;
		private bool velWasSaved;
		
		private float curBgSpeed;

		private float actualBgSpeed;
		
		private float startY;
		
		public LinkedList<GameObject> bgObjects { get; set; }
		
		private LinkedList<GameObject> fillers;
		
		private GameObject scoreTriggerPrefab;
		private int score;
		
		private float deathTimer = -1F;
		
		private GameObject carBody;
		
		/// <summary>
		/// Subtracted from each strip's x so neighbours overlap slightly instead of leaving a seam.
		/// </summary>
		private static float OVERLAP = 0.002F;
		
		public BgItemGenerator (GameObject[] prefabs, GameObject parentGameObject, float bgSpeed, float startY, int score, GameObject scoreTriggerPrefab) { 
			bgObjects = new LinkedList<GameObject>();
			this.prefabs = prefabs;
			this.parentGameObject = parentGameObject;
			curBgSpeed = bgSpeed;
			this.startY = startY;
			this.score = score;
			this.scoreTriggerPrefab = scoreTriggerPrefab;
		}
		
		public void  start () {
			this.start (true);
		}
		
		public void start (bool includeFiller) {
			
			carBody = GameObject.FindGameObjectWithTag ("CarBody");
			
			float slidingWinStart = ScreenUtil.getLeftmostScreenPointX ();
			
			float firstPrefabX = 0;
			int numPrefabs = this.prefabs.Length;
			int priPrefabsLength = 2 * numPrefabs;
			float priPrefabWidth = 0;
			// Spacing multiplies i by the previous strip's width, so strips are assumed equally
			// wide. For example, two 5-wide prefabs give four strips at x = -0.002, 4.998, 9.998
			// and 14.998.
			for (int i = 0; i < priPrefabsLength; i++) {
				int prefabType = i % numPrefabs;
				float prefabX = firstPrefabX + (i * priPrefabWidth) - OVERLAP;
				GameObject constructedBgGameObj = constructBgGameObj (prefabX, prefabType, false);
				bgObjects.AddLast (constructedBgGameObj);
				priPrefabWidth = constructedBgGameObj.renderer.bounds.size.x;
			}
			if (includeFiller) {
				priPrefabWidth = bgObjects.Last.Value.renderer.bounds.size.x;
				fillers = new LinkedList<GameObject> ();
				int fillerCounter = 1;
				// Fillers go right to left so the first one ends at x = 0, cycling prefab types
				// backwards. They stop once a strip would lie wholly left of the screen edge.
				for (int i = priPrefabsLength - 1; i >= 0; i--) {
					int prefabType = i % numPrefabs;
					float prefabX = firstPrefabX - (fillerCounter * priPrefabWidth);
					if ((prefabX + priPrefabWidth) < slidingWinStart) {
						break;
					}
					fillers.AddLast (constructBgGameObj (prefabX, prefabType, false));
					fillerCounter++;
				}
			}
		}
		
		/// <summary>
		/// Returns true only on a step where a strip was moved to the end; a pause, the stop after
		/// death and filler removal all return false.
		/// </summary>
		public bool fixedUpdate () {
			
			if (Pauser.getInstance ().isPaused ()) {
				if (!velWasSaved) {
					savedVel = parentGameObject.rigidbody2D.velocity;
					parentGameObject.rigidbody2D.velocity = Vector3.zero;
					velWasSaved = true;
				}
				return false;
			} else if (velWasSaved) {
				parentGameObject.rigidbody2D.velocity = savedVel;
				velWasSaved = false;
			}
			
			// deathTimer counts fixed steps since death; after 20 the speed is zeroed and
			// recycling stops for good.
			if (LifeManager.getInstance().dead) {
				if (deathTimer < 0) {
					deathTimer = 0;
				} else {
					deathTimer++;
					if (deathTimer > 20F) {
						curBgSpeed = 0;
						updateSpeed ();
						return false;
					}
				}
			}
			
			updateSpeed ();
			
			GameObject first = bgObjects.First.Value;
			GameObject last = bgObjects.Last.Value;
						
			float slidingWinStart = ScreenUtil.getLeftmostScreenPointX ();
			
			Bounds firstBounds = first.renderer.bounds;
			if ((firstBounds.center.x + firstBounds.size.x) < slidingWinStart) {
				bgObjects.RemoveFirst();
				Vector3 firstPosition = first.transform.position;
				// The width is rounded to two decimals before the move, e.g. 4.9987 becomes 5.00,
				// so small width errors are not carried into each placement.
				float lastPrefabWidth = (float) System.Math.Round (last.renderer.bounds.size.x * 100F, 0) / 100F;
				firstPosition.x = last.transform.position.x + lastPrefabWidth - OVERLAP;
				first.transform.position = firstPosition;
				bgObjects.AddLast (first);
				return true;
			} else if (fillers != null && fillers.Count != 0) {
				GameObject first2 = fillers.First.Value;
				Bounds first2Bounds = first2.renderer.bounds;
				if ((first2Bounds.center.x + first2Bounds.size.x) < slidingWinStart) {
					fillers.RemoveFirst ();					
					Object.Destroy (first2);
					
					// Once the last filler is gone the list is dropped, so later calls skip this
					// branch.
					if (fillers.Count == 0) {
						fillers = null;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// The speed drops as the car body's slider anchor moves right, with the anchor truncated
		/// to an int. With curBgSpeed 5 and anchor x 3.7: 5 - 3 / (10 / 5) = 3.5, and velocity x
		/// becomes -3.5. A zero base speed skips the joint lookup.
		/// </summary>
		private void updateSpeed () {
			float speed = 0;
			if (curBgSpeed != 0) {
				SliderJoint2D carBodyJoint = carBody.GetComponent<SliderJoint2D>();
				int carbodySpeedX = (int) carBodyJoint.anchor.x;
				speed = curBgSpeed - carbodySpeedX / (10F / curBgSpeed);
			}
			
			Vector2 vel = parentGameObject.rigidbody2D.velocity;
			vel.x = -speed;
			
			actualBgSpeed = speed;
			parentGameObject.rigidbody2D.velocity = vel;
		}
		
		public float getBgSpeed () {
			return curBgSpeed;
		}
		
		/// <summary>
		/// Returns the speed last applied by updateSpeed, while getBgSpeed returns the base speed.
		/// </summary>
		public float getActualBgSpeed () {
			return actualBgSpeed;
		}
		
		private GameObject constructBgGameObj (float x, int prefabIdx, bool hole) { 
			GameObject prefab = prefabs[prefabIdx];
			Vector3 position = new Vector3 (x, startY, parentGameObject.transform.position.z);
			GameObject bgGameObj = (GameObject) Object.Instantiate (prefab, position, Quaternion.identity);
			bgGameObj.transform.parent = parentGameObject.transform;
			
			if (score > 0) {
				GameObjectUtil.constructScoreTrigger (bgGameObj, scoreTriggerPrefab, score);
			}
			
			return bgGameObj;
		}
	}
}
