/*
 * Routes named notifications from posters to observers through one shared instance. Observers
 * register per name with subscribe and are held in a set per name, so a repeated subscribe adds
 * nothing; unsubscribe removes an observer from one name and unsubscribeAll removes it from every
 * name. postNotification calls each observer registered under that name, passing the poster's
 * argument dictionary, which may be null.
 */
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class NotificationCenter
	{
		public static string LEVEL_CHANGED = "levelChanged";
		public static string LIVES_CHANGED = "livesChanged";
		public static string INFINITE_LIVES_CHANGED = "infiniteLivesChanged";
		public static string SCORE_CHANGED = "ScoreChanged";
		public static string UFO_DESTROYED = "UfoDestroyed";
		public static string SOUND_CHANGED = "SoundChanged";
		public static string MUSIC_CHANGED = "MusicChanged";
		public static string LIFE_ADDED = "LifeAdded";
		public static string STORE_PURCHASE = "StorePurchase";
		public static string STORE_RESTORE = "StoreRestore";
		public static string STORE_REFRESH = "StoreRefresh";
		public static string GAME_PAUSED_BY_USER = "GamePausedByUser";

		/**
		 * Singleton Pattern
		 */
		private static NotificationCenter instance = new NotificationCenter();
		public static NotificationCenter getInstance() 
		{
			return instance;
		}

		/// <summary>
		/// Maps a notification name to its observers. An entry is created on the first subscribe
		/// and stays, possibly empty, after unsubscribing.
		/// </summary>
		private Dictionary<string, HashSet<INotificationObserver>> observers
			= new Dictionary<string, HashSet<INotificationObserver>>();

		public NotificationCenter()
		{

		}

		public void subscribe(string name, INotificationObserver observer)
		{
			HashSet<INotificationObserver> observersList;
			if (!observers.ContainsKey(name)) {
				observersList = new HashSet<INotificationObserver>();
				observers[name] = observersList;
			} else {
				observersList = observers[name];
			}
			// HashSet.Add ignores an observer that is already present, so subscribing twice still
			// gives one call per post.
			observersList.Add(observer);
		}

		public void unsubscribe(string name, INotificationObserver observer)
		{
			if (!observers.ContainsKey(name)) {
				return;
			}
			HashSet<INotificationObserver> observersList = observers[name];
			observersList.Remove(observer);
		}

		public void unsubscribeAll(INotificationObserver observer)
		{
			foreach (HashSet<INotificationObserver> observersList in observers.Values) {
				if (observersList.Contains(observer)) {
					observersList.Remove(observer);
				}
			}
		}

		// args: associative array with data that observers may need when handling notifications
		public void postNotification(string name, System.Collections.IDictionary args)
		{
			if (!observers.ContainsKey(name)) {
				return;
			}
			// Iterating a snapshot lets observers subscribe or unsubscribe from inside their
			// handler without invalidating an enumerator over the live set.
			List<INotificationObserver> observersCopy 
				= new List<INotificationObserver>(observers[name]);
			foreach (INotificationObserver observer in observersCopy) {
				observer.notificationPosted(name, args);
			}
		}

	}
}
