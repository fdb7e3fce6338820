// Stand-in for Unity's Application (scene loading by the host's registered scene builders),
// PlayerPrefs (kept in a file), Resources (text files in the build output) and Input (set by the
// host). Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static List<KeyValuePair<int, bool>> pending = new List<KeyValuePair<int, bool>>();

		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get; private set; }
		public static bool isLoadingLevel { get { return pending.Count > 0; } }

		// stand-in only: true once Quit was called
		public static bool quitRequested { get; private set; }

		// stand-in only: adds a scene, in build order, with the code that builds it
		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		static int indexOf(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		public static void LoadLevel(string name)
		{
			LoadLevel(indexOf(name));
		}

		public static void LoadLevel(int index)
		{
			pending.Add(new KeyValuePair<int, bool>(index, false));
		}

		public static void LoadLevelAdditive(string name)
		{
			pending.Add(new KeyValuePair<int, bool>(indexOf(name), true));
		}

		/// <summary>
		/// Quit only sets quitRequested for the host to read; Unity's Quit closes the player.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
		}

		internal static void loadPending()
		{
			while (pending.Count > 0) {
				KeyValuePair<int, bool> load = pending[0];
				pending.RemoveAt(0);
				if (!load.Value) {
					EngineLoop.destroyScene();
					loadedLevel = load.Key;
				}
				EngineLoop.buildScene(scenes[load.Key].Value);
			}
		}

		internal static void reset()
		{
			scenes.Clear();
			pending.Clear();
			loadedLevel = 0;
			quitRequested = false;
		}
	}

	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, object> values;

		// stand-in only: the file the prefs are kept in (null: memory only)
		public static void SetPath(string file)
		{
			path = file;
			values = null;
		}

		static Dictionary<string, object> prefs()
		{
			if (values == null) {
				values = new Dictionary<string, object>();
				if (path != null && File.Exists(path)) {
					foreach (string line in File.ReadAllLines(path)) {
						string[] parts = line.Split('\t');
						values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? (object)int.Parse(parts[2]) : Uri.UnescapeDataString(parts[2]);
					}
				}
			}
			return values;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return prefs().TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return prefs().TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			prefs()[key] = value;
		}

		public static void SetString(string key, string value)
		{
			prefs()[key] = value;
		}

		public static void DeleteKey(string key)
		{
			prefs().Remove(key);
		}

		public static void DeleteAll()
		{
			prefs().Clear();
		}

		/// <summary>
		/// Only Save writes the file, and it writes nothing when the path is null; Unity's
		/// PlayerPrefs are also written out when the application quits.
		/// </summary>
		public static void Save()
		{
			if (path != null) {
				File.WriteAllLines(path, prefs().Select(p => (p.Value is int ? "i" : "s") + "\t"
					+ Uri.EscapeDataString(p.Key) + "\t" + (p.Value is int ? p.Value.ToString() : Uri.EscapeDataString((string)p.Value))));
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>
		/// Only text files load here, from a Resources folder beside the build output with .txt
		/// added, each as a TextAsset, and a missing file gives null; Unity loads any asset type
		/// stored under a Resources folder.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	/// <summary>
	/// Holds only a subset of Unity's key codes, with the same numbers.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107,
		L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117,
		V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
	}

	public enum TouchPhase
	{
		Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4
	}

	public struct Touch
	{
		// stand-in only: the host makes the touches it feeds in
		public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase) : this()
		{
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
		}

		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public TouchPhase phase { get; private set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static bool[] mouseDown = new bool[3];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; }
		public static int touchCount { get { return touches.Length; } }
		public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Contains(true); } }

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouseDown[button];
		}

		// stand-in only: a key goes down (true) or up (false)
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) {
				down.Add(key);
			} else if (!pressed) {
				held.Remove(key);
			}
		}

		// stand-in only: a mouse button goes down at a screen position
		public static void ClickMouse(int button, Vector3 position)
		{
			mouseDown[button] = true;
			mousePosition = position;
		}

		// stand-in only: the touches on the screen from now on
		public static void SetTouches(params Touch[] current)
		{
			touches = current;
		}

		internal static void endFrame()
		{
			down.Clear();
			mouseDown = new bool[3];
		}

		internal static void reset()
		{
			held.Clear();
			endFrame();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		static Input()
		{
			reset();
		}
	}
}
