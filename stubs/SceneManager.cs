// Stand-in for Unity's scene loading, written for this project. A scene is built in code by the
// builder the start registers under its name; the swap happens when the next frame begins.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Stand-in only: the builder of each scene, by name.</summary>
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pending;

		public static void LoadScene(string sceneName) {
			pending = sceneName;
		}
	}
}
