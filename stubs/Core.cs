// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with the messages Unity sends by name. Written for this project from the calls its
// scripts make; it is not Unity's code. EngineLoop (Engine.cs) runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool isNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !isNull(exists);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b)) {
				return isNull(a) && isNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o) || (o == null && destroyed);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public static void Destroy(Object obj)
		{
			EngineLoop.destroyLater(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Cloner.cloneTree(source, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			EngineLoop.awakeTree(copy);
			return original is Component ? map[original] : copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.sceneObjects()) {
				if (go.activeInHierarchy) {
					found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isPrefab;

		public string tag { get; set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			transform = new Transform();
			attach(transform);
			EngineLoop.register(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return !destroyed && active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}

		internal void attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		internal void useRectTransform()
		{
			if (transform is RectTransform) {
				return;
			}
			RectTransform rt = new RectTransform();
			rt.go = this;
			rt.copyPlacement(transform);
			components[components.IndexOf(transform)] = rt;
			transform = rt;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			return AddComponent(EngineLoop.typeNamed(className));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) {
				useRectTransform();
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is EventSystems.UIBehaviour) {
				useRectTransform();
			}
			attach(c);
			if (activeInHierarchy) {
				EngineLoop.awake(c);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (!c.destroyed && type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (!c.destroyed && c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(string type)
		{
			return GetComponent(EngineLoop.typeNamed(type));
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			collect(found);
			return found.ToArray();
		}

		void collect<T>(List<T> found)
		{
			if (!activeInHierarchy) {
				return;
			}
			foreach (Component c in components) {
				if (!c.destroyed && c is T) {
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.collect(found);
			}
		}

		public void SetActive(bool value)
		{
			if (value == active) {
				return;
			}
			List<GameObject> before = EngineLoop.activeTree(this);
			active = value;
			List<GameObject> after = EngineLoop.activeTree(this);
			foreach (GameObject go in before.Except(after)) {
				EngineLoop.disableTree(go);
			}
			foreach (GameObject go in after.Except(before)) {
				foreach (Component c in go.components.ToArray()) {
					EngineLoop.awake(c);
				}
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// The message goes to every MonoBehaviour even on an inactive object, and a missing
		/// receiver passes silently; Unity sends no message to inactive objects and by default logs
		/// an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) {
					EngineLoop.send((MonoBehaviour)c, methodName, value == null ? new object[0] : new object[] { value });
				}
			}
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.sceneObjects()) {
				if (go.activeInHierarchy && go.tag == tag) {
					return go;
				}
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		public Renderer renderer { get { return go.renderer; } }
		public Collider2D collider2D { get { return go.collider2D; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }

		// what the component does when its object wakes (stand-in only)
		internal virtual void engineAwake()
		{
		}
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 local;

		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation { get; set; }
		internal Vector3 eulerAngles;

		public Transform()
		{
			rotation = Quaternion.identity;
		}

		internal void copyPlacement(Transform t)
		{
			local = t.local;
			localScale = t.localScale;
			rotation = t.rotation;
			parentT = t.parentT;
			if (parentT != null) {
				parentT.children[parentT.children.IndexOf(t)] = this;
			}
			children = t.children;
			foreach (Transform child in children) {
				child.parentT = this;
			}
		}

		/// <summary>
		/// World position here is only the parents' positions added up; Unity also applies each
		/// parent's rotation and scale.
		/// </summary>
		public Vector3 position {
			get { return parentT == null ? local : parentT.position + local; }
			set { local = parentT == null ? value : value - parentT.position; }
		}

		public Vector3 localPosition {
			get { return local; }
			set { local = value; }
		}

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 world = position;
				if (parentT != null) {
					parentT.children.Remove(this);
				}
				parentT = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Translate moves along world axes here; Unity's Translate defaults to the object's own
		/// axes.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}

		/// <summary>
		/// Rotate only adds to eulerAngles and leaves rotation unchanged; Unity's Rotate turns the
		/// object's rotation.
		/// </summary>
		public void Rotate(Vector3 eulerAngles)
		{
			this.eulerAngles = this.eulerAngles + eulerAngles;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// rect sits at 0,0 and takes its size from sizeDelta alone; Unity's rect also depends on
		/// the anchors and the pivot.
		/// </summary>
		public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (value == isEnabled) {
					return;
				}
				isEnabled = value;
				if (this is MonoBehaviour && go != null && go.activeInHierarchy && awoken) {
					EngineLoop.send((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			EngineLoop.invoke(this, methodName, time);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			EngineLoop.startCoroutine(this, routine);
			return new Coroutine();
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)EngineLoop.call(this, EngineLoop.method(GetType(), methodName, 0), new object[0]));
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)EngineLoop.call(this, EngineLoop.method(GetType(), methodName, 1), new object[] { value }));
		}
	}

	// Instantiate: copies an object, its children and its components; a script keeps its public
	// fields (as Unity serializes them), the engine's own components keep all their state.
	static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = cloneObject(source, map, pairs);
			copy.name = source.name + "(Clone)";
			// A prefab's copy is active here even when the prefab root is inactive; Unity's copy
			// keeps the original's active state.
			copy.active = source.isPrefab || source.active;
			foreach (KeyValuePair<Component, Component> pair in pairs) {
				copyFields(pair.Key, pair.Value, map);
			}
			return copy;
		}

		static GameObject cloneObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.active = source.active;
			if (source.transform is RectTransform) {
				copy.useRectTransform();
				((RectTransform)copy.transform).anchoredPosition = ((RectTransform)source.transform).anchoredPosition;
				((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
			}
			copy.transform.local = source.transform.local;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.attach(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = cloneObject(child.gameObject, map, pairs);
				childCopy.transform.parentT = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				if (t == typeof(MonoBehaviour)) {
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Script fields are copied only when public, so a private field marked
					// SerializeField starts at its default in the copy; Unity copies it.
					if (t.Assembly == engine || f.IsPublic) {
						f.SetValue(to, remap(f.GetValue(from), map));
					}
				}
			}
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) {
				return map.ContainsKey(o) ? map[o] : o;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue(remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}
	}
}
