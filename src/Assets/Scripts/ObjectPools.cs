/*
 * Gives static, program-wide access to shared pools: game-object pools looked up by string key and
 * created on first request, plus one pool of UFOCluster instances.
 */
using System.Collections.Generic;
using System;

namespace AssemblyCSharp
{
	public class ObjectPools
	{
		public static string VERT_BULLET = "vertBullet";
		public static string HORIZ_BULLET = "horizBullet";
		public static string TANK_BULLET = "tankBullet";

		private static Dictionary<string, GameObjectPool> pools 
			= new Dictionary<string, GameObjectPool>();

		private static ObjectPool<UFOCluster> ufoClusterPool 
			= new ObjectPool<UFOCluster>();

		public static GameObjectPool horizBulletPool = new GameObjectPool();

		public ObjectPools()
		{

		}

		public static GameObjectPool getPool(string key)
		{
			// A null, empty or whitespace-only key throws rather than creating a pool.
			if (key == null || key.Trim().Length == 0) {
				throw new Exception("Null pool key");
			}
			if (!pools.ContainsKey(key)) {
				pools[key] = new GameObjectPool();
			}
			return pools[key];
		}

		public static ObjectPool<UFOCluster> getUfoClusterPool()
		{
			return ufoClusterPool;
		}

		/// <summary>
		/// Empties only the keyed pools; ufoClusterPool and horizBulletPool keep their contents.
		/// </summary>
		public static void clearAll()
		{
			foreach (GameObjectPool pool in pools.Values) {
				pool.clear();
			}
		}
	}
}
