// Stand-in for the Unity engine's objects, components, transforms, life cycle, coroutines and messages, written
// from what the game's scripts expect of them (see DESIGN.md). Engine is the host's side: scenes, frames, input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		internal virtual bool Alive => !destroyed;
		public static implicit operator bool (Object o) => o is not null && o.Alive;
		/// <summary>
		/// Only a GameObject is destroyed here, at the end of the frame. Destroying a component or
		/// any other object does nothing, unlike Unity, which removes it.
		/// </summary>
		public static void Destroy (Object o) { if (o is GameObject g) Engine.doomed.Add (g); }
		/// <summary>
		/// Only a GameObject can be cloned; any other object makes the cast throw, unlike Unity.
		/// </summary>
		public static Object Instantiate (Object o) => Engine.Spawn ((GameObject)o, null, Quaternion.identity);
		public static Object Instantiate (Object o, Vector3 position, Quaternion rotation) => Engine.Spawn ((GameObject)o, position, rotation);
		internal Object Copy () => (Object)MemberwiseClone ();
	}

	public class GameObject : Object {
		internal List<Component> parts = new List<Component> ();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			parts.Add (transform);
			Engine.objects.Add (this);
		}
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			// Deactivating calls no OnDisable, unlike Unity.
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Wake (this);
		}
		public T GetComponent<T> () => parts.OfType<T> ().FirstOrDefault ();
		public T AddComponent<T> () where T : Component, new () {
			var c = new T { gameObject = this };
			foreach (var f in typeof (T).GetFields (Engine.All))
				if (f.GetValue (c) == null && (f.IsPublic || f.IsDefined (typeof (SerializeField))) && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition () == typeof (List<>)))
					f.SetValue (c, f.FieldType.IsArray ? Array.CreateInstance (f.FieldType.GetElementType (), 0) : Activator.CreateInstance (f.FieldType));
			parts.Add (c);
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Wake (b);
			return c;
		}
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);

		// Each method of that name on the object's behaviours; of two overloads the one that fits the call.
		public void SendMessage (string methodName, object value = null) {
			bool received = false;
			foreach (var b in parts.OfType<MonoBehaviour> ().ToList ()) {
				var m = b.GetType ().GetMethods (Engine.All).Where (x => x.Name == methodName && x.GetParameters ().Length < 2)
					.OrderBy (x => x.GetParameters ().Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault ();
				if (m == null) continue;
				received = true;
				Engine.Invoke (b, m, m.GetParameters ().Length == 1 ? new[] { value } : null);
			}
			if (!received) Console.WriteLine ($"SendMessage {methodName} has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal override bool Alive => gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: setting it calls neither OnEnable nor OnDisable, and Frame still calls
		/// Update on a disabled behaviour, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public static void print (object message) => Console.WriteLine (message);
		public void StartCoroutine (IEnumerator routine) {
			var r = new Engine.Routine { owner = this, steps = routine };
			Engine.routines.Add (r);
			Engine.Step (r);
		}
		public void StopAllCoroutines () => Engine.routines.ForEach (r => r.done |= r.owner == this);
		public void Invoke (string methodName, float time) => Engine.invokes.Add ((this, methodName, Time.time + time));
	}

	public class Transform : Component {
		Transform up;
		internal List<Transform> children = new List<Transform> ();
		/// <summary>
		/// rotation is stored but plays no part in position or lossyScale, unlike Unity.
		/// </summary>
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		public Transform GetChild (int index) => children[index];
		public Vector3 lossyScale => up == null ? localScale : Vector3.Scale (up.lossyScale, localScale);
		public Vector3 position {
			get => up == null ? localPosition : up.position + Vector3.Scale (up.lossyScale, localPosition);
			set => localPosition = up == null ? value : Divide (value - up.position, up.lossyScale);
		}
		// Keeps the world position and world scale.
		public Transform parent {
			get => up;
			set {
				Vector3 p = position, s = lossyScale;
				up?.children.Remove (this);
				up = value;
				up?.children.Add (this);
				position = p;
				localScale = up == null ? s : Divide (s, up.lossyScale);
			}
		}
		static Vector3 Divide (Vector3 a, Vector3 b) => new Vector3 (a.x / b.x, a.y / b.y, a.z / b.z);
	}

	// The host's side of the engine: the build list, the loaded scene and the frames.
	public static class Engine {
		internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; public float wake; public bool done; }
		public static List<Action> scenes = new List<Action> ();
		public static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> doomed = new List<GameObject> ();
		internal static List<Routine> routines = new List<Routine> ();
		internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static int frame;
		internal static int? pending;
		static bool inFrame, building;

		// Takes a registered prefab and its children out of the scene.
		public static void Prefab (GameObject g) {
			objects.Remove (g);
			foreach (var c in g.transform.children) Prefab (c.gameObject);
		}

		public static void Press (KeyCode key) => keys.Add (key);

		public static void Load (int index) {
			if (index < 0 || index >= scenes.Count) {
				Console.WriteLine ($"LoadLevel: there is no scene {index} in the build");
				return;
			}
			// The old scene's objects get no OnDisable or OnDestroy, unlike Unity; Kill calls no
			// OnDestroy either.
			objects.ForEach (g => g.destroyed = true);
			objects.Clear (); routines.Clear (); invokes.Clear (); doomed.Clear ();
			Application.loadedLevel = index;
			building = true;
			scenes[index] ();
			building = false;
			foreach (var g in objects.ToList ()) if (g.transform.parent == null) Wake (g);
		}

		// The host's input, if any, is taken after Start and before Update.
		public static void Frame (Action input = null) {
			frame++;
			inFrame = true;
			var live = objects.Where (g => g.activeInHierarchy).SelectMany (g => g.parts.OfType<MonoBehaviour> ()).ToList ();
			foreach (var b in live) if (b.awoken && !b.started && b) { b.started = true; Call (b, "Start"); }
			input?.Invoke ();
			foreach (var b in live) if (b.started && b && b.gameObject.activeInHierarchy) Call (b, "Update");
			foreach (var r in routines.ToList ()) if (!r.done && r.frame < frame && Time.time >= r.wake) Step (r);
			routines.RemoveAll (r => r.done);
			foreach (var i in invokes.ToList ()) if (Time.time >= i.at) { invokes.Remove (i); if (i.owner) Call (i.owner, i.method); }
			keys.Clear ();
			doomed.ForEach (Kill);
			doomed.Clear ();
			inFrame = false;
			if (pending is int n) { pending = null; Load (n); }
		}

		static void Kill (GameObject g) {
			g.destroyed = true;
			objects.Remove (g);
			g.transform.parent?.children.Remove (g.transform);
			g.transform.children.ToList ().ForEach (c => Kill (c.gameObject));
		}

		// Awake (once) and OnEnable for an object that has become active, and for its active children.
		internal static void Wake (GameObject g) {
			if (building || !g.activeSelf || !objects.Contains (g)) return;
			foreach (var b in g.parts.OfType<MonoBehaviour> ().ToList ()) Wake (b);
			foreach (var c in g.transform.children.ToList ()) Wake (c.gameObject);
		}

		internal static void Wake (MonoBehaviour b) {
			if (building || !objects.Contains (b.gameObject)) return;
			if (!b.awoken) { b.awoken = true; Call (b, "Awake"); }
			Call (b, "OnEnable");
		}

		internal static GameObject Spawn (GameObject o, Vector3? position, Quaternion rotation) {
			var c = Clone (o, null);
			c.name += "(Clone)";
			if (position is Vector3 p) { c.transform.position = p; c.transform.rotation = rotation; }
			Wake (c);
			return c;
		}

		static GameObject Clone (GameObject o, Transform parent) {
			var c = new GameObject (o.name);
			c.transform.parent = parent;
			c.transform.localPosition = o.transform.localPosition;
			c.transform.localScale = o.transform.localScale;
			c.transform.rotation = o.transform.rotation;
			c.SetActive (o.activeSelf);
			foreach (var p in o.parts.Skip (1)) {
				var q = (Component)p.Copy ();
				q.gameObject = c;
				if (q is MonoBehaviour m) m.awoken = m.started = false;
				c.parts.Add (q);
			}
			foreach (var child in o.transform.children.ToList ()) Clone (child.gameObject, c.transform);
			return c;
		}

		static void Call (MonoBehaviour b, string method) {
			var m = b.GetType ().GetMethod (method, All, Type.EmptyTypes);
			if (m != null) Invoke (b, m, null);
		}

		// A script's exception is printed and the frame goes on; an IEnumerator result runs as a coroutine.
		internal static void Invoke (MonoBehaviour b, MethodInfo m, object[] args) {
			try {
				if (m.Invoke (b, args) is IEnumerator e) b.StartCoroutine (e);
			} catch (TargetInvocationException e) {
				Report (e.InnerException);
			}
		}

		static void Report (Exception e) => Console.WriteLine ($"{e.GetType ().Name}: {e.Message}");

		// Runs a coroutine to its next yield and sets when it resumes.
		internal static void Step (Routine r) {
			if (!r.owner) { r.done = true; return; }
			try {
				if (!r.steps.MoveNext ()) { r.done = true; return; }
			} catch (Exception e) {
				Report (e);
				r.done = true;
				return;
			}
			r.frame = inFrame ? frame : frame + 1;
			r.wake = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}
	}
}
