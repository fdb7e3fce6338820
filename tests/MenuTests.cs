// The menu jobs, run from StartScene through the example host.
using System.IO;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins with Game.start, which resets the engine loop, points PlayerPrefs at a new or
/// given file and restores the game's writable statics with new singletons, so state does not leak
/// between tests.
/// </summary>
public class MenuTests
{
	[Fact]
	public void launchLoadsTheGameSceneThenTheMenuWithResumeOnlyForASavedGame()
	{
		Game g = Game.start();
		// With no prefs argument, Game.start deletes its temp file, so this run starts with
		// nothing saved. Removing "\r" lets the "\n" in the expected text match either line
		// ending.
		Assert.Contains("[frame 2] scene loaded: GameScene\n", g.text.Replace("\r", ""));
		Assert.Contains("[frame 3] scene loaded: MenuScene", g.text);
		Assert.Null(Game.find<PlayerMovement>());
		Assert.Contains("NewGame: New Game", g.text);
		Assert.DoesNotContain("Resume", g.text);

		// Prefs.file writes one tab-separated line per entry. It is typed "i" when the value is
		// all digits and "s" otherwise, so "SavedLevel=B" becomes "s\tSavedLevel\tB". A saved
		// letter is expected to bring up Resume.
		g = Game.start(Prefs.file("SavedLives=4", "SavedStage=1", "SavedLevel=B"));
		Assert.Contains("Resume: Resume", g.text);
		Assert.DoesNotContain("AutoSaveText", g.text);
	}

	[Fact]
	public void newGameStartsStageOneAtAAfterTheStageStartPause()
	{
		// Twenty frames in, the run is still inside the stage-start pause.
		Game g = Game.start().run("click MainMenu.newGameClick").frames(20);
		Assert.Contains("StartLevelText: Level 1", g.text);
		Assert.True(Pauser.getInstance().isSubStageStart());
		Assert.Equal("1-A", LevelManager.getInstance().getStageAndLevelString());

		g.frames(180);
		// After 200 frames the pause has ended. The "\\n" in the literal matches a backslash
		// followed by n in the output.
		Assert.Contains("StartLevelText: Level 1\\nGo!", g.text);
		Assert.False(Pauser.getInstance().isPaused());
	}

	[Fact]
	public void newGameOverASavedGameAsksFirst()
	{
		string prefs = Prefs.file("SavedLives=4", "SavedStage=1", "SavedLevel=C");
		Game g = Game.start(prefs).run("click MainMenu.newGameClick");
		Assert.Contains("ConfirmText:", g.text);
		g.run("click MainMenu.cancelNewGameConfirmClick");
		Assert.True(Game.find<MainMenu>().mainButtonsContainer.activeSelf);
		Assert.False(Game.find<MainMenu>().newGameConfirmContainer.activeSelf);

		// Confirming starts 1-A and leaves the saved letter as an empty string.
		g.run("click MainMenu.newGameClick", "click MainMenu.newGameConfirmClick").frames(20);
		Assert.Equal("1-A", LevelManager.getInstance().getStageAndLevelString());
		Assert.Equal("", PlayerPrefs.GetString(Constants.PREF_SAVED_LEVEL));

		// With stage 2 unlocked, confirming opens level selection instead of starting a game.
		g = Game.start(Prefs.file("SavedLives=4", "SavedStage=1", "SavedLevel=C", "LevelUnlocked=2"));
		g.run("click MainMenu.newGameClick", "click MainMenu.newGameConfirmClick");
		Assert.True(Game.find<MainMenu>().levelSelectionContainer.activeSelf);
	}

	[Fact]
	public void levelSelectStartsAnUnlockedStageOrALetterOfIt()
	{
		Game g = Game.start(Prefs.file("LevelUnlocked=2")).run("click MainMenu.newGameClick");
		Assert.Contains("Stage2: Level 2", g.text);
		// Stage 3 lies past LevelUnlocked=2, so the host reports the click as refused.
		g.run("click MainMenu.levelClicked 3");
		Assert.Contains("refused", g.text);

		g.run("click MainMenu.levelClicked 2").frames(20);
		Assert.Equal("2-A", LevelManager.getInstance().getStageAndLevelString());
		Assert.True(Pauser.getInstance().isSubStageStart());

		g = Game.start(Prefs.file("LevelUnlocked=2")).run("click MainMenu.newGameClick", "click MainMenu.levelClicked 1");
		Assert.True(Game.find<MainMenu>().levelLetterSelectionContainer.activeSelf);
		g.run("click MainMenu.levelLetterClicked E").frames(20);
		Assert.Equal("1-E", LevelManager.getInstance().getStageAndLevelString());
		// A start at A is still paused 20 frames in, but a start at E is already running by then.
		Assert.False(Pauser.getInstance().isPaused());
	}

	[Fact]
	public void resumeAfterARestartBringsBackTheSavedLetterAndScore()
	{
		Game g = Game.newGame();
		// godMode keeps the car alive until the checkpoint at letter B. The score is then raised
		// by 40 and saved by hand.
		Game.find<PlayerMovement>().godMode = true;
		g.until(() => LevelManager.getInstance().curLevel.name == "B");
		int score = ScoreManager.getInstance().score + 40;
		ScoreManager.getInstance().score = score;
		ScoreManager.getInstance().saveScoreState();

		// Reusing the prefs path keeps the file, because Game.start deletes it only when called
		// with null.
		g = Game.start(g.prefs).run("click MainMenu.resumeClick").frames(20);
		Assert.Contains("LevelText: 1-B", g.text);
		Assert.Contains("ScoreText: " + score, g.text);
		Assert.Equal(Constants.START_LIVES, LifeManager.getInstance().lives);
		Assert.False(Pauser.getInstance().isPaused());
	}

