// The example host plays Unity's part: it registers the scenes in build order, loads StartScene,
// runs the frame loop and feeds in a player's input, one command a line. After every frame it
// writes the scenes that were loaded and the UI texts that appeared or changed; `show` writes what
// the game view holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game one frame at a time and writes what changed after each frame. The fields below
/// remember what was already written, so each report holds only news. Scenes must be registered
/// before StartScene can be loaded by name.
/// </summary>
public class Host
{
	TextWriter output;
	/// <summary>
	/// The text of every non-empty Text as of the last report. It is replaced whole each frame, so
	/// a text that turns empty and later comes back with the same words is written again.
	/// </summary>
	Dictionary<Text, string> shown = new Dictionary<Text, string>();
	/// <summary>
	/// Index into Scenes.loaded of the first scene name not yet written.
	/// </summary>
	int scenesReported;
	int frame;
	/// <summary>
	/// The AudioSource whose oneShots were last listed, and how many of its clips were already
	/// written. Both reset when a different SoundPlayer source appears, for example after GameScene
	/// is built again.
	/// </summary>
	AudioSource soundsFrom;
	int soundsShown;
	/// <summary>
	/// Makes sure the quit line is written only once, however many later run calls there are.
	/// </summary>
	bool quitReported;

	public Host(TextWriter output, string prefsPath)
	{
		this.output = output;
		EngineLoop.Reset();
		PlayerPrefs.SetPath(prefsPath);
		Scenes.register();
		Application.LoadLevel("StartScene");
		// Three frames run before any command, so the scenes StartScene loads and their first
		// texts are already reported.
		run(3);
	}

	public bool quit { get { return Application.quitRequested; } }

