/*
 * Boot scene. Start forces StoreManager's static setup and loads GameScene additively. Update
 * tells Pauser the first load is complete once loading has finished during a first launch.
 */
using AssemblyCSharp;
using UnityEngine;

public class StartScene : MonoBehaviour {

	void Start () {
		// Calling getInstance runs the store's static initializer before the game scene loads.
		AssemblyCSharp.StoreManager.getInstance();
		Application.LoadLevelAdditive ("GameScene");
		Debug.Log("Load game scene additive");
	}

	void Update () {
		if(!Application.isLoadingLevel && Pauser.getInstance().isFirstLaunch()) {
			Debug.Log("First load done");
			Pauser.getInstance().firstLoadComplete();
		}
	}
}
