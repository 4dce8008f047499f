/*
 * Runs the arithmetic falling-answer game. For the chosen operation type it builds a growing list
 * of unique questions and shows the one for the current stage, while a coroutine keeps spawning
 * pooled falling objects labelled with the right answer or decoys. When the player hits one,
 * checkAnswer either scores it, advances the stage and appends another question, or takes a life
 * until game over. ChangeStage keeps each type's question list and stage across switches, while
 * score and lives are shared by all types. Opening a back-stack panel pauses spawning, the
 * background, the player and the falling objects, and clearing the stack restarts them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GMMainGame : MonoBehaviour {
	private static GMMainGame instance;

	[SerializeField]
	private Transform player;
	[SerializeField]
	private Transform fallingObjects;
	[SerializeField]
	private Transform scrollableTrans;
	[SerializeField]
	private Transform gameoverScore;
	[SerializeField]
	private Transform loadingOtherTypePanel;
	[SerializeField]
	private Image imgOtherType;
	[SerializeField]
	private Animator animGameOver;
	[SerializeField]
	private Animator animCorrect;
	[SerializeField]
	private Animator animWrong;
	[SerializeField]
	private AudioSource audioWrong;
	[SerializeField]
	private AudioSource audioCorrect;
	[SerializeField]
	private AudioSource audioGameover;
	/// <summary>
	/// Stages start at 1. The question for stage n sits at index n - 1 of its type's list, and
	/// GenerateAnswer also reads index n, so the list must stay at least one entry ahead of the
	/// stage.
	/// </summary>
	[SerializeField]
	private int currStage = 1;

	private string currType;
	public Sprite spAddition;
	public Sprite spSubtraction;
	public Sprite spMultiplication;
	public Sprite spDivision;

	public Sprite splive3;
	public Sprite splive2;
	public Sprite splive1;
	public Sprite splive0;

	/// <summary>
	/// Shown with the sprites for 3 down to 0; the game ends when this reaches exactly 0.
	/// </summary>
	private int currLife = 3;
	private int currScore;
	/// <summary>
	/// Result of the question currently shown; GenerateAnswer sets it and checkAnswer compares hits
	/// against it.
	/// </summary>
	private int currAnswer;
	
		/// <summary>
		/// Each type's stage is stored here while another type is played, so a type not yet played
		/// starts at stage 1.
		/// </summary>
		private int addStage = 1;	
		private int subStage = 1;
		private int mulStage = 1;
		private int divStage = 1;

	private ScrollableBackground scrollableBackground;
	private bool isLoaded;

	private List<GameObject> backStack = new List<GameObject>();
	/// <summary>
	/// Index 0 is addition, 1 subtraction, 2 multiplication and 3 division; Awake creates all four
	/// lists.
	/// </summary>
	private List<List<OperandOperatorModel>> byTypeOperations = new List<List<OperandOperatorModel>>();

	private void Awake() {
		if (!isLoaded) {
			instance = this;
			isLoaded = true;

			scrollableBackground = scrollableTrans.GetComponent<ScrollableBackground>();

			// Creates the four per-type lists in the index order that every branch below relies
			// on.
			for (int i = 0; i < 4; i++) {
				byTypeOperations.Add(new List<OperandOperatorModel>());
			}
		}
	}

	// Use this for initialization
	private void Start () {
		currType = GameStateManager.Instance.typeGame;
		setupCurrentTypeGame();
		
		setupCurrentStage();
		setupCurrentScores();
		setupCurrentLife();

		// Ten questions cover stages 1 to 10, and each correct answer adds one more. Starting from
		// stage 1, the count therefore stays currStage + 9, which keeps index currStage valid in
		// GenerateAnswer.
		if (currType == GameStateManager.Instance.ADDITION || currType == GameStateManager.Instance.SUBTRACTION) {
			for (int i = 0; i < 10; i++) {
				generateAddSubOperations();
			}
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			for (int i = 0; i < 10; i++) {
				generateMultiplicationOperations();
			}
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			for (int i = 0; i < 10; i++) {
				generateDivisionOperations();
			}
		}

		setupQuestionOperation();
		// Started by name so SetPause can stop it with StopCoroutine("GenerateAnswer"); a restart
		// begins the loop from the top.
		StartCoroutine("GenerateAnswer");
	}
	
	// Update is called once per frame
	private void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// With panels open, Escape only closes them and resumes play; otherwise the score is
			// saved before returning to the menu.
			if (backStack.Count > 0) {
				ClearBackStack();
			}
			else {
				SaveScore();
				LoadScene("MainMenu");
			}
		}
	}

	public void LoadScene(string strScene) {
		SceneManager.LoadScene(strScene);
	}

	public void PanelAddStack(GameObject panel) {
		backStack.Add(panel);
		backStack[backStack.Count - 1].SetActive(true);
		
		// The player is paused directly here as well as through SetPause, which also stops
		// spawning and the falling objects.
		PlayerScript.instance.Pause();
		SetPause(true);
	}

	public void SaveScore() {
		ScoreBoardHelper.Instance.PutToTopRank(PlayerPrefs.GetString("PlayerName"), currScore);
	}

	public void ClearBackStack() {
		// Hides every stacked panel before emptying the list, then resumes play, which starts the
		// spawning coroutine again.
		for (int i = 0; i < backStack.Count; i++) {
			backStack[i].SetActive(false);
		}

		backStack.Clear();

		PlayerScript.instance.Resume();
		SetPause(false);
	}

	private void setupCurrentTypeGame() {
		var typeImg = GameObject.Find("currType").GetComponent<Image>();

		if (currType == GameStateManager.Instance.ADDITION) {
			typeImg.sprite = spAddition;
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			typeImg.sprite = spSubtraction;
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			typeImg.sprite = spMultiplication;
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			typeImg.sprite = spDivision;
		}
	}

	/// <summary>
	/// Each pass recomputes the current and next-stage answers, so a stage change between spawns
	/// takes effect on the next object.
	/// </summary>
	private IEnumerator GenerateAnswer() {
		RangeNumbers rangeForRandom = null;
		int answerNextStage = 999;

		while (true) {
			OperandOperatorModel operation = null;

			if (currType == GameStateManager.Instance.ADDITION) {
				// The next stage's answer is mixed into the candidates as well. For example, with
				// addition questions (2, 3) and (4, 1), currAnswer is 5 and answerNextStage is 5.
				operation = byTypeOperations[0][currStage - 1];
				currAnswer = operation.getOperands()[0] + operation.getOperands()[1];

				operation = byTypeOperations[0][currStage];
				answerNextStage = operation.getOperands()[0] + operation.getOperands()[1];
			}
			else if (currType == GameStateManager.Instance.SUBTRACTION) {
				operation = byTypeOperations[1][currStage - 1];
				currAnswer = operation.getOperands()[0] - operation.getOperands()[1];
	
				operation = byTypeOperations[1][currStage];
				answerNextStage = operation.getOperands()[0] - operation.getOperands()[1];
			}
			else if (currType == GameStateManager.Instance.MULTIPLICATION) {
				operation = byTypeOperations[2][currStage - 1];
				currAnswer = operation.getOperands()[0] * operation.getOperands()[1];
	
				operation = byTypeOperations[2][currStage];
				answerNextStage = operation.getOperands()[0] * operation.getOperands()[1];
			}
			else if (currType == GameStateManager.Instance.DIVISION) {
				operation = byTypeOperations[3][currStage - 1];
				// The division is exact because divisionHelper builds the first operand as
				// quotient times divisor.
				currAnswer = operation.getOperands()[0] / operation.getOperands()[1];
			
				operation = byTypeOperations[3][currStage];
				answerNextStage = operation.getOperands()[0] / operation.getOperands()[1];
			}

			List<int> randomFallingAnswer = new List<int>();
			randomFallingAnswer.Add(currAnswer);
			// The int overload of Random.Range excludes its upper bound, so the offset is -1 or 0.
			// With currAnswer 7, this decoy is 6 or 7.
			randomFallingAnswer.Add(currAnswer + UnityEngine.Random.Range(-1, 1));
			randomFallingAnswer.Add(answerNextStage);
			randomFallingAnswer.Add(answerNextStage + UnityEngine.Random.Range(-1, 1));

			// Adds exactly one random distractor, redrawing until it differs from currAnswer.
			for (int i = 0; i < 1; i++) {
				int randomNum = -999;

				do {
					rangeForRandom = GetPossibleAnswer();
					// The result is assigned to an int, so the int overload runs and MaxRange
					// itself is never drawn.
					randomNum = UnityEngine.Random.Range(rangeForRandom.MinRange, rangeForRandom.MaxRange);
				} while (randomNum == currAnswer);

				randomFallingAnswer.Add(randomNum);
			}

			GameObject fallingObject = fallingObjects.GetComponent<GenericPooledObjects>().GetPooledObject();
			fallingObject.SetActive(true);

			rangeForRandom = GetRangeOfFallingSpeed();
			var fallingObj = fallingObject.GetComponent<FallingObject>();
			fallingObj.SetRangeOfSpeedFalling(rangeForRandom.MinRangef, rangeForRandom.MaxRangef);

			var textMesh = fallingObject.transform.FindChild("Text").GetComponent<TextMesh>();
			// One of the five candidates is picked uniformly. The correct value appears once or
			// twice among them, so it shows with probability 1/5 or 2/5.
			textMesh.text = randomFallingAnswer[UnityEngine.Random.Range(0, randomFallingAnswer.Count)].ToString();

			rangeForRandom = GetRangeOfSpawningAnswer();
			// The float overload includes both ends; in stages 1 to 15, for example, the next
			// spawn comes 1.5 to 1.6 seconds later.
			yield return new WaitForSeconds(UnityEngine.Random.Range(rangeForRandom.MinRangef, rangeForRandom.MaxRangef));
		}
	}

	/// <summary>
	/// Called with the number on the object the player hit; a correct hit advances the stage and a
	/// wrong one costs a life.
	/// </summary>
	public void checkAnswer(int hitAnswer) {
		if (hitAnswer == currAnswer) {
			if (PlayerPrefs.GetInt("soundOn") == 1) {
				audioCorrect.Play();
			}

			StartCoroutine(ShowHideAnim(animCorrect));
			// The award is read before currStage++, so it belongs to the stage just cleared.
			// Clearing stage 5 adds 5, and the label then shows +10 for stage 6.
			currScore += getCurrentToAddScore();
			currStage++;

			setupCurrentStage();
			setupCurrentScores();

			// Appends one question so the list stays one entry ahead of index currStage.
			if (currType == GameStateManager.Instance.ADDITION || currType == GameStateManager.Instance.SUBTRACTION) {
				generateAddSubOperations();
			}
			else if (currType == GameStateManager.Instance.MULTIPLICATION) {
				generateMultiplicationOperations();
			}
			else if (currType == GameStateManager.Instance.DIVISION) {
				generateDivisionOperations();
			}
			
			// Only the question text changes here; currAnswer is recomputed for the new stage when
			// GenerateAnswer next loops.
			setupQuestionOperation();
		}
		else {
			if (PlayerPrefs.GetInt("soundOn") == 1) {
				audioWrong.Play();
			}

			StartCoroutine(ShowHideAnim(animWrong));
			currLife--;
			
			setupCurrentLife();
		}

		// Lives drop only in the wrong branch. At 0 the score is saved, play is paused and the
		// game-over panel shows the final score.
		if (currLife == 0) {
			SaveScore();
			SetPause(true);

			if (PlayerPrefs.GetInt("soundOn") == 1) {
				audioGameover.Play();
			}
			
			gameoverScore.GetComponent<Text>().text = currScore.ToString();
			animGameOver.SetBool("ShowGameover", true);
		}
	}

	private IEnumerator ShowHideAnim(Animator anim) {
		// Shows the icon for one second of scaled time, then hides it.
		anim.SetBool("ShowIcon", true);
		yield return new WaitForSeconds(1.0f);
		anim.SetBool("ShowIcon", false);
	}

	private void SetPause(bool state) {
		if (state) {
			scrollableBackground.setStop();
			// Stopping by name matches the named StartCoroutine calls. Resuming starts a fresh run
			// rather than continuing the pending wait.
			StopCoroutine("GenerateAnswer");

			player.GetComponent<PlayerScript>().Pause();

			for (int i = 0; i < fallingObjects.childCount; i++) {
				// Tests the container's activity, then pauses the FallingObject on every child.
				if (fallingObjects.gameObject.activeInHierarchy) {
					fallingObjects.GetChild(i).GetComponent<FallingObject>().Pause();
				}
			}
		}
		else {
			scrollableBackground.setPlay();
			StartCoroutine("GenerateAnswer");

			player.GetComponent<PlayerScript>().Resume();

			for (int i = 0; i < fallingObjects.childCount; i++) {
				if (fallingObjects.gameObject.activeInHierarchy) {
					fallingObjects.GetChild(i).GetComponent<FallingObject>().Resume();
				}
			}
		}
	}

	private void setupQuestionOperation() {
		var textQuestion = new StringBuilder();
		
		if (currType == GameStateManager.Instance.ADDITION) {
			// Joins the operands with the type's symbol and prints a negative operand as is, so 5
			// and -3 give "5  +  -3".
			var addOperCurrStage = byTypeOperations[0][currStage - 1].getOperands();
			
			for (int i = 0; i < addOperCurrStage.Count; i++) {
				textQuestion.Append(addOperCurrStage[i]);
				
				if (i < addOperCurrStage.Count - 1) {
					textQuestion.Append("  +  ");
				}
			}
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			var subOperCurrStage = byTypeOperations[1][currStage - 1].getOperands();
			
			for (int i = 0; i < subOperCurrStage.Count; i++) {
				textQuestion.Append(subOperCurrStage[i]);
				
				if (i < subOperCurrStage.Count - 1) {
					textQuestion.Append("  -  ");
				}
			}
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			var mulOperCurrStage = byTypeOperations[2][currStage - 1].getOperands();
			
			for (int i = 0; i < mulOperCurrStage.Count; i++) {
				textQuestion.Append(mulOperCurrStage[i]);
				
				if (i < mulOperCurrStage.Count - 1) {
					textQuestion.Append("  ×  ");
				}
			}
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			var divOperCurrStage = byTypeOperations[3][currStage - 1].getOperands();
			
			for (int i = 0; i < divOperCurrStage.Count; i++) {
				textQuestion.Append(divOperCurrStage[i]);
				
				if (i < divOperCurrStage.Count - 1) {
					textQuestion.Append("  ÷  ");
				}
			}
		}

		var text = GameObject.Find("textQuestion").GetComponent<Text>();
		text.text = textQuestion.ToString();
	}

	private void setupCurrentStage() {
		var text = GameObject.Find("currStage").GetComponent<Text>();
		text.text = currStage.ToString();
	}

	private void setupCurrentScores() {
		var text = GameObject.Find("currScores").GetComponent<Text>();
		text.text = currScore.ToString();

		var textToAdd = GameObject.Find("currToAddScores").GetComponent<Text>();
		// Shows the award for the stage now being played.
		textToAdd.text = "+" + getCurrentToAddScore();
	}

	private void setupCurrentLife() {
		var imageLife = GameObject.Find("lives").GetComponent<Image>();

		// Any value outside 0 to 3 leaves the sprite unchanged.
		if (currLife == 3) {
			imageLife.sprite = splive3;
		}
		else if (currLife == 2) {
			imageLife.sprite = splive2;
		}
		else if (currLife == 1) {
			imageLife.sprite = splive1;
		}
		else if (currLife == 0) {
			imageLife.sprite = splive0;
		}
	}

	/// <summary>
	/// Tiers by currStage: 1-5 gives 5, 6-10 gives 10, 11-15 gives 20, 16-20 gives 30, 21-30 gives
	/// 50, 31-40 gives 75, 41-50 gives 100, 51-60 gives 125, 61-80 gives 150 and above 80 gives
	/// 200. Stage 0 or below gives 0.
	/// </summary>
	private int getCurrentToAddScore() {
		var currToAddScore = 0;

		if (currStage > 0 && currStage < 6) {
			currToAddScore = 5;
		}
		else if (currStage > 5 && currStage < 11) {
			currToAddScore = 10;
		}
		else if (currStage > 10 && currStage < 16) {
			currToAddScore = 20;
		}
		else if (currStage > 15 && currStage < 21) {
			currToAddScore = 30;
		}
		else if (currStage > 20 && currStage < 31) {
			currToAddScore = 50;
		}
		else if (currStage > 30 && currStage < 41) {
			currToAddScore = 75;
		}
		else if (currStage > 40 && currStage < 51) {
			currToAddScore = 100;
		}
		else if (currStage > 50 && currStage < 61) {
			currToAddScore = 125;
		}
		else if (currStage > 60 && currStage < 81) {
			currToAddScore = 150;
		}
		else if (currStage > 80) {
			currToAddScore = 200;
		}

		return currToAddScore;
	}

	private void generateAddSubOperations() {
		int currClassStage = -1;

		if (currType == GameStateManager.Instance.ADDITION) {
			// The new question will sit at index Count, so it serves stage Count + 1, and its
			// difficulty follows that stage rather than currStage. At Start, the tenth call builds
			// the question for stage 10.
			currClassStage = byTypeOperations[0].Count + 1;
			Debug.Log("Current Gen Add: " + currClassStage);
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			currClassStage = byTypeOperations[1].Count + 1;
			Debug.Log("Current Gen Sub: " + currClassStage);
		}

		// By stage: 1-15 uses single digits 0-9 with a sum within 20; 16-30 uses signed single
		// digits; 31-45 uses 0-99 with at most one two-digit operand and a sum within 50; 46-60
		// uses the signed version of that; 61 and up uses -99 to 99 with a sum within 100.
		if (currClassStage > 0 && currClassStage < 16) {
			addSubHelper(20, 0, 9, 0, true);
		}
		else if (currClassStage > 15 && currClassStage < 31) {
			addSubHelper(20, -9, 9, 1, false);
		}
		else if (currClassStage > 30 && currClassStage < 46) {
			addSubHelper(50, 0, 99, 2, true);
		}
		else if (currClassStage > 45 && currClassStage < 61) {
			addSubHelper(50, -99, 99, 3, false);
		}
		else if (currClassStage > 60) {
			addSubHelper(100, -99, 99, 4, false);
		}
	}

	private void generateMultiplicationOperations() {
		// Tiers cap the product at 30, 30, 50, 60 and 100, with operands 1-9, -9 to 9, 1-9, -15 to
		// 15 and -20 to 20.
		int currClassStage = byTypeOperations[2].Count + 1;
		Debug.Log("Current Gen Mul: " + currClassStage);

		if (currClassStage > 0 && currClassStage < 16) {
			multiplicationHelper(30, 1, 9);
		}
		else if (currClassStage > 15 && currClassStage < 31) {
			multiplicationHelper(30, -9, 9);
		}
		else if (currClassStage > 30 && currClassStage < 46) {
			multiplicationHelper(50, 1, 9);
		}
		else if (currClassStage > 45 && currClassStage < 61) {
			multiplicationHelper(60, -15, 15);
		}
		else if (currClassStage > 60) {
			multiplicationHelper(100, -20, 20);
		}
	}

	private void generateDivisionOperations() {
		int currClassStage = byTypeOperations[3].Count + 1;
		Debug.Log("Current Gen Div: " + currClassStage);

		// The arguments are the largest quotient, the largest dividend and the largest divisor for
		// the stage tier.
		if (currClassStage > 0 && currClassStage < 16) {
			divisionHelper(9, 30, 9);
		}
		else if (currClassStage > 15 && currClassStage < 31) {
			divisionHelper(9, 81, 9);
		}
		else if (currClassStage > 30 && currClassStage < 46) {
			divisionHelper(10, 100, 50);
		}
		else if (currClassStage > 45 && currClassStage < 61) {
			divisionHelper(50, 100, 100);
		}
		else if (currClassStage > 60) {
			divisionHelper(50, 200, 100);
		}
	}

	/// <summary>
	/// Keeps drawing pairs until one passes the bound and is not already in the current type's
	/// list, and only then appends it.
	/// </summary>
	private void addSubHelper(int maxAnswer, int minRange, int maxRange, int groupType, bool isRealNumberOnly) {
		var answer = 0;
		var firstNum = 0;
		var secondNum = 0;
		OperandOperatorModel operation = null;

		bool isExist = true;
		while (isExist) {
			List<int> operands = new List<int>();

			firstNum = generateOperand(minRange, maxRange);

			switch (groupType) {
			case 0:
			case 1:
			case 4:
				secondNum = generateOperand(minRange, maxRange);
				break;
			case 2:
				 // A first operand above 9 forces a single-digit second, so at most one operand
				 // has two digits.
				 if (firstNum > 9) {
					secondNum = generateOperand(0, 9);
				} 
				else {
					secondNum = generateOperand(minRange, maxRange);
				}

				break;
			case 3:
				// The signed counterpart: only a single-digit first operand may pair with a
				// full-range second.
				if (firstNum > -10 && firstNum < 10) {
					secondNum = generateOperand(minRange, maxRange);
				}
				else {
					secondNum = generateOperand(-9, 9);
				}
				break;
			}

			answer = firstNum + secondNum;

			// The bound is applied to the sum of the two operands. A rejected pair skips the
			// duplicate check, so isExist stays true and the loop draws again.
			if (Mathf.Abs(answer) > maxAnswer) {
				continue;
			}

			operands.Add(firstNum);
			operands.Add(secondNum);

			List<string> operators = new List<string>();
			operators.Add(currType);

			operation = new OperandOperatorModel(operands, operators);
			
			if (currType == GameStateManager.Instance.ADDITION) {
				// Duplicates are checked only within the current type's list.
				isExist = checkIfOperationExist(operation, byTypeOperations[0]);
			}
			else if (currType == GameStateManager.Instance.SUBTRACTION) {
				isExist = checkIfOperationExist(operation, byTypeOperations[1]);
			}
		}

		if (currType == GameStateManager.Instance.ADDITION) {
			byTypeOperations[0].Add(operation);
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			byTypeOperations[1].Add(operation);
		}
	}

	private void multiplicationHelper(int maxAnswer, int minRange, int maxRange) {
		var answer = 0;
		var firstNum = 0;
		var secondNum = 0;
		OperandOperatorModel operation = null;

		bool isExist = true;
		while (isExist) {
			List<int> operands = new List<int>();

			firstNum = generateOperand(minRange, maxRange);
			secondNum = generateOperand(minRange, maxRange);
			
			answer = firstNum * secondNum;

			// With multiplicationHelper(30, 1, 9), 4 × 8 = 32 is rejected and 4 × 7 = 28 is kept.
			if (Mathf.Abs(answer) > maxAnswer) {
				continue;
			}

			operands.Add(firstNum);
			operands.Add(secondNum);

			List<string> operators = new List<string>();
			operators.Add(currType);

			operation = new OperandOperatorModel(operands, operators);
			isExist = checkIfOperationExist(operation, byTypeOperations[2]);
		}

		byTypeOperations[2].Add(operation);
	}

	private void divisionHelper(int maxAnswer, int maxFirstNum, int maxSecondNum) {
		var answer = 0;
		var firstNum = 0;
		var secondNum = 0;
		OperandOperatorModel operation = null;

		// Builds from the quotient so the division is exact: it picks the answer, caps the divisor
		// so answer × divisor stays within maxFirstNum, and multiplies to get the dividend.
		var isExist = false;
		do {
			List<int> operands = new List<int>();

			answer = generateOperand(1, maxAnswer);

			// With (9, 30, 9) and answer 7, 30 / 7 = 4, so the divisor is 1-4 and the dividend at
			// most 28. With answer 2, 30 / 2 = 15 ≥ 9, so the cap stays 9.
			var tempMaxSecondNum = maxFirstNum / answer >= maxSecondNum ? 
				maxSecondNum : maxFirstNum / answer;
			secondNum = generateOperand(1, tempMaxSecondNum);

			firstNum = answer * secondNum;

			operands.Add(firstNum);
			operands.Add(secondNum);

			List<string> operators = new List<string>();
			operators.Add(currType);

			operation = new OperandOperatorModel(operands, operators);
			isExist = checkIfOperationExist(operation, byTypeOperations[3]);
			Debug.Log(isExist);
		} while (isExist);

		byTypeOperations[3].Add(operation);
	}

	/// <summary>
	/// Adding 1 makes maxOperand inclusive, since the int Random.Range excludes its upper bound.
	/// </summary>
	private int generateOperand(int minOperand, int maxOperand) {
		return UnityEngine.Random.Range(minOperand, maxOperand + 1);
	}

	private bool checkIfOperationExist(OperandOperatorModel operation, List<OperandOperatorModel> operations) {
		// Compares operands position by position, so 3 + 4 and 4 + 3 count as different questions.
		for (int i = 0; i < operations.Count; i++) {
			var count = 0;
			var operands1 = operations[i].getOperands();

			for (int j = 0; j < operands1.Count; j++) {
				if (operands1[j] == operation.getOperands()[j]) {
					count++;
				}
			}

			if (count == operands1.Count) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Stores the outgoing type's stage, switches the shared type and restores the incoming type's
	/// stage. currScore and currLife are left alone, so they carry across types.
	/// </summary>
	public void ChangeStage(string typeGame) {
		currType = GameStateManager.Instance.typeGame;

		if (currType == GameStateManager.Instance.ADDITION) {
			addStage = currStage;
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			subStage = currStage;
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			mulStage = currStage;
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			divStage = currStage;
		}
		
		GameStateManager.Instance.typeGame = typeGame;
		currType = GameStateManager.Instance.typeGame;

		if (currType == GameStateManager.Instance.ADDITION) {
			currStage = addStage;
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			currStage = subStage;
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			currStage = mulStage;
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			currStage = divStage;
		}

		// Deactivates every falling object so none from the previous type stays on screen.
		foreach (Transform child in fallingObjects) {
			child.gameObject.SetActive(false);
		}

		// Started by name; it ends with ClearBackStack, which resumes play.
		StartCoroutine("LoadingOtherStage");
	}

	private IEnumerator LoadingOtherStage() {
		if (currType == GameStateManager.Instance.ADDITION) {
			imgOtherType.sprite = spAddition;
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			imgOtherType.sprite = spSubtraction;
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			imgOtherType.sprite = spMultiplication;
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			imgOtherType.sprite = spDivision;
		}

		loadingOtherTypePanel.gameObject.SetActive(true);

		// Keeps the loading panel visible for 1.5 seconds of scaled time before the HUD is
		// refreshed.
		yield return new WaitForSeconds(1.5f);

		setupCurrentTypeGame();
		setupCurrentStage();
		setupCurrentScores();
		setupCurrentLife();

		if (currType == GameStateManager.Instance.ADDITION) {
			// Questions are generated only the first time a type is used. A returning type keeps
			// its list, so its saved stage still matches the indexes.
			if (byTypeOperations[0].Count == 0) {
				for (int i = 0; i < 10; i++) {
					generateAddSubOperations();
				}
			}
		}
		else if (currType == GameStateManager.Instance.SUBTRACTION) {
			if (byTypeOperations[1].Count == 0) {
				for (int i = 0; i < 10; i++) {
					generateAddSubOperations();
				}
			}
		}
		else if (currType == GameStateManager.Instance.MULTIPLICATION) {
			if (byTypeOperations[2].Count == 0) {
				for (int i = 0; i < 10; i++) {
					generateMultiplicationOperations();
				}
			}
		}
		else if (currType == GameStateManager.Instance.DIVISION) {
			if (byTypeOperations[3].Count == 0) {
				for (int i = 0; i < 10; i++) {
					generateDivisionOperations();
				}
			}
		}

		setupQuestionOperation();

		// Recentres the player horizontally, keeping its height and depth.
		player.position = new Vector3(0, player.position.y, player.position.z);
		loadingOtherTypePanel.gameObject.SetActive(false);

		// Hides the stacked panels, and SetPause(false) restarts spawning, the background, the
		// player and the falling objects.
		ClearBackStack();
	}

	#region related with stages
	/**
	* This method to get RangeNumbers object for return gennerated possible answer for falling object
	*/
	private RangeNumbers GetPossibleAnswer() {
		RangeNumbers objRange = null;

		// The distractor range depends on type and stage; the result stays null when currStage is
		// below 1 or currType is none of the four.
		if (currStage > 0 && currStage < 16) {
			if(currType == GameStateManager.Instance.ADDITION 
				|| currType == GameStateManager.Instance.SUBTRACTION) {
				objRange = new RangeNumbers(0,9);
			}

			if (currType == GameStateManager.Instance.MULTIPLICATION 
				|| currType == GameStateManager.Instance.DIVISION) {
				objRange = new RangeNumbers(1, 9);
			}
		}
		else if(currStage > 15 && currStage < 31) {
			if(currType == GameStateManager.Instance.ADDITION 
				|| currType == GameStateManager.Instance.SUBTRACTION
				|| currType == GameStateManager.Instance.MULTIPLICATION) {
				objRange = new RangeNumbers(-9, 9);
			}

			if (currType == GameStateManager.Instance.DIVISION) {
				objRange = new RangeNumbers(1, 9);
			}
		}
		else if(currStage > 30 && currStage < 46) {
			if(currType == GameStateManager.Instance.ADDITION 
				|| currType == GameStateManager.Instance.SUBTRACTION) {
				objRange = new RangeNumbers(0, 99);
			}

			if(currType == GameStateManager.Instance.MULTIPLICATION) {
				objRange = new RangeNumbers(1, 9);
			}

			if(currType == GameStateManager.Instance.DIVISION) {
				objRange = new RangeNumbers(1, 10);
			}
		}
		else if(currStage > 45 && currStage < 61) {
			if(currType == GameStateManager.Instance.ADDITION 
				|| currType == GameStateManager.Instance.SUBTRACTION) {
				objRange = new RangeNumbers(-99, 99);
			}

			if(currType == GameStateManager.Instance.MULTIPLICATION) {
				objRange = new RangeNumbers(-15, 15);
			}

			if(currType == GameStateManager.Instance.DIVISION) {
				objRange = new RangeNumbers(1, 50);
			}
		}
		else if(currStage > 60) {
			if(currType == GameStateManager.Instance.ADDITION 
				|| currType == GameStateManager.Instance.SUBTRACTION) {
				objRange = new RangeNumbers(-99, 99);
			}

			if(currType == GameStateManager.Instance.MULTIPLICATION) {
				objRange = new RangeNumbers(-20, 20);
			}

			if(currType == GameStateManager.Instance.DIVISION) {
				objRange = new RangeNumbers(1, 50);
			}
		}

		return objRange;
	}

	/**
	* This method to return range number obect of possible 
	*	spawning falling object in current stage
	*/
	private RangeNumbers GetRangeOfSpawningAnswer() {
		// The spawn delay shrinks by 0.1 seconds in each of the five stage tiers.
		if (currStage > 0 && currStage < 16) {
			return new RangeNumbers(1.5f, 1.6f);
		}
		else if (currStage > 15 && currStage < 31) {
			return new RangeNumbers(1.4f, 1.5f);
		}
		else if (currStage > 30 && currStage < 46) {
			return new RangeNumbers(1.3f, 1.4f);
		}
		else if (currStage > 45 && currStage < 61) {
			return new RangeNumbers(1.2f, 1.3f);
		}
		else if (currStage > 60) {
			return new RangeNumbers(1.1f, 1.2f);
		}

		return null;
	}

	/**
	* This method to return range number obect of possible 
	*	falling speed for object in current stage
	*/
	private RangeNumbers GetRangeOfFallingSpeed() {
		// The falling speed rises by 0.2 per tier, with an extra tier starting at stage 81.
		if (currStage > 0 && currStage < 16) {
			return new RangeNumbers(1.3f, 1.4f);
		}
		else if (currStage > 15 && currStage < 31) {
			return new RangeNumbers(1.5f, 1.6f);
		}
		else if (currStage > 30 && currStage < 46) {
			return new RangeNumbers(1.7f, 1.8f);
		}
		else if (currStage > 45 && currStage < 61) {
			return new RangeNumbers(1.9f, 2.0f);
		}
		else if (currStage > 60 && currStage < 81) {
			return new RangeNumbers(2.1f, 2.2f);
		}
		else if (currStage > 80) {
			return new RangeNumbers(2.3f, 2.4f);
		}

		return null;
	}
	#endregion
}
