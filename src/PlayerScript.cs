using UnityEngine;

/// <summary>
/// Moves the basket left and right with the Horizontal axis, over every column a number can fall
/// in, unless the game is paused.
/// </summary>
public class PlayerScript : MonoBehaviour {
	public static PlayerScript instance;

	[SerializeField]
	private float speed = 5f;

	private bool pause;

	private void Awake() {
		instance = this;
	}

	private void Update() {
		if (!pause) {
			float x = Mathf.Clamp(transform.position.x + Input.GetAxis("Horizontal") * speed * Time.deltaTime, -2.3f, 2.3f);
			transform.position = new Vector3(x, transform.position.y, transform.position.z);
		}
	}

	public void Pause() {
		pause = true;
	}

	public void Resume() {
		pause = false;
	}
}