	[Fact]
	public void creditsShowTheHighScoreAndFurthestLevel()
	{
		// All-digit values become int prefs, so both Disable entries read back as 1 through
		// GetInt.
		Game g = Game.start(Prefs.file("HighScore=340", "HighStage=2", "HighLevel=C", "DisableMusic=1", "DisableSound=1")).run("click MainMenu.creditsClick");
		Assert.Contains("HighScore: High Score: 340", g.text);
		Assert.Contains("HighLevel: Furthest Level: 2-C", g.text);
		g.run("click MainMenu.doneClick");
		Assert.True(Game.find<MainMenu>().mainButtonsContainer.activeSelf);
		Assert.False(Game.find<MainMenu>().creditsContainer.activeSelf);
		// the options were never opened, so the saved ones stay
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.PREF_DISABLE_MUSIC));
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.PREF_DISABLE_SOUND));
	}

	[Fact]
	public void optionsSaveSoundAndMusicAndThePlayersFollow()
	{
		Game g = Game.start().run("click MainMenu.optionsClick");
		MainMenu menu = Game.find<MainMenu>();
		Assert.True(menu.mainMenuMusic.isPlaying);
		Assert.False(menu.infiniteLivesToggle.gameObject.activeSelf);
		g.run("toggle MainMenu.musicToggle", "toggle MainMenu.soundToggle");
		// Turning music off stops it at once. The saved values are checked only after Done.
		Assert.False(menu.mainMenuMusic.isPlaying);
		g.run("click MainMenu.doneClick");
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.PREF_DISABLE_MUSIC));
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.PREF_DISABLE_SOUND));

		// A fresh program run on the same file must pick up both settings. Escape opens the menu
		// over the game so they can be switched back on.
		g = Game.newGame(g.prefs);
		Assert.False(SoundPlayer.getInstance().soundIsOn());
		Assert.False(Game.tagged("MainCamera") == null);
		Assert.False(MusicPlayer.musicIsOn());
		g.run("tap Escape", "click MainMenu.optionsClick", "toggle MainMenu.soundToggle", "toggle MainMenu.musicToggle", "click MainMenu.doneClick");
		Assert.True(SoundPlayer.getInstance().soundIsOn());
		Assert.True(MusicPlayer.musicIsOn());
	}

	[Fact]
	public void rebindingAKeySavesItSwapsATakenKeyAndIsUsedInGame()
	{
		Game g = Game.start().run("click MainMenu.optionsClick", "click ControlCustomizer.jumpButtonClicked");
		// While waiting for a key, the label shows "<Press Key>". The chosen key is then saved as
		// its int KeyCode.
		Assert.Contains("JumpKey: <Press Key>", g.text);
		g.run("tap Space");
		Assert.Contains("JumpKey: Space", g.text);
		Assert.Equal((int)KeyCode.Space, PlayerPrefs.GetInt("ControlKeyJUMP_BUTTON"));

		// Escape while waiting, or a mouse click, leaves the existing binding in place.
		g.run("click ControlCustomizer.moveLeftButtonClicked", "tap Escape");
		Assert.Contains("MoveLeftKey: Left Arrow", g.text);
		g.run("click ControlCustomizer.moveRightButtonClicked");
		Input.ClickMouse(0, Vector3.zero);
		g.frames(1);
		Assert.Equal(KeyCode.RightArrow, ControlsManager.getInstance().moveRightKey);

		// Up Arrow is free, so shoot simply takes it. Binding shoot to Space, which jump holds,
		// swaps the two keys.
		g.run("click ControlCustomizer.shootButtonClicked", "tap UpArrow");
		Assert.Equal(KeyCode.UpArrow, ControlsManager.getInstance().shootKey);
		Assert.Equal(KeyCode.Space, ControlsManager.getInstance().jumpKey);
		g.run("click ControlCustomizer.shootButtonClicked", "tap Space");
		Assert.Contains("JumpKey: Up Arrow", g.text);
		Assert.Equal(KeyCode.Space, ControlsManager.getInstance().shootKey);

		// A new program run reads the bindings back from the prefs file.
		g = Game.newGame(g.prefs).run("tap Space");
		Assert.NotNull(Game.find<HorizontalBullet>());
		g.until(() => g.text.Contains("Press <color=#F982FF>Up Arrow</color> to jump"));
	}

	[Fact]
	public void quitEndsTheHost()
	{
		Game g = Game.start().run("click MainMenu.quitClick");
		Assert.True(g.host.quit);
		Assert.Contains("quit", g.text);
	}

	[Fact]
	public void theStoreIsNotSupportedSoNothingIsBoughtOrRestored()
	{
		Game g = Game.start().run("click MainMenu.optionsClick");
		// The price is shown, but buying and restoring leave nothing unlocked, and
		// restorePurchases returns null.
		Assert.Contains("BuyUnlimitedLives: $2.99", g.text);
		g.run("click MainMenu.buyUnlimitedLivesClicked", "click MainMenu.helpUnlimitedLivesClicked");
		MainMenu menu = Game.find<MainMenu>();
		Assert.True(menu.unlimitedLivesDialog.activeSelf);
		Assert.True(menu.restorePurchaseButton.activeSelf);
		g.run("click MainMenu.restorePreviousPurchaseClicked");
		Assert.False(menu.noPurchaseLabel.activeSelf);
		Assert.False(LifeManager.getInstance().infiniteLivesUnlocked);
		Assert.False(StoreManager.getInstance().unlimitedLivesWasPurchased());
		Assert.Null(StoreManager.getInstance().restorePurchases());
	}
}
