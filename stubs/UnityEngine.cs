// Stand-in for the Unity engine: a plain host for the game's scripts, with no rendering, sound or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	// The host's controls: the scenes it can build and the frames it runs.
	public static class Engine {
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();

		public static void Run(float seconds){
			for(int n = (int)Math.Round(seconds/Time.fixedDeltaTime); n > 0; n--){
				Time.deltaTime = Time.fixedDeltaTime*Time.timeScale;
				Time.time += Time.deltaTime;
				// Unlike Unity, which calls Awake as an object is created or loaded, here a new
				// object's behaviours wake only at the start of the next frame.
				foreach(var b in Live()) if(!b.woken) b.Wake();
				foreach(var b in Live()) if(b.woken && b.enabled && !b.started){ b.started = true; b.Call("Start"); }
				foreach(var b in Live()) if(b.enabled && b.started) b.Call("FixedUpdate");
				foreach(var b in Live()) if(b.enabled && b.started) b.Call("Update");
				foreach(var i in invokes.ToArray()){
					if(!invokes.Contains(i) || i.due > Time.time+0.0001f) continue;
					if(i.repeat < 0) invokes.Remove(i); else i.due += i.repeat;
					i.target.Call(i.method);
				}
				if(Application.pending != null) Load();
			}
		}

		static List<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

		static void Load(){
			string name = Application.pending;
			Application.pending = null;
			// Behaviours get OnDisable but never OnDestroy here, which Unity calls on the objects
			// a scene load removes.
			foreach(var g in objects.ToArray()) if(g.transform.parent == null) g.SetActive(false);
			foreach(var g in objects){ g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
			objects.Clear();
			invokes.Clear();
			Application.loadedLevelName = name;
			if(Scenes.ContainsKey(name)) Scenes[name]();
			else Debug.Log("Scene " + name + " has no builder: empty scene");
		}

		// Awake and OnEnable, or OnDisable, for the behaviours below an object that turns on or off.
		internal static void Toggle(GameObject g, bool on){
			foreach(var b in g.comps.OfType<MonoBehaviour>().ToArray()){
				if(on && !b.woken) b.Wake();
				else if(b.woken && b.enabled) b.Call(on ? "OnEnable" : "OnDisable");
			}
			foreach(Transform t in g.transform) if(t.gameObject.activeSelf) Toggle(t.gameObject, on);
		}
	}

	internal class Invocation {
		public MonoBehaviour target;
		public string method;
		public float due, repeat;
	}

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, null, map);
			// References inside the copy point at the copy's own parts.
			foreach(var c in map.Values.OfType<Component>()){
				for(var type = c.GetType(); type != typeof(Object); type = type.BaseType){
					foreach(var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						object v = f.GetValue(c);
						if(v is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
						else if(v is Material m) f.SetValue(c, new Material { color = m.color });
						else if(v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())){
							var n = (Array)a.Clone();
							for(int i = 0; i < n.Length; i++) if(n.GetValue(i) is Object e && map.ContainsKey(e)) n.SetValue(map[e], i);
							f.SetValue(c, n);
						}
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if(copy.activeSelf) Engine.Toggle(copy, true);
			return copy;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map){
			// The copy's root keeps the original's name, where Unity adds a (Clone) suffix, so
			// finding a copy by the template's name works only here.
			var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
			map[g] = copy;
			map[g.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localEuler = g.transform.localEuler;
			copy.transform.localScale = g.transform.localScale;
			foreach(var c in g.comps){
				var k = (Component)c.MemberwiseClone();
				if(k is MonoBehaviour b) b.woken = b.started = false;
				copy.comps.Add(k);
				map[c] = k;
			}
			foreach(Transform t in g.transform) Copy(t.gameObject, copy.transform, map);
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool active = true;
		internal List<Component> comps = new List<Component>();

		public GameObject(string name = "GameObject"){
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool on){
			bool was = activeInHierarchy;
			active = on;
			if(was != activeInHierarchy) Engine.Toggle(this, on);
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		/// <summary>
		/// Inactive children are searched too; Unity's overload without arguments skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T>() => GetComponents<T>().Concat(transform.Cast<Transform>().SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

		public T AddComponent<T>() where T : Component, new(){
			var c = new T { gameObject = this };
			comps.Add(c);
			return c;
		}

		/// <summary>
		/// A message with no receiver passes silently here, while Unity by default logs an error.
		/// </summary>
		public void SendMessage(string method, object argument = null){
			foreach(var c in comps.ToArray()) c.Call(method, argument);
		}

		public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal void Call(string method, object argument = null){
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null) m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
		}
	}

	public class Behaviour : Component {
		bool on = true;
		internal bool woken, started;

		public bool enabled {
			get => on;
			set {
				if(on == value) return;
				on = value;
				if(woken && gameObject.activeInHierarchy) Call(on ? "OnEnable" : "OnDisable");
			}
		}

		internal void Wake(){
			woken = true;
			Call("Awake");
			if(on) Call("OnEnable");
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string method, float time) => InvokeRepeating(method, time, -1);

		public void InvokeRepeating(string method, float time, float repeatRate){
			Engine.invokes.Add(new Invocation { target = this, method = method, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string method = null) => Engine.invokes.RemoveAll(i => i.target == this && (method == null || i.method == method));

		public static void print(object message) => Debug.Log(message);
	}

	// Plain model: a child's world pose is its parent's plus its local one.
	public class Transform : Component, IEnumerable {
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
		internal Vector3 localEuler;
		Transform _parent;
		List<Transform> children = new List<Transform>();

		public Vector3 position {
			get => _parent == null ? localPosition : _parent.position + localPosition;
			set => localPosition = _parent == null ? value : value - _parent.position;
		}

		public Vector3 eulerAngles {
			get => _parent == null ? localEuler : _parent.eulerAngles + localEuler;
			set => localEuler = _parent == null ? value : value - _parent.eulerAngles;
		}

		public Quaternion rotation {
			get => new Quaternion { eulerAngles = eulerAngles };
			set => eulerAngles = value.eulerAngles;
		}

		public Transform parent {
			get => _parent;
			set {
				Vector3 p = position, e = eulerAngles;
				if(_parent != null) _parent.children.Remove(this);
				_parent = value;
				if(_parent != null) _parent.children.Add(this);
				position = p;
				eulerAngles = e;
			}
		}

		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => children.Count;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Transform FindChild(string name) => children.Find(t => t.name == name);

		public Vector3 forward {
			get {
				double x = eulerAngles.x*Math.PI/180, y = eulerAngles.y*Math.PI/180;
				return new Vector3((float)(Math.Sin(y)*Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y)*Math.Cos(x)));
			}
		}

		public void LookAt(Transform target){
			Vector3 d = target.position - position;
			eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x*d.x + d.z*d.z))*180/Math.PI), (float)(Math.Atan2(d.x, d.z)*180/Math.PI), eulerAngles.z);
		}
	}

	public class Renderer : Behaviour { public Material material = new Material(); }
	public class Material { public Color color = Color.white; }
	public class SpriteRenderer : Renderer { public Sprite sprite; }
	public class Sprite : Object { }
	/// <summary>
	/// Every collider here is a sphere with a radius; in Unity only SphereCollider has one.
	/// </summary>
	public class Collider : Behaviour { public float radius = 0.5f; }
	public class AudioClip : Object { }
	public class TextMesh : Component { public string text = ""; }
	public class ParticleSystem : Component { public float emissionRate = 10; }
	public class HideInInspector : Attribute { }
	/// <summary>
	/// The time is ignored; in Unity a coroutine that yields this waits that long.
	/// </summary>
	public class WaitForSeconds { public WaitForSeconds(float seconds){ } }

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;
		public float mass = 1, drag;

		/// <summary>
		/// Nothing here turns velocity into movement, and drag and isKinematic are never read. In
		/// Unity the physics step moves the body and uses both.
		/// </summary>
		public void AddForce(Vector3 force) => velocity = velocity + force/mass*Time.fixedDeltaTime;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, isPlaying;
		public float volume = 1;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3();
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public float magnitude => (float)Math.Sqrt(x*x + y*y + z*z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x*d, a.y*d, a.z*d);
		public static Vector3 operator *(float d, Vector3 a) => a*d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x/d, a.y/d, a.z/d);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a)*Mathf.Clamp01(t);
		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity = new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1){ this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red = new Color(1, 0, 0), white = new Color(1, 1, 1);
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct RaycastHit { public Transform transform; }

	public static class Physics {
		static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		// The nearest enabled collider sphere of an active object on a layer in the mask.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int mask){
			hit = new RaycastHit();
			Vector3 d = direction/direction.magnitude;
			foreach(var g in Engine.objects){
				var c = g.GetComponent<Collider>();
				if(c == null || !c.enabled || !g.activeInHierarchy || (mask & 1 << g.layer) == 0) continue;
				Vector3 o = g.transform.position - origin;
				float along = o.x*d.x + o.y*d.y + o.z*d.z, off = o.magnitude*o.magnitude - along*along;
				if(off > c.radius*c.radius) continue;
				float t = along - (float)Math.Sqrt(c.radius*c.radius - off);
				if(t >= 0 && t <= distance){ distance = t; hit.transform = g.transform; }
			}
			return hit.transform != null;
		}

		static (int, int) Pair(int layer1, int layer2) => (Math.Min(layer1, layer2), Math.Max(layer1, layer2));

		/// <summary>
		/// The pair is only recorded, since nothing in this host collides, whereas Unity's physics
		/// then skips contacts between the two layers.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore){
			if(ignore) ignored.Add(Pair(layer1, layer2));
			else ignored.Remove(Pair(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains(Pair(layer1, layer2));
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}

	public static class Time {
		public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, time, timeScale = 1;
	}

	public static class Mathf {
		public static float Clamp01(float t) => Math.Max(0, Math.Min(1, t));
		public static float Lerp(float a, float b, float t) => a + (b - a)*Clamp01(t);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Empty here; Unity draws these lines in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 direction, Color color){ }
		public static void DrawLine(Vector3 start, Vector3 end, Color color){ }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		static Dictionary<string, string> values = new Dictionary<string, string>();
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void SetString(string key, string value) => values[key] = value;
		public static string GetString(string key) => HasKey(key) ? values[key] : "";
		public static int GetInt(string key){ int.TryParse(GetString(key), out int v); return v; }
		public static void DeleteAll() => values.Clear();
	}

	public static class Application {
		public static string loadedLevelName = "";
		internal static string pending;

		// Done at the end of the frame: the scene's objects are disabled and dropped, the new one built.
		public static void LoadLevel(string name) => pending = name;
	}
}
