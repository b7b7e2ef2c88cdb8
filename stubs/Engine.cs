// Stand-in for the Unity engine, not Unity itself: the scene's objects, components and the frame
// loop, with only what the scripts in src/ call and what the host in example/ needs to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation, Transform parent = null) {
			GameObject copy = original.Copy(original.name + "(Clone)", parent);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Destroy here removes the object and its children at once and ignores anything that is
		/// not a GameObject; Unity defers destruction to the end of the frame and also destroys
		/// components.
		/// </summary>
		public static void Destroy (Object obj) {
			if (obj != null && obj is GameObject go) {
				go.transform.parent = null;
				foreach (GameObject part in go.Tree().ToList()) {
					part.destroyed = true;
					Engine.objects.Remove(part);
				}
			}
		}

		public static bool operator == (Object a, Object b) {
			return Alive(a) ? (object)a == b : !Alive(b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		static bool Alive (Object o) {
			return (object)o != null && !o.destroyed;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		public T AddComponent<T> () where T : Component, new() {
			return Attach(new T());
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T> () {
			return Tree().SelectMany(go => go.components).OfType<T>().FirstOrDefault();
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault(go => go.name == name);
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here; Unity throws for a tag that is
		/// not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where(go => go.tag == tag).ToArray();
		}

		T Attach<T> (T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal IEnumerable<GameObject> Tree () {
			yield return this;
			foreach (Transform child in transform) {
				foreach (GameObject go in child.gameObject.Tree()) {
					yield return go;
				}
			}
		}

		internal GameObject Copy (string copyName, Transform parent) {
			GameObject copy = new GameObject(copyName);
			copy.tag = tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Where(c => c != transform)) {
				copy.Attach(c.Clone());
			}
			foreach (Transform child in transform) {
				child.gameObject.Copy(child.gameObject.name, copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T> () {
			return gameObject.GetComponentInChildren<T>();
		}

		internal Component Clone () {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine (Coroutine routine) {
			Engine.coroutines.Remove(routine);
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wake;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public IEnumerator GetEnumerator () {
			return children.GetEnumerator();
		}
	}

	public class Collider : Component {
		public Vector3 size = Vector3.one;
		public bool isTrigger;
		public Bounds bounds => new Bounds(transform.position, size);
	}

	public struct Bounds {
		public Vector3 min, max;

		public Bounds (Vector3 center, Vector3 size) {
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}

		public bool Intersects (Bounds b) {
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
	}

	/// <summary>
	/// The engine's loop, which the host calls: one Frame a frame; Load builds a scene through build.
	/// </summary>
	public static class Engine {
		public static string scene;
		public static Action<string> build;
		internal static string pending;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void Frame (float deltaTime, KeyCode key = KeyCode.None, float horizontal = 0) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.keyDown = key;
			Input.horizontal = horizontal;
			Call("Start");
			Call("Update");
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.owner.gameObject.destroyed) {
					coroutines.Remove(c);
				} else if (Time.time >= c.wake) {
					Step(c);
				}
			}
			Call("LateUpdate");
			// Triggers are checked after LateUpdate, and only the trigger's own object gets the
			// message; Unity sends trigger messages during its physics step, before Update, to
			// both objects involved.
			Triggers();
			GUI.labels.Clear();
			Call("OnGUI");
			Input.keyDown = KeyCode.None;
			Input.horizontal = 0;
			if (pending != null) {
				Load(pending);
			}
		}

		public static void Load (string sceneName) {
			pending = null;
			objects.ForEach(go => go.destroyed = true);
			objects.Clear();
			coroutines.Clear();
			started.Clear();
			touching.Clear();
			scene = sceneName;
			build(sceneName);
		}

		/// <summary>
		/// Takes the object out of the scene, as a template that Instantiate copies into it.
		/// </summary>
		public static GameObject Prefab (GameObject go) {
			foreach (GameObject part in go.Tree()) {
				objects.Remove(part);
			}
			return go;
		}

		internal static void Step (Coroutine c) {
			try {
				if (c.routine.MoveNext()) {
					c.wake = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
					return;
				}
			} catch (Exception e) {
				Console.Error.WriteLine(e);
			}
			coroutines.Remove(c);
		}

		static void Call (string message) {
			foreach (MonoBehaviour b in objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList()) {
				if (b.enabled && !b.gameObject.destroyed && (message == "Start" ? started.Add(b) : started.Contains(b))) {
					Send(b, message);
				}
			}
		}

		static void Triggers () {
			List<Collider> colliders = objects.SelectMany(go => go.components).OfType<Collider>().ToList();
			foreach (Collider trigger in colliders.Where(c => c.isTrigger)) {
				foreach (Collider other in colliders.Where(c => !c.isTrigger)) {
					bool inside = trigger.bounds.Intersects(other.bounds);
					if (inside && touching.Add((trigger, other))) {
						Tell(trigger, "OnTriggerEnter", other);
					} else if (!inside && touching.Remove((trigger, other))) {
						Tell(trigger, "OnTriggerExit", other);
					}
				}
			}
		}

		static void Tell (Collider trigger, string message, Collider other) {
			foreach (MonoBehaviour b in trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				Send(b, message, other);
			}
		}

		static void Send (MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				method?.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
