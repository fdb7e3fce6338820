using UnityEngine;
using AssemblyCSharp;

public class CameraManager : MonoBehaviour {

	public CameraManager () {
	}

	// Use this for initialization
	public void Awake () {

		float screenHeight = ScreenUtil.pixelsToPoints (Screen.height);
		float screenHeightInPoints = screenHeight;
		float cameraSizeInPoints = (screenHeightInPoints / 2f);
		float orthoSize = cameraSizeInPoints;

		camera.orthographicSize = orthoSize;
		
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
