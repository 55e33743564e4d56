// Stand-in for Unity's UnityEngine, which can't be had here: only the members that src/ and the host
// call, doing their work in a plain 2D frame loop. Engine is the host's handle on it (levels, frames, clicks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		// Turns the vector about z by the given degrees.
		internal Vector3 Turn(float degrees) {
			double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(x * c - y * s), (float)(x * s + y * c), z);
		}
	}

	// Rotations here are only about z and kept in Transform.angle; identity is the only one the scripts pass.
	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.angle = 0;
			foreach (MonoBehaviour script in Engine.Components<MonoBehaviour>(Engine.Tree(copy))) Engine.Call(script, "Awake");
			return copy;
		}

		public static void Destroy(Object obj) {
			GameObject target = (GameObject)obj;
			foreach (GameObject o in Engine.Tree(target)) o.destroyed = true;
			Engine.TakeOut(target);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool active = true;
		public readonly Transform transform = new Transform();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name) {
			this.name = name;
			transform.gameObject = this;
			Engine.scene.Add(this);
		}

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.active && o.name == name);

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal Component Clone() => (Component)MemberwiseClone();
	}

	// A 2D transform: a position and a z angle, both relative to the parent, and the children.
	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public float angle;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		float worldAngle => angle + (parentTransform?.worldAngle ?? 0);

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition.Turn(parentTransform.worldAngle);
			set => localPosition = parentTransform == null ? value : (value - parentTransform.position).Turn(-parentTransform.worldAngle);
		}

		public void Rotate(Vector3 eulerAngles) => angle = (angle + eulerAngles.z) % 360;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, steps = routine });
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A circle of the radius around its object; a trigger only reports what enters it.
	public class Collider : Component {
		public float radius;
		public bool isTrigger;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag;
		public void AddForce(Vector3 force) => velocity += force;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Collider collider;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.GetComponent<Rigidbody>();
	}

	// The camera looks along +z from z = -10; a screen point is the world x, y.
	public class Camera {
		public static Camera main = new Camera();
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -10), new Vector3(0, 0, 1));
	}

	public static class Physics {
		// Hits the nearest collider along the ray whose circle holds the ray's x, y.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			foreach (Collider c in Engine.Components<Collider>(Engine.scene)) {
				Vector3 p = c.transform.position, d = p - ray.origin;
				if (d.x * d.x + d.y * d.y <= c.radius * c.radius && d.z >= 0 && d.z <= distance
					&& (hitInfo.collider == null || d.z < (hitInfo.collider.transform.position - ray.origin).z)) {
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool mouseDown;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
	}

	public static class Application {
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		// No browser here: the URL is printed.
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	// Strings by key, kept in PlayerPrefs.txt in the working folder by Save.
	public static class PlayerPrefs {
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs => prefs ??= System.IO.File.Exists(FileName)
			? System.IO.File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();
		public static void Save() => System.IO.File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "\t" + p.Value));
	}

	// The player's loop: levels built by name, frames of scripts, coroutines and bodies, and clicks.
	public static class Engine {
		internal class Routine {
			internal MonoBehaviour owner;
			internal IEnumerator steps;
			internal float resumeAt;
		}

		public static readonly List<GameObject> scene = new List<GameObject>();
		public static string Level { get; private set; }
		internal static string pendingLevel;
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void Register(string level, Action build) => builders[level] = build;

		// Clears the scene, builds the level and wakes its scripts once all its objects are there, then
		// starts them, so the level's first frame is seen as Unity draws it.
		public static void Load(string level) {
			pendingLevel = null;
			scene.Clear();
			routines.Clear();
			touching.Clear();
			Level = level;
			builders[level]();
			List<MonoBehaviour> scripts = Components<MonoBehaviour>(scene);
			foreach (MonoBehaviour script in scripts) Call(script, "Awake");
			Begin(scripts);
		}

		// Keeps an object and its children out of the scene, as a prefab is.
		public static void Prefab(GameObject prefab) => TakeOut(prefab);

		// One frame of dt seconds with a tap at world point x, y.
		public static void Click(float x, float y, float dt) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseDown = true;
			Step(dt);
		}

		public static void Wait(float seconds, float dt) {
			for (int frames = (int)Math.Round(seconds / dt); frames > 0; frames--) Step(dt);
		}

		public static void Step(float dt) {
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> scripts = Components<MonoBehaviour>(scene);
			Begin(scripts);
			foreach (MonoBehaviour script in scripts) Call(script, "Update");
			foreach (Routine routine in routines.ToList()) {
				if (Time.time >= routine.resumeAt) Resume(routine);
			}
			MoveBodies();
			Input.mouseDown = false;
			if (pendingLevel != null) Load(pendingLevel);
		}

		// Start runs once, before the script's first Update.
		static void Begin(List<MonoBehaviour> scripts) {
			foreach (MonoBehaviour script in scripts.Where(s => !s.started)) {
				script.started = true;
				Call(script, "Start");
			}
		}

		static void MoveBodies() {
			foreach (Rigidbody body in Components<Rigidbody>(scene)) {
				body.transform.position += body.velocity * Time.deltaTime;
				body.velocity *= Math.Max(0, 1 - body.drag * Time.deltaTime);
			}
			List<Collider> colliders = Components<Collider>(scene);
			foreach (Collider body in colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() != null)) {
				foreach (Collider trigger in colliders.Where(c => c.isTrigger)) {
					Vector3 d = body.transform.position - trigger.transform.position;
					float reach = body.radius + trigger.radius;
					if (d.x * d.x + d.y * d.y >= reach * reach) {
						touching.Remove((body, trigger));
					} else if (touching.Add((body, trigger)) && !body.gameObject.destroyed) {
						foreach (MonoBehaviour script in Components<MonoBehaviour>(new[] { trigger.gameObject })) Call(script, "OnTriggerEnter", body);
					}
				}
			}
		}

		// Runs a coroutine to its next yield; a WaitForSeconds holds it that long in scaled time.
		internal static void Resume(Routine routine) {
			routines.Remove(routine);
			if (routine.owner.gameObject.destroyed || !routine.steps.MoveNext()) return;
			routine.resumeAt = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
			routines.Add(routine);
		}

		// The components of the active objects, taken before any script can change the scene.
		internal static List<T> Components<T>(IEnumerable<GameObject> objects) =>
			objects.Where(o => o.active).SelectMany(o => o.components.OfType<T>()).ToList();

		// Calls a script's message by name, private ones too, as Unity does.
		internal static void Call(MonoBehaviour script, string message, params object[] args) {
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && !script.gameObject.destroyed) method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static IEnumerable<GameObject> Tree(GameObject root) =>
			new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject)));

		internal static void TakeOut(GameObject root) {
			root.transform.parent = null;
			foreach (GameObject o in Tree(root)) scene.Remove(o);
		}

		// Copies an object with its components, field values kept, and its children; the copy joins the scene.
		internal static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.angle = original.transform.angle;
			foreach (Component component in original.components) {
				Component clone = component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}
	}
}
