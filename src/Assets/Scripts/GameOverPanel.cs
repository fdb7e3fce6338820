/*
 * Runs the game-over panel's buttons: restart the stage, go to the main menu, add extra lives, or
 * unlock unlimited lives. Each action sets the shared coroutine flag, and its follow-up runs after
 * Constants.BUTTON_PRESS_LENGTH through Invoke, whose target clears the flag; presses while the
 * flag is set are ignored.
 */
using UnityEngine;
using AssemblyCSharp;
using System.Collections;

public class GameOverPanel : MonoBehaviour, INotificationObserver {
	public UnityEngine.UI.Text levelText; // Assigned in inspector
	public UnityEngine.UI.Text highScoreText; // Assigned in inspector
	
	/// <summary>
	/// Set when an action is queued and cleared by the invoked method, so at most one delayed
	/// action is pending.
	/// </summary>
	bool coroutine = false;

	// Use this for initialization
	void Awake () {
	}

	void Start() {
		NotificationCenter.getInstance().subscribe(NotificationCenter.STORE_PURCHASE, this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy () {
		NotificationCenter.getInstance().unsubscribeAll(this);
	}
	
	public void restart() {
		if (coroutine) return;
		coroutine = true;
		
		Invoke ("restartImpl", Constants.BUTTON_PRESS_LENGTH);
	}

	void restartImpl() {
		coroutine = false;

		Pauser.getInstance ().beginNewGameAtLevel (LevelManager.getInstance ().getStageNumber ());
	}

	public void mainMenu() {
		if (coroutine) return;
		coroutine = true;
		
		Invoke ("mainMenuImpl", Constants.BUTTON_PRESS_LENGTH);
	}

	void mainMenuImpl() {
		coroutine = false;

		Pauser.getInstance ().gameOverGoMainMenu ();
	}

	public void plusLives () {
		performAddLives();
	}

	void performAddLives() {
		if (coroutine) return;
		coroutine = true;
		
		// Lives are added and saved at once; only the restart waits for the delay.
		LifeManager.getInstance ().addLives (Constants.PLUS_NUM_LIVES + 1);
		LifeManager.getInstance ().saveLifeState ();

		Invoke ("restartLevel", Constants.BUTTON_PRESS_LENGTH);
	}

	public void unlimitedLives () {
		if (LifeManager.getInstance().infiniteLivesUnlocked) {
			unlockUnlimitedLives();
		}
		else {
			// No restart here; it follows when the STORE_PURCHASE notification for unlimited_lives
			// arrives.
			StoreManager.getInstance().purchaseUnlimitedLives();
		}
	}

	public void unlockUnlimitedLives() {
		if (coroutine) return;
		coroutine = true;

		LifeManager.getInstance ().unlockUnlimitedLives ();
		
		Invoke ("restartLevel", Constants.BUTTON_PRESS_LENGTH);
	}

	public void notificationPosted(string name, System.Collections.IDictionary args) {
		if (name.Equals(NotificationCenter.STORE_PURCHASE)) {
			if ("unlimited_lives".Equals(args["id"])) {
				unlockUnlimitedLives();
			}
		}
	}

	void restartLevel() {
		coroutine = false;
		Pauser.getInstance ().restartLevel (true);
	}

}
