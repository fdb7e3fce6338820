// The game's three scenes as Unity's editor would hold them (StartScene, MenuScene, GameScene): the
// objects the scripts look up, their tags and every field they use, with blank placeholder sprites
// and silent placeholder clips. Buttons and toggles are wired to the methods they call.
using System;
using System.Collections.Generic;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects when that scene is loaded. wirings and loaded are read by Host to
/// find controls and report scene loads.
/// </summary>
public static class Scenes
{
	// a control and the method it calls when used (target null: the button's own onClick listeners)
	public class Wiring
	{
		public Selectable control;
		public MonoBehaviour target;
		/// <summary>
		/// The name click matches against the part before the dot.
		/// </summary>
		public string className;
		public string method;
		/// <summary>
		/// Kept as a string. Host converts it to the method's parameter type when the method is
		/// called.
		/// </summary>
		public string arg;
	}

	/// <summary>
	/// Wirings are never removed here when a scene unloads; they build up across loads until
	/// register clears them.
	/// </summary>
	public static List<Wiring> wirings = new List<Wiring>();
	public static List<string> loaded = new List<string>();

	public static void register()
	{
		wirings.Clear();
		// Both lists are emptied first, so registering again starts fresh. Each builder runs
		// later, only when its scene is loaded.
		loaded.Clear();
		Application.RegisterScene("StartScene", buildStartScene);
		Application.RegisterScene("MenuScene", buildMenuScene);
		Application.RegisterScene("GameScene", buildGameScene);
	}

