// Stand-in for the Unity player loop: the scene's objects, Awake/OnEnable/Start, FixedUpdate, the
// physics step, Update, Invoke and coroutines, deferred Destroy and scene loads. Written for this
// project; not Unity's code. The public members here are the host's calls (the example and tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class Invocation
		{
			internal MonoBehaviour target;
			internal string methodName;
			internal float due;
		}

		class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator routine;
			internal int resumeFrame;
			internal float resumeTime;
		}

		static List<GameObject> objects = new List<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		static List<Invocation> invocations = new List<Invocation>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<GameObject> built;
		static int frame;

		// stand-in only: runs one frame
		public static void Step()
		{
			frame++;
			Time.advance();
			startAll();
			// Each Step sends FixedUpdate exactly once and never sends LateUpdate; Unity may run
			// FixedUpdate zero or several times a frame to keep a fixed timestep, and sends
			// LateUpdate after Update.
			foreach (MonoBehaviour b in behaviours()) {
				if (live(b) && b.started) {
					send(b, "FixedUpdate");
				}
			}
			Physics2DWorld.step();
			startAll();
			foreach (MonoBehaviour b in behaviours()) {
				if (live(b) && b.started) {
					send(b, "Update");
				}
			}
			runInvocations();
			runRoutines();
			Input.endFrame();
			destroyPending();
			Application.loadPending();
		}

		// stand-in only: empties the scene and puts the engine back as at start
		public static void Reset()
		{
			built = null;
			destroyScene();
			objects.Clear();
			invocations.Clear();
			routines.Clear();
			frame = 0;
			Physics2DWorld.reset();
			Time.reset();
			Input.reset();
			Application.reset();
			Random.seed = 0;
			PlayerPrefs.SetPath(null);
		}

		// stand-in only: makes an object (and its children) an asset: no messages, not found, no collisions
		public static void MarkAsPrefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform child in go.transform.children) {
				MarkAsPrefab(child.gameObject);
			}
		}

		internal static void register(GameObject go)
		{
			objects.Add(go);
			if (built != null) {
				built.Add(go);
			}
		}

		internal static GameObject[] sceneObjects()
		{
			return objects.Where(go => !go.destroyed && !go.isPrefab).ToArray();
		}

		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects()) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour) {
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		static bool live(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && !b.go.isPrefab && b.go.activeInHierarchy;
		}

		static void startAll()
		{
			foreach (MonoBehaviour b in behaviours()) {
				if (live(b) && !b.started) {
					b.started = true;
					send(b, "Start");
				}
			}
		}

		internal static void buildScene(Action build)
		{
			built = new List<GameObject>();
			build();
			List<GameObject> created = built;
			built = null;
			foreach (GameObject go in created) {
				if (go.activeInHierarchy && !go.isPrefab) {
					foreach (Component c in go.components.ToArray()) {
						awake(c);
					}
				}
			}
		}

		internal static void destroyScene()
		{
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parentT == null) {
					destroyLater(go);
				}
			}
			destroyPending();
		}

		internal static void awake(Component c)
		{
			if (built != null || c.go.isPrefab || c.destroyed) {
				return;
			}
			if (!c.awoken) {
				c.awoken = true;
				c.engineAwake();
				if (c is MonoBehaviour) {
					send((MonoBehaviour)c, "Awake");
				}
			}
			if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed) {
				send((MonoBehaviour)c, "OnEnable");
			}
		}

		internal static void awakeTree(GameObject root)
		{
			foreach (GameObject go in activeTree(root)) {
				foreach (Component c in go.components.ToArray()) {
					awake(c);
				}
			}
		}

		internal static List<GameObject> activeTree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			if (root.activeInHierarchy) {
				list.Add(root);
				foreach (Transform child in root.transform.children.ToArray()) {
					list.AddRange(activeTree(child.gameObject));
				}
			}
			return list;
		}

		internal static void disableTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && b.enabled) {
					send(b, "OnDisable");
				}
			}
			routines.RemoveAll(r => r.owner.go == go);
		}

		internal static Type typeNamed(string name)
		{
			if (!types.ContainsKey(name)) {
				types[name] = AppDomain.CurrentDomain.GetAssemblies()
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
					.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
			}
			return types[name];
		}

		internal static MethodInfo method(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
			if (!methods.ContainsKey(key)) {
				MethodInfo found = null;
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
				}
				methods[key] = found;
			}
			return methods[key];
		}

		internal static object call(object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = method(b.GetType(), name, args.Length);
			if (m == null && args.Length > 0) {
				m = method(b.GetType(), name, 0);
				args = new object[0];
			}
			if (m != null) {
				call(b, m, args);
			}
		}

		internal static void invoke(MonoBehaviour b, string name, float time)
		{
			invocations.Add(new Invocation { target = b, methodName = name, due = Time.time + time });
		}

		static void runInvocations()
		{
			foreach (Invocation i in invocations.ToArray()) {
				if (i.target.destroyed) {
					invocations.Remove(i);
				} else if (Time.time + 0.0001f >= i.due) {
					invocations.Remove(i);
					send(i.target, i.methodName);
				}
			}
		}

		internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			advance(new Routine { owner = owner, routine = routine });
		}

		static void advance(Routine r)
		{
			if (!r.routine.MoveNext()) {
				return;
			}
			WaitForSeconds wait = r.routine.Current as WaitForSeconds;
			// A routine that yields anything but WaitForSeconds, including a Coroutine from
			// another StartCoroutine, resumes on the next frame here; Unity waits for a yielded
			// Coroutine to finish.
			r.resumeFrame = frame + 1;
			r.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
			routines.Add(r);
		}

		static void runRoutines()
		{
			foreach (Routine r in routines.ToArray()) {
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) {
					routines.Remove(r);
				} else if (frame >= r.resumeFrame && Time.time + 0.0001f >= r.resumeTime) {
					routines.Remove(r);
					advance(r);
				}
			}
		}

		internal static void destroyLater(Object obj)
		{
			if (obj && !toDestroy.Contains(obj)) {
				toDestroy.Add(obj);
			}
		}

		static void destroyPending()
		{
			while (toDestroy.Count > 0) {
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (obj.destroyed) {
					continue;
				}
				if (obj is GameObject) {
					GameObject go = (GameObject)obj;
					if (go.transform.parentT != null) {
						go.transform.parentT.children.Remove(go.transform);
					}
					destroyTree(go);
				} else {
					destroyComponent((Component)obj);
				}
			}
		}

		static void destroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) {
				destroyTree(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				destroyComponent(c);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void destroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken) {
				if (b.enabled && b.go.activeInHierarchy) {
					send(b, "OnDisable");
				}
				send(b, "OnDestroy");
			}
			c.destroyed = true;
			if (!(c is Transform)) {
				c.go.components.Remove(c);
			}
		}
	}
}
