using UnityEngine;

namespace MiniGameApp.Maze {
	public class Scorer : MonoBehaviour {
		private UnityEngine.UI.Text _text;
		// Use this for initialization
		void Start () {
			_text = GetComponent<UnityEngine.UI.Text>();
		}
		
		// Update is called once per frame
		void Update () {
			_text.text = "Cheese: " + MouseMazeController.instance.score.ToString();
		}
	}
}
