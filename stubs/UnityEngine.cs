// Stand-in for the Unity engine, the host of these scripts: the members that they call, sphere
// colliders and Unity's frame loop (EngineLoop). It draws and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine.SceneManagement { }

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
}

namespace UnityEngine
{
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	public enum KeyCode { A, D }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
		public static Vector3 operator -(Vector3 a) => a * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static bool operator ==(Vector3 a, Vector3 b) => N.Vector3.DistanceSquared(a, b) < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => 0;
		public Vector3 normalized => N.Vector3.Normalize(this);
		public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
		public static Vector3 MoveTowards(Vector3 a, Vector3 b, float step) => Distance(a, b) <= step ? b : a + (b - a).normalized * step;
	}

	public struct Quaternion
	{
		N.Quaternion q;
		const float Rad = MathF.PI / 180;
		public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { q = q };
		public static Quaternion identity => N.Quaternion.Identity;
		public static Quaternion Euler(float x, float y, float z) => EulerAngles(x * Rad, y * Rad, z * Rad);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public static Quaternion EulerAngles(float x, float y, float z) => N.Quaternion.CreateFromYawPitchRoll(y, x, z);
		public static Quaternion AngleAxis(float angle, Vector3 axis) => N.Quaternion.CreateFromAxisAngle(axis.normalized, angle * Rad);
		public static Quaternion Inverse(Quaternion r) => N.Quaternion.Inverse(r.q);
		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			N.Vector3 a = from.normalized, b = to.normalized;
			return N.Quaternion.Normalize(new N.Quaternion(N.Vector3.Cross(a, b), 1 + N.Vector3.Dot(a, b)));
		}
		public static Quaternion LookRotation(Vector3 forward)
		{
			N.Vector3 f = forward.normalized, r = N.Vector3.Normalize(N.Vector3.Cross(Vector3.up, f)), u = N.Vector3.Cross(f, r);
			return N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f));
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0f, 1f));
		public static Quaternion operator *(Quaternion a, Quaternion b) => a.q * b.q;
		public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1f, 1f))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
			}
		}
		static float Degrees(float radians) => (radians / Rad % 360 + 360) % 360;
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public static float LerpAngle(float a, float b, float t)
		{
			float d = ((b - a) % 360 + 360) % 360;
			return Lerp(a, a + (d > 180 ? d - 360 : d), t);
		}
	}

	public static class Time { public static float deltaTime, time; }

	public static class Input
	{
		internal static KeyCode[] held = { }, before = { };
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyUp(KeyCode key) => before.Contains(key) && !held.Contains(key);
	}

	public static class Random
	{
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
	}

	public static class PlayerPrefs
	{
		const string Saved = "PlayerPrefs.txt";
		static Dictionary<string, int> Load() => File.Exists(Saved) ? File.ReadAllLines(Saved).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		public static int GetInt(string key) => Load().GetValueOrDefault(key);
		/// <summary>
		/// Writes to the file at once, and that file in the working directory outlasts the process,
		/// so values carry over between runs and tests. Unity keeps prefs in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			var prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(Saved, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>
		/// Marks the object and its whole subtree destroyed at once, so they test false in the same
		/// frame; Unity destroys only after the current Update loop.
		/// </summary>
		public static void Destroy(GameObject target)
		{
			if (!target) return;
			foreach (var g in target.Tree())
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
				GameObject.all.Remove(g);
			}
		}

		public static T FindObjectOfType<T>() where T : Component => GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

		/// <summary>
		/// Copies every instance field a component declares, private and internal ones included,
		/// and remaps references into the copied tree; Unity copies only serialized fields. Because
		/// the started flag is copied too, a clone of a started script never gets Start here, while
		/// Unity calls Start on clones.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copies = new Dictionary<object, object>();
			var copy = Copy(original, null, copies);
			foreach (var (from, to) in copies)
				if (from is Component && !(from is Transform))
					for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(to, Copied(f.GetValue(from), copies));
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<object, object> copies)
		{
			var n = new GameObject(g.name) { tag = g.tag, layer = g.layer, activeSelf = g.activeSelf };
			n.transform.parent = parent;
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localRotation = g.transform.localRotation;
			copies[g] = n;
			copies[g.transform] = n.transform;
			foreach (var c in g.components.Skip(1)) copies[c] = n.Add(c.GetType());
			foreach (var child in g.transform.children) Copy(child.gameObject, n.transform, copies);
			return n;
		}

		static object Copied(object value, Dictionary<object, object> copies)
		{
			if (value is Array a)
			{
				var b = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) b.SetValue(Copied(a.GetValue(i), copies), i);
				return b;
			}
			return value != null && copies.TryGetValue(value, out var copy) ? copy : value;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public string tag;
		public int layer;
		public bool activeSelf = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Add(typeof(Transform));
			all.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

		internal Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform above;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => above;
			set
			{
				Vector3 at = position;
				Quaternion turned = rotation;
				above?.children.Remove(this);
				above = value;
				value?.children.Add(this);
				position = at;
				rotation = turned;
			}
		}

		public Vector3 position
		{
			get => parent ? parent.position + parent.rotation * localPosition : localPosition;
			set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
		}
		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 up => rotation * Vector3.up;

		/// <summary>
		/// Matches only direct children by exact name; Unity's Find also takes paths such as a/b.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
		public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);
		public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { internal bool started; }
	public class Collider : Component { public float radius = 0.5f; }
	public class ParticleSystem : Component { public float startSpeed; }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault();
	}

	public struct LayerMask { public int value; }
	public struct RaycastHit { public Vector3 point, normal; }

	public static class Physics
	{
		internal static IEnumerable<Collider> Colliders() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, LayerMask layerMask)
		{
			hit = default;
			bool found = false;
			N.Vector3 d = direction.normalized;
			foreach (var c in Colliders().Where(c => (layerMask.value >> c.gameObject.layer & 1) == 1))
			{
				N.Vector3 o = origin - c.transform.position;
				float b = N.Vector3.Dot(o, d), inside = o.LengthSquared() - c.radius * c.radius, t = -b - MathF.Sqrt(b * b - inside);
				if (inside > 0 && t >= 0 && t <= maxDistance)
				{
					maxDistance = t;
					found = true;
					hit.point = origin + (Vector3)(d * t);
					hit.normal = (hit.point - c.transform.position).normalized;
				}
			}
			return found;
		}
	}

	// Unity's own part: one frame of the given time with the given keys held.
	public static class EngineLoop
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void Clear()
		{
			GameObject.all.Clear();
			touching.Clear();
			Time.time = 0;
			Input.held = Input.before = new KeyCode[0];
		}

		public static void Step(float deltaTime, params KeyCode[] keys)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.before = Input.held;
			Input.held = keys;
			var behaviours = Behaviours();
			foreach (var b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (var b in behaviours) Call(b, "Update");
			var now = new HashSet<(Collider, Collider)>();
			var colliders = Physics.Colliders();
			// Every pair of overlapping sphere colliders counts here, with no trigger flag or
			// Rigidbody needed as in Unity. Contacts are found after Update, not before it as in
			// Unity's physics step.
			foreach (var a in colliders)
				foreach (var b in colliders)
					if (a != b && a && b && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius && now.Add((a, b)) && !touching.Contains((a, b)))
						foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, "OnTriggerEnter", b);
			touching = now;
			foreach (var b in Behaviours()) Call(b, "LateUpdate");
		}

		static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;
		static List<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Live).ToList();

		/// <summary>
		/// Skips disabled behaviours for every message, OnTriggerEnter included; Unity sends
		/// trigger messages even to disabled MonoBehaviours.
		/// </summary>
		static void Call(MonoBehaviour b, string method, params object[] args)
		{
			if (Live(b))
				b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
		}
	}
}
