using UnityEngine;

public class ScrollableBackground : MonoBehaviour {
	float offsetX;
	public float speed = 0.01f;
	private bool isRunning = true;

	// Use this for initialization
	void Start () {
	}



	// Update is called once per frame
	void Update () {
		if (isRunning) {
			// Offset grows by speed per second, so 0.01 moves the texture one full width in 100
			// seconds.
			offsetX += (Time.deltaTime * speed);
			Vector2 offset = new Vector2 (offsetX, 0);
			gameObject.GetComponent<Renderer> ().material.mainTextureOffset = offset;
		}
	}

	public void setPlay(){
		isRunning = true;
	}
	
	/// <summary>
	/// Stopping keeps offsetX, so setPlay resumes from the same position.
	/// </summary>
	public void setStop(){
		isRunning = false;
	}
}
