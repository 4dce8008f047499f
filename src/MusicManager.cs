/// <summary>
/// Plain singleton created on first access, like GameStateManager, so isCreated survives scene
/// loads and the music object is made only once per run.
/// </summary>
public class MusicManager {
	private static MusicManager _instance;

	public bool isCreated;

	public static MusicManager Instance {
		get {
			if (_instance == null) {
				_instance = new MusicManager();
			}

			return _instance;
		}
	}
}