	public void execute(string line)
	{
		// Empty words are dropped, so repeated spaces do no harm. Blank lines and lines whose
		// first word starts with # are skipped without being echoed.
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		output.WriteLine("> " + line.Trim());
		switch (words[0]) {
		case "frames":
			// A missing or non-numeric count throws here and is not caught.
			run(int.Parse(words[1]));
			break;
		case "press":
		case "release":
			// The key state is set before the frame runs, so scripts see it during that frame.
			Input.SetKey(key(words[1]), words[0] == "press");
			run(1);
			break;
		case "tap":
			// A tap holds the key for exactly one frame and then runs a second frame with it
			// released.
			Input.SetKey(key(words[1]), true);
			run(1);
			Input.SetKey(key(words[1]), false);
			run(1);
			break;
		case "click":
			click(words[1], words.Length > 2 ? words[2] : null);
			break;
		case "toggle":
			toggle(words[1]);
			break;
		case "show":
			show();
			break;
		default:
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	static KeyCode key(string name)
	{
		// Parsing ignores case, so "space" gives KeyCode.Space. An unknown name throws
		// ArgumentException.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	// as the scene's control would: only a visible, enabled control that calls the method
	void click(string target, string arg)
	{
		// The appended dot makes a target with no method still give two parts, so "MainMenu"
		// yields parts[1] empty, which matches no wiring. "MainMenu.levelClicked" gives MainMenu,
		// levelClicked and an empty third part.
		string[] parts = (target + ".").Split('.');
		// Drops wirings whose control tests false, so the search below never reaches a control
		// that was destroyed when its scene went away.
		Scenes.wirings.RemoveAll(w => !w.control);
		// With no arg, any arg matches and the first wiring found wins. With "click
		// MainMenu.levelClicked 2", only the Stage2 button matches.
		Scenes.Wiring wiring = Scenes.wirings.FirstOrDefault(w => w.className == parts[0] && w.method == parts[1]
			&& (arg == null || w.arg == arg) && w.control.gameObject.activeInHierarchy && w.control.interactable);
		if (wiring == null) {
			output.WriteLine("refused: no visible, enabled control calls " + target + (arg == null ? "" : " " + arg));
			return;
		}
		// A null target marks a level button; invoking its onClick runs whatever listeners were
		// added to it.
		if (wiring.target == null) {
			((Button)wiring.control).onClick.Invoke();
		} else {
			call(wiring.target, wiring.method, wiring.arg);
		}
		// One frame runs after the call, so its effects appear in the report.
		run(1);
	}

	void toggle(string target)
	{
		string[] parts = target.Split('.');
		// The class is looked up by simple name among the types in MainMenu's assembly. A public
		// field is then read from every live instance, and the first active Toggle found is used,
		// for example "toggle MainMenu.musicToggle".
		Type type = typeof(MainMenu).Assembly.GetTypes().FirstOrDefault(x => x.Name == parts[0]);
		FieldInfo field = type == null || parts.Length < 2 ? null : type.GetField(parts[1]);
		Toggle t = field == null ? null : UnityEngine.Object.FindObjectsOfType(type)
			.Select(c => field.GetValue(c) as Toggle)
			.FirstOrDefault(x => x != null && x.gameObject.activeInHierarchy);
		if (t == null) {
			output.WriteLine("refused: no visible toggle " + target);
			return;
		}
		// The value is flipped first, so the wired method reads the new state. The wirings are
		// copied with ToArray so the list can change while the methods run.
		t.isOn = !t.isOn;
		foreach (Scenes.Wiring wiring in Scenes.wirings.Where(w => w.control == t).ToArray()) {
			call(wiring.target, wiring.method, wiring.arg);
		}
		run(1);
	}

	static void call(MonoBehaviour target, string method, string arg)
	{
		// Only public methods are found. An arg is converted to the type of the first parameter,
		// so "3" becomes the int 3.
		MethodInfo m = target.GetType().GetMethod(method);
		object[] args = arg == null ? new object[0] : new object[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) };
		try {
			m.Invoke(target, args);
		} catch (TargetInvocationException e) {
			// Rethrows the script's own exception with its original stack trace instead of the
			// reflection wrapper.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	// the visible sprites by name and position, the sounds played since the last show, the music playing
	void show()
	{
		// Sorting by name (ordinal), then x, then y makes the listing the same from run to run.
		foreach (Renderer r in UnityEngine.Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>().Where(r => r.isVisible)
			.OrderBy(r => r.name, StringComparer.Ordinal).ThenBy(r => r.transform.position.x).ThenBy(r => r.transform.position.y)) {
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0.00}, {2:0.00})", r.name, r.transform.position.x, r.transform.position.y));
		}
		SoundPlayer sound = (SoundPlayer)UnityEngine.Object.FindObjectOfType(typeof(SoundPlayer));
		if (sound != null && sound.audio != soundsFrom) {
			soundsFrom = sound.audio;
			soundsShown = 0;
		}
		// Only clips added since the last show are listed. The count then moves to the end of the
		// list.
		if (soundsFrom != null && soundsShown < soundsFrom.oneShots.Count) {
			output.WriteLine("  sounds: " + string.Join(", ", soundsFrom.oneShots.Skip(soundsShown).Select(c => c.name)));
			soundsShown = soundsFrom.oneShots.Count;
		}
		MusicPlayer music = (MusicPlayer)UnityEngine.Object.FindObjectOfType(typeof(MusicPlayer));
		MainMenu menu = (MainMenu)UnityEngine.Object.FindObjectOfType(typeof(MainMenu));
		// Music from the game's MusicPlayer and from the menu is checked separately, so both can
		// be listed.
		foreach (AudioSource playing in new AudioSource[] { music == null ? null : music.audio, menu == null ? null : menu.mainMenuMusic }) {
			if (playing != null && playing.isPlaying) {
				output.WriteLine("  music: " + playing.clip.name);
			}
		}
	}

	public void run(int frames)
	{
		// The loop stops early once quit is requested, and every frame that does run is followed
		// by a report.
		for (int i = 0; i < frames && !quit; i++) {
			EngineLoop.Step();
			frame++;
			report();
		}
		if (quit && !quitReported) {
			quitReported = true;
			output.WriteLine("[frame " + frame + "] quit");
		}
	}

	void report()
	{
		// Scene names are written in load order, each exactly once.
		while (scenesReported < Scenes.loaded.Count) {
			output.WriteLine("[frame " + frame + "] scene loaded: " + Scenes.loaded[scenesReported++]);
		}
		Dictionary<Text, string> now = new Dictionary<Text, string>();
		foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text))) {
			if (!string.IsNullOrEmpty(t.text)) {
				now[t] = t.text;
				string before;
				if (!shown.TryGetValue(t, out before) || before != t.text) {
					output.WriteLine("[frame " + frame + "] " + t.name + ": " + t.text.Replace("\n", "\\n"));
				}
			}
		}
		shown = now;
	}
}
