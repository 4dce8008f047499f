// Stand-in for the Unity engine, written for this project: the objects, components and value
// types that the game's scripts use, with only the members they (and the start) call. Nothing is
// drawn; sounds, logs and quitting are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	public class Object {
		public string name;

		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be copied here; a component passed in gives an
			// InvalidCastException, whereas Unity copies that component's object and returns the
			// copied component.
			var copy = Engine.Clone((GameObject)(Object)original, null);
			Engine.Activate(copy);
			return (T)(Object)copy;
		}

		public static void DontDestroyOnLoad(Object target) {
			var go = (GameObject)target;
			Engine.roots.Remove(go);
			Engine.kept.Add(go);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.roots.Add(this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Deactivating sends no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			active = value;
			if (value) {
				Engine.Activate(this);
			}
		}

		public T GetComponent<T>() where T : class {
			foreach (var component in components) {
				if (component is T found) {
					return found;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name) {
			return Engine.All().Find(g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return Engine.All().Find(g => g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class {
			return gameObject.GetComponent<T>();
		}

		internal Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				else {
					Engine.roots.Remove(gameObject);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				else {
					Engine.roots.Add(gameObject);
				}
			}
		}

		public Vector3 position {
			// World position is the sum of local positions up the chain; a parent's rotation and
			// scale are ignored here, unlike Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform FindChild(string name) {
			return children.Find(t => t.gameObject.name == name);
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			// relativeTo is ignored and the move is always along world axes, unlike Unity's
			// Space.Self, which follows the object's rotation.
			position = position + translation;
		}

		public void Rotate(Vector3 axis, float angle) {
			rotation = Quaternion.Euler(rotation.eulerAngles + axis * angle);
		}

		public IEnumerator GetEnumerator() {
			return children.GetEnumerator();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartRoutine(this, null, routine);
		}

		public void StartCoroutine(string methodName) {
			var method = GetType().GetMethod(methodName, Engine.AnyInstance);
			Engine.StartRoutine(this, methodName, (IEnumerator)method.Invoke(this, null));
		}

		public void StopCoroutine(string methodName) {
			Engine.StopRoutines(this, methodName);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color;
	}

	public class Material {
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}

	public class BoxCollider2D : Component {
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class AudioSource : Component {
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
			Console.WriteLine("sound: " + gameObject.name + " plays");
		}

		public void Stop() {
			isPlaying = false;
			Console.WriteLine("sound: " + gameObject.name + " stops");
		}
	}

	public class Animator : Component {
		internal Dictionary<string, bool> flags = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) {
			flags[name] = value;
		}

		public bool GetBool(string name) {
			return flags.TryGetValue(name, out bool value) && value;
		}
	}

	public enum Space {
		World,
		Self
	}

	public enum KeyCode {
		None,
		Escape
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 down {
			get { return new Vector2(0, -1); }
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
			t = Mathf.Clamp(t, 0, 1);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator *(Vector2 v, float d) {
			return new Vector2(v.x * d, v.y * d);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 forward {
			get { return new Vector3(0, 0, 1); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 v, float d) {
			return new Vector3(v.x * d, v.y * d, v.z * d);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler(Vector3 euler) {
			return new Quaternion { eulerAngles = euler };
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;
	}

	public static class ColorUtility {
		public static bool TryParseHtmlString(string htmlString, out Color color) {
			color = new Color { a = 1 };
			// Only the #RRGGBB form is read here; Unity also accepts #RGB, forms with alpha and
			// colour names.
			if (htmlString.Length != 7 || htmlString[0] != '#'
				|| !int.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, null, out int rgb)) {
				return false;
			}
			color.r = (rgb >> 16 & 255) / 255f;
			color.g = (rgb >> 8 & 255) / 255f;
			color.b = (rgb & 255) / 255f;
			return true;
		}
	}

	public static class Mathf {
		public static int Abs(int value) {
			return Math.Abs(value);
		}

		public static float Clamp(float value, float min, float max) {
			// Math.Clamp throws when min exceeds max, unlike Unity's Mathf.Clamp, which does not.
			return Math.Clamp(value, min, max);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return max > min ? random.Next(min, max) : min;
		}

		public static float Range(float min, float max) {
			return min + random.Next(0, 1000001) / 1000000f * (max - min);
		}
	}

	public static class Time {
		public static float deltaTime {
			// Fixed at 0.02 s here, unlike Unity, where it is the length of the last frame.
			get { return 0.02f; }
		}

		public static float time { get; internal set; }
	}

	public static class Input {
		/// <summary>Stand-in only: set by the start while a key or the Horizontal axis is held.</summary>
		public static KeyCode keyDown;
		public static float horizontal;

		public static bool GetKeyDown(KeyCode key) {
			return keyDown == key;
		}

		public static float GetAxis(string axisName) {
			// The held value is returned at once, without the smoothing that Unity's default
			// Horizontal axis applies.
			return axisName == "Horizontal" ? horizontal : 0;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine("log: " + message);
		}
	}

	public static class Application {
		/// <summary>Stand-in only: the start ends once this is set.</summary>
		public static bool hasQuit;

		public static void Quit() {
			hasQuit = true;
			Console.WriteLine("quit");
		}
	}
}
