/// <summary>
/// Lazily created single instance holding the type-name strings and the selected typeGame, which
/// the menu sets and the game scene reads and switches.
/// </summary>
public class GameStateManager {
	private static GameStateManager _instance;

	public string ADDITION = "addition";
	public string SUBTRACTION = "subtraction";
	public string MULTIPLICATION = "multiplication";
	public string DIVISION = "division";
	public string ADD_SUB = "add_sub";
	public string MIX = "mix";

	public string typeGame = string.Empty;

	public static GameStateManager Instance {
		get {
			if (_instance == null) {
				_instance = new GameStateManager();
	 		}

	 		return _instance;
		}
	}
}
