/*
 * Shows ARSimonSays.Score in a child Text, refreshing on each OnAddScore while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MiniGameApp.AR {
	public class ScoreUI : MonoBehaviour
	{
		private void OnEnable()
		{
			ARSimonSays.GetInstance().OnAddScore += UpdateScore;
		}

		private void OnDisable()
		{
			ARSimonSays.GetInstance().OnAddScore -= UpdateScore;
		}

		private void UpdateScore()
		{
			transform.GetComponentInChildren<Text>().text = ARSimonSays.GetInstance().Score.ToString();
		}

		/// <summary>
		/// Clears the sprite on every child Image and destroys those objects.
		/// </summary>
		private void OnDestroy()
		{
			Image[] _images = GetComponentsInChildren<Image>();
			for(int i = 0; i < _images.Length; i++)
			{
				_images[i].sprite = null;
				Destroy(_images[i].gameObject);
			}
		}
	}
}
