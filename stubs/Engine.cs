// Stand-in for the Unity engine, written for this project: the player loop that Unity itself runs.
// It loads scenes through the builders the start registers, sends the messages the scripts answer
// (Awake, OnEnable, Start, Update, OnCollisionEnter2D), runs coroutines and finds touching 2D boxes,
// in frames of a fixed 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<GameObject> kept = new List<GameObject>();
		private static List<Routine> routines = new List<Routine>();
		private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		private static bool loading;
		private static int frameCount;

		private class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public float wakeTime;
			public int frame;
		}

		/// <summary>Every object of the loaded scene and of DontDestroyOnLoad, inactive ones too, parents first.</summary>
		public static List<GameObject> All() {
			var all = new List<GameObject>();
			foreach (var root in kept) {
				AddTree(root.transform, all);
			}
			foreach (var root in roots) {
				AddTree(root.transform, all);
			}
			return all;
		}

		/// <summary>Takes an object out of the scene, as a prefab is: no messages, not found.</summary>
		public static GameObject Prefab(GameObject go) {
			roots.Remove(go);
			return go;
		}

		/// <summary>Runs frames for that much game time.</summary>
		public static void Run(float seconds) {
			// Unlike Unity, where each frame takes its measured time, every frame here is 0.02 s
			// of game time, so 1 s runs 50 frames.
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
				Frame();
			}
		}

		public static void Frame() {
			if (SceneManager.pending != null) {
				Load();
			}
			var behaviours = Behaviours();
			foreach (var behaviour in behaviours) {
				if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			Touch();
			foreach (var behaviour in behaviours) {
				if (behaviour.started && behaviour.gameObject.activeInHierarchy) {
					Send(behaviour, "Update");
				}
			}
			foreach (var routine in routines.ToArray()) {
				if (routine.frame < frameCount && Time.time + 0.0001f >= routine.wakeTime && routines.Contains(routine)) {
					Step(routine);
				}
			}
			frameCount++;
			Time.time += Time.deltaTime;
			Input.keyDown = KeyCode.None;
		}

		/// <summary>Empties the scene, DontDestroyOnLoad, time and input, for a test to begin anew.</summary>
		public static void Reset() {
			roots.Clear();
			kept.Clear();
			routines.Clear();
			contacts.Clear();
			SceneManager.pending = null;
			Time.time = 0;
			Input.keyDown = KeyCode.None;
			Input.horizontal = 0;
			Application.hasQuit = false;
		}

		private static void Load() {
			string name = SceneManager.pending;
			SceneManager.pending = null;
			roots.Clear();
			contacts.Clear();
			routines.RemoveAll(r => !IsLive(r.owner.gameObject));
			loading = true;
			SceneManager.builders[name]();
			loading = false;
			Console.WriteLine("scene: " + name + " loaded");
			foreach (var root in roots.ToArray()) {
				Activate(root);
			}
		}

		internal static void Activate(GameObject go) {
			if (loading || !go.activeInHierarchy || !IsLive(go)) {
				return;
			}
			foreach (var component in go.components.ToArray()) {
				if (component is MonoBehaviour behaviour) {
					if (!behaviour.awoken) {
						behaviour.awoken = true;
						Send(behaviour, "Awake");
					}
					Send(behaviour, "OnEnable");
				}
			}
			for (int i = 0; i < go.transform.childCount; i++) {
				Activate(go.transform.GetChild(i).gameObject);
			}
		}

		internal static GameObject Clone(GameObject original, Transform parent) {
			var copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.active = original.active;
			if (parent != null) {
				copy.transform.parent = parent;
			}
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.rotation = original.transform.rotation;
			foreach (var component in original.components) {
				if (component is Transform) {
					continue;
				}
				var clone = component.Copy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour) {
					behaviour.awoken = false;
					behaviour.started = false;
				}
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform) {
				Clone(child.gameObject, copy.transform);
			}
			return copy;
		}

		internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body) {
			var routine = new Routine { owner = owner, name = name, body = body };
			routines.Add(routine);
			Step(routine);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name) {
			routines.RemoveAll(r => r.owner == owner && r.name == name);
		}

		private static void Step(Routine routine) {
			if (!routine.body.MoveNext()) {
				routines.Remove(routine);
				return;
			}
			var wait = routine.body.Current as WaitForSeconds;
			routine.wakeTime = Time.time + (wait == null ? 0 : wait.seconds);
			routine.frame = frameCount;
		}

		private static void Touch() {
			var boxes = new List<BoxCollider2D>();
			foreach (var go in All()) {
				var box = go.GetComponent<BoxCollider2D>();
				if (box != null && go.activeInHierarchy) {
					boxes.Add(box);
				}
			}
			var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					Vector3 a = boxes[i].transform.position;
					Vector3 b = boxes[j].transform.position;
					// Boxes touch when their centres are closer than half their summed sizes on
					// both axes, with scale and rotation ignored. A pair counts without any
					// Rigidbody2D, unlike Unity, where a collision message needs one.
					if (Math.Abs(a.x - b.x) * 2 < boxes[i].size.x + boxes[j].size.x
						&& Math.Abs(a.y - b.y) * 2 < boxes[i].size.y + boxes[j].size.y) {
						touching.Add((boxes[i], boxes[j]));
					}
				}
			}
			foreach (var pair in touching) {
				if (!contacts.Contains(pair)) {
					Collide(pair.Item1.gameObject, pair.Item2.gameObject);
					Collide(pair.Item2.gameObject, pair.Item1.gameObject);
				}
			}
			contacts = touching;
		}

		private static void Collide(GameObject go, GameObject other) {
			foreach (var component in go.components.ToArray()) {
				if (component is MonoBehaviour behaviour && go.activeInHierarchy) {
					Send(behaviour, "OnCollisionEnter2D", new Collision2D { gameObject = other });
				}
			}
		}

		private static List<MonoBehaviour> Behaviours() {
			var behaviours = new List<MonoBehaviour>();
			foreach (var go in All()) {
				foreach (var component in go.components) {
					if (component is MonoBehaviour behaviour) {
						behaviours.Add(behaviour);
					}
				}
			}
			return behaviours;
		}

		private static void Send(MonoBehaviour behaviour, string message, params object[] args) {
			var method = behaviour.GetType().GetMethod(message, AnyInstance);
			if (method != null) {
				try {
					method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
				}
				catch (TargetInvocationException e) {
					// An exception from a script leaves the frame at once and reaches the caller
					// with its own stack trace, unlike Unity, which logs it and goes on with the
					// other scripts.
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}

		private static bool IsLive(GameObject go) {
			while (go.transform.parent != null) {
				go = go.transform.parent.gameObject;
			}
			return roots.Contains(go) || kept.Contains(go);
		}

		private static void AddTree(Transform transform, List<GameObject> all) {
			all.Add(transform.gameObject);
			foreach (Transform child in transform) {
				AddTree(child, all);
			}
		}
	}
}
