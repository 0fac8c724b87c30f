/*
 * Controls the puppy's animator triggers and bark sounds for the jumble game through a static
 * GetInstance. It subscribes to MiniGameScene.SetPause while enabled. On pause it freezes the
 * animator and the most recent bark, and on resume it restores both.
 */
using UnityEngine;


namespace MiniGameApp.Puppy
{
    public class PuppyController : MonoBehaviour
    {

        private static PuppyController _instance;

        /// <summary>
        /// Holds only the latest bark player; each Play*Bark call replaces it, so pausing affects
        /// only the most recent bark.
        /// </summary>
        private AudioPlayer _woofer;
        private Animator _puppyAnimator;

        public static PuppyController GetInstance()
        {
            return _instance;
        }

        // Use this for initialization
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }

        }

        void Start()
        {
            // Looked up in Start, so triggers and OnPause need Start to have run first.
            _puppyAnimator = GetComponentInChildren<Animator>();

        }

        private void OnEnable()
        {
            MiniGameScene.SetPause += OnPause;
        }

        private void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
        }

        private void OnPause()
        {
            if (MiniGameScene.instance.IsPause)
            {
                if (_woofer != null)
                {
                    _woofer.Pause();
                }
                // Animator speed 0 freezes the current animation in place; setting it back to 1
                // resumes it.
                _puppyAnimator.speed = 0f;

            }
            else
            {
                _puppyAnimator.speed = 1f;
                if (_woofer != null)
                {
                    _woofer.Resume();
                }
            }
        }

        public void Idle()
        {
            _puppyAnimator.SetTrigger("Idle");
        }

        public void ShowThought()
        {
            _puppyAnimator.SetTrigger("ShowThoughts");
            PlayRequestBark();
        }

        public void PlayRequestBark()
        {
            // Creates a new player on every call rather than reusing the previous one.
            _woofer = AudioManager.MakePlayer("puppy_yip");
            _woofer.Play();
        }

        public void PlayHappyBark()
        {
            _woofer = AudioManager.MakePlayer("puppy_happy");
            _woofer.Play();
        }

        public void PlaySadBark()
        {
            _woofer = AudioManager.MakePlayer("puppy_hungry");
            _woofer.Play();
        }

        public void Wait()
        {
            _puppyAnimator.SetTrigger("HappyWait");
        }

        public void ShowCorrect()
        {
            // Trigger names must match the animator controller's parameters; ShowCorrect and
            // ShowWrong each pair an animation with a bark.
            _puppyAnimator.SetTrigger("IsCorrect");
            PlayHappyBark();
        }

        public void ShowWrong()
        {
            _puppyAnimator.SetTrigger("IsWrong");
            PlaySadBark();
        }
    }
}
