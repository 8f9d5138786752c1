// Stand-in for the Unity engine's object model and main loop (namespace UnityEngine), not the engine:
// objects, components, messages by name, a loop of 60 frames a second that the host drives, Invoke,
// coroutines on game time and box triggers. Nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Only a GameObject can be destroyed in this stub: passing a component throws
		/// InvalidCastException, whereas Unity removes just that component.
		/// </summary>
		public static void Destroy(Object o) { Engine.doomed.Add((GameObject)o); }

		public static Object Instantiate(Object original) { return ((GameObject)original).Copy(); }
	}

	public class GameObject : Object {
		public string name, tag = "Untagged";
		internal bool active = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public bool activeSelf { get { return active; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value) {
			// Only OnDisable is sent here; reactivating sends nothing, unlike Unity, which calls
			// OnEnable.
			if (active && !value) SendMessage("OnDisable");
			active = value;
		}

		public static GameObject Find(string name) { return Engine.objects.Find(o => o.active && o.name == name); }

		public bool CompareTag(string t) { return tag == t; }

		public T GetComponent<T>() where T : Component { return (T)components.Find(c => c is T); }

		public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T()); }

		Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			Engine.Send(c, "Awake");
			return c;
		}

		/// <summary>
		/// In this stub a message that no component handles is dropped silently, whereas Unity by
		/// default logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string method, object value = null) {
			foreach (Component c in components.ToArray()) Engine.Send(c, method, value);
		}

		// A copy with copies of the components; fields that named this object or its components name
		// the copy's.
		internal GameObject Copy() {
			GameObject copy = new GameObject(name) { tag = tag };
			copy.components.Clear();
			var map = new Dictionary<object, object> { [this] = copy };
			foreach (Component c in components) map[c] = c.Clone();
			foreach (Component c in components) {
				Component n = (Component)map[c];
				for (Type t = n.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(n);
						if (v != null && !v.GetType().IsValueType && map.ContainsKey(v)) f.SetValue(n, map[v]);
					}
				if (n is MonoBehaviour b) b.started = false;
				copy.Attach(n);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public bool CompareTag(string t) { return gameObject.CompareTag(t); }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void Invoke(string method, float time) { Engine.invokes.Add((this, method, Time.time + time)); }

		public void CancelInvoke(string method) { Engine.invokes.RemoveAll(i => i.target == this && i.method == method); }

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.Step(c);
			return c;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wake;
		internal int frame;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The host's side of the loop: it registers scenes with Application, loads one and calls Frame.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<GameObject> doomed = new List<GameObject>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static int frame;

		public static void Frame() {
			if (Application.pending >= 0) Load();
			frame++;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> scripts = objects.Where(o => o.active).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in scripts.Where(b => !b.started)) {
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in scripts.Where(b => b.gameObject.active)) Send(b, "Update");
			foreach (var i in invokes.ToArray())
				if (Time.time >= i.due && invokes.Remove(i)) Send(i.target, i.method);
			foreach (Coroutine c in coroutines.ToArray())
				if (c.frame < frame && Time.time >= c.wake) Step(c);
			Triggers();
			foreach (GameObject o in doomed) {
				o.destroyed = true;
				objects.Remove(o);
				invokes.RemoveAll(i => i.target.gameObject == o);
				coroutines.RemoveAll(c => c.owner.gameObject == o);
			}
			doomed.Clear();
			Input.Clear();
		}

		static void Load() {
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			touching.Clear();
			Application.loadedLevel = Application.pending;
			Application.pending = -1;
			Application.scenes[Application.loadedLevel].build();
		}

		internal static void Step(Coroutine c) {
			coroutines.Remove(c);
			if (!c.routine.MoveNext()) return;
			WaitForSeconds w = c.routine.Current as WaitForSeconds;
			c.wake = Time.time + (w != null ? w.seconds : 0);
			c.frame = frame;
			coroutines.Add(c);
		}

		// OnTriggerEnter goes to both sides when the boxes of two active objects begin to overlap.
		static void Triggers() {
			List<Collider> all = objects.Where(o => o.active).SelectMany(o => o.components).OfType<Collider>().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					// Any two active boxes trigger here, without the Rigidbody or isTrigger that
					// Unity needs, and OnTriggerExit or OnTriggerStay is never sent.
					if (!a.Overlaps(b) || !now.Add((a, b)) || touching.Contains((a, b))) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b);
					b.gameObject.SendMessage("OnTriggerEnter", a);
				}
			touching = now;
		}

		// Calls a script's message by name, whatever its access.
		internal static void Send(Component c, string name, object value = null) {
			MethodInfo m = c is MonoBehaviour ? c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
			if (m != null) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}
}
