// A plain stand-in for the Unity engine, not the engine: only the members that src/ and example/ call,
// plus the engine's part (the scene, the frame loop, and input, time and screen as state the caller sets).
// Transforms only translate: no rotation, physics or rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public static class Mathf {
		public const float PI = (float) Math.PI;
		public static float Sin (float f) => (float) Math.Sin(f);
		public static float Abs (float f) => Math.Abs(f);
		/// <summary>
		/// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
		/// not throw.
		/// </summary>
		public static float Clamp (float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Screen {
		public static int width, height;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>
	/// The input of the coming frame, which the caller sets; mouse* is the left button.
	/// </summary>
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseHeld, mouseUp;
		public static HashSet<string> keysDown = new HashSet<string>();
		public static bool GetMouseButtonDown (int button) => button == 0 && mouseDown;
		public static bool GetMouseButton (int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonUp (int button) => button == 0 && mouseUp;
		public static bool GetKeyDown (string name) => keysDown.Contains(name);
	}

	public class Object {
		/// <summary>
		/// The copy gets a new Transform at the origin with scale one and no children, unlike
		/// Unity, which copies the original's transform values and its child objects.
		/// </summary>
		public static GameObject Instantiate (GameObject original) {
			var copy = new GameObject();
			foreach (var component in original.components) {
				var clone = (Component) component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			return copy;
		}

		public static Object[] FindObjectsOfType (Type type) {
			var found = Engine.scene.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
			var typed = Array.CreateInstance(type, found.Length);
			found.CopyTo(typed, 0);
			return (Object[]) typed;
		}

		public static Object FindObjectOfType (Type type) => FindObjectsOfType(type).FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponentInChildren<T> () where T : Component => gameObject.GetComponentInChildren<T>();

		public T GetComponentInParent<T> () where T : Component {
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<T>() is T found)
					return found;
			return null;
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Vector3 InverseTransformPoint (Vector3 point) => point - position;
	}

	public class GameObject {
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject () {
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// The Transform is not in the components list, so asking for a Transform gives null here,
		/// unlike Unity, which returns the object's Transform.
		/// </summary>
		public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T> () where T : Component {
			var found = GetComponent<T>();
			foreach (var child in Engine.scene)
				if (found == null && child.transform.parent == transform)
					found = child.GetComponentInChildren<T>();
			return found;
		}
	}

	/// <summary>
	/// The engine's part: the scene that every new GameObject joins, and the frame loop.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> scene = new List<GameObject>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		/// Calls Start once on each behaviour not yet started, then Update on each, as Unity calls them.
		public static void Frame () {
			var behaviours = scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (var behaviour in behaviours)
				if (started.Add(behaviour))
					Call(behaviour, "Start");
			foreach (var behaviour in behaviours)
				Call(behaviour, "Update");
		}

		public static void Clear () {
			scene.Clear();
			started.Clear();
		}

		static void Call (MonoBehaviour behaviour, string name) {
			var method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(behaviour, null);
		}
	}
}
