/*
 * Handles the continue button shown at the end of a sub-stage. At a level's end, it advances the
 * level and tops lives up to the starting count. After the button-press delay, it restarts play,
 * with the flag telling restartLevel whether this is mid-stage.
 */
using UnityEngine;
using AssemblyCSharp;

public class MidStagePanel : MonoBehaviour {
	
	private bool coroutine = false;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void continuePressed() {
		
		if(this.coroutine) {
			return;
		}
		
		if(Pauser.getInstance().isSubStageEnd()) {
			
			if(LevelManager.getInstance().curLevel.isEnd) {
				LevelManager.getInstance().goToNextLevel();
				// Lives are only raised to START_LIVES, never lowered; 5 stays 5 if the start is
				// 3.
				if(LifeManager.getInstance().lives < Constants.START_LIVES) {
					LifeManager.getInstance().lives = Constants.START_LIVES;
				}
			}
			
			this.coroutine = true;
			this.Invoke("restartLevelImpl", Constants.BUTTON_PRESS_LENGTH);
		}
	}

	private void restartLevelImpl() {
		this.coroutine = false;
		// The argument is true unless the level now begins a stage.
		Pauser.getInstance().restartLevel (!LevelManager.getInstance().isStartOfStage());
	}
}
