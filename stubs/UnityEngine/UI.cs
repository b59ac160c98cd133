// Stand-in for the Unity engine: the UI widgets and scene loading that the game calls.
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
	}

	public class Button : MonoBehaviour { }

	public class Slider : MonoBehaviour {
		public float minValue = 0f;
		public float maxValue = 1f;
		float current;
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
		public float normalizedValue {
			set { this.value = minValue + Mathf.Clamp01(value) * (maxValue - minValue); }
		}
	}

	public class Dropdown : MonoBehaviour {
		public int value;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// There are no scenes here: each name asked for is recorded.
		public static readonly List<string> requestedScenes = new List<string>();
		public static void LoadScene(string sceneName) { requestedScenes.Add(sceneName); }
	}
}
