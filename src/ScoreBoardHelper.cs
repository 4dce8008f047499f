using UnityEngine;
using System.Collections.Generic;

public class ScoreBoardHelper {
	private static ScoreBoardHelper instance;

	private string name;
	private int score;

	private string NAME_KEY = "namesKey";
	private string SCORE_KEY = "scoresKey";


	//Singleton for the ScoreBoardHelper
	public static ScoreBoardHelper Instance {
		get {
			if(instance == null)
				instance = new ScoreBoardHelper();
			return instance;
		}
	}
	public void CreateContainer()
	{
		//Initlize the name and score arrays.
		string[] names = new string[0];
		int[] scores = new int[0];
		
		// Each array is created only when its key is missing, so an existing board is kept.
		if(!PlayerPrefs.HasKey(NAME_KEY))
		{
			PlayerPrefsX.SetStringArray (NAME_KEY, names);
		}
		if(!PlayerPrefs.HasKey(SCORE_KEY))
		{
			PlayerPrefsX.SetIntArray(SCORE_KEY, scores);
		}
	}

	//Returns the high score by checking the score array
	public int GetHighScore(){
		int[] scores = PlayerPrefsX.GetIntArray (SCORE_KEY);
		// An empty board returns 0, which can't hide a stored score since only positive scores are
		// kept.
		int max = 0;
		for(int i = 0; i < scores.Length; i++)
		{
			if(scores[i] > max)
			{
				max = scores[i];
			}	
		}
		return max;
	}
	//Returns the player names as a string array
	public string[] GetNames(){
		return PlayerPrefsX.GetStringArray(NAME_KEY);
	}
	//Returns the scores as an int array
	public int[] GetScores(){
		return PlayerPrefsX.GetIntArray(SCORE_KEY);
	}
	//Store scores locally
	public void PutToTopRank(string name, int score)
	{
		// Zero and negative scores are never stored, so the board only ever holds positive values.
		if (score > 0){
			//Initialize both arrays
			int[] scores = PlayerPrefsX.GetIntArray(SCORE_KEY);
			string[] names = PlayerPrefsX.GetStringArray(NAME_KEY);
			
			//Convert to a list
			List<int> tmpScores = new List<int>();
			List<string> tmpNames = new List<string>();
			for(int i = 0; i < scores.Length; i++){
				tmpScores.Add(scores[i]);
				// Names are read at the score's index, so both arrays must be the same length;
				// this class always writes them as a pair.
				tmpNames.Add (names[i]);
			}
			//Append score
			tmpScores.Add(score);
			tmpNames.Add(name);
			
			//Brute force sorting the values (Not the fastest) 
			for (int i = 0; i < tmpScores.Count; i++)
			{
				for (int j = i + 1; j < tmpScores.Count; j++)
				{
					if (tmpScores[j] > tmpScores[i])
					{
						int scoreTmp = tmpScores[i];	//To remember values displaced in score array
						tmpScores[i] = tmpScores[j];
						tmpScores[j] = scoreTmp;
						
						string nameTmp = tmpNames[i];	//To remember values displaced in name array to keep it in sync
						tmpNames[i] = tmpNames[j];
						tmpNames[j] = nameTmp;
					}
				}
			}
			// Keep the ten best. With ten stored scores plus the new one, that makes eleven, and
			// the lowest after sorting is dropped.
			int len = tmpScores.Count > 10 ? 10 : tmpScores.Count;
			int[] newScores = new int[len];
			string[] newNames = new string[len];
			
			for(int i = 0; i < len; i++){
				newScores[i] = tmpScores[i];
				newNames[i] = tmpNames[i];
			}
			PlayerPrefsX.SetIntArray(SCORE_KEY, newScores);
			PlayerPrefsX.SetStringArray(NAME_KEY, newNames);
		}
	}
	//Removes all keys saved
	public void RemoveKeys(){
		PlayerPrefs.DeleteKey(NAME_KEY);
		PlayerPrefs.DeleteKey(SCORE_KEY);
	}

	
}
