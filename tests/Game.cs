// Test helper: starts the game from StartScene through the example host, as a fresh program start.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through the host, collecting all of its output in one string.
/// </summary>
public class Game
{
	public StringWriter output = new StringWriter();
	public Host host;
	public string prefs;

	// a new program run; the game's singletons start again as when the program is loaded
	public static Game start(string prefs = null)
	{
		Game game = new Game();
		// The temporary file is deleted, so a default start begins with no prefs file at that
		// path.
		game.prefs = prefs ?? Path.GetTempFileName();
		if (prefs == null) {
			File.Delete(game.prefs);
		}
		EngineLoop.Reset();
		PlayerPrefs.SetPath(game.prefs);
		// Statics are reset before the host is built, because its constructor already runs frames.
		resetStatics();
		game.host = new Host(game.output, game.prefs);
		return game;
	}

	static Dictionary<FieldInfo, object> initial;

	// puts the game's static fields back as at program start, with new singletons
	public static void resetStatics()
	{
		Assembly assembly = typeof(MainMenu).Assembly;
		// The snapshot is taken only on the first call, after every static constructor has run;
		// generic type definitions are skipped since they have none to run.
		if (initial == null) {
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type t in assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					// Constants and readonly fields are never snapshotted or restored.
					if (!f.IsLiteral && !f.IsInitOnly) {
						initial[f] = f.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in initial) {
			object value = field.Value;
			// Values of the game's own types with a parameterless constructor are replaced by new
			// instances, so no singleton state carries over; other values are restored as they
			// were.
			if (value != null && value.GetType().Assembly == assembly && value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				value = Activator.CreateInstance(value.GetType(), true);
			}
			field.Key.SetValue(null, value);
		}
	}

	// a new game from the main menu, run until the stage-start pause is over
	public static Game newGame(string prefs = null)
	{
		Game game = start(prefs).run("click MainMenu.newGameClick");
		return game.until(() => !Pauser.getInstance().isPaused());
	}

	public Game run(params string[] commands)
	{
		foreach (string c in commands) {
			host.execute(c);
		}
		return this;
	}

	public Game frames(int n)
	{
		host.run(n);
		return this;
	}

	public string text { get { return output.ToString(); } }

	public static T find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	public static GameObject tagged(string tag)
	{
		return GameObject.FindGameObjectWithTag(tag);
	}

	// runs frames until the condition holds; fails past the limit
	public Game until(Func<bool> condition, int limit = 3000)
	{
		// The condition is checked before each frame; after 3000 frames by default the test fails
		// and prints the output.
		for (int i = 0; i < limit; i++) {
			if (condition()) {
				return this;
			}
			host.run(1);
		}
		Assert.Fail("condition not met in " + limit + " frames\n" + text);
		return this;
	}
}

public static class Prefs
{
	// a prefs file as a previous run of the program left it
	public static string file(params string[] entries)
	{
		string path = Path.GetTempFileName();
		// All-digit values are written as ints, others as strings: "HighScore=340" becomes
		// "i\tHighScore\t340". An empty value also counts as all digits.
		File.WriteAllLines(path, entries.Select(e => (e.Split('=')[1].All(char.IsDigit) ? "i\t" : "s\t") + e.Replace('=', '\t')));
		return path;
	}
}
