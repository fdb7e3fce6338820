/*
 * Spawns one hovercar when the car body touches this trigger, then destroys the trigger so it
 * fires only once.
 */
using UnityEngine;
using AssemblyCSharp;

public class HovercarTrigger : MonoBehaviour {
	public HovercarTrigger () {}

	public GameObject hovercarPrefab { get; set;}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void FixedUpdate () {
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if ("CarBody".Equals(collider.gameObject.tag)) {
			this.createHovercar();
			Destroy(this.gameObject);
		}
	}

	void createHovercar() {
		float x = ScreenUtil.getLeftmostScreenPointX();
		float y = Constants.getGroundY() + .9f;

		Bounds bounds = hovercarPrefab.renderer.bounds;
		// Shifts by half the prefab's size so that, for a centred pivot, its right edge sits at
		// the screen's left edge and its bottom sits 0.9 above ground.
		x -= bounds.size.x / 2;
		y += bounds.size.y / 2;

		Vector3 pos = new Vector3(x, y, -1f);
		GameObject.Instantiate(hovercarPrefab, pos, Quaternion.identity);
	}
}
