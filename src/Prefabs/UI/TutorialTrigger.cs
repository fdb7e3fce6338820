using UnityEngine;
using AssemblyCSharp;

public class TutorialTrigger : MonoBehaviour {

	/// <summary>
	/// The text type is set in the inspector. This component has no behaviour of its own.
	/// </summary>
	public TutorialManager.TutorialTextType tutorialTextType;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
