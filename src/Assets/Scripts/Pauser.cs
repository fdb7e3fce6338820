/*
 * Tracks whether gameplay is running or held, through one shared instance, and drives the scene
 * load for each transition. New games and saved-game resumes reset the score, life and level
 * managers. Each start path then loads a scene in the sub-stage-start state, and the caller, or
 * resumeLevel here, moves it to running. pauseGame stores the current state, disables the game
 * scene's event system and the camera's audio listener, and loads the menu scene on top;
 * resumeGame re-enables both and restores the stored state.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class Pauser
	{
		private enum PauseState { FIRST_LAUNCH, GAME_PAUSED, SUB_STAGE_END, 
			SUB_STAGE_START, RUNNING };

		private static bool DEBUG_MAIN_SCENE = false;

		/**
		 * Singleton pattern.
		 */
		private static Pauser instance = new Pauser();
		public static Pauser getInstance() 
		{
			return instance;
		}


		/// <summary>
		/// Any value other than RUNNING counts as paused for isPaused.
		/// </summary>
		private PauseState pauseState;

		// this is used when the Pauser is in a paused state, to store what state to return to
		private PauseState lastPauseState;

		private Pauser()
		{
			if (DEBUG_MAIN_SCENE) {
				pauseState = PauseState.SUB_STAGE_START;
			} else {
				pauseState = PauseState.FIRST_LAUNCH;
			}
		}

		public bool isPaused()
		{
			return pauseState != PauseState.RUNNING;
		}

		public bool isFirstLaunch()
		{
			return pauseState == PauseState.FIRST_LAUNCH;
		}

		public bool isSubStageStart()
		{
			return pauseState == PauseState.SUB_STAGE_START;
		}

		public bool isSubStageEnd()
		{
			return pauseState == PauseState.SUB_STAGE_END;
		}

		public bool isGamePaused()
		{
			return pauseState == PauseState.GAME_PAUSED;
		}

		public void firstLoadComplete()
		{
			pauseState = PauseState.SUB_STAGE_START;
			Application.LoadLevel("MenuScene");
		}

		public void endSubStage()
		{
			pauseState = PauseState.SUB_STAGE_END;
		}

		// 
		// This needs to be invoked only after beginNewGame, or a startLevel call.
		// 
		// Resumes the game after ammo/lives has been shown.
		// 
		public void resumeLevel()
		{
			pauseState = PauseState.RUNNING;
		}

		public void pauseGame()
		{
			// Returning early keeps a second pause from overwriting lastPauseState with
			// GAME_PAUSED, which would leave resumeGame stuck in the paused state.
			if (isGamePaused()) {
				return;
			}
			// Observers are told before the state changes, so isGamePaused is still false while
			// their handlers run.
			NotificationCenter.getInstance ().postNotification 
				(NotificationCenter.GAME_PAUSED_BY_USER, null);
			lastPauseState = pauseState;
			pauseState = PauseState.GAME_PAUSED;
			setGameEventSystemActive(false);
			Application.LoadLevelAdditive("MenuScene");
		}

		private void setGameEventSystemActive(bool active)
		{
			GameObject eventSystemObj = GameObject.FindGameObjectWithTag("GameSceneEventSystem");
			// Requires objects tagged GameSceneEventSystem and MainCamera in the loaded scenes; a
			// missing tag gives null and the component lookup throws.
			UnityEngine.EventSystems.EventSystem eventSystem 
				= (UnityEngine.EventSystems.EventSystem) eventSystemObj.GetComponent("EventSystem");
			eventSystem.enabled = active;

			// also pause the audioListener
			GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			AudioListener listener = mainCamera.GetComponent<AudioListener>();
			listener.enabled = active;

		}

		public void resumeGame()
		{
			if (!isGamePaused()) {
				return;
			}

			setGameEventSystemActive(true);

			pauseState = lastPauseState;
		}

		public void beginNewGame()
		{
			resetAll();
			startLevel("GameScene");
		}

		public void beginNewGameAtLevel(int stageNum)
		{
			beginNewGameAtLevel(stageNum, null);
		}

		public void beginNewGameAtLevel(int stageNum, string letter)
		{
			resetAll();
			if (letter != null) { 
				LevelManager.getInstance().goToStageAndLevel(stageNum, letter);
			} else {
				LevelManager.getInstance().goToStage(stageNum);
			}
			startLevel("GameScene");
			// A level that is not the first of its stage starts running at once, skipping the
			// sub-stage-start display.
			if (!LevelManager.getInstance().isStartOfStage()) {
				resumeLevel();
			}
		}

		public void gameOverGoMainMenu()
		{
			resetAll();
			startLevel("MenuScene");
		}

		// clears saved config such as score, lives, etc.
		private void resetAll()
		{
			LifeManager.getInstance().reset();
			LevelManager.getInstance().reset();
			ScoreManager.getInstance().reset();
		}
		
		// startImmediately starts gameplay after the level has been loaded. If false, then the
		// player sees one life being subtracted, tanks destroyed and overall progress bar.
		public void restartLevel(bool startImmediately)
		{
			// Reloads the current scene by index without calling resetAll, so the level manager's
			// position is kept.
			startLevel(Application.loadedLevel);
			if (startImmediately) {
				resumeLevel();
			}
		}
		
		private void startLevel(string levelName)
		{
			pauseState = PauseState.SUB_STAGE_START;
			Application.LoadLevel(levelName);
		}
		
		private void startLevel(int idx)
		{
			pauseState = PauseState.SUB_STAGE_START;
			Application.LoadLevel(idx);
		}

		public void resumeFromSavedState()
		{
			string savedLevel = PlayerPrefs.GetString(Constants.PREF_SAVED_LEVEL);
			int savedStage = PlayerPrefs.GetInt(Constants.PREF_SAVED_STAGE);
			int savedScore = PlayerPrefs.GetInt(Constants.PREF_SAVED_SCORE);
			int savedLives = PlayerPrefs.GetInt(Constants.PREF_SAVED_LIVES);

			// Each manager is reset before its saved value is applied, so its other fields return
			// to defaults while score, lives and position come from PlayerPrefs.
			ScoreManager.getInstance().reset();
			ScoreManager.getInstance().score = savedScore;

			LifeManager.getInstance().reset();
			LifeManager.getInstance().lives = savedLives;

			LevelManager.getInstance().reset();
			LevelManager.getInstance().goToStageAndLevel(savedStage, savedLevel);

			startLevel("GameScene");
			resumeLevel();
		}

		public static void windows8snapped(bool snapped) 
		{
			if (snapped) {
				// A time scale of 0 freezes time-based updates independently of pauseState, so
				// isPaused is unaffected.
				Time.timeScale = 0;
			} else {
				Time.timeScale = 1;
			}
		}
	}
}
