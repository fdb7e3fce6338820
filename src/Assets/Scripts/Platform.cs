using UnityEngine;

public class Platform : MonoBehaviour 
{
	private bool visible;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only the last child's renderer is checked. The platform is destroyed only once it has
		// been seen and then leaves view, so one spawned off-screen survives until it appears.
		bool isVisible = transform.GetChild(transform.childCount - 1).renderer.isVisible;
		if (!isVisible && visible)
		{
			Destroy(gameObject);
		}
		else if (isVisible) 
		{
			visible = true;
		}
	}
}
