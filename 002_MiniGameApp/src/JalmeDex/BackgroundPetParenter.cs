/*
 * At Start, if a target is set, resets the pet's transform and reparents it under that target.
 */
namespace JalmeDex
{
	using UnityEngine;

	public class BackgroundPetParenter : MonoBehaviour
	{
		public Transform parentObjectToBe;

		void Start()
		{
			if (parentObjectToBe != null)
			{
				Pet pet = Pet.GetInstance();

				pet.ResetTransform();
				pet.transform.SetParent(parentObjectToBe);
			}
		}
	}
}
