/*
 * Keeps this GameObject active only while ARDetectionHandler reports the gyro as enabled. It
 * subscribes before hiding itself, so the handlers stay registered while it is inactive.
 */
using UnityEngine;

public class OnGyroEnabler : MonoBehaviour
{
	private void Start()
	{
		ARDetectionHandler.GetInstance().onGyroEnable += Enable;
		ARDetectionHandler.GetInstance().onGyroDisable += Disable;
		Disable();
	}

	private void OnDestroy()
	{
		ARDetectionHandler.GetInstance().onGyroEnable -= Enable;
		ARDetectionHandler.GetInstance().onGyroDisable -= Disable;
	}
	
	void Enable()
	{
		gameObject.SetActive(true);
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}
}
