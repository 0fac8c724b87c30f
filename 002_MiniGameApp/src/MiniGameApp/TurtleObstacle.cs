/*
 * Marks a track piece that can scroll and carries the spawn point for the next piece. The box
 * collider switches off when anything leaves its trigger, and disableScroll switches it back on
 * when the controller recycles the piece. enableScroll sets the scroll flag.
 */
using UnityEngine;

namespace MiniGameApp
{
    public class TurtleObstacle : MonoBehaviour
    {
        #region Fields
        public Transform nextObstacleSpawnPoint;
        private bool _isScroll;

		public bool isStartingWall;
        private Vector3 originalPosition;
        private BoxCollider2D _boxCollider;
        #endregion

        #region Functions
        void Awake()
        {
            // A missing spawn point is only logged.
            if (nextObstacleSpawnPoint == null)
            {
                Debug.LogError("nextObstacleSpawnPoint cannot be null");
            }
            _boxCollider = this.GetComponent<BoxCollider2D>();
        }

        // Use this for initialization
        void Start()
        {
            // The position is recorded once at Start.
            originalPosition = this.transform.position;
        }

        void FixedUpdate()
        {
            if (_isScroll)
            {
            }
        }

        void OnTriggerExit2D(Collider2D _collider)
        {
            // Any collider leaving the trigger disables it, whatever that collider belongs to.
            this.GetComponent<BoxCollider2D>().enabled = false;
        }
		#endregion

		#region Public Functions

		public void disableScroll()
		{
            _boxCollider.enabled = true;
		}

		public void enableScroll()
		{
			_isScroll = true;
		}

		#endregion
	}
}
