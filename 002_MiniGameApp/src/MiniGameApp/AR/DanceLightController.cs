/*
 * Pops a group of dance lights in and out. It is hidden at Start, and SingAndDanceBehaviour's
 * onSpawnDoodads makes Spawn activate it and tween it to its recorded scale before raising
 * onSpawn. Any switch to a behaviour other than SingAndDanceBehaviour makes Despawn shrink it to
 * zero, raise onDespawn and deactivate it.
 */
using UnityEngine;

namespace MiniGameApp.AR
{
	public class DanceLightController : MonoBehaviour
	{
		public event System.Action onSpawn;
		public event System.Action onDespawn;

		private bool isSpawned;
		public float spawnTime = 0.1f;
		public AnimationCurve SpawnAnimation;
		private Vector3 originalSize = Vector3.one;

		private void Start()
		{
			isSpawned = false;
			originalSize = transform.localScale;
			gameObject.SetActive(false);

			KeetController.GetInstance().onChangeActiveBehaviour += ToggleSpawn;
			KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onSpawnDoodads += Spawn;
		}

		private void OnDestroy()
		{
			KeetController.GetInstance().onChangeActiveBehaviour -= ToggleSpawn;
			KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onSpawnDoodads -= Spawn;
		}

		private void ToggleSpawn(BaseKeetBehaviour behaviour)
		{
			if (!(behaviour is SingAndDanceBehaviour))
			{
				Despawn();
			}
		}

		private void Spawn()
		{
			gameObject.SetActive(true);
			isSpawned = true;
			// The onSpawn delegate is read when this line runs, so handlers added during the tween
			// are not called for it.
			LeanTween.scale(gameObject, originalSize, spawnTime).setEase(SpawnAnimation).setOnComplete(onSpawn);
		}

		private void Despawn()
		{
			if (isSpawned)
			{
				LeanTween.scale(gameObject, Vector3.zero, spawnTime).setEase(SpawnAnimation).setOnComplete(delegate
					{
						onDespawn();
						gameObject.SetActive(false);
					});
				// Cleared at once rather than when the shrink finishes, so another behaviour
				// change during the tween does not start a second one.
				isSpawned = false;
			}
		}
	}
}
