// The rules the jobs rest on: the game over panel, screen and camera, swipes,
// lives, score, UFO waves and the level files as LevelManager reads them.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

/// <summary>
/// Subscribes itself to NotificationCenter in some tests and records each posted name in order, so
/// the counts and order can be checked.
/// </summary>
public class RulesTests : INotificationObserver
{
	List<string> posted = new List<string>();

	void INotificationObserver.notificationPosted(string name, IDictionary args)
	{
		posted.Add(name);
	}

	/// <summary>
	/// Reaches the private gameOver through reflection so the panel can be shown on demand.
	/// </summary>
	static void showGameOver()
	{
		// the panel PlayerMovement shows when no life is left (lives are always infinite in this build)
		typeof(PlayerMovement).GetMethod("gameOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game.find<PlayerMovement>(), new object[] { false });
	}

	[Fact]
	public void theGameOverPanelRestartsAddsLivesGoesToTheMenuAndSellsNothing()
	{
		Game g = Game.newGame();
		showGameOver();
		g.frames(1);
		Assert.Contains("GameOverLevel: Level: 1-A", g.text);
		Assert.Contains("PlusLives: +20 lives ($0.99)", g.text);
		Assert.Contains("UnlimitedLives: Unlimited lives ($2.99)", g.text);
		Assert.Contains("RestartLevel: Restart Level", g.text);
		// Unlimited lives unlocks nothing and leaves the panel up. +20 lives saves START_LIVES +
		// PLUS_NUM_LIVES + 1 and resumes play.
		g.run("click GameOverPanel.unlimitedLives").frames(20);
		Assert.False(LifeManager.getInstance().infiniteLivesUnlocked);
		Assert.True(Game.find<GameOverPanel>() != null);

		g.run("click GameOverPanel.plusLives").frames(20);
		Assert.Equal(Constants.START_LIVES + Constants.PLUS_NUM_LIVES + 1, PlayerPrefs.GetInt(Constants.PREF_SAVED_LIVES));
		Assert.False(Pauser.getInstance().isPaused());

		showGameOver();
		// Restart returns to the stage-start pause. Main Menu opens the menu and leaves 0 saved
		// lives.
		g.frames(1).run("click GameOverPanel.restart").frames(20);
		Assert.True(Pauser.getInstance().isSubStageStart());
		Assert.Contains("StartLevelText: Level 1", g.text.Substring(g.text.LastIndexOf("GameOverPanel.restart")));

		showGameOver();
		g.frames(1).run("click GameOverPanel.mainMenu").frames(20);
		Assert.NotNull(Game.find<MainMenu>());
		Assert.Equal(0, PlayerPrefs.GetInt(Constants.PREF_SAVED_LIVES));
	}

	[Fact]
	public void theCameraAndScaleFollowTheScreen()
	{
		Game.newGame();
		Assert.Equal(3.84f, Game.tagged("MainCamera").camera.orthographicSize, 3);
		Assert.Equal(-2.1f, Constants.getGroundY(), 3);
		// The finally block puts the screen back to 1024 by 768 at 96 dpi even when an assertion
		// fails, so later tests run at that screen.
		try {
			Screen.SetResolution(1334, 750, true);
			Screen.SetDpi(326);
			// resetStatics gives new singletons, so the scale factor is read against the screen
			// just set.
			Game.resetStatics();
			Assert.Equal(1.16f, ScreenUtil.getScaleFactor(), 3);
			Screen.SetResolution(2208, 1242, true);
			Screen.SetDpi(401);
			Game.newGame();
			Assert.Equal(1.725f, Game.find<TopPanel>().GetComponent<UnityEngine.UI.CanvasScaler>().scaleFactor, 3);
			// The expected camera size is 1242 / 172.5 / 2 = 3.6.
			Assert.Equal(1242 / 172.5f / 2, Game.tagged("MainCamera").camera.orthographicSize, 3);
			Screen.SetResolution(1136, 640, true);
			Game.resetStatics();
			Assert.Equal(1.109375f, ScreenUtil.getScaleFactor(), 5);
			Assert.Equal(-1.9f, Constants.getGroundY(), 3);
			Screen.SetResolution(2048, 1536, true);
			Game.resetStatics();
			Assert.Equal(2f, ScreenUtil.getScaleFactor(), 3);
		} finally {
			Screen.SetResolution(1024, 768, true);
			Screen.SetDpi(96);
		}
	}

	[Fact]
	public void aSwipeNeedsDistanceWithinTheTimeAndGivesItsDirection()
	{
		Game g = Game.start();
		// The assertions show that a second argument of false gives a vertical detector and true a
		// horizontal one. The first getSwipe calls, on the Began touch, give both detectors their
		// start.
		SwipeDetector vertical = new SwipeDetector(false, false);
		SwipeDetector horizontal = new SwipeDetector(false, true);
		Input.SetTouches(new Touch(new Vector2(100, 100), Vector2.zero, TouchPhase.Began));
		vertical.getSwipe();
		horizontal.getSwipe();
		Input.SetTouches(new Touch(new Vector2(110, 130), new Vector2(10, 30), TouchPhase.Moved));
		// The move to (110, 130) is UP, with a delta equal to the length of (10, 30), about 31.62.
		// The horizontal detector ignores it.
		Swipe up = vertical.getSwipe();
		Assert.Equal(SwipeDirection.UP, up.direction);
		Assert.Equal(new Vector2(10, 30).magnitude, up.delta, 3);
		Assert.Equal(SwipeDirection.NONE, horizontal.getSwipe().direction);
		Input.SetTouches(new Touch(new Vector2(150, 135), new Vector2(40, 5), TouchPhase.Moved));
		Assert.Equal(SwipeDirection.RIGHT, horizontal.getSwipe().direction);
		// A deltaPosition of (0, -10) gives no swipe, while (0, -20) gives DOWN. After 40 frames
		// even a 50-pixel move is too late, and an ended touch gives nothing.
		Input.SetTouches(new Touch(new Vector2(110, 120), new Vector2(0, -10), TouchPhase.Moved));
		Assert.Equal(SwipeDirection.NONE, vertical.getSwipe().direction);
		Input.SetTouches(new Touch(new Vector2(110, 100), new Vector2(0, -20), TouchPhase.Moved));
		Assert.Equal(SwipeDirection.DOWN, vertical.getSwipe().direction);
		g.frames(40);
		Input.SetTouches(new Touch(new Vector2(100, 100), new Vector2(-50, 0), TouchPhase.Moved));
		Assert.Equal(SwipeDirection.NONE, horizontal.getSwipe().direction);
		Input.SetTouches(new Touch(new Vector2(100, 100), Vector2.zero, TouchPhase.Ended));
		Assert.Equal(SwipeDirection.NONE, vertical.getSwipe().direction);
		Input.SetTouches();
	}

	[Fact]
	public void livesAreAlwaysInfiniteHereAndUnlimitedLivesOnlyComeFromAPurchase()
	{
		Game.start();
		LifeManager lives = LifeManager.getInstance();
		NotificationCenter.getInstance().subscribe(NotificationCenter.LIVES_CHANGED, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.INFINITE_LIVES_CHANGED, this);
		// removeLife keeps the lives at START_LIVES. addLives(2) then shows "6", so START_LIVES is
		// 4.
		lives.removeLife();
		Assert.Equal(Constants.START_LIVES, lives.lives);
		Assert.True(lives.hasLifeLeft());
		lives.addLives(2);
		Assert.Equal(Constants.START_LIVES + 2, lives.lives);
		Assert.Equal("6", lives.getLivesDisplay());

		// Setting infiniteLivesOn directly is ignored, while unlockUnlimitedLives turns it on and
		// saves 1. One LIVES_CHANGED is expected, then two INFINITE_LIVES_CHANGED.
		lives.infiniteLivesOn = true;
		Assert.False(lives.infiniteLivesOn);
		lives.unlockUnlimitedLives();
		Assert.True(lives.infiniteLivesOn);
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.PREF_INFINITE_LIVES_ON));
		Assert.Equal(new[] { NotificationCenter.LIVES_CHANGED, NotificationCenter.INFINITE_LIVES_CHANGED, NotificationCenter.INFINITE_LIVES_CHANGED }, posted);

