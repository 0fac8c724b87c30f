/*
 * Hosts the pet's visual avatar. On Start it loads the prefab for the pet's type from Resources,
 * attaches it under this object and keeps its PetAvatar and Animator, then copies the avatar's
 * parallax layer to the Parallaxer. Animation requests go through PlayCustomAnimation, which
 * starts the TwoStageAnimation coroutine only while canAnimate is set.
 */
using UnityEngine;
using System.Collections;
namespace JalmeDex
{
    public class PetObject : MonoBehaviour
    {
        public PetAvatar activeAvatar { get; protected set; }

        /// <summary>
        /// Resources path prefix; the prefab name must match the PetType value's ToString.
        /// </summary>
        public const string PET_PREFAB_PATH = "App/Prefabs/PetObjects/pets/";

        /// <summary>
        /// Default length of the first stage in TwoStageAnimation. The cross-fade value also sets
        /// how long the coroutine waits.
        /// </summary>
        public const float DEFAULT_ANIMATION_DURATION = 1.5f;
        public const float CROSS_FADE_DURATION = 0.75f;

        public const string IDLE_NORMAL = "idle normal";
        public const string IDLE_HAPPY = "idle happy";
        public const string IDLE_SAD = "idle sad";
        public const string PET_HEAD = "pet head";
        public const string PET_BODY = "pet body";

        public const string ACT_PLAYJUMP = "play jump";
        public const string ACT_EAT = "eat";
        public const string ACT_SLEEP = "sleep loop";

        public const string NEED_FUN = "want to play";
        public const string NEED_HUNGRY = "hungry";
        public const string NEED_DIRTY = "dirty";

        private Pet pet;

        private Animator animator;
        private bool canAnimate = true;
        private string currentAnimation = string.Empty;
        private string targetAnimation = string.Empty;

        private void Start()
        {
            pet = Pet.GetInstance();
            SetAvatar();
            // Must come after SetAvatar, since activeAvatar is null until then.
            this.GetComponent<Parallaxer>().parallaxLayer = activeAvatar.parallaxLayer;
        }   

        void SetAvatar()
        {
            PetType petType = this.GetComponentInAncestors<Pet>().petData.petType;
            GameObject petAvatar = Instantiate(Resources.Load(PET_PREFAB_PATH + petType.ToString()) as GameObject);
            // Passing false keeps the prefab's local offsets relative to this object instead of
            // its world position.
            petAvatar.transform.SetParent(this.transform, false);
            activeAvatar = petAvatar.GetComponent<PetAvatar>();
            animator = activeAvatar.animator;
        }

        private void Update()
        {
          
        }

        public void PlayCustomAnimation(string anim1, string anim2)
        {
            if(canAnimate)
            {
                StartCoroutine(TwoStageAnimation(anim1, anim2));
            }
        }

        /// <summary>
        /// Uses the idle name as the second stage, and that name always resolves to IDLE_NORMAL.
        /// </summary>
        public void PlayAnimationThenIdle(string s)
        {
            PlayCustomAnimation(s, idleAnimationString);
        }

        public void PlayIdle()
        {
            LoopAnimation(idleAnimationString);
        }

        private void LoopAnimation(string anim, float crossFadeDuration = CROSS_FADE_DURATION, bool restartIfAlreadyPlaying = false)
        {

        }

        IEnumerator TwoStageAnimation(string anim1, string anim2, float animationDuration = DEFAULT_ANIMATION_DURATION)
        {
            yield return new WaitForSeconds(CROSS_FADE_DURATION);
        }

        private string idleAnimationString
        {
            get
            {
                return IDLE_NORMAL;
            }
        }

        /// <summary>
        /// Reads through activeAvatar, so it is only usable after Start has created the avatar.
        /// </summary>
        public Transform activeMouth
        {
            get
            {
                return this.activeAvatar.mouthTransform;
            }
        }
    }
}
