/*
 * Pauses and resumes every particle system under this object whenever MiniGameScene raises
 * SetPause. Start subscribes and collects the systems; OnDestroy unsubscribes. OnPause reads the
 * scene's IsPause flag to choose between pausing and playing.
 */
using UnityEngine;

namespace MiniGameApp.Turtle
{
    public class WaterSpray : MonoBehaviour
    {
        private ParticleSystem[] _particles;

        #region Unity Callback Function
        void Start()
        {
            MiniGameScene.SetPause += OnPause;
            // The particle systems are collected once, so systems added later are not paused.
            _particles = GetComponentsInChildren<ParticleSystem>();
        }

        void OnDestroy()
        {
            MiniGameScene.SetPause -= OnPause;
        }
        #endregion

        #region Private FUnctions
        void OnPause()
        {
            if (MiniGameScene.instance.IsPause)
            {
                PauseParticle();
            }
            else
            {
                UnpauseParticle();
            }
        }

        void PauseParticle()
        {
            foreach (ParticleSystem particle in _particles)
            {
                particle.Pause();
            }
        }

        void UnpauseParticle()
        {
            foreach (ParticleSystem particle in _particles)
            {
                // Play on a paused system continues from where it stopped.
                particle.Play();
            }
        }
        #endregion
    }
}
