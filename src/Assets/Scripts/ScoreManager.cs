/*
 * Keeps one shared score and posts a notification on every change; the saved score and the best
 * score are kept in PlayerPrefs.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ScoreManager
	{
		/**
		 * Singleton Pattern
		 */
		private static ScoreManager instance = new ScoreManager();
		public static ScoreManager getInstance()
		{
			return instance;
		}

		private int _score;
		public int score {
			get {
				return _score;
			}
			set {
				_score = value;
				NotificationCenter.getInstance().postNotification(NotificationCenter.SCORE_CHANGED, null);
			}
		}

		private ScoreManager()
		{

		}

		public void addToScore(int points)
		{
			score += points;
		}

		public void adjustScoreAfterDeath()
		{
			int newScore = score - LevelManager.getInstance().getDeathNegativeScore();
			// A death costs LevelManager's penalty but never drops the score below zero: a score
			// of 30 with a penalty of 50 gives -20, which is stored as 0.
			score = newScore < 0 ? 0 : newScore;
		}

		public void reset()
		{
			score = 0;
		}

		public void saveScoreState()
		{
			PlayerPrefs.SetInt(Constants.PREF_SAVED_SCORE, score);
			PlayerPrefs.Save();
		}

		public void clearSavedScoreState()
		{
			PlayerPrefs.DeleteKey(Constants.PREF_SAVED_SCORE);
		}

		public int getHighScore()
		{
			return PlayerPrefs.GetInt(Constants.PREF_HIGH_SCORE, 0);
		}

		// returns true if the score beat the high score and was saved
		public bool saveHighScore()
		{
			// A tie with the stored best counts as no new high score and writes nothing.
			if (score <= getHighScore()) {
				return false;
			}
			PlayerPrefs.SetInt(Constants.PREF_HIGH_SCORE, score);
			PlayerPrefs.Save();
			return true;
		}
	}
}
