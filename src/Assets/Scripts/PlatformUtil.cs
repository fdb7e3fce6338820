using UnityEngine;

namespace AssemblyCSharp
{
	public class PlatformUtil
	{

		public static bool isTouchDevice()
		{
			return false;
		}

		// same as isTouchDevice() because on other platforms controller is not yet supported
		public static bool isIphone()
		{
			return isTouchDevice();
		}

		public static bool isWindowsMetro()
		{
			return false;
		}

		public static bool isStoreSupported()
		{
			return false;
		}

		/// <summary>
		/// The store is unsupported in this class, so this always returns true.
		/// </summary>
		public static bool alwaysInfiniteLives()
		{
			// infinite lives in demo version, limited lives in registered version
			bool infinite = !isStoreSupported();
			return infinite;
		}

	}
}
