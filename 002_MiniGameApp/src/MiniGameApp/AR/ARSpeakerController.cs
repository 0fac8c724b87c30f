/*
 * Shows, animates and hides a group of speakers in step with the keet's sing-and-dance behaviour.
 * They appear when that behaviour spawns its doodads, play when the dance starts, and shrink away
 * when the active behaviour changes to anything else.
 */
using UnityEngine;

namespace MiniGameApp.AR
{
    public class ARSpeakerController : MonoBehaviour
    {
        Animator[] speakerAnimator;
        Vector3 originalScale;
        public ParticleSystem _particle;

        void Start()
        {
            originalScale = transform.localScale;
            // These subscriptions are made before the object deactivates itself in this same
            // Start, so the speakers can still react while hidden.
            KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onSpawnDoodads += SpawnSpeakers;
            KeetController.GetInstance().onChangeActiveBehaviour += ToggleSpeakers;
            KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onStartDance += PlaySpeakers;
            // Passing true also collects Animators on inactive children.
            speakerAnimator = GetComponentsInChildren<Animator>(true);
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onSpawnDoodads -= SpawnSpeakers;
            KeetController.GetInstance().onChangeActiveBehaviour -= ToggleSpeakers;
            KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onStartDance -= PlaySpeakers;
        }

        void ToggleSpeakers(BaseKeetBehaviour behaviour)
        {
            // A switch to SingAndDanceBehaviour itself does not hide the speakers.
            if (!(behaviour is SingAndDanceBehaviour))
            {
                DespawnSpeakers();
            }
        }

        void SpawnSpeakers()
        {
            // The scale is restored here because DespawnSpeakers tweens it down to zero.
            transform.localScale = originalScale;
            gameObject.SetActive(true);
        }

        void DespawnSpeakers()
        {
            if (_particle != null)
            {
                _particle.Play();
            }
            // The scale shrinks to zero over 0.3 seconds, and the object is deactivated only when
            // the tween completes.
            LeanTween.scale(gameObject, Vector3.zero, .3f).setOnComplete(() => { gameObject.SetActive(false); }).setEase(LeanTweenType.easeOutQuad);
        }

        void PlaySpeakers()
        {
            // Each animator starts 0.3 later than the one before: 0, 0.3, 0.6 and so on.
            float offset = 0;
            foreach (Animator animator in speakerAnimator)
            {
                animator.SetFloat("PlayOffset", offset);
                animator.SetTrigger("Play");
                offset += 0.3f;
            }
        }
    }
}
