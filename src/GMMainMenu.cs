/*
 * Drives the main menu. A back stack of panels, with panelMenu always at the bottom, decides what
 * Escape does: close the top panel, or quit when only the menu is left. Start creates the music
 * object when MusicManager's flag is unset and fills in default sound and name preferences.
 * LoadScene stores the chosen type and the typed name before loading the game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GMMainMenu : MonoBehaviour {
	[SerializeField]
	private AudioSource sound_click;
	
	[SerializeField]
	private GameObject panelMenu;

	[SerializeField]
	private GameObject musicPrefabs;

	[SerializeField]
	private bool isStackShowMode;

	[SerializeField]
	private InputField inputPlayerName;

	private bool isLoaded;
	private List<GameObject> backStack = new List<GameObject>();

	private void Awake() {
		if (!isLoaded) {
			ScoreBoardHelper.Instance.CreateContainer();

			isLoaded = true;
		}
	}

	// Use this for initialization
	private void Start () {
		// The flag is kept on MusicManager.Instance, so a later Start skips creation while it
		// stays set.
		if (!MusicManager.Instance.isCreated) {
			Instantiate(musicPrefabs);
			MusicManager.Instance.isCreated = true;

			Debug.Log("LOL");
		}

		if (!PlayerPrefs.HasKey("soundOn")) {
			PlayerPrefs.SetInt("soundOn", 1);
		}

		if (!PlayerPrefs.HasKey("PlayerName")) {
			PlayerPrefs.SetString("PlayerName", String.Empty);
		}

		// The menu is the bottom entry, so a count of 1 means no panel is open.
		backStack.Add(panelMenu);
	}
	
	// Update is called once per frame
	private void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Whichever push ran last set isStackShowMode, and that choice selects how the top
			// panel is removed.
			if (backStack.Count == 1) {
				ExitGame();
				Debug.Log("Exit");
			}
			else if (backStack.Count > 1) {
				if (isStackShowMode) {
					PanelRemoveStackAndShow();
				}
				else {
					PanelRemoveStack();
				}
			}
		}
	}

	public void LoadScene(string type) {
		GameStateManager.Instance.typeGame = type;

		PlayerPrefs.SetString("PlayerName", inputPlayerName.text);
		SceneManager.LoadScene("MainGame");
	}

	public void ExitGame() {
		Application.Quit();
	}

	public void PanelAddStack(GameObject panel) {
		backStack.Add(panel);
		backStack[backStack.Count - 1].SetActive(true);

		// From the third entry up, the panel beneath is hidden; the menu stays visible under the
		// first panel.
		if (backStack.Count > 2) {
			backStack[backStack.Count - 2].SetActive(false);
		}
		else {
			// Only the panel right above the menu decides whether the menu is shown again.
			isStackShowMode = false;
		}
	}

	public void PanelAddStackAndHide(GameObject panel) {
		backStack.Add(panel);
		backStack[backStack.Count - 1].SetActive(true);

		// Always hides the entry beneath, menu included, and marks that removal must re-show it.
		if (backStack.Count > 1) {
			backStack[backStack.Count - 2].SetActive(false);
		}

		isStackShowMode = true;
	}

	public void PanelRemoveStack() {
		backStack[backStack.Count - 1].SetActive(false);
		backStack.RemoveAt(backStack.Count - 1);

		// The revealed entry is reactivated only if it is not the menu, which keeps its current
		// state.
		if (backStack.Count > 1) {
			backStack[backStack.Count - 1].SetActive(true);
		}
	}

	public void PanelRemoveStackAndShow() {
		backStack[backStack.Count - 1].SetActive(false);
		backStack.RemoveAt(backStack.Count - 1);
		backStack[backStack.Count - 1].SetActive(true);
	}

	public void ClearBackStack() {
		// Starting at 1 leaves the menu's active state as is; ClearBackStackAndShow then
		// reactivates it explicitly.
		for (int i = 1; i < backStack.Count; i++) {
			backStack[i].SetActive(false);
		}

		backStack.Clear();
		backStack.Add(panelMenu);
	}

	public void ClearBackStackAndShow() {
		for (int i = 1; i < backStack.Count; i++) {
			backStack[i].SetActive(false);
		}

		backStack.Clear();
		backStack.Add(panelMenu);

		backStack[backStack.Count - 1].SetActive(true);
	}

	public void SetPlayerInput() {
		inputPlayerName.text = PlayerPrefs.GetString("PlayerName");
	}
}
