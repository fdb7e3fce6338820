// The in-game jobs, run from StartScene through the example host.
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Looked up by tag on each use, so it follows whatever scene is current.
	/// </summary>
	static GameObject car { get { return Game.tagged("CarBody"); } }

	/// <summary>
	/// Counts objects with the tag among those FindObjectsOfType returns. The shooting test expects
	/// bullets that have gone back to their pool to drop out of this count.
	/// </summary>
	static int active(string tag)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => ((Transform)t).gameObject.tag == tag);
	}

	[Fact]
	public void theCarMovesWithinItsLimitsJumpsBackToItsHeightAndTheGroundScrolls()
	{
		Game g = Game.newGame();
		Game.find<PlayerMovement>().godMode = true;
		GameObject player = Game.tagged("Player");
		GameObject ground = Game.tagged("GroundParent");
		RectTransform fill = Game.find<LevelGenerator>().levelIndicatorFill.rectTransform;
		float groundX = ground.transform.position.x, fillWidth = fill.sizeDelta.x;
		// Forty frames of Right Arrow should leave the player between -1 and 0. Eighty frames of
		// Left Arrow should leave it between -3 and -1, with the ground scrolled more than 4 units
		// left and the indicator fill wider.
		g.run("press RightArrow").frames(40).run("release RightArrow");
		Assert.True(player.transform.position.x > -1 && player.transform.position.x < 0);
		g.run("press LeftArrow").frames(80).run("release LeftArrow");
		Assert.True(player.transform.position.x < -1 && player.transform.position.x > -3);
		Assert.True(ground.transform.position.x < groundX - 4);
		Assert.True(fill.sizeDelta.x > fillWidth);

		float y = car.transform.position.y;
		// A tapped jump is over 1 unit up after 10 frames. Forty frames later it is back at the
		// starting height, to 3 places.
		g.run("tap UpArrow").frames(10);
		Assert.True(car.transform.position.y > y + 1);
		g.frames(40);
		Assert.Equal(y, car.transform.position.y, 3);

		// The touch jump button starts a jump, and so does an upward touch move of (0, 40).
		g.run("click PlayerMovement.jumpTouchButtonPressed").frames(5);
		Assert.True(car.transform.position.y > y);
		g.frames(40);
		Input.SetTouches(new Touch(new Vector2(100, 100), new Vector2(0, 40), TouchPhase.Moved));
		g.frames(5);
		Input.SetTouches();
		Assert.True(car.transform.position.y > y);
		float x = player.transform.position.x;
		// The 40 frames let the swipe jump land. Ten frames of the touch right button then move
		// the player 0.55 units.
		g.frames(40).run("click PlayerMovement.moveRightTouchButtonDown").frames(10).run("click PlayerMovement.moveRightTouchButtonUp");
		Assert.Equal(x + 0.55f, player.transform.position.x, 2);
	}

	[Fact]
	public void shootingFiresPooledBulletsForwardAndUpRepeatingWhileHeld()
	{
		Game g = Game.newGame();
		Game.find<PlayerMovement>().godMode = true;
		g.run("tap F");
		Assert.Equal(1, active("Bullet"));
		Assert.Equal(1, active("VertBullet"));
		g.frames(30).run("press F");
		int forward = 1, up = 1;
		// New shots are counted each frame as rises in the active counts. Max(0, ...) ignores
		// frames where bullets leave, and each count starts at 1 for the first tap.
		for (int i = 0; i < 60; i++) {
			int bullets = active("Bullet"), vertBullets = active("VertBullet");
			g.frames(1);
			forward += System.Math.Max(0, active("Bullet") - bullets);
			up += System.Math.Max(0, active("VertBullet") - vertBullets);
		}
		g.run("release F").frames(60);
		// Holding F for 60 frames should give 3 to 5 forward shots and 6 to 10 upward ones. Sixty
		// frames after release, no bullets are left.
		Assert.InRange(forward, 3, 5);
		Assert.InRange(up, 6, 10);
		Assert.Equal(0, active("Bullet") + active("VertBullet"));
		int pooled = ObjectPools.getPool(ObjectPools.HORIZ_BULLET).size();
		Assert.True(pooled >= 1);
		// A touch shot takes a bullet from the pool, so the pool size falls by one.
		g.run("click PlayerShoot.shootTouchButtonDown", "click PlayerShoot.shootTouchButtonUp").frames(1);
		Assert.Equal(pooled - 1, ObjectPools.getPool(ObjectPools.HORIZ_BULLET).size());
	}

	[Fact]
	public void theLevelFilesPutEnemiesOnTheRoadThatBulletsDestroyForScore()
	{
		// Every tag in the scene is gathered each frame until the mid-stage panel appears.
		Game g = Game.start(Prefs.file("LevelUnlocked=2")).run("click MainMenu.newGameClick", "click MainMenu.levelClicked 2");
		g.until(() => !Pauser.getInstance().isPaused());
		Game.find<PlayerMovement>().godMode = true;
		HashSet<string> seen = new HashSet<string>();
		g.until(() => {
			foreach (Transform t in Object.FindObjectsOfType(typeof(Transform))) {
				seen.Add(t.gameObject.tag);
			}
			// fire at the boulder and the first wave, then leave the hole-making UFOs from letter C on
			Input.SetKey(KeyCode.F, LevelManager.getInstance().curLevel.name.CompareTo("C") < 0);
			return Game.find<MidStagePanel>() != null;
		});
		// All eight tags must have appeared in at least one frame. The run should also produce a
		// hole explosion sound, at least 35 points and the 2-E panel text.
		Assert.Superset(new HashSet<string> { "Boulder", "UFO", "UFOBullet", "Rock", "Hovercar", "MonsterInHole", "Meteor", "Mine" }, seen);
		Assert.Contains(SoundPlayer.getInstance().groundHoleExplodeClip, Game.find<SoundPlayer>().audio.oneShots);
		Assert.True(ScoreManager.getInstance().score >= 25 + 10);
		Assert.Contains("MidStageText: Reached Level 2-E", g.text);

		// After Continue, godMode is set on the PlayerMovement found at that point, and the gap
		// from tank to bullet must then widen.
		g.run("release F", "click MidStagePanel.continuePressed").until(() => Game.find<Tank>() != null);
		Game.find<PlayerMovement>().godMode = true;
		g.until(() => Game.find<TankBullet>() != null);
		Transform tank = Game.find<Tank>().transform, bullet = Game.find<TankBullet>().transform;
		float gap = tank.position.x - bullet.position.x;
		g.frames(5);
		Assert.True(tank.position.x - bullet.position.x > gap + 0.3f);
	}

	[Fact]
	public void aMeteorFallsIntoViewAndThreeUpwardShotsDestroyItForAHundred()
	{
		Game g = Game.start(Prefs.file("SavedLives=4", "SavedStage=3", "SavedLevel=B"));
		// The host also accepts "frames N", "press" and "release" commands. After resuming 3-B,
		// the car is pushed right for 7 frames and F is held.
		g.run("click MainMenu.resumeClick", "frames 20", "press RightArrow", "frames 7", "release RightArrow", "press F");
		g.until(() => Game.find<Meteor>() != null);
		Transform meteor = Game.find<Meteor>().transform;
		Assert.True(meteor.position.y > ScreenUtil.getTopScreenPointY());
		g.frames(15);
		Assert.True(meteor.renderer.isVisible);
		// Exactly 100 points, two hit sounds and one destroy sound together mean three upward
		// hits.
		g.until(() => ScoreManager.getInstance().score == 100, 100).frames(1);
		List<AudioClip> sounds = Game.find<SoundPlayer>().audio.oneShots;
		Assert.Equal(2, sounds.Count(c => c == SoundPlayer.getInstance().hitMeteorClip));
		Assert.Contains(SoundPlayer.getInstance().meteorDestroyClip, sounds);
		Assert.False(LifeManager.getInstance().dead);
	}

	[Fact]
	public void fallingInAHoleKillsTheCarAndAKeyRestartsAtTheLastLetter()
	{
		Game g = Game.newGame();
		// Without godMode, a jump from 1-A ends in a hole. The death takes 80 down to 30 while
		// lives stay at START_LIVES.
		ScoreManager.getInstance().score = 80;
		g.run("tap UpArrow").until(() => LifeManager.getInstance().dead);
		Assert.True(Game.find<PlayerMovement>().inHole);
		g.until(() => LifeManager.getInstance().exploded, 20);
		Assert.False(car.renderer.enabled);
		Assert.Equal(30, ScoreManager.getInstance().score);
		Assert.Equal(Constants.START_LIVES, LifeManager.getInstance().lives);
		g.run("tap Space");
		// A key pressed right after the explosion writes no GameScene load. Sixty frames later, a
		// key restarts at 1-A within two frames.
		Assert.DoesNotContain("scene loaded: GameScene", g.text.Substring(g.text.LastIndexOf("tap Space")));
		g.frames(60).run("tap Space").frames(2);
		Assert.False(LifeManager.getInstance().dead);
		Assert.False(Pauser.getInstance().isPaused());
		Assert.Equal("1-A", LevelManager.getInstance().getStageAndLevelString());

		// Past letter B with godMode off, the death should happen within 1 unit of a rock.
		Game.find<PlayerMovement>().godMode = true;
		g.until(() => LevelManager.getInstance().curLevel.name == "B");
		Game.find<PlayerMovement>().godMode = false;
		g.until(() => LifeManager.getInstance().dead);
		Assert.InRange(Game.find<Rock>().transform.position.x - car.transform.position.x, -1, 1);
	}

	[Fact]
	public void lettersSaveProgressEndSubstagesAndStagesAndTheLastOneWinsTheGame()
	{
		Game g = Game.newGame();
		Game.find<PlayerMovement>().godMode = true;
		g.until(() => LevelManager.getInstance().curLevel.name == "B");
		// Reaching B writes its start text, saves "B" and colors the B letter with the hit color.
		Assert.Contains("StartLevelText: B", g.text);
		Assert.Equal("B", PlayerPrefs.GetString(Constants.PREF_SAVED_LEVEL));
		TextMesh letter = Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().First(t => t.text == "B");
		Assert.Equal(UIUtil.levelTextHitColor(), letter.color);
		// The first panel ends the substage at 1-E. Continuing plays E without the stage-start
		// pause and switches to the second music clip.
		g.until(() => Game.find<MidStagePanel>() != null);
		Assert.Contains("MidStageText: Reached Level 1-E", g.text);
		Assert.True(Pauser.getInstance().isSubStageEnd());
		g.run("click MidStagePanel.continuePressed").frames(20);
		Assert.Equal("1-E", LevelManager.getInstance().getStageAndLevelString());
		Assert.False(Pauser.getInstance().isPaused());
		Assert.Same(Game.find<MusicPlayer>().musicClips[1], Game.find<MusicPlayer>().audio.clip);

		Game.find<PlayerMovement>().godMode = true;
		g.until(() => Game.find<MidStagePanel>() != null);
		// The next panel completes stage 1 and unlocks stage 2. Continuing starts 2-A.
		Assert.Contains("MidStageText: Level 1 Complete!", g.text);
		Assert.True(LevelManager.getInstance().stageIsUnlocked(2));
		g.run("click MidStagePanel.continuePressed").frames(20);
		Assert.Contains("StartLevelText: Level 2", g.text);
		Assert.Equal("2-A", LevelManager.getInstance().getStageAndLevelString());

		// Starting at 3-E with a high score of 3, the congrats panel reports and saves 5 and
		// clears the saved letter.
		g = Game.start(Prefs.file("LevelUnlocked=4", "HighScore=3")).run("click MainMenu.newGameClick", "click MainMenu.levelClicked 3", "click MainMenu.levelLetterClicked E").frames(20);
		Game.find<PlayerMovement>().godMode = true;
		g.until(() => Game.find<PlayerMovement>().congratsPanel.activeSelf);
		Assert.Contains("CongratsScore: New High Score: 5", g.text);
		Assert.Equal(5, PlayerPrefs.GetInt(Constants.PREF_HIGH_SCORE));
		Assert.Equal("", PlayerPrefs.GetString(Constants.PREF_SAVED_LEVEL));
	}

	[Fact]
	public void theScoreFollowsScoreTriggersKillsAndDeathsAndOnlyABeatenHighScoreIsSaved()
	{
		Game g = Game.newGame(Prefs.file("HighScore=1000"));
		Game.find<PlayerMovement>().godMode = true;
		// A score trigger gives 5 and shooting brings the score to 15. saveHighScore refuses 15
		// against 1000 but accepts and stores 1001.
		g.until(() => ScoreManager.getInstance().score == 5);
		Assert.Contains("ScoreText: 5", g.text);
		g.run("press F").until(() => ScoreManager.getInstance().score == 15);
		Assert.Contains("ScoreText: 15", g.text);
		Assert.False(ScoreManager.getInstance().saveHighScore());
		ScoreManager.getInstance().score = 1001;
		Assert.True(ScoreManager.getInstance().saveHighScore());
		Assert.Equal(1001, ScoreManager.getInstance().getHighScore());
	}

	[Fact]
	public void theTopPanelShowsLevelScoreAndPauseButHidesLivesWhenTheyAreAlwaysInfinite()
	{
		Game g = Game.newGame();
		Assert.Contains("LevelText: 1-A", g.text);
		Assert.Contains("ScoreText: 0", g.text);
		Assert.Contains("PauseButton: Pause", g.text);
		Assert.False(Game.find<TopPanel>().lifeGroup.activeSelf);
		LevelManager.getInstance().goToNextLevel();
		g.frames(1);
		Assert.Contains("LevelText: 1-B", g.text);
	}

	[Fact]
	public void pauseOpensTheMenuOverTheStoppedGameAndResumeGoesOn()
	{
		Game g = Game.newGame().frames(20);
		GameObject ground = Game.tagged("GroundParent");
		// Escape auto-saves and pauses, disables the game scene's event system, and freezes the
		// ground for 30 frames.
		g.run("tap Escape");
		Assert.Contains("AutoSaveText: Game auto-saved at level 1-A", g.text);
		Assert.True(Pauser.getInstance().isGamePaused());
		Assert.False(Game.tagged("GameSceneEventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled);
		float x = ground.transform.position.x;
		g.frames(30);
		Assert.Equal(x, ground.transform.position.x);
		// Resume removes the menu and the ground moves again. The top panel's pause button also
		// pauses and opens the menu.
		g.run("click MainMenu.resumeClick").frames(20);
		Assert.Null(Game.find<MainMenu>());
		Assert.False(Pauser.getInstance().isPaused());
		Assert.True(ground.transform.position.x < x);

		g.run("click TopPanel.pauseClicked");
		Assert.True(Pauser.getInstance().isGamePaused());
		Assert.NotNull(Game.find<MainMenu>());
	}

	[Fact]
	public void tutorialTriggersShowTheTextsWithTheBoundKeys()
	{
		Game g = Game.newGame();
		Game.find<PlayerMovement>().godMode = true;
		// Sixty frames after reaching C, every tutorial text has shown with the default keys
		// filled in.
		g.until(() => LevelManager.getInstance().curLevel.name == "C").frames(60);
		Assert.Contains("TutorialText: Press <color=#F982FF>Right Arrow</color> to speed up and\\n<color=#F982FF>Left Arrow</color> to slow down", g.text);
		Assert.Contains("TutorialText: Press <color=#F982FF>Up Arrow</color> to jump", g.text);
		Assert.Contains("TutorialText: Press <color=#F982FF>F</color> to shoot", g.text);
		Assert.Contains("Progress is saved at letter checkpoints", g.text);
	}

	[Fact]
	public void soundsPlayOnlyWhenSoundIsOnAndMusicFollowsTheGame()
	{
		Game g = Game.newGame();
		AudioSource sound = Game.find<SoundPlayer>().audio;
		AudioSource music = Game.find<MusicPlayer>().audio;
		// Jumping plays the jump clip, Escape stops the music, and Resume starts it again.
		Assert.True(music.isPlaying);
		Assert.Same(Game.find<MusicPlayer>().musicClips[0], music.clip);
		g.run("tap UpArrow");
		Assert.Same(SoundPlayer.getInstance().jumpClip, sound.oneShots.Last());
		g.run("tap Escape");
		Assert.False(music.isPlaying);
		g.run("click MainMenu.resumeClick").frames(20);
		Assert.True(music.isPlaying);
		// Without godMode the car dies. One frame after the explosion, the music has stopped and
		// the explosion was the last one-shot.
		g.until(() => LifeManager.getInstance().exploded).frames(1);
		Assert.False(music.isPlaying);
		Assert.Same(SoundPlayer.getInstance().playerExplodeClip, sound.oneShots.Last());

		g = Game.newGame(Prefs.file("DisableSound=1")).run("tap UpArrow");
		Assert.Empty(Game.find<SoundPlayer>().audio.oneShots);
	}

	[Fact]
	public void destroyedItemsExplodeWithPooledParticlesThatGoBackWhenDone()
	{
		Game g = Game.newGame();
		Game.find<PlayerMovement>().godMode = true;
		g.until(() => LevelManager.getInstance().curLevel.name == "B");
		// The first kill past B leaves a particle from the "explosion" pool, parented to the
		// scrolling ground and drawn on the behind-ground layer.
		g.run("press F").until(() => ScoreManager.getInstance().score >= 10);
		g.frames(1);
		SinglePlayParticle explosion = Game.find<SinglePlayParticle>();
		Assert.Equal("explosion", explosion.poolKey);
		Assert.Same(Game.tagged("GroundParent").transform, explosion.transform.parent);
		Assert.Equal(Constants.LAYER_GROUND_BEHIND, explosion.renderer.sortingLayerName);
		g.frames(30);
		// Thirty frames later it is inactive and back in its pool, which like the rock pool holds
		// one object.
		Assert.False(explosion.gameObject.activeSelf);
		Assert.Equal(1, ObjectPools.getPool("explosion").size());
		Assert.Equal(1, ObjectPools.getPool("rock").size());

		GameObject flash = new GameObject("flash");
		flash.AddComponent<SpriteRenderer>();
		// The sprite should be fully faded after 6 frames and destroyed after 2 more. Unity's ==
		// reports a destroyed object as equal to null.
		flash.AddComponent<SinglePlayAnimation>().SendMessage("animationComplete");
		g.frames(6);
		Assert.Equal(0, flash.GetComponent<SpriteRenderer>().color.a, 3);
		g.frames(2);
		Assert.True(flash == null);
	}
}
