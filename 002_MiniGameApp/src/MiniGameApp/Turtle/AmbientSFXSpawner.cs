/*
 * One second after Start, creates a looping AudioPlayer for clipName and copies this object's
 * AudioSource volume and 3D settings onto it. The AudioSource here acts only as a settings
 * template. Pause events disable the spawned source and re-enable it on resume; before it spawns
 * they do nothing.
 */
using MiniGameApp;
using UnityEngine;

namespace MiniGameApp.Turtle
{
    [RequireComponent(typeof(AudioSource))]
    public class AmbientSFXSpawner : MonoBehaviour
    {
        public string clipName;
        AudioSource newAudioSource;
        AudioSource _Audiosource;
        // Use this for initialization
        void Start()
        {
            Invoke("SpawnSource", 1.0f);
        }

        void OnEnable()
        {
            MiniGameScene.SetPause += OnPause;
        }

        void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
        }

        void OnPause()
        {
            if (MiniGameScene.instance.IsPause)
            {
                if(newAudioSource != null)
                    newAudioSource.enabled = false;

            }
            else
            {
                if (newAudioSource != null)
                    newAudioSource.enabled = true;
            }
        }

        void SpawnSource()
        {
            _Audiosource = GetComponent<AudioSource>();
            AudioPlayer AmbientSFX = AudioManager.MakePlayer(clipName);
            AmbientSFX.Loop();
            newAudioSource = AmbientSFX.GetComponent<AudioSource>();
            AmbientSFX.SetVolume(_Audiosource.volume);
            newAudioSource.spatialBlend = _Audiosource.spatialBlend;
            newAudioSource.rolloffMode = _Audiosource.rolloffMode;
            newAudioSource.minDistance = _Audiosource.minDistance;
            newAudioSource.spread = _Audiosource.spread;
            newAudioSource.maxDistance = _Audiosource.maxDistance;
            // Placed under this object's parent at this object's local position, so it sits in the
            // same spot as a sibling.
            newAudioSource.gameObject.transform.SetParent(this.transform.parent);
            newAudioSource.gameObject.name = this.gameObject.name + " instance";
            newAudioSource.transform.localPosition = this.transform.localPosition;

            Debug.Log(AmbientSFX);
        }
    }
}
