/*
 * Freezes a TrailRenderer while MiniGameScene is paused. The trail's configured lifetime is saved
 * in Start, raised to infinity on pause, and restored on resume.
 */
using UnityEngine;

namespace MiniGameApp.Turtle
{
    public class WaterTrail : MonoBehaviour
    {
        #region Fields
        private TrailRenderer _trail;
        private float trailTime;
        #endregion


        #region Unity Callback
        void Start()
        {
            _trail = GetComponent<TrailRenderer>();
            // The time saved here is the value restored on each resume.
            trailTime = _trail.time;
            MiniGameScene.SetPause += OnPause;
        }
        void OnDestroy()
        {
            MiniGameScene.SetPause -= OnPause;
        }
        #endregion

        #region Private Function

        void OnPause()
        {
			if (MiniGameScene.instance.IsPause)
			{
				// An infinite time keeps the trail's existing points from fading out during the
				// pause.
				if (_trail != null)
					_trail.time = float.PositiveInfinity;
			}
			else
			{
				if (_trail != null)
					_trail.time = trailTime;
			}
        }
        #endregion
    }
}
