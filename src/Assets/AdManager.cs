/*
 * Holds a single eagerly created AdManager, reachable only through getInstance.
 */
using UnityEngine;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class AdManager
	{
		private AdManager ()
		{
		}
		
		private static AdManager instance = new AdManager ();
		
		public static AdManager getInstance ()
		{
			return instance;
		}
	}
}