	#region helpers
	static GameObject make(string name, GameObject parent, string tag = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (tag != null) {
			go.tag = tag;
		}
		if (parent != null) {
			// The parent is set before localPosition, so x and y are relative to the parent.
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject ui(string name, GameObject parent, bool active = true)
	{
		GameObject go = make(name, parent);
		go.AddComponent<RectTransform>();
		// A UI object made inactive here hides its whole subtree, because the checks elsewhere use
		// activeInHierarchy.
		go.SetActive(active);
		return go;
	}

	static Sprite sprite(int width, int height)
	{
		// 100 pixels per unit, so a 120×50 sprite measures 1.2×0.5 units. The collider sizes below
		// follow the same scale.
		return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
	}

	static GameObject spriteObj(string name, GameObject parent, string tag, int width, int height)
	{
		GameObject go = make(name, parent, tag);
		go.AddComponent<SpriteRenderer>().sprite = sprite(width, height);
		return go;
	}

	static BoxCollider2D box(GameObject go, float width, float height, bool trigger = true)
	{
		BoxCollider2D c = go.AddComponent<BoxCollider2D>();
		c.size = new Vector2(width, height);
		// Trigger by default. Only the car body passes false.
		c.isTrigger = trigger;
		return c;
	}

	static GameObject prefab(GameObject go)
	{
		EngineLoop.MarkAsPrefab(go);
		return go;
	}

	static AudioClip clip(string name, float seconds)
	{
		// 44100 samples per second in one channel, so clip("menuMusic", 60) has 2,646,000 samples
		// and a length of 60 seconds.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	static Text text(string name, GameObject parent, string value, bool active = true)
	{
		// Text is added to a new UI object, so an inactive text is hidden along with its own
		// GameObject.
		Text t = ui(name, parent, active).AddComponent<Text>();
		t.text = value;
		return t;
	}

	static GameObject button(string name, GameObject parent, string label, MonoBehaviour target = null, string method = null, string arg = null)
	{
		GameObject go = ui(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		// The label is the button's first child Text and carries the button's name. The
		// GetChild(0) lookups later in this class rely on that.
		text(name, go, label);
		if (method != null) {
			wire(b, target, method, arg);
		}
		return go;
	}

	// target null: a level button, whose listener MainMenu adds itself
	static void wire(Selectable control, MonoBehaviour target, string method, string arg = null)
	{
		// Level buttons have no target, so they are filed under MainMenu and "click
		// MainMenu.levelClicked N" still finds them.
		string className = target != null ? target.GetType().Name : "MainMenu";
		wirings.Add(new Wiring { control = control, target = target, className = className, method = method, arg = arg });
	}

	static void wireAudioClips(MonoBehaviour script)
	{
		// Every public AudioClip field gets a one-second clip named after the field, so the sounds
		// show lists carry the field names.
		foreach (FieldInfo f in script.GetType().GetFields()) {
			if (f.FieldType == typeof(AudioClip)) {
				f.SetValue(script, clip(f.Name, 1));
			}
		}
	}

	static GameObject particle(string poolKey)
	{
		// The prefab is named after its pool key and given a ParticleSystem, a Renderer and a
		// SinglePlayParticle holding that key.
		GameObject go = prefab(make(poolKey, null));
		go.AddComponent<ParticleSystem>();
		go.AddComponent<Renderer>();
		go.AddComponent<SinglePlayParticle>().poolKey = poolKey;
		return go;
	}

	static T pooled<T>(GameObject go, string poolKey) where T : PooledBehaviour
	{
		// Adds the pooled script and sets the pool key it is filed under.
		T script = go.AddComponent<T>();
		script.poolKey = poolKey;
		return script;
	}
	#endregion

	static void buildStartScene()
	{
		loaded.Add("StartScene");
		// StartScene holds a single object with the StartScene script.
		make("StartScene", null).AddComponent<StartScene>();
	}

	static void buildMenuScene()
	{
		loaded.Add("MenuScene");
		GameObject root = ui("MainMenu", null);
		// Tagged so scripts can find the menu root by tag.
		root.tag = "MainMenuRoot";
		MainMenu menu = root.AddComponent<MainMenu>();
		GameObject music = make("MenuMusic", root);
		menu.mainMenuMusic = music.AddComponent<AudioSource>();
		menu.mainMenuMusic.clip = clip("menuMusic", 60);

		menu.mainButtonsContainer = ui("MainButtons", root);
		button("NewGame", menu.mainButtonsContainer, "New Game", menu, "newGameClick");
		// Only some buttons are kept in MainMenu fields; the others exist only through their
		// wirings.
		menu.resumeButton = button("Resume", menu.mainButtonsContainer, "Resume", menu, "resumeClick");
		button("Credits", menu.mainButtonsContainer, "Credits", menu, "creditsClick");
		button("Options", menu.mainButtonsContainer, "Options", menu, "optionsClick");
		menu.quitButton = button("Quit", menu.mainButtonsContainer, "Quit", menu, "quitClick");
		// The auto-save text starts empty and inactive. Host writes no report line for a Text
		// while it stays empty.
		menu.autoSaveText = text("AutoSaveText", root, "", false);
		menu.doneButton = button("Done", root, "Done", menu, "doneClick");
		// Done is built active and then hidden, so its wiring exists but click refuses it until
		// the menu shows it.
		menu.doneButton.SetActive(false);

		menu.newGameConfirmContainer = ui("NewGameConfirm", root, false);
		text("ConfirmText", menu.newGameConfirmContainer, "Start a new game? The saved game will be lost.");
		button("ConfirmYes", menu.newGameConfirmContainer, "New Game", menu, "newGameConfirmClick");
		button("ConfirmCancel", menu.newGameConfirmContainer, "Cancel", menu, "cancelNewGameConfirmClick");

		GameObject instructions = ui("Instructions", root, false);
		// Key labels start empty; whatever text is put into them gets reported.
		menu.keyboardKeyLabelLeft = text("KeyLeft", instructions, "");
		menu.keyboardKeyLabelRight = text("KeyRight", instructions, "");
		menu.keyboardKeyLabelJump = text("KeyJump", instructions, "");
		menu.keyboardKeyLabelShoot = text("KeyShoot", instructions, "");
		button("InstructionsOk", instructions, "OK", menu, "instructionsConfirmClick");

		menu.creditsContainer = ui("Credits", root, false);
		menu.highScoreText = text("HighScore", menu.creditsContainer, "");
		menu.highLevelText = text("HighLevel", menu.creditsContainer, "");

		menu.optionsContainer = ui("Options", root, false);
		menu.controlsCheckboxContainer = ui("Checkboxes", menu.optionsContainer);
		// The sound toggle has no wiring, so toggling it only flips isOn and calls no method.
		menu.soundToggle = ui("Sound", menu.controlsCheckboxContainer).AddComponent<Toggle>();
		text("SoundLabel", menu.soundToggle.gameObject, "Sound");
		menu.musicToggle = ui("Music", menu.controlsCheckboxContainer).AddComponent<Toggle>();
		text("MusicLabel", menu.musicToggle.gameObject, "Music");
		// The music toggle is wired without an arg, so toggle calls musicCheckboxClicked with no
		// parameters.
		wire(menu.musicToggle, menu, "musicCheckboxClicked");
		menu.controlsUnlimitedCheckbox = ui("UnlimitedLivesRow", menu.controlsCheckboxContainer);
		// The unlimited-lives toggle also has no wiring. Its check mark is a separate child object
		// kept in infiniteLivesToggleCheck.
		menu.infiniteLivesToggle = ui("UnlimitedLives", menu.controlsUnlimitedCheckbox).AddComponent<Toggle>();
		text("UnlimitedLivesLabel", menu.infiniteLivesToggle.gameObject, "Unlimited lives");
		menu.infiniteLivesToggleCheck = ui("UnlimitedLivesCheck", menu.infiniteLivesToggle.gameObject);
		menu.buyUnlimitedLivesButton = button("BuyUnlimitedLives", menu.controlsUnlimitedCheckbox, "", menu, "buyUnlimitedLivesClicked");
		// The first child of the buy button, its label Text, is kept so the menu can change the
		// label.
		menu.buyUnlimitedLivesButtonText = menu.buyUnlimitedLivesButton.transform.GetChild(0).GetComponent<Text>();
		button("HelpUnlimitedLives", menu.controlsUnlimitedCheckbox, "?", menu, "helpUnlimitedLivesClicked");
		menu.controlsContainer = ui("Controls", menu.optionsContainer);
		// The control-customizing script sits on the Controls container, and its four key buttons
		// are wired to it instead of to the menu.
		ControlCustomizer controls = menu.controlsContainer.AddComponent<ControlCustomizer>();
		controls.moveLeftButton = button("MoveLeftKey", menu.controlsContainer, "", controls, "moveLeftButtonClicked");
		controls.moveRightButton = button("MoveRightKey", menu.controlsContainer, "", controls, "moveRightButtonClicked");
		controls.jumpButton = button("JumpKey", menu.controlsContainer, "", controls, "jumpButtonClicked");
		controls.shootButton = button("ShootKey", menu.controlsContainer, "", controls, "shootButtonClicked");

		menu.unlimitedLivesDialog = ui("UnlimitedLivesDialog", root, false);
		text("UnlimitedLivesInfo", menu.unlimitedLivesDialog, "Unlimited lives: play on without ever running out.");
		menu.restorePurchaseButton = button("RestorePurchase", menu.unlimitedLivesDialog, "Restore purchase", menu, "restorePreviousPurchaseClicked");
		// Only the label's GameObject is stored. It starts inactive and empty.
		menu.noPurchaseLabel = text("NoPurchase", menu.unlimitedLivesDialog, "", false).gameObject;
		button("CloseDialog", menu.unlimitedLivesDialog, "Close", menu, "closeUnlimitedLivesDialogClicked");

		menu.levelSelectionContainer = ui("LevelSelection", root, false);
		menu.levelButtons = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			menu.levelButtons[i] = button("Stage" + (i + 1), menu.levelSelectionContainer, "Level " + (i + 1));
			// Level buttons are named Stage1 to Stage3 and labelled Level 1 to Level 3. Their arg
			// is "1", "2" or "3".
			wire(menu.levelButtons[i].GetComponent<Button>(), null, "levelClicked", string.Empty + (i + 1));
		}
		menu.levelLetterSelectionContainer = ui("LetterSelection", root, false);
		foreach (string letter in new string[] { "A", "B", "C", "D", "E", "F" }) {
			// Each letter button passes its own letter as the arg, so "click
			// MainMenu.levelLetterClicked C" picks button C.
			button("Letter" + letter, menu.levelLetterSelectionContainer, letter, menu, "levelLetterClicked", letter);
		}

		// The menu camera has its own tag, distinct from MainCamera, which the game scene's camera
		// uses.
		make("MenuCamera", null, "MainMenuCamera").AddComponent<Camera>();
	}

	static void buildGameScene()
	{
		loaded.Add("GameScene");
		// The ground height comes from Constants and is used to place the player.
		float groundY = Constants.getGroundY();

		SoundPlayer sound = make("SoundPlayer", null).AddComponent<SoundPlayer>();
		sound.gameObject.AddComponent<AudioSource>();
		wireAudioClips(sound);
		MusicPlayer music = make("MusicPlayer", null).AddComponent<MusicPlayer>();
		music.gameObject.AddComponent<AudioSource>();
		// The three game music clips last 90 seconds each.
		music.musicClips = new AudioClip[] { clip("music0", 90), clip("music1", 90), clip("music2", 90) };

		// Renderer.isVisible measures visibility against the object tagged MainCamera, so show
		// lists nothing unless this camera exists.
		GameObject cameraObj = make("MainCamera", null, "MainCamera", 0, Constants.CAMERA_Y);
		cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<CameraManager>();
		cameraObj.AddComponent<AudioListener>();
		make("EventSystem", null, "GameSceneEventSystem").AddComponent<EventSystem>();

		// UI
		GameObject canvas = ui("Canvas", null);
		GameObject topObj = ui("TopPanel", canvas);
		topObj.AddComponent<CanvasScaler>();
		TopPanel top = topObj.AddComponent<TopPanel>();
		top.lifeGroup = ui("Lives", topObj);
		top.livesText = text("LivesText", top.lifeGroup, "");
		top.infiniteLivesText = text("InfiniteLivesText", top.lifeGroup, "Unlimited", false);
		top.levelText = text("LevelText", topObj, "");
		top.scoreText = text("ScoreText", topObj, "");
		GameObject pauseButton = button("PauseButton", topObj, "Pause", top, "pauseClicked");
		// The pause button is placed 40 and 35 pixels in from the right and top screen edges and
		// sized 60 by 60.
		pauseButton.transform.position = new Vector3(Screen.width - 40, Screen.height - 35, 0);
		((RectTransform)pauseButton.transform).sizeDelta = new Vector2(60, 60);
		Image levelIndicatorFill = ui("LevelIndicatorFill", topObj).AddComponent<Image>();
		GameObject levelIndicatorFillRight = ui("LevelIndicatorFillRight", topObj);

		// The player starts at x = -1, one unit above the ground height.
		GameObject player = make("Player", null, "Player", -1, groundY + 1);
		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		PlayerShoot shoot = player.AddComponent<PlayerShoot>();

		GameObject touchControls = ui("TouchControls", canvas);
		GameObject moveLeft = button("MoveLeft", touchControls, "<", movement, "moveLeftTouchButtonDown");
		// Left, right and shoot each carry two wirings on the same Button, one for press and one
		// for release. click picks between them by method name.
		wire(moveLeft.GetComponent<Button>(), movement, "moveLeftTouchButtonUp");
		GameObject moveRight = button("MoveRight", touchControls, ">", movement, "moveRightTouchButtonDown");
		wire(moveRight.GetComponent<Button>(), movement, "moveRightTouchButtonUp");
		// Jump has a single wiring, for a single press.
		button("Jump", touchControls, "^", movement, "jumpTouchButtonPressed");
		GameObject shootButton = button("Shoot", touchControls, "*", shoot, "shootTouchButtonDown");
		wire(shootButton.GetComponent<Button>(), shoot, "shootTouchButtonUp");

		movement.pauseButton = pauseButton;
		// These panels and texts start inactive, so they appear in reports only once something
		// activates them and fills them in.
		movement.startLevelText = text("StartLevelText", canvas, "", false);
		movement.tutorialText = text("TutorialText", canvas, "", false);
		movement.gameOverPanel = ui("GameOverPanel", canvas, false);
		GameOverPanel gameOver = movement.gameOverPanel.AddComponent<GameOverPanel>();
		text("GameOverTitle", movement.gameOverPanel, "Game Over");
		movement.gameOverPanelScore = text("GameOverScore", movement.gameOverPanel, "");
		movement.gameOverPanelLevel = text("GameOverLevel", movement.gameOverPanel, "");
		button("MainMenuButton", movement.gameOverPanel, "Main Menu", gameOver, "mainMenu");
		// The first-child label of each game-over button is kept for PlayerMovement; the buttons
		// are wired to the panel's GameOverPanel.
		movement.gameOverPanelMoreLivesButtonText = button("PlusLives", movement.gameOverPanel, "", gameOver, "plusLives").transform.GetChild(0).GetComponent<Text>();
		movement.gameOverPanelInfiniteLivesButtonText = button("UnlimitedLives", movement.gameOverPanel, "", gameOver, "unlimitedLives").transform.GetChild(0).GetComponent<Text>();
		movement.gameOverPanelRestartLevelButtonText = button("RestartLevel", movement.gameOverPanel, "", gameOver, "restart").transform.GetChild(0).GetComponent<Text>();
		movement.congratsPanel = ui("CongratsPanel", canvas, false);
		text("CongratsTitle", movement.congratsPanel, "Congratulations! You finished the game.");
		movement.congratsPanelScore = text("CongratsScore", movement.congratsPanel, "");
		// The congratulations panel gets its own GameOverPanel for the Main Menu button.
		button("CongratsMainMenu", movement.congratsPanel, "Main Menu", movement.congratsPanel.AddComponent<GameOverPanel>(), "mainMenu");
		movement.midStagePanel = ui("MidStagePanel", canvas, false);
		// MidStagePanel sits on the mid-stage panel, and its Continue button calls continuePressed
		// on it.
		MidStagePanel midStage = movement.midStagePanel.AddComponent<MidStagePanel>();
		movement.midStagePanelText = text("MidStageText", movement.midStagePanel, "");
		movement.midStagePanelScore = text("MidStageScore", movement.midStagePanel, "");
		button("Continue", movement.midStagePanel, "Continue", midStage, "continuePressed");

		// particles and prefabs
		GameObject explosion = particle("explosion");
		GameObject hit = particle("hit");
		GameObject dirt = particle("dirt");
		// Each array holds one entry, so every destroy effect uses the same explosion or hit
		// prefab.
		GameObject[] explosions = new GameObject[] { explosion };
		GameObject[] hits = new GameObject[] { hit };

		GameObject scoreTrigger = prefab(make("ScoreTrigger", null, "ScoreTrigger"));
		// The score trigger is a thin box 0.1 wide and 3.2 tall.
		box(scoreTrigger, 0.1f, 3.2f);
		scoreTrigger.AddComponent<ScoreTrigger>();

		GameObject levelText = prefab(make("LevelLetter", null, "LevelText"));
		levelText.AddComponent<TextMesh>();
		levelText.AddComponent<Renderer>();
		// A level letter carries a TextMesh and a trigger box 0.2 wide and 4 tall.
		box(levelText, 0.2f, 4);

		GameObject rock = prefab(spriteObj("Rock", null, "Rock", 40, 40));
		// 40 pixels is 0.4 units, so the rock's box matches its sprite. The mine's 30 pixels and
		// 0.3 work the same way.
		box(rock, 0.4f, 0.4f);
		pooled<Rock>(rock, "rock").destroyParticlePrefabs = explosions;
		rock.AddComponent<DestroyWhenOffScreen>();

		GameObject mine = prefab(spriteObj("Mine", null, "Mine", 30, 30));
		box(mine, 0.3f, 0.3f);
		pooled<Mine>(mine, "mine").destroyParticlePrefabs = explosions;
		mine.AddComponent<DestroyWhenOffScreen>();

		GameObject tankBullet = prefab(spriteObj("TankBullet", null, "TankBullet", 16, 8));
		box(tankBullet, 0.16f, 0.08f);
		// Gravity is turned off so the bullet moves only by the force it is given.
		tankBullet.AddComponent<Rigidbody2D>().gravityScale = 0;
		TankBullet tankBulletScript = pooled<TankBullet>(tankBullet, ObjectPools.TANK_BULLET);
		tankBulletScript.bulletForce = 0.16f;
		tankBulletScript.destroyParticlePrefabs = hits;
		tankBullet.AddComponent<DestroyWhenOffScreen>();

		GameObject tank = prefab(spriteObj("Tank", null, "Tank", 60, 40));
		box(tank, 0.6f, 0.4f);
		Tank tankScript = pooled<Tank>(tank, "tank");
		// The tank fires the tank bullet prefab and shows the hit effect when it explodes.
		tankScript.tankBulletPrefab = tankBullet;
		tankScript.explodeHitPrefab = hit;
		tankScript.destroyParticlePrefabs = explosions;
		tank.AddComponent<DestroyWhenOffScreen>();

		GameObject monster = prefab(spriteObj("MonsterInHole", null, "MonsterInHole", 40, 50));
		box(monster, 0.4f, 0.5f);
		// The monster is kinematic, so physics does not move it.
		monster.AddComponent<Rigidbody2D>().isKinematic = true;
		pooled<MonsterInHole>(monster, "monster").destroyParticlePrefabs = explosions;

		GameObject platform = make("Platform", null);
		platform.AddComponent<Platform>();
		spriteObj("Plank", platform, "Untagged", 200, 20);
		// The platform is marked as a prefab only after its Plank child is attached.
		prefab(platform);

		GameObject tutorialTrigger = prefab(make("TutorialTrigger", null, "TutorialTrigger"));
		// The tutorial trigger is a thin box 20 units tall.
		box(tutorialTrigger, 0.1f, 20);
		tutorialTrigger.AddComponent<TutorialTrigger>();

		GameObject ufoBullet = prefab(spriteObj("UFOBullet", null, "UFOBullet", 12, 12));
		GameObject ufoHoleBullet = prefab(spriteObj("UFOHoleBullet", null, "UFOBullet", 12, 12));
		// Both UFO bullets share the UFOBullet tag and the same collider, gravity, sound and
		// off-screen setup. They differ only in the script added below.
		foreach (GameObject bullet in new GameObject[] { ufoBullet, ufoHoleBullet }) {
			box(bullet, 0.12f, 0.12f);
			bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
			bullet.AddComponent<AudioSource>().clip = clip("ufoBullet", 1);
			bullet.AddComponent<DestroyWhenOffScreen>();
		}
		UFOBullet ufoBulletScript = pooled<UFOBullet>(ufoBullet, "ufoBullet");
		ufoBulletScript.destroyParticlePrefabs = explosions;
		ufoBulletScript.secondaryDestroyParticlePrefabs = hits;
		UFOBulletHoleCreator holeBulletScript = pooled<UFOBulletHoleCreator>(ufoHoleBullet, "ufoHoleBullet");
		// The hole-making bullet also gets the explosion and dirt prefabs.
		holeBulletScript.holeCreator = true;
		holeBulletScript.destroyParticlePrefabs = explosions;
		holeBulletScript.secondaryDestroyParticlePrefabs = hits;
		holeBulletScript.explodePrefab = explosion;
		holeBulletScript.dirtPrefab = dirt;

		GameObject[] ufos = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			ufos[i] = prefab(spriteObj("UFO" + i, null, "UFO", 60, 30));
			box(ufos[i], 0.6f, 0.3f);
			ufos[i].AddComponent<Rigidbody2D>().isKinematic = true;
			UFO ufo = pooled<UFO>(ufos[i], "ufo" + i);
			// ufo0 fires the plain bullet and ufo1 fires the hole-making one. Each has its own
			// pool key, "ufo0" or "ufo1", and takes two hits to destroy.
			ufo.bulletPrefab = i == 0 ? ufoBullet : ufoHoleBullet;
			ufo.explodeHitPrefab = hit;
			ufo.bulletForce = 200;
			ufo.numHitsToKill = 2;
			ufo.destroyParticlePrefabs = explosions;
		}

		GameObject hovercar = prefab(spriteObj("Hovercar", null, "Hovercar", 80, 30));
		box(hovercar, 0.8f, 0.3f);
		hovercar.AddComponent<AudioSource>().clip = clip("hovercar", 2);
		// Hovercar is added directly instead of through pooled, so no pool key is set on it here.
		hovercar.AddComponent<Hovercar>().destroyParticlePrefabs = explosions;

		GameObject boulder = prefab(spriteObj("Boulder", null, "Boulder", 50, 50));
		// The 50-pixel boulder is 0.5 units across, hence radius 0.25. The 40-pixel meteor gets
		// 0.2 in the same way.
		boulder.AddComponent<CircleCollider2D>().radius = 0.25f;
		boulder.AddComponent<Rigidbody2D>();
		Boulder boulderScript = pooled<Boulder>(boulder, "boulder");
		boulderScript.explodeHitPrefab = hit;
		boulderScript.destroyParticlePrefabs = explosions;
		boulder.AddComponent<DestroyWhenOffScreen>();

		GameObject meteor = prefab(spriteObj("Meteor", null, "Meteor", 40, 40));
		meteor.AddComponent<CircleCollider2D>().radius = 0.2f;
		meteor.AddComponent<Rigidbody2D>();
		Meteor meteorScript = pooled<Meteor>(meteor, "meteor");
		meteorScript.explodeHitPrefab = hit;
		meteorScript.destroyParticlePrefabs = explosions;
		meteor.AddComponent<DestroyWhenOffScreen>();

		GameObject horizBullet = prefab(spriteObj("HorizontalBullet", null, "Bullet", 20, 8));
		box(horizBullet, 0.2f, 0.08f);
		horizBullet.AddComponent<Rigidbody2D>().gravityScale = 0;
		// Horizontal and vertical player bullets use pool keys from ObjectPools.
		pooled<HorizontalBullet>(horizBullet, ObjectPools.HORIZ_BULLET).bulletForce = 0.2f;

		GameObject vertBullet = prefab(spriteObj("VerticalBullet", null, "VertBullet", 8, 20));
		box(vertBullet, 0.08f, 0.2f);
		vertBullet.AddComponent<Rigidbody2D>().gravityScale = 0;
		pooled<VerticalBullet>(vertBullet, ObjectPools.VERT_BULLET).bulletForce = 0.25f;

		// ground tiles: the top edge is the road; a hole's trigger box reaches up to the wheels
		GameObject[] grounds = new GameObject[4];
		GameObject[] holes = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// A tile is 128×402 pixels, or 1.28×4.02 units. Its road edge sits at y = 2.01, half
			// the height, and spans x from -0.64 to 0.64.
			grounds[i] = prefab(spriteObj("Ground" + i, null, "Ground", 128, 402));
			grounds[i].AddComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-0.64f, 2.01f), new Vector2(0.64f, 2.01f) };
			holes[i] = prefab(spriteObj("GroundHole" + i, null, "Ground", 128, 402));
			// On a hole tile the road runs only from x = -0.64 to -0.35. The trigger box is 0.7
			// wide and reaches 2.33 above the centre, 0.32 above the road. Wheel treats this box
			// as a hole.
			holes[i].AddComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-0.64f, 2.01f), new Vector2(-0.35f, 2.01f) };
			box(holes[i], 0.7f, 4.66f);
			GameObject edge = make("HoleEdge", holes[i]);
			// The child edge forms the pit: down the left wall at x = -0.35 to y = 0, across the
			// floor to 0.35, up again, and along the road to 0.64.
			edge.AddComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-0.35f, 2.01f), new Vector2(-0.35f, 0), new Vector2(0.35f, 0), new Vector2(0.35f, 2.01f), new Vector2(0.64f, 2.01f) };
			// The hole tile is marked again once its HoleEdge child exists.
			EngineLoop.MarkAsPrefab(holes[i]);
		}

		GameObject ground = make("Ground", null, "GroundParent");
		ground.AddComponent<Rigidbody2D>().gravityScale = 0;
		// The level generator sits on the ground parent, which has a gravity-free Rigidbody2D, and
		// receives every prefab built above.
		LevelGenerator generator = ground.AddComponent<LevelGenerator>();
		generator.groundPrefabs = grounds;
		generator.groundHolePrefabs = holes;
		generator.levelTextPrefab = levelText;
		generator.levelIndicatorFill = levelIndicatorFill;
		generator.levelIndicatorFillRight = levelIndicatorFillRight;
		generator.rockPrefabs = new GameObject[] { rock };
		generator.minePrefabs = new GameObject[] { mine };
		generator.tankPrefabs = new GameObject[] { tank };
		generator.ufoPrefabs = ufos;
		generator.hovercarPrefabs = new GameObject[] { hovercar };
		generator.boulderPrefabs = new GameObject[] { boulder };
		generator.meteorPrefabs = new GameObject[] { meteor };
		generator.monsterInHolePrefabs = new GameObject[] { monster };
		generator.platformPrefabs = new GameObject[] { platform };
		generator.tutorialTriggerPrefabs = new GameObject[] { tutorialTrigger };
		generator.scoreTriggerPrefab = scoreTrigger;

		GameObject background = make("Background", null);
		background.AddComponent<Rigidbody2D>().gravityScale = 0;
		// The background has three layers, each with a single 512×300 sprite prefab.
		BgGenerator bg = background.AddComponent<BgGenerator>();
		bg.bgSpeed = 1;
		bg.bgStartY = 3;
		bg.bgPrefabs0 = new GameObject[] { prefab(spriteObj("Hills", null, "Untagged", 512, 300)) };
		bg.bgPrefabs1 = new GameObject[] { prefab(spriteObj("Craters", null, "Untagged", 512, 300)) };
		bg.bgPrefabs2 = new GameObject[] { prefab(spriteObj("Mountains", null, "Untagged", 512, 300)) };

		// the car: a body and three wheels on slider joints; the body does not fall by gravity, PlayerMovement
		// gives it its own (carGravity)
		movement.carBody = spriteObj("CarBody", player, "CarBody", 120, 50);
		movement.carBody.transform.localPosition = new Vector3(0, 0.1f, 0);
		// The body box is solid rather than a trigger, and at 1.2×0.5 units it matches the 120×50
		// sprite.
		box(movement.carBody, 1.2f, 0.5f, false);
		movement.carBody.AddComponent<Rigidbody2D>().gravityScale = 0;
		movement.carBody.AddComponent<SliderJoint2D>();
		// Two body sprites of the same size are given to CarBody.
		movement.carBody.AddComponent<CarBody>().bodySprites = new Sprite[] { sprite(120, 50), sprite(120, 50) };
		movement.wheels = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			GameObject wheel = spriteObj("Wheel" + i, player, "Wheel", 30, 30);
			// Wheels sit at local x = -0.45, 0 and 0.45. Since the body's local x is 0,
			// Wheel.Start computes initialX as -0.45, 0 and 0.45.
			wheel.transform.localPosition = new Vector3(-0.45f + 0.45f * i, -0.05f, 0);
			wheel.AddComponent<CircleCollider2D>().radius = 0.15f;
			// Each wheel's edge collider starts disabled; only the circle collider, radius 0.15 to
			// match 30 pixels, is active at first.
			wheel.AddComponent<EdgeCollider2D>().enabled = false;
			wheel.AddComponent<Rigidbody2D>();
			wheel.AddComponent<SliderJoint2D>();
			wheel.AddComponent<Wheel>();
			movement.wheels[i] = wheel;
		}
		movement.destroyParticlePrefabs = explosions;
		movement.jumpForce = 8;
		movement.carGravity = -15;
		// PlayerShoot shares the car body object with PlayerMovement.
		shoot.carBody = movement.carBody;
		shoot.horizBulletPrefab = horizBullet;
		shoot.verticalBulletPrefab = vertBullet;
	}
}
