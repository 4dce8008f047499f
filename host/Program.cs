// The start: it does the host's part that Unity does for the game. It builds the two scenes in code
// (what loading a scene file does), runs frames, takes typed commands for the player's clicks and
// keys, and prints the screen as text.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Order matters: preferences load before any scene so scripts see saved values, and builders
	/// are registered before LoadScene because Load looks the name up in them. LoadScene only
	/// queues the name, so the Frame after it builds MainMenu and sends Awake, OnEnable, Start and
	/// the first Update.
	/// </summary>
	public static void Main() {
		Console.OutputEncoding = Encoding.UTF8;
		PlayerPrefs.Load("playerprefs.txt");
		RegisterScenes();
		SceneManager.LoadScene("MainMenu");
		Engine.Frame();
		PrintScreen();

		string line;
		// Ends on Application.Quit or at the end of input; after a quit the screen is not printed
		// again.
		while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
			try {
				Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
				// A command's own frame may have queued a scene when a script called LoadScene
				// during it; without this extra frame the screen printed below would still show
				// the old scene.
				if (SceneManager.pending != null) {
					Engine.Frame();
				}
			}
			catch (Exception e) {
				// Any failure prints only its message and the session goes on: a missing command
				// word, an unknown object or an exception from a script.
				Console.WriteLine("error: " + e.Message);
			}
			if (!Application.hasQuit) {
				PrintScreen();
			}
		}
	}

	public static void RegisterScenes() {
		SceneManager.builders["MainMenu"] = BuildMainMenu;
		SceneManager.builders["MainGame"] = BuildMainGame;
	}

	private static void Command(string[] words) {
		if (words.Length == 0) {
			return;
		}
		switch (words[0]) {
		case "type":
			// Empty entries were dropped by the split, so the text is rejoined with single spaces:
			// "type F ab   cd" sets F's field to "ab cd", and "type F" alone empties it.
			ObjectNamed(words[1]).GetComponent<InputField>().text = words.Length > 2 ? string.Join(" ", words, 2, words.Length - 2) : string.Empty;
			Engine.Frame();
			break;
		case "click":
			Click(ObjectNamed(words[1]), words[2], words.Length > 3 ? words[3] : null);
			Engine.Frame();
			break;
		case "key":
			// Parsed case-insensitively, so "key escape" gives KeyCode.Escape; Frame clears
			// keyDown at its end, so the key counts as pressed for this one frame only.
			Input.keyDown = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
			Engine.Frame();
			break;
		case "hold":
			// Any word but "left" moves right. The axis stays at -1 or 1 for every frame of the
			// hold ("hold left 1" runs 50 frames of 0.02 s) and is reset to 0 afterwards so the
			// basket stops.
			Input.horizontal = words[1] == "left" ? -1 : 1;
			Engine.Run(float.Parse(words[2], CultureInfo.InvariantCulture));
			Input.horizontal = 0;
			break;
		case "wait":
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		default:
			Console.WriteLine("commands: type OBJECT TEXT | click OBJECT METHOD [ARG] | key escape | hold left|right SECONDS | wait SECONDS");
			break;
		}
	}

	/// <summary>What a button does: calls the public method of a script on the object.</summary>
	public static void Click(GameObject go, string method, string arg) {
		// Components are tried in the order they were added, Transform first, and the first with a
		// public instance method of that name is called. A method with no parameters gets no
		// argument, one taking a GameObject gets the object named by ARG, and any other gets ARG
		// as typed, or null when it is missing.
		foreach (var component in go.components) {
			var info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
			if (info != null) {
				var parameters = info.GetParameters();
				object value = arg;
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof(GameObject)) {
					value = ObjectNamed(arg);
				}
				info.Invoke(component, parameters.Length == 0 ? null : new[] { value });
				return;
			}
		}
		throw new ArgumentException(go.name + " has no method " + method);
	}

	/// <summary>The scene's object of that name, inactive ones too.</summary>
	public static GameObject ObjectNamed(string name) {
		// All lists DontDestroyOnLoad objects before the scene's objects and parents before
		// children, so with repeated names the first in that order wins; hidden panels are found
		// too, unlike GameObject.Find.
		var go = Engine.All().Find(g => g.name == name);
		if (go == null) {
			throw new ArgumentException("no object " + name);
		}
		return go;
	}

	/// <summary>
	/// One line per active object that has something to show: a panel marker, Text, InputField text
	/// in brackets, sprite name, a child Text label, a box's position, a Renderer's offset and the
	/// Animator flags set true.
	/// </summary>
	private static void PrintScreen() {
		Console.WriteLine("--- screen ---");
		foreach (var go in Engine.All()) {
			// A closed panel's children are inactive in the hierarchy too, so none of them print.
			if (!go.activeInHierarchy) {
				continue;
			}
			// The marker lets an open panel print even when it has no text or image of its own.
			var shown = new StringBuilder(go.name.StartsWith("Panel") ? " shown" : string.Empty);
			var text = go.GetComponent<Text>();
			if (text != null && text.text != string.Empty) {
				// Trailing line breaks are dropped and the rest become " | ", so "1\n2\n" prints
				// as "1 | 2".
				shown.Append(" \"" + text.text.TrimEnd('\n').Replace("\n", " | ") + "\"");
			}
			var field = go.GetComponent<InputField>();
			if (field != null) {
				shown.Append(" [" + field.text + "]");
			}
			var image = go.GetComponent<Image>();
			if (image != null) {
				shown.Append(" " + (image.sprite == null ? "(no sprite)" : image.sprite.name));
			}
			var box = go.GetComponent<BoxCollider2D>();
			var label = go.transform.FindChild("Text");
			// The player has a box but no Text child, so only its position prints; a falling
			// number prints its label, then its position.
			if (box != null && label != null) {
				shown.Append(" " + label.GetComponent<TextMesh>().text);
			}
			if (box != null) {
				shown.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00})", go.transform.position.x, go.transform.position.y));
			}
			var renderer = go.GetComponent<Renderer>();
			if (renderer != null) {
				shown.Append(" offset " + renderer.material.mainTextureOffset.x.ToString("0.000", CultureInfo.InvariantCulture));
			}
			var animator = go.GetComponent<Animator>();
			if (animator != null) {
				foreach (var flag in animator.flags) {
					if (flag.Value) {
						shown.Append(" " + flag.Key);
					}
				}
			}
			if (shown.Length > 0) {
				Console.WriteLine(go.name + ":" + shown);
			}
		}
	}

	/// <summary>
	/// Builds in code what the scene file holds; Set fills the private serialized fields as the
	/// inspector would.
	/// </summary>
	private static void BuildMainMenu() {
		var clickSound = new GameObject("ClickSound").AddComponent<AudioSource>();

		// Prefab takes Music out of the scene, so it gets no messages and neither Find nor the
		// screen sees it; only a copy made by Instantiate enters the scene, with the tag and
		// components copied.
		var music = Engine.Prefab(new GameObject("Music"));
		music.tag = "music_tag";
		music.AddComponent<AudioSource>();
		music.AddComponent<DontDestroy>();

		var panelMenu = new GameObject("PanelMenu");
		var panelPlay = Panel("PanelPlay");
		var inputPlayerName = Child(panelPlay, "InputPlayerName").AddComponent<InputField>();
		var panelScores = Panel("PanelScores");
		var board = panelScores.AddComponent<ScoreBoardScript>();
		Set(board, "textRanks", Child(panelScores, "textRanks").AddComponent<Text>());
		Set(board, "textNames", Child(panelScores, "textNames").AddComponent<Text>());
		Set(board, "textScores", Child(panelScores, "textScores").AddComponent<Text>());

		var menu = new GameObject("Menu");
		var mainMenu = menu.AddComponent<GMMainMenu>();
		Set(mainMenu, "sound_click", clickSound);
		Set(mainMenu, "panelMenu", panelMenu);
		Set(mainMenu, "musicPrefabs", music);
		Set(mainMenu, "inputPlayerName", inputPlayerName);
		menu.AddComponent<SoundOnClick>().clickSound = clickSound;
	}

	/// <summary>
	/// The sizes decide contacts: the player's 1.2 by 0.6 box at y -4 and a number's 0.8 by 0.8 box
	/// touch when their centres are less than 1.0 apart in x and 0.7 in y, so a number reaches the
	/// basket only below y -3.3.
	/// </summary>
	private static void BuildMainGame() {
		var player = new GameObject("Player");
		player.transform.position = new Vector3(0, -4, 0);
		player.AddComponent<PlayerScript>();
		player.AddComponent<BasketScript>();
		player.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.6f);

		var number = Engine.Prefab(new GameObject("FallingNumber"));
		number.tag = "falling_object";
		number.AddComponent<SpriteRenderer>();
		Set(number.AddComponent<FallingObject>(), "shapes", new[] { Sprite("circle"), Sprite("square"), Sprite("star") });
		number.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		Child(number, "Text").AddComponent<TextMesh>();
		var fallingObjects = new GameObject("FallingObjects");
		Set(fallingObjects.AddComponent<GenericPooledObjects>(), "pooledObject", number);

		var background = new GameObject("Background");
		background.AddComponent<Renderer>();
		background.AddComponent<ScrollableBackground>();

		Image("currType");
		Image("lives");
		Text("textQuestion");
		Text("currStage");
		Text("currScores");
		Text("currToAddScores");
		var gameOver = new GameObject("GameOver");
		var gameoverScore = Child(gameOver, "gameoverScore");
		gameoverScore.AddComponent<Text>();
		var panelLoading = Panel("PanelLoading");
		var imgOtherType = Child(panelLoading, "imgOtherType").AddComponent<Image>();

		var panelPause = Panel("PanelPause");
		var audioScript = panelPause.AddComponent<AudioScriptLevel>();
		audioScript.toggleOn = Sprite("toggle_on");
		audioScript.toggleOff = Sprite("toggle_off");
		Child(panelPause, "btn_music").AddComponent<Image>();
		Child(panelPause, "btn_sound").AddComponent<Image>();
		Panel("PanelChangeType");

		var gameManager = new GameObject("GameManager").AddComponent<GMMainGame>();
		Set(gameManager, "player", player.transform);
		Set(gameManager, "fallingObjects", fallingObjects.transform);
		Set(gameManager, "scrollableTrans", background.transform);
		Set(gameManager, "gameoverScore", gameoverScore.transform);
		Set(gameManager, "loadingOtherTypePanel", panelLoading.transform);
		Set(gameManager, "imgOtherType", imgOtherType);
		Set(gameManager, "animGameOver", gameOver.AddComponent<Animator>());
		Set(gameManager, "animCorrect", new GameObject("iconCorrect").AddComponent<Animator>());
		Set(gameManager, "animWrong", new GameObject("iconWrong").AddComponent<Animator>());
		Set(gameManager, "audioCorrect", new GameObject("CorrectSound").AddComponent<AudioSource>());
		Set(gameManager, "audioWrong", new GameObject("WrongSound").AddComponent<AudioSource>());
		Set(gameManager, "audioGameover", new GameObject("GameOverSound").AddComponent<AudioSource>());
		gameManager.spAddition = Sprite("icon_addition");
		gameManager.spSubtraction = Sprite("icon_subtraction");
		gameManager.spMultiplication = Sprite("icon_multiplication");
		gameManager.spDivision = Sprite("icon_division");
		gameManager.splive3 = Sprite("lives_3");
		gameManager.splive2 = Sprite("lives_2");
		gameManager.splive1 = Sprite("lives_1");
		gameManager.splive0 = Sprite("lives_0");
	}

	private static GameObject Child(GameObject parent, string name) {
		var child = new GameObject(name);
		// Setting the parent also takes the child out of the root list, so it is reached only
		// through its parent and is hidden whenever the parent is.
		child.transform.parent = parent.transform;
		return child;
	}

	private static GameObject Panel(string name) {
		var panel = new GameObject(name);
		// Hidden from the start, so scene loading sends its scripts no Awake or OnEnable until
		// SetActive(true) activates it.
		panel.SetActive(false);
		return panel;
	}

	private static void Image(string name) {
		new GameObject(name).AddComponent<Image>();
	}

	private static void Text(string name) {
		new GameObject(name).AddComponent<Text>();
	}

	private static Sprite Sprite(string name) {
		return new Sprite { name = name };
	}

	/// <summary>Sets a serialized field, as the editor does.</summary>
	private static void Set(object script, string field, object value) {
		// Private fields are included. A wrong field name makes GetField return null, and the call
		// then fails with a NullReferenceException.
		script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
	}
}
