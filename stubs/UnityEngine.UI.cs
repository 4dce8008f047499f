// Stand-in for Unity's UI components, written for this project: only the fields the scripts use.
// Nothing is drawn; the start prints them.
namespace UnityEngine.UI {
	public class Image : Component {
		public Sprite sprite;
	}

	public class Text : Component {
		public string text = string.Empty;
	}

	public class InputField : Component {
		public string text = string.Empty;
	}
}
