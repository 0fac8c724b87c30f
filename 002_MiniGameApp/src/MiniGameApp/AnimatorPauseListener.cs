/*
 * Freezes this object's Animator during a pause by setting its speed to 0 on each SetPause event,
 * or back to 1 when MiniGameScene is not paused.
 */
using UnityEngine;

namespace MiniGameApp
{
	public class AnimatorPauseListener : MonoBehaviour 
	{

		Animator _animator;

		// Use this for initialization
		void Start () 
		{
			_animator = GetComponent<Animator>();
		}

		void OnEnable()
		{
			MiniGameScene.SetPause += OnPause;
		}
		
		void OnDisable()
		{
			MiniGameScene.SetPause -= OnPause;
		}
		
		void OnPause ()
		{
			if(MiniGameScene.instance.IsPause)
							_animator.speed = 0f;
			else					
							_animator.speed = 1f;
		}
	}
}
