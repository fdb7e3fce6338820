// Test helper: starts the game from StartScene through the example host, as a fresh program start.
using System;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
	public StringWriter output = new StringWriter();
	public Host host;
	public string prefs;

	// a new program run; the game's singletons start again as when the program is loaded
	public static Game start(string prefs = null)
	{
		Game game = new Game();
		game.prefs = prefs ?? Path.GetTempFileName();
		if (prefs == null) {
			File.Delete(game.prefs);
		}
		PlayerPrefs.SetPath(game.prefs);
		foreach (Type t in typeof(MainMenu).Assembly.GetTypes()) {
			if (t.TypeInitializer != null && !t.ContainsGenericParameters) {
				t.TypeInitializer.Invoke(null, null);
			}
		}
		game.host = new Host(game.output, game.prefs);
		return game;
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
