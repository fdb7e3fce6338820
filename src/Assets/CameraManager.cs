using UnityEngine;
using AssemblyCSharp;

public class CameraManager : MonoBehaviour {

	public CameraManager () {
	}

	// Use this for initialization
	public void Awake () {

		float screenHeightInPoints = ScreenUtil.pixelsToPoints (Screen.height);

		// Half the screen height in points, so the view spans exactly the screen's height.
		camera.orthographicSize = screenHeightInPoints / 2f;
		
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
