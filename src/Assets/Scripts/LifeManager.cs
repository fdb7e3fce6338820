/*
 * Keeps one shared record of the player's lives, the death and explosion flags, and the
 * unlimited-lives unlock, which the constructor reads from the store and from PlayerPrefs. Every
 * write to lives or to the unlimited toggle posts a notification through NotificationCenter, so
 * observers can refresh. Lives and the toggle reach PlayerPrefs only through the save and unlock
 * methods.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class LifeManager
	{
		/**
		 * Singleton Pattern
		 */
		private static LifeManager instance = new LifeManager();
		public static LifeManager getInstance()
		{
			return instance;
		}

		// true once the player has died, until the level restarts
		public bool dead { get; set; }
		// true once the car has blown up from dying
		public bool exploded { get; set; }

		private int _lives;
		public int lives {
			get {
				return _lives;
			}
			set {
				_lives = value;
				NotificationCenter.getInstance().postNotification(NotificationCenter.LIVES_CHANGED, null);
			}
		}

		// only the store unlocks unlimited lives
		public bool infiniteLivesUnlocked { get; private set; }

		private bool _infiniteLivesOn;
		public bool infiniteLivesOn {
			get {
				return _infiniteLivesOn;
			}
			set {
				// Turning it on before the unlock stores false, yet still posts the change.
				_infiniteLivesOn = value && infiniteLivesUnlocked;
				NotificationCenter.getInstance().postNotification(NotificationCenter.INFINITE_LIVES_CHANGED, null);
			}
		}

		private LifeManager()
		{
			// Fields are set directly here, so building the instance posts no notification.
			_lives = Constants.START_LIVES;
			infiniteLivesUnlocked = StoreManager.getInstance().unlimitedLivesWasPurchased();
			_infiniteLivesOn = infiniteLivesUnlocked && PlayerPrefs.GetInt(Constants.PREF_INFINITE_LIVES_ON, 0) == 1;
		}

		private bool hasInfiniteLives()
		{
			return PlatformUtil.alwaysInfiniteLives() || infiniteLivesOn;
		}

		public void removeLife()
		{
			if (!hasInfiniteLives()) {
				lives--;
			}
		}

		public bool hasLifeLeft()
		{
			return hasInfiniteLives() || lives > 0;
		}

		public void addLives(int n)
		{
			lives += n;
		}

		public void reset()
		{
			lives = Constants.START_LIVES;
			dead = false;
			exploded = false;
		}

		public void saveLifeState()
		{
			PlayerPrefs.SetInt(Constants.PREF_SAVED_LIVES, lives);
			PlayerPrefs.Save();
		}

		public void clearSavedLifeState()
		{
			PlayerPrefs.DeleteKey(Constants.PREF_SAVED_LIVES);
		}

		// called by the store's purchase handlers
		public void unlockUnlimitedLives()
		{
			infiniteLivesUnlocked = true;
			// This must follow the unlock, because the setter ANDs the value with
			// infiniteLivesUnlocked.
			infiniteLivesOn = true;
			PlayerPrefs.SetInt(Constants.PREF_INFINITE_LIVES_ON, 1);
			PlayerPrefs.Save();
		}

		public string getLivesDisplay()
		{
			return string.Empty + lives;
		}
	}
}
