/*
 * Scrolls the ground, places each level's obstacles, enemy triggers and level labels on tiles as
 * they appear, and fills a progress bar for the current sub-stage. Two background generators keep
 * parallel tile lists, one of plain ground and one of ground with a hole. Tiles are paired by
 * position in those lists, and exactly one tile of each pair is shown. Start builds the item
 * generators, loads them with the current level's location lists and populates the first tiles;
 * after that, FixedUpdate populates each new tile that the ground generator adds at the end. A
 * per-tile flag records whether a plain tile carries an item, and this flag decides where a hole
 * may later be opened. Tiles are counted per level, and once a level's tile count is reached the
 * next level's locations and label are loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

public class LevelGenerator : MonoBehaviour {
	public GameObject[] groundPrefabs;
	public GameObject[] groundHolePrefabs;
	public GameObject levelTextPrefab;
	public Image levelIndicatorFill;
	public GameObject levelIndicatorFillRight;
	public GameObject[] rockPrefabs;
	public GameObject[] minePrefabs;
	public GameObject[] tankPrefabs;
	public GameObject[] ufoPrefabs;
	public GameObject[] hovercarPrefabs;
	public GameObject[] boulderPrefabs;
	public GameObject[] meteorPrefabs;
	public GameObject[] monsterInHolePrefabs;
	public GameObject[] platformPrefabs;
	public GameObject[] tutorialTriggerPrefabs;
	public GameObject scoreTriggerPrefab;

	private BgItemGenerator groundGenerator;
	private BgItemGenerator groundHoleGenerator;
	private ItemGenerator holeGenerator;
	private ItemGenerator rockGenerator;
	private ItemGenerator mineGenerator;
	private ItemGenerator tankGenerator;
	private ItemGenerator monsterInHoleGenerator;
	private ItemGenerator platformGenerator;
	private ItemGenerator ufoTriggerGenerator;
	private ItemGenerator hovercarTriggerGenerator;
	private ItemGenerator boulderTriggerGenerator;
	private ItemGenerator meteorTriggerGenerator;
	private ItemGenerator tutorialTriggerGenerator;
	/// <summary>
	/// Both ground generators are given this starting speed; getGroundSpeed reports the hole
	/// generator's actual speed instead.
	/// </summary>
	private float defaultGroundSpeed = 4.4f;

	/// <summary>
	/// The level whose items are being placed at the leading edge of the ground. It advances in
	/// updateLevel without touching LevelManager.curLevel, so it can run ahead of the level the
	/// player is in.
	/// </summary>
	private Level curGeneratingLevel;
	/// <summary>
	/// Number of tiles populated so far for curGeneratingLevel; it goes back to 0 each time the
	/// tile count for that level is reached.
	/// </summary>
	private int levelTileCounter;
	/// <summary>
	/// Set once in resetLevelIndicatorFill; updateLevelIndicatorFill uses this pair to turn ground
	/// travel into bar width.
	/// </summary>
	private float totalWidthInPointsToTravel;
	private float levelIndicatorTravelWidth;

	/// <summary>
	/// Keyed by plain ground tiles only. An entry is created the first time a tile is made visible
	/// or hidden as non-hole ground. hasItem is cleared there and set when an item spawns on the
	/// tile.
	/// </summary>
	private Dictionary<GameObject, GroundMetadata> groundObjectMetadata = new Dictionary<GameObject, GroundMetadata>();

	private float groundY = Constants.getGroundY();

	/// <summary>
	/// Full width of the progress bar in UI units; the fill is clamped to it.
	/// </summary>
	private static int LEVEL_INDICATOR_WIDTH = 234;

	void Start () {
		Debug.Log("Screen dimensions: " + Screen.width + "x" + Screen.height);
		Debug.Log("Screen DPI: " + Screen.dpi);
		Debug.Log("Screen dimensions (points): " + ScreenUtil.getScreenWidthInPoints() + "x" + ScreenUtil.getScreenHeightInPoints());
	
		curGeneratingLevel = LevelManager.getInstance().curLevel;

		groundGenerator = new BgItemGenerator(groundPrefabs, gameObject, defaultGroundSpeed, groundY-1.28f, 0, null);
		// Both generators share speed and height, so the i-th plain tile and the i-th hole tile
		// overlap on screen.
		groundHoleGenerator = new BgItemGenerator(groundHolePrefabs, gameObject, defaultGroundSpeed, groundY-1.28f, 10, scoreTriggerPrefab);

		groundGenerator.start ();
		groundHoleGenerator.start(false);

		// Hole tiles start hidden so that only plain ground shows until
		// generateLevelItemsAtGroundPosition picks holes for each slot.
		foreach (GameObject groundHoleObj in groundHoleGenerator.bgObjects) {
			setGroundObjectVisible(groundHoleObj, false, true);
		}

		holeGenerator = new ItemGenerator();
		rockGenerator = new ItemGenerator(rockPrefabs, 5, scoreTriggerPrefab);
		mineGenerator = new ItemGenerator(minePrefabs, 25, scoreTriggerPrefab);
		tankGenerator = new ItemGenerator(tankPrefabs);
		monsterInHoleGenerator = new ItemGenerator(monsterInHolePrefabs);
		platformGenerator = new ItemGenerator(platformPrefabs);
		ufoTriggerGenerator = new ItemGenerator(constructUfoTriggerPrefabs());
		hovercarTriggerGenerator = new ItemGenerator(constructHovercarTriggerPrefabs());
		boulderTriggerGenerator = new ItemGenerator(constructBoulderTriggerPrefabs());
		meteorTriggerGenerator = new ItemGenerator(constructMeteorTriggerPrefabs());
		tutorialTriggerGenerator = new ItemGenerator(tutorialTriggerPrefabs);
		
		// Must run after all generators exist and before any tile is populated, because generation
		// reads each generator's Locations.
		updateGroundItemGenerators();

		// The label for the starting level is placed at x 0, drawn in the already-hit colour and
		// given no active trigger.
		constructLevelText(0, true);

		// The enumerator is advanced by hand in step with the foreach so that each plain tile is
		// paired with the hole tile at the same index. The first MoveNext is needed before Current
		// is valid. The pairing assumes both lists have the same length.
		var e = groundHoleGenerator.bgObjects.GetEnumerator();
		e.MoveNext();
		float groundItemWidth = 0;
		foreach (GameObject groundObj in groundGenerator.bgObjects) {
			GameObject groundHoleObj = e.Current;
			if (groundItemWidth == 0) {
				// The tile width is taken once, from the first hole tile, and is used to turn the
				// remaining tile count into a distance.
				groundItemWidth = groundHoleObj.renderer.bounds.size.x;
			}
			e.MoveNext();
			generateLevelItemsAtGroundPosition(groundObj, groundHoleObj);

		}
		resetLevelIndicatorFill(groundItemWidth);
	}

	void OnDestroy() {
		ObjectPools.clearAll();
	}


	void FixedUpdate () {
		// Only the plain generator's result is checked. The hole generator is assumed to recycle
		// in step with it, so that the Last nodes of both lists form a pair.
		bool addedNewGroundItemToEnd = groundGenerator.fixedUpdate();
		groundHoleGenerator.fixedUpdate();
		if (addedNewGroundItemToEnd) {
			generateLevelItemsAtGroundPosition(groundGenerator.bgObjects.Last.Value, groundHoleGenerator.bgObjects.Last.Value);
		} 

		Level level = LevelManager.getInstance().curLevel;
		// The right cap of the bar follows the player's actual level, not curGeneratingLevel.
		if (level != null && level.isEnd) {
			levelIndicatorFillRight.SetActive(true);
		}

		// The ground keeps being stepped above, but while the game is paused the bar stops
		// growing.
		if (Pauser.getInstance().isPaused()) {
			return;
		}
		updateLevelIndicatorFill();
	 }


	public float getGroundSpeed() {
		return groundHoleGenerator.getActualBgSpeed();
	}

	/// <summary>
	/// Builds one trigger template per UFO prefab in the same order, so index i of the result wraps
	/// ufoPrefabs[i].
	/// </summary>
	private GameObject[] constructUfoTriggerPrefabs() {
		GameObject[] prefabs = new GameObject[ufoPrefabs.Length];
		int i = 0;
		foreach(GameObject prefab in ufoPrefabs) {
			GameObject ufoTriggerPrefab = constructUfoTriggerPrefab(prefab);
			prefabs[i] = ufoTriggerPrefab;
			i++;
		}
		return prefabs;
	}

	private GameObject constructUfoTriggerPrefab(GameObject ufoPrefab) {
		// The template is built at runtime and left inactive; each spawned copy is switched on in
		// UfoTriggerWasInstantiated. The collider is 0.1 wide and 20 tall, a thin vertical band
		// that the player meets at almost any height.
		GameObject ufoTriggerPrefab = new GameObject();
		ufoTriggerPrefab.SetActive(false);
		ufoTriggerPrefab.tag = "UFOTrigger";

		BoxCollider2D collider = ufoTriggerPrefab.AddComponent<BoxCollider2D>();
		collider.isTrigger = true;
		collider.size = new Vector2(0.1f, 20);

		UFOTrigger trigger = (UFOTrigger) ufoTriggerPrefab.AddComponent("UFOTrigger");
		trigger.ufoPrefab = ufoPrefab;
		// Adding "trigger" to the UFO's pool key keeps trigger instances in a pool separate from
		// the UFOs themselves.
		trigger.poolKey = ufoPrefab.GetComponent<PooledBehaviour>().poolKey + "trigger";
		return ufoTriggerPrefab;
	}

	private GameObject[] constructHovercarTriggerPrefabs() {
		GameObject[] prefabs = new GameObject[hovercarPrefabs.Length];
		int i = 0;
		foreach(GameObject prefab in hovercarPrefabs) {
			GameObject hovercarTriggerPrefab = constructHovercarTriggerPrefab(prefab);
			prefabs[i] = hovercarTriggerPrefab;
			i++;
		}
		return prefabs;
	}
	
	private GameObject constructHovercarTriggerPrefab(GameObject hovercarPrefab) {
		// Built like the UFO template, with a thin tall trigger collider, but no poolKey is set on
		// this trigger.
		GameObject hovercarTriggerPrefab = new GameObject();
		hovercarTriggerPrefab.SetActive(false);
		hovercarTriggerPrefab.tag = "HovercarTrigger";
		
		BoxCollider2D collider = hovercarTriggerPrefab.AddComponent<BoxCollider2D>();
		collider.isTrigger = true;
		collider.size = new Vector2(0.1f, 20);
		
		HovercarTrigger trigger = (HovercarTrigger) hovercarTriggerPrefab.AddComponent("HovercarTrigger");
		trigger.hovercarPrefab = hovercarPrefab;

		return hovercarTriggerPrefab;
	}

	private GameObject[] constructBoulderTriggerPrefabs() {
		GameObject[] prefabs = new GameObject[boulderPrefabs.Length];
		int i = 0;
		foreach(GameObject prefab in boulderPrefabs) {
			GameObject boulderTriggerPrefab = constructBoulderTriggerPrefab(prefab);
			prefabs[i] = boulderTriggerPrefab;
			i++;
		}
		return prefabs;
	}

	private GameObject constructBoulderTriggerPrefab(GameObject boulderPrefab) {
		GameObject boulderTriggerPrefab = new GameObject();
		boulderTriggerPrefab.SetActive(false);
		boulderTriggerPrefab.tag = "BoulderTrigger";

		BoxCollider2D collider = boulderTriggerPrefab.AddComponent<BoxCollider2D>();
		collider.isTrigger = true;
		collider.size = new Vector2(0.1f, 20);

		BoulderTrigger trigger = (BoulderTrigger) boulderTriggerPrefab.AddComponent("BoulderTrigger");
		trigger.boulderPrefab = boulderPrefab;
		// The boulder's pool key plus "trigger" gives the trigger a pool of its own.
		trigger.poolKey = boulderPrefab.GetComponent<PooledBehaviour>().poolKey + "trigger";

		return boulderTriggerPrefab;
	}

	private GameObject[] constructMeteorTriggerPrefabs() {
		GameObject[] prefabs = new GameObject[meteorPrefabs.Length];
		int i = 0;
		foreach(GameObject prefab in meteorPrefabs) {
			GameObject meteorTriggerPrefab = constructMeteorTriggerPrefab(prefab);
			prefabs[i] = meteorTriggerPrefab;
			i++;
		}
		return prefabs;
	}

	private GameObject constructMeteorTriggerPrefab(GameObject meteorPrefab) {
		GameObject meteorTriggerPrefab = new GameObject();
		meteorTriggerPrefab.SetActive(false);
		meteorTriggerPrefab.tag = "MeteorTrigger";

		BoxCollider2D collider = meteorTriggerPrefab.AddComponent<BoxCollider2D>();
		collider.isTrigger = true;
		collider.size = new Vector2(0.1f, 20);

		MeteorTrigger trigger = (MeteorTrigger) meteorTriggerPrefab.AddComponent("MeteorTrigger");
		trigger.meteorPrefab = meteorPrefab;
		// The meteor's pool key plus "trigger" gives the trigger a pool of its own.
		trigger.poolKey = meteorPrefab.GetComponent<PooledBehaviour>().poolKey + "trigger";
		return meteorTriggerPrefab;
	}

	private void generateLevelItemsAtGroundPosition(GameObject groundObj, GameObject groundHoleObj) {
		// One hole decision is made per tile slot. Showing the hole hides the plain tile, which
		// also clears that tile's hasItem flag, so this must come before any item is placed.
		bool showHole = holeGenerator.shouldShowItem();
		setGroundObjectVisible(groundObj, !showHole, false);
		setGroundObjectVisible(groundHoleObj, showHole, true);

		float x = groundObj.transform.position.x;
		// The y values are offsets above groundY. For example, a rock is placed at groundY + 0.73
		// and is vertically centred.
		generateItemOnGroundIfNeeded(groundObj, rockGenerator, x, 0.73f, true, null);
		generateItemOnGroundIfNeeded(groundObj, mineGenerator, x, 0.75f, true, null);
		generateItemOnGroundIfNeeded(groundObj, tankGenerator, x, 0.75f, true, null);
		generateItemOnGroundIfNeeded(groundObj, monsterInHoleGenerator, x, 0f, 0.2f, true, null);
		// Platforms are placed half a unit left of the tile, at depth 0.5 instead of the default
		// -1, and are not vertically centred.
		generateItemOnGroundIfNeeded(groundObj, platformGenerator, x-0.5f, 1.3f, 0.5f, false, null);
	
		// Trigger items pass a callback that activates each new instance and copies data from its
		// template and location.
		generateItemOnGroundIfNeeded(groundObj, ufoTriggerGenerator, x, 0, false, UfoTriggerWasInstantiated);
		generateItemOnGroundIfNeeded(groundObj, hovercarTriggerGenerator, x, 0, false, HovercarTriggerWasInstantiated);
		generateItemOnGroundIfNeeded(groundObj, boulderTriggerGenerator, x, 0, false, BoulderTriggerWasInstantiated);
		generateItemOnGroundIfNeeded(groundObj, meteorTriggerGenerator, x, 0, false, MeteorTriggerWasInstantiated);
		generateItemOnGroundIfNeeded(groundObj, tutorialTriggerGenerator, x, 0, false, TutorialTriggerWasInstantiated);

		// Runs last so that this tile counts towards the level whose items were just placed,
		// before a possible switch to the next level.
		updateLevel(x);
	}

	/// <summary>
	/// Finds a plain tile that can be turned into a hole near initialX. A candidate must be visible
	/// and have its centre within 5 units of initialX. Its centre must also lie past 75% of the
	/// screen width and before the screen end plus two tile widths. For example, with a screen from
	/// 0 to 10 and tiles 1 wide, the centre must be between 7.5 and 12.
	/// </summary>
	public GameObject findTargetGroundObjForHole(float initialX) {
		List<GameObject> possibleGroundObjsForHole = new List<GameObject>();

		float screenStart = ScreenUtil.getLeftmostScreenPointX();
		float screenWidth = ScreenUtil.getScreenWidthInPoints();
		float screenEnd = screenStart + screenWidth;   

		foreach(GameObject groundObj in groundGenerator.bgObjects) {
			Bounds groundObjBounds = groundObj.renderer.bounds;

			float distance = Mathf.Abs(initialX - groundObjBounds.center.x);
			bool inScreenNear = groundObj.renderer.enabled && distance < 5;
			bool inScreenActual = groundObjBounds.center.x > (screenStart + 0.75 * screenWidth)
				&& groundObjBounds.center.x < (screenEnd + 2 * groundObjBounds.size.x);

			if (inScreenNear && inScreenActual) {
				possibleGroundObjsForHole.Add(groundObj);
			}
		}

		// Candidates are scanned from the last one in list order, so the last tile without an item
		// wins. The method returns null when no candidate is free.
		for (int i = possibleGroundObjsForHole.Count -1; i >= 0; i--) {
			GameObject groundObj = possibleGroundObjsForHole[i];
			if (groundObjIsEligibleForHole(groundObj)) {
				return groundObj;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false, and changes nothing, when the tile has no paired hole tile or already carries
	/// an item.
	/// </summary>
	public bool showHoleForGroundObjIfPossible(GameObject groundObj) {
		GameObject groundHoleObj = groundHoleObjForGroundObj(groundObj);

		if (groundHoleObj != null && groundObjIsEligibleForHole(groundObj)) {
			setGroundObjectVisible(groundObj, false, false);
			setGroundObjectVisible(groundHoleObj, true, true);
			return true;
		}
		return false;
	}

	private GameObject groundHoleObjForGroundObj(GameObject groundObj) {
		// Uses the same index pairing as Start: the hole tile at the plain tile's position in its
		// list.
		var e = groundHoleGenerator.bgObjects.GetEnumerator();
		foreach (GameObject targetObj in groundGenerator.bgObjects) {
			e.MoveNext();
			GameObject groundHoleObj = e.Current;
			if (targetObj == groundObj) {
				return groundHoleObj;
			}
		}
		return null;
	}

	private bool groundObjIsEligibleForHole(GameObject groundObj) {
		// Throws KeyNotFoundException for a tile that never passed through setGroundObjectVisible
		// as plain ground.
		return !groundObjectMetadata[groundObj].hasItem;
	}

	public void UfoTriggerWasInstantiated(GameObject prefab, GameObject objInstance, ItemLocation loc) {
		// The copied instance is activated because the template is kept inactive. The prefab
		// reference is copied over from the template's script, and loc must be a UFOLocation or
		// the cast throws.
		objInstance.SetActive(true);
		
		UFOTrigger prefabScript = prefab.GetComponent<UFOTrigger>();
		UFOTrigger instanceScript = objInstance.GetComponent<UFOTrigger>();
		instanceScript.ufoPrefab = prefabScript.ufoPrefab;
		
		UFOLocation ufoLoc = (UFOLocation) loc;
		instanceScript.patterns = ufoLoc.patterns;
		instanceScript.timeUntilDone = ufoLoc.timeUntilDone;
		instanceScript.numUfos = ufoLoc.numUfos;
	}
    
	public void HovercarTriggerWasInstantiated(GameObject prefab, GameObject objInstance, ItemLocation loc) {
		objInstance.SetActive(true);
		
		HovercarTrigger prefabScript = prefab.GetComponent<HovercarTrigger>();
		HovercarTrigger instanceScript = objInstance.GetComponent<HovercarTrigger>();
		// Only the hovercar prefab is copied; the location is not read for hovercars.
		instanceScript.hovercarPrefab = prefabScript.hovercarPrefab;
	}

	public void BoulderTriggerWasInstantiated(GameObject prefab, GameObject objInstance, ItemLocation loc) {
		objInstance.SetActive(true);
		
		BoulderTrigger prefabScript = prefab.GetComponent<BoulderTrigger>();
		BoulderTrigger instanceScript = objInstance.GetComponent<BoulderTrigger>();
		instanceScript.boulderPrefab = prefabScript.boulderPrefab;
	}

	public void MeteorTriggerWasInstantiated(GameObject prefab, GameObject objInstance, ItemLocation loc) {
		objInstance.SetActive(true);
		
		MeteorTrigger prefabScript = prefab.GetComponent<MeteorTrigger>();
		MeteorTrigger instanceScript = objInstance.GetComponent<MeteorTrigger>();
		instanceScript.meteorPrefab = prefabScript.meteorPrefab;

		MeteorLocation metLoc = (MeteorLocation) loc;
		// loc must be a MeteorLocation; its screen location decides where this meteor trigger
		// aims.
		instanceScript.location = metLoc.screenLocation;
	}
	
	public void TutorialTriggerWasInstantiated(GameObject prefab, GameObject objInstance, ItemLocation loc) {
		objInstance.SetActive(true);
        
        TutorialTrigger instanceScript = objInstance.GetComponent<TutorialTrigger>();
        TutorialLocation tutLoc = (TutorialLocation) loc;
        // loc must be a TutorialLocation, which supplies the text type to show.
        instanceScript.tutorialTextType = tutLoc.tutorialTextType;
	}
    
	private void updateLevel(float xPos) {
		levelTileCounter ++;
		// For example, with 12 tiles in a level, the 12th call resets the counter and loads the
		// next level, and the label is placed at that 12th tile's x. If there is no next level,
		// the counter still resets and the same level's locations keep being used.
		if (getNumTilesInLevel(curGeneratingLevel) <= levelTileCounter) {
			levelTileCounter = 0;
			Level nextLevel = LevelManager.getInstance().getNextLevel(curGeneratingLevel);
			if (nextLevel != null) {
				curGeneratingLevel = nextLevel;
				updateGroundItemGenerators();
				constructLevelText(xPos, false);
			}
		}
	}

	private void resetLevelIndicatorFill(float groundItemWidth) {
		// Worked example: 3 sub-stages give 78 units each. With sub-stage 2, 40 tiles in the
		// sub-stage and 10 already passed, percentCompleted is 0.25. The fill then starts at 78 +
		// 19.5 = 97.5 and has 58.5 units left to grow over 30 tiles of distance.
		int totalSubStages = LevelManager.getInstance().getTotalSubStages();

		Vector2 sizeDelta = levelIndicatorFill.rectTransform.sizeDelta;
		int subStageNum = LevelManager.getInstance().getSubStageNum();
		int totalNumTilesInSubStage = getTotalNumTilesInSubStage();
		int totalNumTilesFromSubstageStart = getTotalNumTilesFromSubstageStart();
		// Multiplying by 1.0f forces floating-point division, so the int counts are not truncated.
		float levelIndicatorWidthPerStage = LEVEL_INDICATOR_WIDTH * 1.0f / totalSubStages;
		float percentCompleted = totalNumTilesFromSubstageStart * 1.0f / totalNumTilesInSubStage;
		levelIndicatorTravelWidth = levelIndicatorWidthPerStage - percentCompleted * levelIndicatorWidthPerStage;
		sizeDelta.x = (subStageNum - 1) * levelIndicatorWidthPerStage + percentCompleted * levelIndicatorWidthPerStage;
		levelIndicatorFill.rectTransform.sizeDelta = sizeDelta;
		levelIndicatorFillRight.SetActive(false);

		totalWidthInPointsToTravel = (totalNumTilesInSubStage - totalNumTilesFromSubstageStart) * groundItemWidth;
	}

	private void updateLevelIndicatorFill() {
		float groundVel = getGroundSpeed();
		float groundDist = groundVel * Time.deltaTime;

		Vector2 sizeDelta = levelIndicatorFill.rectTransform.sizeDelta;
		// Each step grows the fill by the share of the remaining distance that the ground just
		// covered. Travelling totalWidthInPointsToTravel therefore adds exactly
		// levelIndicatorTravelWidth.
		float levelInc = groundDist / totalWidthInPointsToTravel * levelIndicatorTravelWidth;
		sizeDelta.x += levelInc;
		if (sizeDelta.x >= LEVEL_INDICATOR_WIDTH) {
			sizeDelta.x = LEVEL_INDICATOR_WIDTH;
		}

		levelIndicatorFill.rectTransform.sizeDelta = sizeDelta;
	}

	private int getNumTilesInLevel(Level level) {
		//needs to be a multiple of the number of unique ground sprites, to recreate the original pattern
		if (level.numTilesInLevel == 0) {
			int minNumTiles = level.minNumTiles;
			int numGroundPrefabs = groundPrefabs.Length;
			// Rounds minNumTiles up to a multiple of the number of ground prefabs and caches the
			// result on the level. With 3 prefabs, 10 becomes 12 and 9 stays 9. A minimum of 0
			// stays 0 and is recomputed on every call.
			int totalNumTiles = minNumTiles - (minNumTiles % numGroundPrefabs);
			if (totalNumTiles < minNumTiles) {
				totalNumTiles += numGroundPrefabs;
			}
			level.numTilesInLevel = totalNumTiles;
		}

		return level.numTilesInLevel;
	}

	public int getTotalNumTilesFromSubstageStart() {
		LevelManager manager = LevelManager.getInstance();
		Level subStageStartLevel = manager.getSubStageStartLevel();
		Level curLevel = manager.curLevel;
		// Counts the tiles of the levels from the sub-stage start up to, but not including, the
		// current level.
		return getTotalNumTilesBetweenLevels(subStageStartLevel, curLevel, false);
	}

	public int getTotalNumTilesInSubStage() {
		LevelManager manager = LevelManager.getInstance();
		Level subStageStartLevel = manager.getSubStageStartLevel();
		Level subStageEndLevel = manager.getSubStageEndLevel();
		return getTotalNumTilesBetweenLevels(subStageStartLevel, subStageEndLevel, true);
	}

	/// <summary>
	/// Sums tile counts while walking the stage levels in order, starting at startLevel. Levels
	/// flagged isEnd add nothing. When endInclusive is false the loop stops before endLevel is
	/// counted. The result is 0 if startLevel is not found before the loop stops.
	/// </summary>
	public int getTotalNumTilesBetweenLevels(Level startLevel, Level endLevel, bool endInclusive) {
		LevelManager manager = LevelManager.getInstance();
		//assumes linear list of level
		int sum = 0;
		List<Level> allLevels = manager.getStageLevels();
		bool started = false;
		for (int i = 0; i < allLevels.Count; i++) {
			Level level = allLevels[i];
			if (!endInclusive && level == endLevel) {
				break;
			}
			if (level == startLevel) {
				started = true;
			}
			if (started && !level.isEnd) {
				int tiles = getNumTilesInLevel(level);
				sum += tiles;
			}
			if (level == endLevel) {
				break;
			}
		}

		return sum;
	}

	/// <summary>
	/// Loads every item generator with curGeneratingLevel's location lists; this is called at start
	/// and again on each level switch.
	/// </summary>
	private void updateGroundItemGenerators() {
		holeGenerator.Locations = curGeneratingLevel.HoleLocations;
		rockGenerator.Locations = curGeneratingLevel.RockLocations;
		mineGenerator.Locations = curGeneratingLevel.MineLocations;
		tankGenerator.Locations = curGeneratingLevel.TankLocations;
		monsterInHoleGenerator.Locations = curGeneratingLevel.MonsterInHoleLocations;
		platformGenerator.Locations = curGeneratingLevel.PlatformLocations;
		ufoTriggerGenerator.Locations = curGeneratingLevel.UfoLocations;
		hovercarTriggerGenerator.Locations = curGeneratingLevel.HovercarLocations;
		boulderTriggerGenerator.Locations = curGeneratingLevel.BoulderLocations;
		meteorTriggerGenerator.Locations = curGeneratingLevel.MeteorLocations;
		tutorialTriggerGenerator.Locations = curGeneratingLevel.TutorialLocations;
	}
	
	private void setGroundObjectVisible(GameObject groundObj, bool b, bool isHole) {
		// Shows or hides the tile and its edge collider together, so a hidden tile can neither be
		// seen nor stood on.
		groundObj.renderer.enabled = b;

		EdgeCollider2D collider = groundObj.GetComponent<EdgeCollider2D>();
		collider.enabled = b;
		if (isHole) {
			BoxCollider2D holeCollider = groundObj.GetComponent<BoxCollider2D>();
			holeCollider.enabled = b;

			// Hole tiles also need a box collider and an edge collider on their first child, or
			// this throws.
			EdgeCollider2D holeEdgeCollider = groundObj.transform.GetChild(0).GetComponent<EdgeCollider2D>();
			holeEdgeCollider.enabled = b;
		} else {
			// For plain tiles, showing or hiding both reset hasItem, so a reused tile never keeps
			// an old flag.
			if (!groundObjectMetadata.ContainsKey(groundObj)) {
				groundObjectMetadata[groundObj] = new GroundMetadata();
			}
			GroundMetadata groundMetadata = groundObjectMetadata[groundObj];
			groundMetadata.hasItem = false;
		}
	}

	private void generateItemOnGroundIfNeeded(GameObject groundObj, ItemGenerator itemGenerator, 
	                                                 	float x, float y, bool verticalCenter, ItemGenerator.AfterObjectInstantiated func) {
		// Uses the default depth of -1.
		generateItemOnGroundIfNeeded(groundObj, itemGenerator, x, y, -1, verticalCenter, func);
	}

	private void generateItemOnGroundIfNeeded(GameObject groundObj, ItemGenerator itemGenerator, 
	                                                 float x, float y, float z, bool verticalCenter, ItemGenerator.AfterObjectInstantiated func) {
		ItemGeneratorResponse response = null;

		// Keeps asking the generator while it reports that more is needed, so several items can
		// land on one tile. Every item spawned is parented under this object and marks the tile as
		// taken, which blocks holes there.
		while (response == null || response.needsAdditional) {
			response = itemGenerator.generateItemIfNeeded(x, groundY + y, z, verticalCenter, func);
			if (response.gameObject != null) {
				response.gameObject.transform.parent = gameObject.transform;
				groundObjectMetadata[groundObj].hasItem = true;
			}
		}
	}

	private void constructLevelText(float x, bool disableCollider) {
		// The label sits 0.48 above the ground at depth -1.
		Vector3 position = new Vector3(x, groundY+0.48f, -1f);
		GameObject levelTextObj = (GameObject) Instantiate(levelTextPrefab, position, Quaternion.identity);
		levelTextObj.transform.parent = gameObject.transform;

		TextMesh textMesh = levelTextObj.GetComponent<TextMesh>();
		textMesh.text = curGeneratingLevel.name;

		// Only the starting label is shown as already hit, and its trigger is disabled; later
		// labels keep their trigger enabled.
		if (disableCollider) {
			textMesh.color = UIUtil.levelTextHitColor();
		}

		BoxCollider2D trigger = levelTextObj.GetComponent<BoxCollider2D>();
		trigger.enabled = !disableCollider;

		// The label is drawn on the "GroundFront" sorting layer.
		levelTextObj.renderer.sortingLayerName = "GroundFront";
	}

	private void levelChanged(Level level) {
		// Reloads the location lists from curGeneratingLevel; the level argument is not read.
		updateGroundItemGenerators();
	} 
}
