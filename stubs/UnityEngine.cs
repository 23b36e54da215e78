// A plain stand-in for the Unity engine: what src/ calls, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> scene = new();
		internal static List<Routine> routines = new();
		internal static HashSet<GameObject> doomed = new();
		static int frames;

		public static void Clear()
		{
			scene.Clear();
			routines.Clear();
			frames = 0;
		}

		// Start on each new script, then Update on each, then the routines due; what was destroyed goes last.
		public static void Frame()
		{
			Time.time = ++frames * Time.deltaTime;
			var all = scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
			// Start is the first call a script gets here: this stub never calls Awake, unlike
			// Unity, which calls it when the object is created.
			foreach (var b in all.Where(b => !b.begun))
			{
				b.begun = true;
				b.Call("Start");
			}
			foreach (var b in all)
				b.Call("Update");
			// The margin absorbs float rounding.
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && Time.time + 1e-4f >= r.due)
					r.Step();
			scene.RemoveAll(doomed.Contains);
			routines.RemoveAll(r => doomed.Contains(r.owner.gameObject));
			doomed.Clear();
			Input.buttonDown = -1;
		}
	}

	record Routine(MonoBehaviour owner, string name, IEnumerator e)
	{
		public float due;

		public void Step()
		{
			// Each yielded value must be a WaitForSeconds. A yield of null throws here, unlike
			// Unity, which waits one frame.
			if (e.MoveNext())
				due = Time.time + ((WaitForSeconds)e.Current).seconds;
			else
				Engine.routines.Remove(this);
		}
	}

	public class GameObject
	{
		public string tag;
		public bool activeSelf = true;
		public List<Component> components = new();

		public GameObject()
		{
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform => GetComponent<Transform>();
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public void SetActive(bool value) => activeSelf = value;
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => o.activeSelf && o.tag == tag).ToArray();
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string name, object value = null)
		{
			foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToArray())
				b.Call(name, value);
		}

		// For Instantiate: its own mesh and material.
		internal Component Copy(GameObject owner)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			if (c is MeshFilter f)
				f.mesh = f.mesh with { };
			if (c is Renderer r)
				r.material = r.material with { };
			return c;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool begun;

		internal object Call(string name, object value = null)
		{
			var m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(this, value == null ? null : new[] { value });
		}

		public void StartCoroutine(string name, object value = null)
		{
			var r = new Routine(this, name, (IEnumerator)Call(name, value));
			Engine.routines.Add(r);
			r.Step();
		}

		public void StopCoroutine(string name) => Engine.routines.RemoveAll(r => r.owner == this && r.name == name);
		public static void Destroy(GameObject o) => Engine.doomed.Add(o);

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var o = new GameObject { tag = original.tag };
			o.components = original.components.Select(c => c.Copy(o)).ToList();
			o.transform.position = position;
			o.transform.rotation = rotation;
			return o;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		// Degrees about z, then x, then y.
		public void Rotate(Vector3 e) => rotation = (N.Quaternion)rotation * N.Quaternion.CreateFromYawPitchRoll(e.y * MathF.PI / 180, e.x * MathF.PI / 180, e.z * MathF.PI / 180);
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
	}

	public record struct Quaternion(float x, float y, float z, float w)
	{
		public static Quaternion identity => new(0, 0, 0, 1);
		public static implicit operator N.Quaternion(Quaternion q) => new(q.x, q.y, q.z, q.w);
		public static implicit operator Quaternion(N.Quaternion q) => new(q.X, q.Y, q.Z, q.W);
	}

	public record struct Color(float r, float g, float b)
	{
		public static Color white => new(1, 1, 1);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t);
		}
	}

	public record Mesh
	{
		Vector3[] v;
		public Vector3[] vertices { get => (Vector3[])v.Clone(); set => v = (Vector3[])value.Clone(); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which recomputes the normals from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component { public Mesh mesh; }
	public record Material { public Color color; }
	public class Renderer : Component { public Material material = new(); }

	public class AudioSource : Component
	{
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true once set here, unlike Unity, where it turns false when the clip
		/// ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	// A sphere of radius 0.5.
	public class Collider : Component { }

	public record struct Ray(Vector3 origin, Vector3 direction);
	public struct RaycastHit { public Collider collider; }

	// A 60 degree vertical field; pixels count from the bottom left.
	public class Camera : Component
	{
		public static Camera main;
		public Color backgroundColor;
		static readonly float perPixel = MathF.Tan(MathF.PI / 6) / (Screen.height / 2);

		public Ray ScreenPointToRay(Vector3 p)
		{
			var d = new N.Vector3((p.x - Screen.width / 2) * perPixel, (p.y - Screen.height / 2) * perPixel, 1);
			return new(transform.position, N.Vector3.Normalize(N.Vector3.Transform(d, transform.rotation)));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = N.Vector3.Transform(N.Vector3.Subtract(p, transform.position), N.Quaternion.Conjugate(transform.rotation));
			return new(Screen.width / 2 + l.X / l.Z / perPixel, Screen.height / 2 + l.Y / l.Z / perPixel, l.Z);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = default;
			// Colliders on inactive objects are hit too, unlike Unity, which skips them.
			foreach (var c in Engine.scene.Select(o => o.GetComponent<Collider>()).Where(c => c != null))
			{
				var oc = N.Vector3.Subtract(c.transform.position, ray.origin);
				float t = N.Vector3.Dot(oc, ray.direction), d2 = oc.LengthSquared() - t * t;
				t -= MathF.Sqrt(0.25f - d2);
				if (d2 <= 0.25f && t >= 0 && t <= distance)
				{
					distance = t;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	public static class Random
	{
		public static float value => System.Random.Shared.NextSingle();
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
		public static float Range(float a, float b) => a + (b - a) * value;
	}

	public static class Mathf
	{
		public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
		public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed here, so each Frame moves time on by exactly 1/60 s, unlike Unity, where the frame
		/// time varies.
		/// </summary>
		public const float deltaTime = 1 / 60f;
		public static float time;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static int buttonDown = -1;
		public static bool GetMouseButtonDown(int button) => button == buttonDown;
	}

	public static class Screen { public const int width = 800, height = 600; }

	public record WaitForSeconds(float seconds);
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
}