		Game.start(Prefs.file("TheInfLivesOn=1"));
		Assert.False(LifeManager.getInstance().infiniteLivesUnlocked);
		Assert.False(LifeManager.getInstance().infiniteLivesOn);
	}

	[Fact]
	public void livesAndScoreAreSavedAndCleared()
	{
		Game.start();
		LifeManager.getInstance().lives = 3;
		ScoreManager.getInstance().score = 70;
		// Reaching a letter saves lives, score and letter. reset removes them, so GetInt returns
		// the -1 default.
		LevelManager.getInstance().goToStageAndLevel(1, "B");
		Assert.Equal(3, PlayerPrefs.GetInt(Constants.PREF_SAVED_LIVES));
		Assert.Equal(70, PlayerPrefs.GetInt(Constants.PREF_SAVED_SCORE));
		Assert.Equal("B", PlayerPrefs.GetString(Constants.PREF_SAVED_LEVEL));
		LevelManager.getInstance().reset();
		Assert.Equal(-1, PlayerPrefs.GetInt(Constants.PREF_SAVED_LIVES, -1));
		Assert.Equal(-1, PlayerPrefs.GetInt(Constants.PREF_SAVED_SCORE, -1));
		Assert.Equal(-1, PlayerPrefs.GetInt(Constants.PREF_SAVED_STAGE, -1));
	}

	[Fact]
	public void aDeathCostsMoreInLaterStagesButNeverTakesTheScoreBelowZero()
	{
		Game.start();
		ScoreManager score = ScoreManager.getInstance();
		NotificationCenter.getInstance().subscribe(NotificationCenter.SCORE_CHANGED, this);
		score.score = 120;
		// A death costs 50 in stage 1 (120 to 70) and clamps at 0 in stage 2 starting from 70. In
		// stage 3 it takes 400 to 150. The five SCORE_CHANGED posts match two direct sets plus
		// three adjustments.
		score.adjustScoreAfterDeath();
		Assert.Equal(70, score.score);
		LevelManager.getInstance().goToStage(2);
		score.adjustScoreAfterDeath();
		Assert.Equal(0, score.score);
		score.score = 400;
		LevelManager.getInstance().goToStage(3);
		score.adjustScoreAfterDeath();
		Assert.Equal(150, score.score);
		Assert.Equal(5, posted.Count(n => n == NotificationCenter.SCORE_CHANGED));
	}

	[Fact]
	public void aUfoTriggerReleasesItsWaveJustOffScreenWithPatternsAndTime()
	{
		Game g = Game.newGame();
		Game.find<PlayerMovement>().godMode = true;
		GameObject prefab = Game.find<LevelGenerator>().ufoPrefabs[0];
		GameObject triggerObj = new GameObject("wave");
		triggerObj.AddComponent<BoxCollider2D>().isTrigger = true;
		UFOTrigger trigger = triggerObj.AddComponent<UFOTrigger>();
		trigger.poolKey = "ufo0trigger";
		trigger.ufoPrefab = prefab;
		trigger.patterns = UFOMovementPattern.getAllPatterns()[2];
		trigger.numUfos = 3;
		trigger.timeUntilDone = 5;
		// One frame passes before the trigger is moved onto the car body to fire.
		g.frames(1);
		triggerObj.transform.position = Game.tagged("CarBody").transform.position;
		g.frames(2);
		// Sorting by name fixes the order. The first UFO starts above the screen and the second
		// starts left of it.
		UFO[] ufos = Object.FindObjectsOfType(typeof(UFO)).Cast<UFO>().OrderBy(u => u.name).ToArray();
		Assert.Equal(3, ufos.Length);
		Assert.Equal(new[] { -1f, 0, -1 }, ufos.Select(u => u.movementPattern.startVector.y));
		Assert.True(ufos[0].transform.position.y > ScreenUtil.getTopScreenPointY());
		Assert.True(ufos[1].transform.position.x < ScreenUtil.getLeftmostScreenPointX());
		Assert.All(ufos, u => Assert.Equal(5, u.timeUntilDone));
		// Once fired, the trigger is inactive and back in its pool.
		Assert.Equal(1, ObjectPools.getPool("ufo0trigger").size());
		Assert.False(triggerObj.activeSelf);
	}

	[Fact]
	public void theLevelFilesMakeThreeStagesWithSubstagesAndAnEnd()
	{
		Game.start();
		List<List<Level>> stages = Levels.getAllLevels();
		Assert.Equal(3, stages.Count);
		Assert.All(stages, s => Assert.Equal("ABCDEF", string.Concat(s.Select(l => l.name))));
		// Every stage runs A to F, ends on an isEnd letter and breaks after D. Only stage 3's last
		// letter ends the game.
		Assert.All(stages, s => Assert.True(s.Last().isEnd && s[3].breakAfterComplete && !s[2].isSubstageEnd()));
		Assert.True(stages[2].Last().isEndGame);
		Assert.False(stages[1].Last().isEndGame);
		Assert.Equal(0, stages[0][0].PlatformLocations[0].location);
		// Letters E and F of stage 1 use background type 1. The holes and hole monsters of 1-D all
		// sit at 3.
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 1 }, stages[0].Select(l => l.bgPrefabType));
		Assert.Equal(4, stages[0][0].TutorialLocations.Count);
		Assert.Equal(new[] { 3 }, stages[0][3].MonsterInHoleLocations.Concat(stages[0][3].HoleLocations).Select(l => l.location).Distinct());
		Assert.Equal(5, stages[2][2].RockLocations[0].location);
		UFOLocation ufo = (UFOLocation)stages[2][0].UfoLocations[0];
		Assert.Equal(4, ufo.numUfos);
		Assert.Equal(2, ufo.patterns.Length);
		Assert.Equal(12, ufo.timeUntilDone);
		Assert.Equal(24, stages[0][0].minNumTiles);
		Assert.Equal(0, stages[0][5].minNumTiles);

		// a device whose locale writes decimals with a comma still reads the files' decimal points
		CultureInfo locale = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			// The last number on each line is read as deltaX, giving 0.5, 1.5, 0.25 and 0.75. The
			// finally block restores the culture.
			Level level = (Level)typeof(Levels).GetMethod("parseLetterGroup", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "A\n1 rock 0 0.5\n2 mine 1.5\n3 tutorial 0 0.25\n4 ufo 0 0 0.75" });
			Assert.Equal(new[] { 0.5f, 1.5f, 0.25f, 0.75f }, new[] { level.RockLocations, level.MineLocations, level.TutorialLocations, level.UfoLocations }.Select(l => l[0].deltaX));
		} finally {
			CultureInfo.CurrentCulture = locale;
		}
	}

	[Fact]
	public void levelManagerMovesThroughLettersSubstagesAndStages()
	{
		Game.start();
		LevelManager levels = LevelManager.getInstance();
		Assert.True(levels.isTutorialLevel() && levels.isStartOfStage());
		// Lowercase "d" is accepted. D is in substage 1 of 2, and E opens substage 2, which runs E
		// to F.
		levels.goToStageAndLevel(1, "d");
		Assert.Equal(1, levels.getSubStageNum());
		Assert.Equal(2, levels.getTotalSubStages());
		levels.goToNextLevel();
		Assert.Equal("1-E", levels.getStageAndLevelString());
		Assert.Equal(2, levels.getSubStageNum());
		Assert.Equal("E", levels.getSubStageStartLevel().name);
		Assert.Equal("F", levels.getSubStageEndLevel().name);
		levels.goToNextLevel();
		// Reaching the end letter already saves stage 2, letter A.
		Assert.True(levels.curLevel.isEnd);
		Assert.Equal("A", PlayerPrefs.GetString(Constants.PREF_SAVED_LEVEL));
		Assert.Equal(2, PlayerPrefs.GetInt(Constants.PREF_SAVED_STAGE));
		levels.goToNextLevel();
		Assert.Equal("2-A", levels.getStageAndLevelString());

		levels.goToStageAndLevel(2, "F");
		// Going to F lands on the next stage's A, but past stage 3 it stays at 3-A. getNextLevel
		// on the last letter returns that same letter.
		Assert.Equal("3-A", levels.getStageAndLevelString());
		levels.goToStageAndLevel(3, "F");
		Assert.Equal("3-A", levels.getStageAndLevelString());
		Assert.Same(Levels.getAllLevels()[2].Last(), levels.getNextLevel(Levels.getAllLevels()[2].Last()));
		levels.goToStage(2);
		Assert.Equal("2-A", levels.getStageAndLevelString());
		// goToStage moves back while the furthest level stays at 3-A.
		Assert.Equal("3-A", levels.getHighStageAndLevelString());

		// Stage 2 was not unlocked by visiting stage 3. unlockStage works in any order, and stage
		// 4 stays locked.
		Assert.False(levels.stageIsUnlocked(2));
		levels.unlockStage(3);
		levels.unlockStage(2);
		Assert.True(levels.stageIsUnlocked(2) && levels.stageIsUnlocked(3));
		Assert.False(levels.stageIsUnlocked(4));
	}
}
