/*
 * Loads a text resource by name, logs it, returns its text and unloads the asset.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class FileUtil
	{
		public FileUtil ()
		{
		}

		public static string readFile (string name)
		{
			Debug.Log ("Loading level: " + name);
			TextAsset ta = Resources.Load (name) as TextAsset;
			string text = ta.text;
			Resources.UnloadAsset (ta);
			return text;
		}						
	}
}
