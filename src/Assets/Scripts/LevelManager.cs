/*
 * Tracks the player's current level within a list of stages, where each stage is a list of levels,
 * and moves between them while keeping progress in PlayerPrefs. One shared instance is created
 * statically. Assigning curLevel posts a LEVEL_CHANGED notification, and goToLevel also saves the
 * level, the stage, lives, score and the high mark. Stage numbers are 1-based positions in the
 * list from Levels.getAllLevels, and the sub-stage helpers split a stage at levels flagged as
 * sub-stage ends or breaks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	public class LevelManager
	{
		private LevelManager() {
			initCurLevel();
		}


		static LevelManager instance = new LevelManager();


		private Level _curLevel;
		public Level curLevel {
			get {
				return _curLevel;
			}
			// The change is posted only when the level actually differs, so assigning the same
			// level again sends nothing.
			set {
				if (value != _curLevel) {
					_curLevel = value;
					levelChanged();
				}

			}
		}

		List<List<Level>> allLevels = Levels.getAllLevels();

		public static LevelManager getInstance() {
			return instance;
		}


		public void reset() {
			initCurLevel();
			clearSavedLevelState();
		}

		void initCurLevel() {
			curLevel = Levels.getLevelOne()[0];
		}

		/// <summary>
		/// Scans every stage for the level and returns the next level in the same stage, or the
		/// first level of the next stage when the level is the last in its stage. A level that is
		/// not found, and the final level of the final stage, both fall through to the last level
		/// overall.
		/// </summary>
		public Level getNextLevel(Level level) {
			int stageIndex = 0;
			foreach (List<Level> stageList in allLevels) {
				int stageLevelIndex = 0;
				foreach (Level aLevel in stageList) {
					if (aLevel == level) {
						if (stageLevelIndex < stageList.Count - 1) {
							return stageList[stageLevelIndex + 1];
						} else {
							if (stageIndex < allLevels.Count - 1) {
								return allLevels[stageIndex+1][0];
							}
						}
					}
					stageLevelIndex++;
				}
				stageIndex++;
			}
			//Last one
			List<Level> lastStage = allLevels[allLevels.Count - 1];
			return lastStage[lastStage.Count - 1];

		}


		//returns true if current level is first level in stage one
		public bool isTutorialLevel() {
			return curLevel == Levels.getLevelOne()[0];
		}


		public void goToNextLevel() {
			goToLevel(getNextLevel(curLevel));
		}


		public void goToLevel(Level l) {
			curLevel = l;
			saveLevelState();
		}


		/// <summary>
		/// Stage numbers are 1-based, and a number outside the list leaves the current level
		/// untouched.
		/// </summary>
		public void goToStage(int stageNum) {
			int curStageNum = 0;
			foreach (List<Level> stageList in allLevels) {
				curStageNum++;
				if (curStageNum == stageNum) {
					Level level = stageList[0];
					goToLevel(level);
					return;
				}
			}
		}

		/// <summary>
		/// Matches the level name case-insensitively within the given 1-based stage. A match on the
		/// stage's last level goes to the first level of the following stage instead, and does
		/// nothing when there is no following stage.
		/// </summary>
		public void goToStageAndLevel(int stageNum, string levelName) {
			int curStageNum = 0;
			foreach (List<Level> stageList in allLevels) {
				if (curStageNum + 1 == stageNum) {
					int curLevelIndex = 0;
					foreach (Level level in stageList) {
						if (level.name.ToLower().Equals(levelName.ToLower())) {

							if (curLevelIndex == stageList.Count - 1) {
								if (curStageNum < allLevels.Count - 1) {
									goToLevel(allLevels[curStageNum+1][0]);
								}
							} else {

								goToLevel(level);
							}

							return;
						}
						curLevelIndex++;
					}
				}
				curStageNum++;
			}
		}


		public bool stageIsUnlocked(int stageNum) {
			//stage 1 is always unlocked
			if (stageNum == 1) {
				return true;
			}
			// This key holds the highest unlocked stage number, and unlockStage only ever raises
			// it.
			int unlockedStages = PlayerPrefs.GetInt(Constants.PREF_LEVEL_UNLOCKED, 0);
			return unlockedStages >= stageNum;
		}


		public void unlockStage(int stageNum) {
			int curUnlocked = PlayerPrefs.GetInt(Constants.PREF_LEVEL_UNLOCKED, 0);
			if (curUnlocked < stageNum) {
				PlayerPrefs.SetInt(Constants.PREF_LEVEL_UNLOCKED, stageNum);
				PlayerPrefs.Save();
			}
		}



		void saveLevelState() {
			Level levelToSave = curLevel;
			int stageNum = getStageNumber();
			// An end-of-stage level is saved as the level after it, with the stage number raised
			// by one, so a resumed game starts past the finished stage.
			if (curLevel.isEnd) {
				levelToSave = getNextLevel(curLevel);
				stageNum++;
			}

			PlayerPrefs.SetString(Constants.PREF_SAVED_LEVEL, levelToSave.name);
			PlayerPrefs.SetInt(Constants.PREF_SAVED_STAGE, stageNum);

			//save lives
			LifeManager.getInstance().saveLifeState();

			ScoreManager.getInstance().saveScoreState();
			saveHighStageAndLevel();
		}

		public void clearSavedLevelState() {
			PlayerPrefs.DeleteKey(Constants.PREF_SAVED_LEVEL);
			PlayerPrefs.DeleteKey(Constants.PREF_SAVED_STAGE);
			LifeManager.getInstance().clearSavedLifeState();
			ScoreManager.getInstance().clearSavedScoreState();

			PlayerPrefs.Save();
		}


		public bool isStartOfStage() {
			return getStageLevels().IndexOf(curLevel) == 0;

		}


		/// <summary>
		/// Returns the 1-based stage that holds curLevel, or the number of stages when no stage
		/// contains it.
		/// </summary>
		public int getStageNumber() {
			int curStageNum = 0;
			foreach (List<Level> stageList in allLevels) {
				curStageNum++;
				foreach (Level level in stageList) {
					if (level == curLevel) {
						return curStageNum;
					}
				}
			}
			return curStageNum;
		}


		/// <summary>
		/// Counts the break levels before curLevel. With A, B (break), C, D (break), E and curLevel
		/// E, the result is 3.
		/// </summary>
		public int getSubStageNum() {
			List<Level> subStageList = getStageLevels();
			int num = 1;
			foreach (Level level in subStageList) {
				if (level == curLevel) {
					break;
				} else if (level.breakAfterComplete) {
					num++;
				}
			}

			return num;
		}


		public int getTotalSubStages() {
			int num = 0;
			foreach (Level level in getStageLevels()) {
				if (level.isSubstageEnd()) {
					num++;
				}
			}
			return num;
		}


		public List<Level> getStageLevels() {
			int curStageNum = getStageNumber() - 1;
			return allLevels[curStageNum];
		}


		public Level getSubStageEndLevel() {
			List<Level> subStageList = getStageLevels();
			bool foundLevel = false;
			foreach (Level level in subStageList) {
				if (level == curLevel) {
					foundLevel = true;
				}
				if (foundLevel) {
					if (level.isSubstageEnd()) {
						return level;
					}
				}
			}
			return curLevel;
		}


		/// <summary>
		/// Walks the stage backwards. After passing curLevel, the first sub-stage end it finds
		/// closes the previous sub-stage, so the level after that end starts this one. With no
		/// earlier end, the stage's first level is returned.
		/// </summary>
		public Level getSubStageStartLevel() {
			List<Level> subStageList = getStageLevels();
			bool foundLevel = false;
			for (int c = subStageList.Count - 1; c >= 0; c--) {
				Level level = subStageList [c];
				if (level == curLevel) {
					foundLevel = true;
				} else if (foundLevel) {
					if (level.isSubstageEnd()) {
						return subStageList [c + 1];
					}
				}
			}
			return subStageList [0];
		}

		
		public void saveHighStageAndLevel() {
			int curStage = getStageNumber();
			int savedHighStage = getHighStage();
			string savedHighLevel = getHighLevel();
			// A higher stage always replaces the saved mark. Within the same stage, the name must
			// be higher by ordinal string order, so "C" replaces "B".
			if (curStage > savedHighStage) {
				savedHighStage = curStage;
				savedHighLevel = curLevel.name;
			} else if (curStage == savedHighStage && string.CompareOrdinal(curLevel.name, savedHighLevel) > 0) {
				savedHighLevel = curLevel.name;
			}

			PlayerPrefs.SetString(Constants.PREF_HIGH_LEVEL, savedHighLevel);
			PlayerPrefs.SetInt(Constants.PREF_HIGH_STAGE, savedHighStage);
			PlayerPrefs.Save();
		}

		public string getHighLevel() {
			return PlayerPrefs.GetString(Constants.PREF_HIGH_LEVEL, "A");
		}
		
		public int getHighStage() {
			return PlayerPrefs.GetInt(Constants.PREF_HIGH_STAGE, 1);
		}


		public string getStageAndLevelString() {
			return getStageNumber() + "-" + curLevel.name;
		}


		public string getHighStageAndLevelString() {
			return getHighStage() + "-" + getHighLevel();
		}


		public int getNumStages() {
			return allLevels.Count;
		}

		public int getDeathNegativeScore() {
			int curStage = getStageNumber();
			if (curStage == 1) {
				return 50;
			} else if (curStage == 2) {
				return 100;
			}
			return 250;
		}

		void levelChanged() {
			// Listeners read the new level from the "curLevel" key.
			IDictionary dict = new Dictionary<string, System.Object>();
			dict["curLevel"] = curLevel;
			NotificationCenter.getInstance().postNotification(NotificationCenter.LEVEL_CHANGED, dict);
		}
	}
}
