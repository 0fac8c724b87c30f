/*
 * A post-game panel that scales in when the game ends and scales out on setup or exit. panelType
 * chooses between showing the rounds won and the coins earned.
 */
using UnityEngine;

namespace MiniGameApp.AR
{
	public class PostGameUI : MonoBehaviour
	{
		public enum PanelType
		{
			Score,
			BestScore
		}

		public AnimationCurve tweenCurve;

		private const float TWEEN_DURATION = 0.3f;

		private Vector3 _originalScale;

		public PanelType panelType;
		/// <summary>
		/// Needs the ARSimonSays singleton, so its Awake must already have run.
		/// </summary>
		private void Start()
		{
			ARSimonSays.GetInstance().OnEndSimonSays += UpdateText;
			ARSimonSays.GetInstance().OnEndSimonSays += Show;
			ARSimonSays.GetInstance().OnSetupSimonSays += Hide;
			ARSimonSays.GetInstance().OnExitSimonSays += Hide;

			// The scale is recorded before the panel is collapsed, so Show can tween back to it.
			_originalScale = transform.localScale;
			transform.localScale = Vector3.zero;
		}

		private void OnDestroy()
		{
			ARSimonSays.GetInstance().OnEndSimonSays -= UpdateText;
			ARSimonSays.GetInstance().OnEndSimonSays -= Show;
			ARSimonSays.GetInstance().OnSetupSimonSays -= Hide;
			ARSimonSays.GetInstance().OnExitSimonSays -= Hide;
		}

		/// <summary>
		/// Reads PointsEarned during OnEndSimonSays, before EndGame resets it.
		/// </summary>
		void UpdateText()
		{
			if (panelType == PanelType.Score)
			{
				GetComponentInChildren<TextMesh>().text = "Score:\n" + ARSimonSays.GetInstance().PointsEarned;
			}
			else
			{
				// Uses the same tiers as RewardCoins; for example, PointsEarned 6 falls in the
				// at-most-7 tier and shows "50".
				string coins;
				if(ARSimonSays.GetInstance().PointsEarned <= 1)
					coins = ARSimonSays.SCORE_1STAR.ToString();
				else if(ARSimonSays.GetInstance().PointsEarned <= 3)
					coins = ARSimonSays.SCORE_2STAR.ToString();
				else if(ARSimonSays.GetInstance().PointsEarned <= 5)
					coins = ARSimonSays.SCORE_3STAR.ToString();
				else if(ARSimonSays.GetInstance().PointsEarned <= 7)
					coins = ARSimonSays.SCORE_4STAR.ToString();
				else
					coins = ARSimonSays.SCORE_5STAR.ToString();
				
				GetComponentInChildren<TextMesh>().text = "Coins\nEarned:\n" + coins;
			}
		}

		public void Show()
		{
			LeanTween.scale(gameObject, _originalScale, TWEEN_DURATION).setEase(tweenCurve);
			UpdateText();
		}

		public void Hide()
		{
			LeanTween.scale(gameObject, Vector3.zero, TWEEN_DURATION).setEase(tweenCurve);
		}
	}
}
