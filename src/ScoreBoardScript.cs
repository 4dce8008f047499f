using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class ScoreBoardScript : MonoBehaviour {

	// These are the text boxes on the screen
	[SerializeField]private Text textRanks;
	[SerializeField]private Text textNames;
	[SerializeField]private Text textScores;

	private string[] names;
	private int [] scores;

	void Start (){
		names = ScoreBoardHelper.Instance.GetNames ();
		scores = ScoreBoardHelper.Instance.GetScores ();

		// Each entry goes on its own line in its column's text box
		StringBuilder rankbuilder = new StringBuilder ();
		StringBuilder namesbuilder = new StringBuilder ();
		StringBuilder scoresbuilder = new StringBuilder ();

		// Rank is the list position plus one, so the first entry shows 1. Scores are read by the
		// same index, so the scores array must be at least as long as names.
		for (int i = 0; i < names.Length; i++) {
			rankbuilder.Append((i + 1) + "\n");
			// An empty name shows "No Name" so the row still lines up with its rank and score.
			namesbuilder.Append((names [i] == string.Empty ? "No Name" : names [i]) + "\n");
			scoresbuilder.Append(scores [i].ToString () + "\n");
		}

		// set the text boxes
		textRanks.text = rankbuilder.ToString ();
		textNames.text = namesbuilder.ToString ();
		textScores.text = scoresbuilder.ToString ();
	}
}
