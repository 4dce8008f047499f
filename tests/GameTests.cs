/*
 * Plays the game end to end through its scenes and frames and checks what the player would see,
 * hear and keep. The constructor rebuilds the world before each test: it clears the engine and
 * preferences, re-registers the scenes, loads the main menu and runs one frame. The helpers find
 * objects by name, call their button methods, press Escape, and read each falling number's label
 * and the question. Catch drives the main play loop by steering one labelled number into the
 * basket. The engine, preferences, music manager and score board are shared across tests, so the
 * assembly attribute runs the tests one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the game, played through the start's scenes and the stand-in engine's frames. Each
/// test begins from empty preferences and a new run.
/// </summary>
public class GameTests {
	public GameTests() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		// MusicManager.Instance outlives each test, so its flag is cleared here. Without this, the
		// menu would not create the music object that StartOpensTheMenu expects to find exactly
		// once.
		MusicManager.Instance.isCreated = false;
		Program.RegisterScenes();
		SceneManager.LoadScene("MainMenu");
		// Without this frame the menu scene's objects would not be started, and the first
		// assertions would see no open panel or playing music.
		Engine.Frame();
	}

	private static GameObject Named(string name) {
		return Program.ObjectNamed(name);
	}

	private static string TextOf(string name) {
		return Named(name).GetComponent<Text>().text;
	}

	private static string SpriteOf(string name) {
		return Named(name).GetComponent<Image>().sprite.name;
	}

	/// <summary>
	/// The frame after the call lets the clicked method's effects show before the test reads them.
	/// </summary>
	private static void Click(string name, string method, string arg = null) {
		Program.Click(Named(name), method, arg);
		Engine.Frame();
	}

	private static void Escape() {
		Input.keyDown = KeyCode.Escape;
		Engine.Frame();
	}

	/// <summary>
	/// The name is typed before the scene loads, because the later score and input checks expect
	/// "Ann" to come back.
	/// </summary>
	private static void StartGame(string type) {
		Named("InputPlayerName").GetComponent<InputField>().text = "Ann";
		Click("Menu", "LoadScene", type);
	}

	/// <summary>
	/// Inactive pooled numbers are left out, so the count covers only numbers that are falling now.
	/// </summary>
	private static GameObject[] FallingNumbers() {
		return Engine.All().Where(g => g.tag == "falling_object" && g.activeInHierarchy).ToArray();
	}

	private static int Answer() {
		// The question reads as operand, operator, operand separated by two spaces. For example,
		// "12  ×  3" splits into 12, "×" and 3 and gives 36. Any operator that is not +, - or × is
		// treated as division with integer division.
		var parts = TextOf("textQuestion").Split("  ");
		int a = int.Parse(parts[0]), b = int.Parse(parts[2]);
		return parts[1] == "+" ? a + b : parts[1] == "-" ? a - b : parts[1] == "×" ? a * b : a / b;
	}

	/// <summary>
	/// Waits for a new number to fall, puts the older ones away so that none drops into the basket
	/// by itself, labels the new one and moves it onto the basket.
	/// </summary>
	private static void Catch(int label) {
		// Waiting 1.7 seconds is long enough for another number to come out of the pool; the pool
		// test waits the same time for reuse. Numbers fall from the top, so after sorting by
		// height the last one is the newest.
		Engine.Run(1.7f);
		var numbers = FallingNumbers().OrderBy(g => g.transform.position.y).ToArray();
		for (int i = 0; i < numbers.Length - 1; i++) {
			numbers[i].SetActive(false);
		}
		var number = numbers[numbers.Length - 1];
		number.transform.FindChild("Text").GetComponent<TextMesh>().text = label.ToString();
		// Placing the number on the basket and running one frame lets the catch be handled at
		// once.
		number.transform.position = Named("Player").transform.position;
		Engine.Frame();
	}

	[Fact]
	public void ScoreBoardKeepsTheTenBestPositiveScoresSortedWithTheirNames() {
		var board = ScoreBoardHelper.Instance;
		for (int i = 1; i <= 10; i++) {
			// Ten scores from 10 to 100 fill the board. The 55 then lands between 60 and 50 and
			// pushes 10 off the end. The 5 is below the tenth score of 20, and 0 and -3 are not
			// positive, so none of those three is kept. An empty name is stored as "".
			board.PutToTopRank("P" + i, i * 10);
		}
		board.PutToTopRank(string.Empty, 55);
		board.PutToTopRank("Low", 5);
		board.PutToTopRank("Zero", 0);
		board.PutToTopRank("Negative", -3);

		Assert.Equal(new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, board.GetScores());
		Assert.Equal(new[] { "P10", "P9", "P8", "P7", "P6", "", "P5", "P4", "P3", "P2" }, board.GetNames());
		Assert.Equal(100, board.GetHighScore());
		board.RemoveKeys();
		Assert.Equal(0, board.GetHighScore());
	}

	[Fact]
	public void StartOpensTheMenuWithOneMusicObjectForTheRun() {
		Assert.True(Named("PanelMenu").activeInHierarchy);
		Assert.True(GameObject.FindWithTag("music_tag").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("soundOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
		Assert.True(PlayerPrefs.HasKey("PlayerName"));

		StartGame("addition");
		Escape();
		// The second frame lets the menu scene finish loading, so the single music object shows it
		// was not duplicated by the reload.
		Engine.Frame();
		Assert.NotNull(GameObject.Find("Menu"));
		Assert.Single(Engine.All(), g => g.tag == "music_tag");
	}

	[Fact]
	public void MenuPanelsStackAndEscapeGoesBackThenQuits() {
		// PanelAddStack keeps the menu shown under the play panel. Adding the scores panel hides
		// play, and each Escape pops one panel. With nothing left to pop, Escape quits.
		Click("Menu", "PanelAddStack", "PanelPlay");
		Assert.True(Named("PanelPlay").activeSelf && Named("PanelMenu").activeSelf);
		Click("Menu", "PanelAddStack", "PanelScores");
		Assert.False(Named("PanelPlay").activeSelf);

		Escape();
		Assert.True(Named("PanelPlay").activeSelf && !Named("PanelScores").activeSelf);
		Escape();
		Assert.True(!Named("PanelPlay").activeSelf && Named("PanelMenu").activeSelf);
		Assert.False(Application.hasQuit);
		Click("Menu", "PanelAddStackAndHide", "PanelPlay");
		Click("Menu", "PanelAddStack", "PanelScores");
		Escape();
		Escape();
		Assert.True(Named("PanelMenu").activeSelf);
		Escape();
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void PlayShowsTheChosenOperationAndAWholeQuotient() {
		StartGame("division");
		Engine.Frame();

		Assert.Equal("icon_division", SpriteOf("currType"));
		Assert.Equal("lives_3", SpriteOf("lives"));
		Assert.Equal(new[] { "1", "0", "+5" }, new[] { TextOf("currStage"), TextOf("currScores"), TextOf("currToAddScores") });
		// Splitting on the spaced division sign leaves the two operands, and a zero remainder
		// shows the quotient is whole.
		var operands = TextOf("textQuestion").Split("  ÷  ").Select(int.Parse).ToArray();
		Assert.Equal(0, operands[0] % operands[1]);

		Escape();
		Engine.Frame();
		// SetPlayerInput fills the field with the name saved from the earlier game.
		Click("Menu", "SetPlayerInput");
		Assert.Equal("Ann", Named("InputPlayerName").GetComponent<InputField>().text);
	}

	[Fact]
	public void NumbersFallFromThePoolAndArePutAwayBelowTheScreen() {
		StartGame("addition");
		Engine.Run(5);

		var numbers = FallingNumbers();
		Assert.True(numbers.Length >= 3);
		// After five seconds at least three numbers are falling, all below y 6.5, each with a
		// whole-number label. The background has also scrolled past an offset of 0.04.
		Assert.All(numbers, n => Assert.True(n.transform.position.y < 6.5f));
		Assert.All(numbers, n => int.Parse(n.transform.FindChild("Text").GetComponent<TextMesh>().text));
		Assert.True(Named("Background").GetComponent<Renderer>().material.mainTextureOffset.x > 0.04f);

		int pooled = Named("FallingObjects").transform.childCount;
		// At y -5.99 the number is put away within one frame. It comes back after 1.7 seconds with
		// the child count unchanged, so it is reused from the pool and not created again.
		numbers[0].transform.position = new Vector3(2.3f, -5.99f, 0);
		Engine.Frame();
		Assert.False(numbers[0].activeSelf);
		Engine.Run(1.7f);
		Assert.True(numbers[0].activeSelf);
		Assert.Equal(pooled, Named("FallingObjects").transform.childCount);
	}

	[Fact]
	public void CatchingTheAnswerScoresAndAnotherTakesALife() {
		StartGame("addition");
		string question = TextOf("textQuestion");

		Catch(Answer());
		// A correct catch moves the stage from 1 to 2 and the score from 0 to 5.
		Assert.Equal(new[] { "2", "5" }, new[] { TextOf("currStage"), TextOf("currScores") });
		Assert.NotEqual(question, TextOf("textQuestion"));
		Assert.True(Named("iconCorrect").GetComponent<Animator>().GetBool("ShowIcon"));
		Assert.True(Named("CorrectSound").GetComponent<AudioSource>().isPlaying);

		// Adding 1000 makes sure the label cannot equal the answer, so the catch is wrong.
		Catch(Answer() + 1000);
		Assert.Equal("lives_2", SpriteOf("lives"));
		Assert.Equal("5", TextOf("currScores"));
		Assert.True(Named("WrongSound").GetComponent<AudioSource>().isPlaying);
		Engine.Run(0.5f);
		Assert.DoesNotContain(FallingNumbers(), n => n.transform.position.y < -3);
	}

	[Fact]
	public void TheBonusGrowsFromFiveToTenAtStageSix() {
		StartGame("multiplication");
		for (int i = 0; i < 5; i++) {
			Catch(Answer());
		}
		// Five correct catches at +5 each give 25 points and reach stage 6, where the bonus
		// becomes +10. One more catch brings the score to 35.
		Assert.Equal(new[] { "6", "25", "+10" }, new[] { TextOf("currStage"), TextOf("currScores"), TextOf("currToAddScores") });
		Catch(Answer());
		Assert.Equal("35", TextOf("currScores"));
	}

	[Fact]
	public void ThreeWrongCatchesEndTheGameAndSaveTheScore() {
		StartGame("subtraction");
		Catch(Answer());
		Catch(Answer() + 1000);
		Catch(Answer() + 1000);
		// Three lives start the game, so two wrong catches leave the game running and the third
		// ends it.
		Assert.False(Named("GameOver").GetComponent<Animator>().GetBool("ShowGameover"));
		Catch(Answer() + 1000);

		Assert.Equal("lives_0", SpriteOf("lives"));
		Assert.True(Named("GameOver").GetComponent<Animator>().GetBool("ShowGameover"));
		Assert.Equal("5", TextOf("gameoverScore"));
		Assert.True(Named("GameOverSound").GetComponent<AudioSource>().isPlaying);
		// The constructor emptied the preferences, so this game's 5 points for Ann are the only
		// entry on the board.
		Assert.Equal(new[] { "Ann" }, ScoreBoardHelper.Instance.GetNames());
		Assert.Equal(new[] { 5 }, ScoreBoardHelper.Instance.GetScores());
		Engine.Run(3);
		Assert.Empty(FallingNumbers());
	}

	[Fact]
	public void PauseStopsPlayAndEscapeLeavesWithTheScore() {
		StartGame("addition");
		Catch(Answer());
		Engine.Run(2);
		Click("GameManager", "PanelAddStack", "PanelPause");
		var number = FallingNumbers()[0];
		float y = number.transform.position.y;
		float offset = Named("Background").GetComponent<Renderer>().material.mainTextureOffset.x;
		int falling = FallingNumbers().Length;
		// Holding right while paused must not move the player, the numbers or the background.
		Input.horizontal = 1;
		Engine.Run(3);
		Input.horizontal = 0;
		Assert.Equal(y, number.transform.position.y);
		Assert.Equal(falling, FallingNumbers().Length);
		Assert.Equal(0, Named("Player").transform.position.x);
		Assert.Equal(offset, Named("Background").GetComponent<Renderer>().material.mainTextureOffset.x);

		Escape();
		Assert.False(Named("PanelPause").activeSelf);
		Engine.Run(0.5f);
		// After Escape closes the pause, the numbers fall again within half a second. The next
		// Escape leaves the game, and the score is saved on the way out.
		Assert.True(number.transform.position.y < y);

		Escape();
		Engine.Frame();
		Assert.NotNull(GameObject.Find("Menu"));
		Assert.Equal(new[] { 5 }, ScoreBoardHelper.Instance.GetScores());
	}

	[Fact]
	public void SwitchingOperationKeepsEachOperationsStageAndTheScore() {
		StartGame("addition");
		Catch(Answer());
		Click("GameManager", "PanelAddStack", "PanelChangeType");
		Click("GameManager", "ChangeStage", "multiplication");
		// Changing the operation clears the falling numbers and shows the loading panel with the
		// new operation's icon. Both panels close within 1.5 seconds.
		Assert.Empty(FallingNumbers());
		Assert.True(Named("PanelLoading").activeSelf);
		Assert.Equal("icon_multiplication", SpriteOf("imgOtherType"));

		Engine.Run(1.5f);
		Assert.False(Named("PanelLoading").activeSelf || Named("PanelChangeType").activeSelf);
		Assert.Contains("  ×  ", TextOf("textQuestion"));
		// Multiplication starts at its own stage 1, while the score of 5 carries over.
		Assert.Equal(new[] { "1", "5" }, new[] { TextOf("currStage"), TextOf("currScores") });
		Catch(Answer() + 1000);

		Click("GameManager", "PanelAddStack", "PanelChangeType");
		Click("GameManager", "ChangeStage", "addition");
		Engine.Run(1.5f);
		Assert.Contains("  +  ", TextOf("textQuestion"));
		// Addition comes back at stage 2, where it was left, and keeps the life lost during
		// multiplication.
		Assert.Equal(new[] { "2", "5", "lives_2" }, new[] { TextOf("currStage"), TextOf("currScores"), SpriteOf("lives") });
	}

	[Fact]
	public void ScoreBoardPanelShowsRanksNamesAndScores() {
		ScoreBoardHelper.Instance.PutToTopRank("Ann", 30);
		ScoreBoardHelper.Instance.PutToTopRank(string.Empty, 50);
		Click("Menu", "PanelAddStack", "PanelScores");

		Assert.Equal("1\n2\n", TextOf("textRanks"));
		// The entries are sorted by score, an empty name shows as "No Name", and every line ends
		// with a newline.
		Assert.Equal("No Name\nAnn\n", TextOf("textNames"));
		Assert.Equal("50\n30\n", TextOf("textScores"));
	}

	[Fact]
	public void MusicSwitchStopsAndPlaysTheMusic() {
		StartGame("addition");
		Click("GameManager", "PanelAddStack", "PanelPause");
		Assert.Equal(new[] { "toggle_on", "toggle_on" }, new[] { SpriteOf("btn_music"), SpriteOf("btn_sound") });
		var music = GameObject.FindWithTag("music_tag").GetComponent<AudioSource>();

		Click("PanelPause", "stateChangeMusicOnLevel");
		Assert.False(music.isPlaying);
		Assert.Equal("toggle_off", SpriteOf("btn_music"));
		// The music switch changes the music's playing state, the button sprite and the saved
		// preference together.
		Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
		Click("PanelPause", "stateChangeMusicOnLevel");
		Assert.True(music.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
	}

	[Fact]
	public void SoundSwitchSilencesTheGameSounds() {
		StartGame("addition");
		var correct = Named("CorrectSound").GetComponent<AudioSource>();
		Click("GameManager", "PanelAddStack", "PanelPause");
		Click("PanelPause", "stateChangeSoundOnLevel");
		Assert.Equal("toggle_off", SpriteOf("btn_sound"));
		// Clearing the panel stack closes the pause so play resumes before the catch.
		Click("GameManager", "ClearBackStack");
		Catch(Answer());
		Assert.False(correct.isPlaying);

		Click("GameManager", "PanelAddStack", "PanelPause");
		Click("PanelPause", "stateChangeSoundOnLevel");
		Click("GameManager", "ClearBackStack");
		Catch(Answer());
		Assert.True(correct.isPlaying);
	}
}
