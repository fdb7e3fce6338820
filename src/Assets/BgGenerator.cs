/*
 * Picks the background prefab set for the current level and drives a BgItemGenerator with it. The
 * strips sit at the ground line plus bgStartY, and each physics step advances the scroller.
 */
using UnityEngine;
using AssemblyCSharp;

public class BgGenerator : MonoBehaviour {
	
	public GameObject[] bgPrefabs0;
	public GameObject[] bgPrefabs1;
	public GameObject[] bgPrefabs2;
	public GameObject[] bgPrefabs3;
	public GameObject[] bgPrefabs4;
	
	public float bgSpeed;
	public float bgStartY;
	
	private BgItemGenerator bgGenerator;

	// Use this for initialization
	void Start () {
	
		// Turns the inspector offset into an absolute height by adding the ground line.
		bgStartY = Constants.getGroundY() + bgStartY;
		
		GameObject[] prefabs = bgPrefabsForLevel (LevelManager.getInstance().curLevel);
		bgGenerator = new BgItemGenerator (prefabs, this.gameObject, bgSpeed, Constants.CAMERA_Y + bgStartY, 0, null);
		bgGenerator.start ();
	}
	
	void FixedUpdate () {
		bgGenerator.fixedUpdate ();
	}
	
	GameObject[] bgPrefabsForLevel (Level l) {
		
		int bgType = l.bgPrefabType;
		// Any type outside 0 to 4 falls back to the first set.
		switch (bgType) {
			case 0:
				return bgPrefabs0;
			case 1:
				return bgPrefabs1;
			case 2:
				return bgPrefabs2;
			case 3:
				return bgPrefabs3;
			case 4:
				return bgPrefabs4;
			default:
				return bgPrefabs0;
		}
	}
}
