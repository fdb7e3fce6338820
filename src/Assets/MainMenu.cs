/*
 * Runs the main menu. Awake wires the level buttons, decides whether Resume appears, and shifts
 * layouts for touch devices, always-infinite-lives platforms and short screens. Start then fades
 * the buttons in, starts the music and subscribes to store notifications. Each click handler swaps
 * which panel is active, and doneClick is the shared back action. All start and resume actions
 * share the coroutine flag and wait BUTTON_SOUND_LENGTH before calling Pauser. Options are read
 * from and written to PlayerPrefs, and purchase, restore and refresh results arrive through
 * notificationPosted and update the unlimited-lives controls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AssemblyCSharp;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour, INotificationObserver {

    //Use this to reset the game to initial state
    private static bool DEBUG_DELETE_PREFS = false;

    public GameObject resumeButton;
    public GameObject quitButton;
    public GameObject creditsContainer;
    public GameObject optionsContainer;
    public GameObject newGameConfirmContainer;
    public GameObject levelSelectionContainer;
    public GameObject levelLetterSelectionContainer;
	public GameObject[] levelButtons;
	public Text keyboardKeyLabelLeft;
	public Text keyboardKeyLabelRight;
	public Text keyboardKeyLabelJump;
	public Text keyboardKeyLabelShoot;
	public GameObject controlsContainer;
	public GameObject controlsCheckboxContainer;
	public GameObject controlsUnlimitedCheckbox;
	public GameObject unlimitedLivesDialog;
    public AudioSource mainMenuMusic;
    public GameObject mainButtonsContainer;
    public GameObject doneButton;
	public GameObject buyUnlimitedLivesButton;
	public Text buyUnlimitedLivesButtonText;
	public GameObject restorePurchaseButton;
	public GameObject noPurchaseLabel;
	public Text highScoreText;
	public Text highLevelText;
	public Text autoSaveText;
	public Toggle soundToggle;
	public Toggle musicToggle;
	public Toggle infiniteLivesToggle;
	public GameObject infiniteLivesToggleCheck;
	
	/// <summary>
	/// Delay in seconds between a start or resume click and the actual Pauser call, so the button
	/// sound can finish.
	/// </summary>
	private static float BUTTON_SOUND_LENGTH = Constants.BUTTON_PRESS_LENGTH;
	/// <summary>
	/// Stays false until Start has run, so musicCheckboxClicked ignores toggle changes before the
	/// menu music has been started or skipped.
	/// </summary>
	private bool canPlayMusic;
	/// <summary>
	/// Level chosen in the level list, held until a letter is picked in the letter panel; it is -1
	/// until such a level is clicked.
	/// </summary>
	private int levelNumClicked = -1;
	/// <summary>
	/// True while a delayed start or resume is pending. Every entry point returns early while it is
	/// set, so repeated clicks cannot queue a second start. Each Impl clears it just before calling
	/// Pauser.
	/// </summary>
	private bool coroutine = false;
	
	
	
	void Awake() {
		if(DEBUG_DELETE_PREFS) {
			PlayerPrefs.DeleteAll();
		}
		
		// Wires the click listeners once, before any panel can be shown.
		this.initLevelButtons();
		
		this.mainButtonsContainer.SetActive(true);
		if(this.resumeButton != null) {
			// Resume shows when the game is paused or lives were saved; otherwise it is hidden.
			bool disableResume = this.disableResumeButton();
			this.resumeButton.SetActive(!disableResume);

			if(!disableResume) {
				// Pushes the main buttons down to make room for Resume: by 20 on non-touch
				// devices, and on touch devices by 80 when the logical height is under 580, or 100
				// otherwise.
				Vector2 mainButtonPos = mainButtonsContainer.transform.GetComponent<RectTransform>().anchoredPosition;
				float multiplier = 20;
				if(PlatformUtil.isTouchDevice()) {
					multiplier = ScreenUtil.getLogicalScreenHeightInPixels() < 580 ? 80 : 100;
				}
				mainButtonPos.y -= multiplier;
				mainButtonsContainer.transform.GetComponent<RectTransform>().anchoredPosition = mainButtonPos;
			}
			
			// The auto-save note appears only on non-touch devices, while paused, with Resume
			// available.
			if(this.shouldShowAutoSaveText()) {
				this.autoSaveText.gameObject.SetActive(true);
				this.autoSaveText.text = "Game auto-saved at level " + LevelManager.getInstance().getStageAndLevelString();
				
			}
		}
		
		// Touch devices get no quit button and no keyboard controls panel, and the checkbox
		// container drops 40 to fill the gap.
		if(!this.showQuitButton()) {
			this.quitButton.SetActive(false);
			this.controlsContainer.SetActive(false);
			Vector2 checkboxContainerPos = this.controlsCheckboxContainer.transform.GetComponent<RectTransform>().anchoredPosition;
			checkboxContainerPos.y -= 40;
			this.controlsCheckboxContainer.transform.GetComponent<RectTransform>().anchoredPosition = checkboxContainerPos;
		}
		
		// With infinite lives always on, the toggle is hidden, the checkbox container is shortened
		// by 60 and lowered 10, and the controls panel is raised 20.
		if(PlatformUtil.alwaysInfiniteLives()) {
			this.infiniteLivesToggle.gameObject.SetActive(false);
			RectTransform checkBoxContainerRect = this.controlsCheckboxContainer.transform.GetComponent<RectTransform>();
			Vector2 checkBoxPt = checkBoxContainerRect.anchoredPosition;
			checkBoxPt.y -= 10;
			checkBoxContainerRect.sizeDelta = new Vector2(checkBoxContainerRect.rect.width, checkBoxContainerRect.rect.height - 60);
			checkBoxContainerRect.anchoredPosition = checkBoxPt;
			checkBoxPt = this.controlsContainer.transform.GetComponent<RectTransform>().anchoredPosition;
			checkBoxPt.y += 20;
			this.controlsContainer.transform.GetComponent<RectTransform>().anchoredPosition = checkBoxPt;
		}
		
		// Short screens (under 580 logical pixels) nudge the letter-selection panel up by 10.
		if(ScreenUtil.getLogicalScreenHeightInPixels() < 580) {
			Vector2 imgPos = this.levelLetterSelectionContainer.transform.GetComponent<RectTransform>().anchoredPosition;
			imgPos.y += 10;
			this.levelLetterSelectionContainer.transform.GetComponent<RectTransform>().anchoredPosition = imgPos;
		}
		// Sets every button to alpha 0 instantly, so the fade-in in Start has a starting point.
		this.fadeMenu(false);
	}
	
	/// <summary>
	/// Numbers buttons from 1 in array order; setLevelSelectionContainerVisible uses the same order
	/// to match each button to its stage.
	/// </summary>
	private void initLevelButtons() {
		int levelCounter = 1;
		foreach(GameObject levelButt in this.levelButtons) {
			Button button = levelButt.GetComponent<Button>();
			// Copies the counter on each pass so every lambda keeps its own number. Capturing
			// levelCounter itself would give every button of a three-button array the value 4.
			int levelNum = levelCounter;
			button.onClick.AddListener(() => this.levelClicked(levelNum));
			levelCounter++;
		}
	}

    // Use this for initialization
    void Start () {
        // Fades from the alpha 0 set in Awake up to full over 0.2 seconds.
        this.fadeMenu(true);
        if(this.musicIsOn()) {
            this.mainMenuMusic.Play();
        }
		canPlayMusic = true;
		// These three subscriptions are undone by unsubscribeAll in OnDestroy.
		NotificationCenter.getInstance().subscribe(NotificationCenter.STORE_PURCHASE, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.STORE_RESTORE, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.STORE_REFRESH, this);
	}
	
	void OnDestroy() {
		NotificationCenter.getInstance().unsubscribeAll(this);
	}
	
	private void fadeMenu(bool fadeIn) {
		// Fading in takes 0.2 seconds, while fading out is instant. Both affect each button image
		// and its first child Text.
		float alpha = fadeIn ? 1 : 0;
		float fadeTime = fadeIn ? 0.2f : 0;
		
		foreach (Button but in this.mainButtonsContainer.GetComponentsInChildren<Button>()) {
			if(but != null) {
				but.image.CrossFadeAlpha(alpha, fadeTime, false);
				Text textChild = but.GetComponentInChildren<Text>();
				if(textChild != null) {
					textChild.CrossFadeAlpha(alpha, fadeTime, false);
				}
			}
		}
		
		if(this.autoSaveText.gameObject.activeSelf) {
			this.autoSaveText.CrossFadeAlpha(alpha, fadeTime, false);
		}
	}
	
	private bool disableResumeButton() {
		// True only when nothing can be resumed. For example, not paused with 0 saved lives gives
		// true, while not paused with 2 saved lives gives false.
		return !Pauser.getInstance().isGamePaused() && !(PlayerPrefs.GetInt(Constants.PREF_SAVED_LIVES, 0) > 0);
	}
	
	private bool shouldShowAutoSaveText() {
		return this.showQuitButton() && Pauser.getInstance().isGamePaused() && !this.disableResumeButton();
	}

	private bool showQuitButton() {
		return !PlatformUtil.isTouchDevice();
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	private bool shouldShowLevelSelector() {
		// The level list is offered only once stage 2 is unlocked; before that, New Game starts
		// directly.
		return LevelManager.getInstance().stageIsUnlocked(2);
	}

	public void newGameClick() {
		// With nothing to resume, this goes to instructions, the level list, or an immediate
		// start. With a resumable game, the confirm panel is shown first.
		if(this.disableResumeButton()) {
			if(this.needsInstructions()) {
				this.instructionsWereShown();
				this.setInstructionsVisible(true);
			} else if(this.shouldShowLevelSelector()) {
				this.setMainMenuButtonsVisible(false);
				this.setLevelSelectionContainerVisible(true);
			} else {
	            this.startNewGame();
			}
		} else {
			this.setMainMenuButtonsVisible(false);
			this.setConfirmNewGameVisible(true);
		}
	}
	
	public void newGameConfirmClick() {
		// After confirmation, the same level-list-or-start choice is made as in newGameClick.
		if(this.shouldShowLevelSelector()) {
			this.setConfirmNewGameVisible(false);
			this.setLevelSelectionContainerVisible(true);
		} else {
			this.startNewGame();
		}
	}

	public void instructionsConfirmClick() {
		this.startNewGame();
	}

	public void cancelNewGameConfirmClick() {
		this.setConfirmNewGameVisible(false);
		this.setMainMenuButtonsVisible(true);
	}
	
	public void resumeClick() {
		if(this.coroutine) {
			return;
		}
		this.coroutine = true;
		this.StartCoroutine("resumeClickImpl");
	}
	
	public void levelClicked(int levelNum) {
		// The letter picker opens only when the stage after the chosen one is unlocked. For level
		// 1, that means stage 2. Otherwise the level starts directly.
		if(this.shouldShowLetterPicker(levelNum)) {
			this.levelNumClicked = levelNum;
			this.setLevelSelectionContainerVisible(false);
			this.setLevelLetterSelectionContainerVisible(true);
		} else {
			this.startNewGameAtLevel(levelNum);
		}
	}
	
	public void levelLetterClicked(string letterClicked) {
		this.startNewGameAtLevelAndLetter(levelNumClicked, letterClicked);
	}
	
	private bool shouldShowLetterPicker(int levelNum) {
		return LevelManager.getInstance().stageIsUnlocked(levelNum + 1);
	}
	
	//Use this method if you have something you'd like to wait for sound effects on
	IEnumerator resumeClickImpl() {
		// If the game is paused, this tears down the menu objects and resumes play. Otherwise
		// Resume was shown because of saved lives, so it resumes from the saved state.
		yield return new WaitForSeconds(BUTTON_SOUND_LENGTH);
		this.coroutine = false;
		if(Pauser.getInstance().isGamePaused()) {
			this.destroyMenu();
			Pauser.getInstance().resumeGame();
		} else {
			Pauser.getInstance().resumeFromSavedState();
		}
	}

	public void quitClick() {
		Application.Quit ();
	}
	
	public void creditsClick() {
		this.setMainMenuButtonsVisible(false);
		this.setCreditsVisible(true);
	}
	
	public void doneClick() {
		// From the letter picker, back goes one step to the level list. From anywhere else, it
		// closes every sub-panel and shows the main buttons.
		if(this.levelLetterSelectionContainer.activeSelf) {
			this.setLevelLetterSelectionContainerVisible(false);
			this.setLevelSelectionContainerVisible(true);
		} else {
			this.setCreditsVisible(false);
			if(this.optionsContainer.activeSelf) {
				// Closing options is what writes the options to PlayerPrefs, so it is called only
				// when options were actually open.
				this.setOptionsVisible(false);
			}
			this.setLevelSelectionContainerVisible(false);
			this.setMainMenuButtonsVisible(true);
		}
	}
	
	public void optionsClick() {
		this.setMainMenuButtonsVisible(false);
		// The instructionsWereShown call is limited to non-touch devices.
		if(!PlatformUtil.isTouchDevice()) {
			//On ios don't automatically set instructions were shown
			this.instructionsWereShown();
		}
		this.setOptionsVisible(true);
	}
	
	private void destroyMenu() {
		// Finds the objects by tag, so the menu root and its camera must carry these tags.
		GameObject.Destroy(GameObject.FindGameObjectWithTag("MainMenuRoot"));
		GameObject.Destroy(GameObject.FindGameObjectWithTag("MainMenuCamera"));
	}
	
	private void startNewGame() {
		if(this.coroutine) {
			return;
		}
		this.coroutine = true;
		// Uses Invoke instead of a coroutine, with the same delay and guard flag as the other
		// starts.
		this.Invoke("startNewGameImpl", MainMenu.BUTTON_SOUND_LENGTH);
	}
	
	private void startNewGameImpl() {
		this.coroutine = false;
		Pauser.getInstance().beginNewGame();
	}
	
	private void startNewGameAtLevel(int levelNum) {
		if(this.coroutine) {
			return;
		}
		this.coroutine = true;
		// The string form of StartCoroutine passes a single argument; the two-argument version
		// below passes an IEnumerator instead.
		this.StartCoroutine("startNewGameAtLevelImpl", levelNum);
	}
	
	IEnumerator startNewGameAtLevelImpl(int levelNum) {
		yield return new WaitForSeconds(BUTTON_SOUND_LENGTH);
		this.coroutine = false;
		Pauser.getInstance().beginNewGameAtLevel(levelNum);
	}
	
	private void startNewGameAtLevelAndLetter(int levelNum, string letter) {
		if(this.coroutine) {
			return;
		}
		this.coroutine = true;
		this.StartCoroutine(this.startNewGameAtLevelAndLetterImpl(levelNum, letter));
	}
	
	IEnumerator startNewGameAtLevelAndLetterImpl( int levelNum, string letter) {
		yield return new WaitForSeconds(BUTTON_SOUND_LENGTH);
		this.coroutine = false;
		Pauser.getInstance().beginNewGameAtLevel(levelNum, letter);
	}

	private void setMainMenuButtonsVisible(bool visible) {
		mainButtonsContainer.SetActive(visible);
		
		// The auto-save note follows the main buttons' visibility, but only under the conditions
		// in which Awake showed it.
		if(this.shouldShowAutoSaveText()) {
			this.autoSaveText.gameObject.SetActive(visible);
		}
	}
	
	private void setBackToMainMenuVisible(bool visible) {
		this.doneButton.SetActive(visible);
	}
	
	private void setCreditsVisible(bool visible) {
		if(visible) {
			// Statistics are re-read each time credits open.
			this.highScoreText.text = "High Score: " + ScoreManager.getInstance().getHighScore();
			this.highLevelText.text = "Furthest Level: " + LevelManager.getInstance().getHighStageAndLevelString();
		}
		this.creditsContainer.SetActive(visible);
		this.setBackToMainMenuVisible(visible);
	}
	
	private void setOptionsVisible(bool visible) {
		bool canBuyInfiniteLives = LifeManager.getInstance().infiniteLivesUnlocked;
		if(visible) {
			// The prefs store disable flags, so a toggle shows on when its pref is 0 or missing.
			soundToggle.isOn = !(PlayerPrefs.GetInt(Constants.PREF_DISABLE_SOUND, 0) == 1);
			musicToggle.isOn = !(PlayerPrefs.GetInt(Constants.PREF_DISABLE_MUSIC, 0) == 1);
			this.refreshUnlimitedLives();
		} else {
			// On close, the toggles are written back inverted: on stores 0 and off stores 1.
			PlayerPrefs.SetInt(Constants.PREF_DISABLE_MUSIC, this.musicToggle.isOn ? 0 : 1);
			PlayerPrefs.SetInt(Constants.PREF_DISABLE_SOUND, this.soundToggle.isOn ? 0 : 1);
			if(!PlatformUtil.alwaysInfiniteLives()) {
				// Infinite lives stay on only if unlocked, its check is visible and the toggle is
				// on. Unlocked with the toggle on but the check hidden gives false.
				bool hasInfinite = canBuyInfiniteLives && this.infiniteLivesToggleCheck.activeSelf && this.infiniteLivesToggle.isOn;
				LifeManager.getInstance().infiniteLivesOn = hasInfinite;
				PlayerPrefs.SetInt(Constants.PREF_INFINITE_LIVES_ON, hasInfinite ? 1 : 0);
			}
			// Saves first and then notifies, so listeners such as MusicPlayer re-read prefs that
			// are already written.
			PlayerPrefs.Save();
			NotificationCenter.getInstance().postNotification(NotificationCenter.SOUND_CHANGED, null);
			NotificationCenter.getInstance().postNotification(NotificationCenter.MUSIC_CHANGED, null);
		}
		this.optionsContainer.SetActive(visible);
		this.setBackToMainMenuVisible(visible);
	}
	
	private void refreshUnlimitedLives() {
		bool canBuyInfiniteLives = LifeManager.getInstance().infiniteLivesUnlocked;
		// When unlocked, this shows the check, hides the buy button and mirrors LifeManager's
		// current setting. Otherwise it forces the toggle off and shows the buy button with its
		// price.
		if(canBuyInfiniteLives) {
			this.infiniteLivesToggleCheck.gameObject.SetActive(true);
			this.buyUnlimitedLivesButton.SetActive(false);
			this.infiniteLivesToggle.isOn = LifeManager.getInstance().infiniteLivesOn;
		} else {
			this.infiniteLivesToggle.isOn = false;
			this.buyUnlimitedLivesButton.SetActive(true);
			this.buyUnlimitedLivesButtonText.text = Constants.INF_LIVES_COST;
			this.infiniteLivesToggleCheck.gameObject.SetActive(false);
		}
	}
    
    private void setConfirmNewGameVisible(bool visible) {
        this.newGameConfirmContainer.SetActive(visible);
    }
	
	private void setLevelSelectionContainerVisible(bool visible) {
		this.levelSelectionContainer.SetActive(visible);
		this.setBackToMainMenuVisible(visible);
		if(visible) {
			int levelNum = 1;
			foreach(GameObject butt in this.levelButtons) {
				Button levelButton = butt.GetComponent<Button>();
				// Button N is disabled when stage N is locked, following the 1-based numbering
				// from initLevelButtons.
				bool unlocked = LevelManager.getInstance().stageIsUnlocked(levelNum);
				if(!unlocked) {
                    UIUtil.setButtonDisabled(levelButton, true);
				}
				levelNum++;
			}
		}
	}

	private void setLevelLetterSelectionContainerVisible(bool visible) {
		this.levelLetterSelectionContainer.SetActive(visible);
		this.setBackToMainMenuVisible(visible);
	}
	
	private void setInstructionsVisible(bool visible) {
		bool touch = PlatformUtil.isTouchDevice();
		// Key names are filled in only on non-touch devices, and only when showing the
		// instructions.
		if(!touch && visible) {
			ControlsManager cm = ControlsManager.getInstance();
			this.keyboardKeyLabelJump.text = cm.nameForKeyCode(cm.jumpKey);
			this.keyboardKeyLabelShoot.text = cm.nameForKeyCode(cm.shootKey);
			this.keyboardKeyLabelLeft.text = cm.nameForKeyCode(cm.moveLeftKey);
			this.keyboardKeyLabelRight.text = cm.nameForKeyCode(cm.moveRightKey);
		}
		setMainMenuButtonsVisible(!visible);
	}
	
	public void musicCheckboxClicked() {
		if(!this.canPlayMusic) {
			return;
		}
		// Turning music on starts playback only if it isn't already playing; turning it off
		// pauses. The preference itself is written when options close.
		if(this.musicToggle.isOn) {
			if(!this.mainMenuMusic.isPlaying) {
				this.mainMenuMusic.Play();
			}
		} else {
			this.mainMenuMusic.Pause();
		}
	}

	public void buyUnlimitedLivesClicked() {
		StoreManager.getInstance().purchaseUnlimitedLives();
	}
	
	public void helpUnlimitedLivesClicked() {
		this.setUnlimitedLivesDialogVisible(true);
	}
	
	public void closeUnlimitedLivesDialogClicked() {
		this.setUnlimitedLivesDialogVisible(false);
	}
	
	private void setUnlimitedLivesDialogVisible(bool visible) {
		this.unlimitedLivesDialog.SetActive(visible);
		if(visible) {
			this.noPurchaseLabel.SetActive(false);
			// Restore is offered only while unlimited lives are still locked. The no-purchase
			// label is cleared each time the dialog opens.
			this.restorePurchaseButton.SetActive(!LifeManager.getInstance().infiniteLivesUnlocked);
		}
	}
	
	public void restorePreviousPurchaseClicked() {
		bool? restorePurchase = StoreManager.getInstance().restorePurchases();
		// Only an explicit false shows the no-purchase message here. Null and true leave the
		// dialog as it is.
		if(restorePurchase != null && !restorePurchase.Value) {
			this.noPreviousPurchases();
		}
	}
	
	private bool musicIsOn() {
		return !(PlayerPrefs.GetInt(Constants.PREF_DISABLE_MUSIC, 0) == 1);
	}
	
	private bool needsInstructions() {
		//Keep this set to false for no instructions, instead of
		//taking it out for easier changing in the future
		return false;
	}
	
	private void instructionsWereShown() {
	}
	
	#region INotificationObserver implementation
	
	public void notificationPosted(string name, System.Collections.IDictionary args)
	{
		if(name.Equals(NotificationCenter.STORE_PURCHASE)) {
			// Only the purchase whose id is "unlimited_lives" unlocks anything.
			if("unlimited_lives".Equals(args["id"])) {
				Debug.Log("Unlimited lives purchased from main menu");
				this.unlimitedLivesPurchased();
			}
		} else if(name.Equals(NotificationCenter.STORE_RESTORE)) {
			// On success, the store is asked to refresh its items; STORE_REFRESH is handled by the
			// last branch. On failure, a message shows and the restore button hides.
			if((bool)args["success"]) {
				Debug.Log("Restore successful, refreshing...");
				StoreManager.getInstance().refreshItems();
			} else {
				this.noPurchaseLabel.SetActive(true);
				this.noPurchaseLabel.GetComponent<Text>().text = "Failed to restore purchases";
				this.restorePurchaseButton.SetActive(false);	
			}
		} else if(name.Equals(NotificationCenter.STORE_REFRESH)) {
			// A refresh either unlocks unlimited lives and closes the dialog, or reports that
			// nothing was bought.
			if(StoreManager.getInstance().unlimitedLivesWasPurchased()) {
				Debug.Log("Unlimited lives previously purchased, refreshing");
				this.unlimitedLivesPurchased();
				this.setUnlimitedLivesDialogVisible(false);
			} else {
				this.noPreviousPurchases();	
			}
		}
	}
	
	private void noPreviousPurchases() {
		Debug.Log("No previous purchases");
		this.noPurchaseLabel.SetActive(true);
		this.noPurchaseLabel.GetComponent<Text>().text = "This item was not previously purchased";
		this.restorePurchaseButton.SetActive(false);
	}
	
	private void unlimitedLivesPurchased() {
		// Unlocks first, then redraws the options controls so the check replaces the buy button.
		LifeManager.getInstance().unlockUnlimitedLives();
		this.refreshUnlimitedLives();
	}
	
	#endregion
}
