// A plain stand-in of the Unity engine's members that the scripts call, with a frame loop: not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y){this.x = x; this.y = y;}
		public static readonly Vector2 zero;
		public float magnitude{get{return (float)Math.Sqrt(x * x + y * y);}}
		/// <summary>
		/// A zero vector gives NaN components here; Unity's normalized returns the zero vector
		/// instead.
		/// </summary>
		public Vector2 normalized{get{return this * (1 / magnitude);}}
		public static Vector2 operator +(Vector2 a, Vector2 b){return new Vector2(a.x + b.x, a.y + b.y);}
		public static Vector2 operator -(Vector2 a, Vector2 b){return new Vector2(a.x - b.x, a.y - b.y);}
		public static Vector2 operator *(Vector2 a, float d){return new Vector2(a.x * d, a.y * d);}
		public static float Distance(Vector2 a, Vector2 b){return (a - b).magnitude;}
		public static bool operator ==(Vector2 a, Vector2 b){return Distance(a, b) < 1e-5f;}
		public static bool operator !=(Vector2 a, Vector2 b){return !(a == b);}
		public static implicit operator Vector3(Vector2 v){return new Vector3(v.x, v.y, 0);}
		public static implicit operator Vector2(Vector3 v){return new Vector2(v.x, v.y);}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z){this.x = x; this.y = y; this.z = z;}
		public static Vector3 operator +(Vector3 a, Vector3 b){return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);}
		public static Vector3 operator -(Vector3 a, Vector3 b){return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);}
		public static Vector3 operator *(Vector3 a, float d){return new Vector3(a.x * d, a.y * d, a.z * d);}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t){return a + (b - a) * Mathf.Clamp01(t);}
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity;
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height){this.x = x; this.y = y; this.width = width; this.height = height;}
		public Vector2 center{get{return new Vector2(x + width / 2, y + height / 2);}}
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax){return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;
		static bool Alive(Object o){return !(o is null) && !o.destroyed;}
		public static bool operator ==(Object a, Object b){return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);}
		public static bool operator !=(Object a, Object b){return !(a == b);}
		/// <summary>
		/// This copies only the name and position, with no components, whereas Unity clones the
		/// whole object.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = new GameObject(original.name);
			copy.transform.position = position;
			return copy;
		}
		/// <summary>
		/// The object and its components are marked destroyed at once; Unity delays destruction
		/// until the end of the frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			o.destroyed = true;
			if(o is GameObject g && Engine.objects.Remove(g))foreach(var c in g.Components)Destroy(c);
		}
		public static T FindObjectOfType<T>() where T : Component
		{
			return Engine.objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new();
		public Transform transform{get; private set;}
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Engine.objects.Add(this);
			foreach(var type in types.Contains(typeof(RectTransform)) ? types : types.Prepend(typeof(Transform)))
			{
				var c = (Component)Activator.CreateInstance(type);
				c.gameObject = this;
				components.Add(c);
			}
			transform = GetComponent<Transform>();
		}
		public T GetComponent<T>() where T : Component{return components.OfType<T>().FirstOrDefault();}
		internal IEnumerable<Component> Components{get{return components;}}
		public static GameObject Find(string name){return Engine.objects.FirstOrDefault(g => g.name == name);}
	}

	public class Component : Object
	{
		/// <summary>
		/// This throws InvalidOperationException once the component is destroyed, where Unity
		/// throws MissingReferenceException.
		/// </summary>
		public GameObject gameObject{get{return destroyed ? throw new InvalidOperationException(GetType().Name + " is destroyed") : field;} internal set;}
		public Transform transform{get{return gameObject.transform;}}
		public AudioSource audio{get{return GetComponent<AudioSource>();}}
		public T GetComponent<T>() where T : Component{return gameObject.GetComponent<T>();}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine){Engine.Run(this, routine);}
	}

	public class Transform : Component
	{
		Vector3 local;
		float localAngle;
		readonly List<Transform> children = new();
		public Transform parent{get; private set;}
		float angle{get{return localAngle + (parent == null ? 0 : parent.angle);}}
		public Vector3 position
		{
			get{return parent == null ? local : parent.position + Turn(local, parent.angle);}
			set{local = parent == null ? value : Turn(value - parent.position, -parent.angle);}
		}
		static Vector3 Turn(Vector3 v, float degrees)
		{
			float r = degrees * Mathf.Deg2Rad, c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
		public void SetParent(Transform p)
		{
			Vector3 world = position;
			float worldAngle = angle;
			if(parent != null)parent.children.Remove(this);
			parent = p;
			if(p != null)p.children.Add(this);
			position = world;
			localAngle = worldAngle - (p == null ? 0 : p.angle);
		}
		public Transform FindChild(string name){return children.FirstOrDefault(c => c.gameObject.name == name);}
		/// <summary>
		/// Only the z angle is applied and x and y are ignored, unlike Unity.
		/// </summary>
		public void Rotate(float x, float y, float z){localAngle += z;}
	}

	public class RectTransform : Transform
	{
		public Rect rect;
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale = 1;
		public Vector2 velocity;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;
		/// <summary>
		/// Returns the first camera found, whatever its tag; Unity's Camera.main needs the
		/// MainCamera tag.
		/// </summary>
		public static Camera main{get{return FindObjectOfType<Camera>();}}
		public float aspect{get{return (float)Screen.width / Screen.height;}}
		Vector2 view{get{return new Vector2(orthographicSize * 2 * aspect, orthographicSize * 2);}}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x / view.x + 0.5f, d.y / view.y + 0.5f, d.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			return transform.position + new Vector3((p.x - 0.5f) * view.x, (p.y - 0.5f) * view.y, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}
	}

	public class Sprite : Object{}
	public class AudioClip : Object{}
	public class SpriteRenderer : Component{public Sprite sprite;}
	public class CanvasGroup : Component{public float alpha = 1;}

	public class AudioSource : Component
	{
		/// <summary>
		/// Prints the clip name instead of playing the sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip){Console.WriteLine("[sound] " + clip.name);}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values are held in memory only and are lost when the process ends; Unity keeps them
		/// between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new();
		public static int GetInt(string key, int defaultValue = 0){return values.TryGetValue(key, out var v) ? (int)v : defaultValue;}
		public static void SetInt(string key, int value){values[key] = value;}
		public static string GetString(string key){return values.TryGetValue(key, out var v) ? (string)v : "";}
		public static void SetString(string key, string value){values[key] = value;}
		public static void DeleteAll(){values.Clear();}
	}

	public enum KeyCode{Escape, Mouse0}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new();
		// Not Unity: the key is down during the next frame.
		public static void Press(KeyCode key){down.Add(key);}
		public static bool GetKeyDown(KeyCode key){return down.Contains(key);}
		public static bool GetMouseButtonDown(int button){return down.Contains(KeyCode.Mouse0 + button);}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool isPlaying = true;
	}

	public static class Debug
	{
		public static void Log(object message){Console.WriteLine(message);}
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end){}
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed){random = new System.Random(seed);}
		public static float value{get{return (float)random.NextDouble();}}
		public static int Range(int min, int max){return random.Next(min, max);}
		public static float Range(float min, float max){return min + value * (max - min);}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public static int RoundToInt(float f){return (int)Math.Round(f);}
		public static float Clamp01(float f){return Math.Clamp(f, 0, 1);}
		public static float Min(float a, float b){return Math.Min(a, b);}
		public static float Max(float a, float b){return Math.Max(a, b);}
	}

	public static class Time
	{
		public static float deltaTime{get; internal set;}
		/// <summary>
		/// Equals deltaTime here, with none of Unity's smoothing.
		/// </summary>
		public static float smoothDeltaTime{get{return deltaTime;}}
		public static float time{get; internal set;}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280×720, while Unity reports the real screen.
		/// </summary>
		public const int width = 1280, height = 720;
	}

	public class YieldInstruction
	{
		internal Func<bool> waiting = () => false;
	}

	public class WaitForSeconds : YieldInstruction
	{
		public WaitForSeconds(float seconds)
		{
			float end = Time.time + seconds;
			waiting = () => Time.time < end;
		}
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height){}
	}

	// Not Unity: the frame loop that the engine would run.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new();
		static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
		internal static readonly List<Func<bool>> tweens = new();

		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			if(routine.MoveNext())routines.Add((owner, routine));
		}

		/// <summary>
		/// Unlike Unity, Awake runs at the first Step after an object is created, and bodies move
		/// after Update, coroutines and tweens, without collisions, instead of in fixed steps
		/// before Update.
		/// </summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			var behaviours = objects.SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();
			foreach(var b in behaviours.Where(b => !b.awoken)){b.awoken = true; Call(b, "Awake");}
			foreach(var b in behaviours.Where(b => !b.started)){b.started = true; Call(b, "Start");}
			foreach(var b in behaviours)Call(b, "Update");
			foreach(var r in routines.ToList())
			{
				var wait = r.routine.Current as YieldInstruction;
				if(r.owner.destroyed || (wait == null || !wait.waiting()) && !r.routine.MoveNext())routines.Remove(r);
			}
			tweens.RemoveAll(t => !t());
			foreach(var body in objects.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
			{
				body.velocity = body.velocity + Physics2D.gravity * (body.gravityScale * dt);
				body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
			}
			Input.down.Clear();
		}

		static void Call(MonoBehaviour b, string method)
		{
			if(!b.destroyed)b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
		}

		public static void Reset()
		{
			foreach(var g in objects.ToList())Object.Destroy(g);
			routines.Clear();
			tweens.Clear();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}
}
