/*
 * Turns pointer strokes over the pet into petting. Each frame Update calls RaycastCamera unless a
 * UI or tutorial is up. RaycastCamera tests the pointer against the avatar's colliders and drives
 * the avatar's petting animation. While a touch animation is really playing, it raises the fun
 * need and a cooldown counter in proportion to how far the pointer moved. When the counter fills,
 * strokes stop counting until Update drains it back to zero.
 */
using System;
using UnityEngine;

namespace JalmeDex
{
    public class PettingManager : MonoBehaviour
    {
        public const float FUN_INCREASE_RATE = 0.01f;
        public const float FUN_INCREASE_RATE_FIRST_OF_DAY = 0.0333f;
        public const float INCREASE_RATE = 0.33333334f;
        public const float DECREASE_RATE = 0.1f;

        public MainUIManager mainUIManager;

        Pet pet;
        PetData petData;
        PetObject petObject;
        PetAvatar petAvatar;

        bool wasPettingInitiated = false;
        bool isPetting = false;
        bool wasActiveLastFrame;
        float lastActiveMouseTime;
        Vector3 lastActiveMouseScreenPoint;
        Vector3 lastActiveMouseWorldPosition;
        float pettingCooldownCounter;
        float lastPetTime;
        bool canPet = true;

        void Start(){

            GameObject petGameObject = AppMain.GetAppMainInstance().petObject;
            pet = petGameObject.GetComponent<Pet>();
            petData = pet.petData;
            petObject = petGameObject.GetComponent<PetObject>();
            // activeAvatar is assigned in PetObject.Start, so this relies on that Start having
            // already run.
            petAvatar = petObject.activeAvatar;
        }
        
        void RaycastCamera()
        {
            // Petting is ignored while a pet care object is in use.
            if (PetCareManager.GetInstance().currentPetCareObject == null)
            {
                if (Input.GetMouseButton(0))
                {
                    lastActiveMouseScreenPoint = Input.mousePosition;
                    lastActiveMouseTime = Time.time;
                }

                Vector3 pointerPos = lastActiveMouseScreenPoint;
                // The pointer stays active for 0.5 seconds after the button is released, so a
                // quick lift does not end a stroke.
                if (Time.time - lastActiveMouseTime < 0.5f)
                {
                    Collider2D[] cols = petAvatar.RaycastColliders(Camera.main.ScreenPointToRay(pointerPos));

                    // Touching the pet starts petting. Once started, petting continues while the
                    // pointer is active, even off the pet.
                    if (petAvatar.IsHitCollider(cols))
                    {
                        wasPettingInitiated = true;
                        isPetting = true;
                        petAvatar.DisableAllPettingTriggers();
                    }

                    if (isPetting)
                    {
                        Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(pointerPos);
                        mouseWorldPoint.z = 0f;

                        float mouseMoveDistance;

                        if (wasActiveLastFrame)
                        {
                            mouseMoveDistance = (mouseWorldPoint - lastActiveMouseWorldPosition).magnitude;
                        }
                        else
                        {
                            wasActiveLastFrame = true;
                            // The first frame of a stroke has no previous position, so it counts
                            // as a small movement.
                            mouseMoveDistance = 0.01f;
                        }

                        lastActiveMouseWorldPosition = mouseWorldPoint;

                        // Counts only when the avatar reports a touch animation playing and the
                        // cooldown is not full.
                        if (petAvatar.UpdatePettingAnimation(cols, mouseMoveDistance) && canPet)
                        {
                            // For example, 3 world units of stroke movement fill the counter,
                            // since 3 × 0.33333334 ≈ 1.
                            pettingCooldownCounter = Mathf.Clamp01(pettingCooldownCounter + (INCREASE_RATE * mouseMoveDistance));

                            // The first-of-day rate is about 3.3 times the normal one.
                            // lastPettingTime is updated only when the counter fills.
                            if (petData.lastPettingTime.IsDifferentDay(DateTime.Now))
                                pet.funNeed.IncreaseBy(FUN_INCREASE_RATE_FIRST_OF_DAY * mouseMoveDistance);
                            else
                                pet.funNeed.IncreaseBy(FUN_INCREASE_RATE * mouseMoveDistance);

                            if (pettingCooldownCounter >= 1.0f)
                            {
                                petData.lastPettingTime = DateTime.Now;
                                this.canPet = false;
                            }
                        }
                        lastPetTime = Time.time;

                        // Any active stroke resets the sleep counter, even during cooldown.
                        pet.ResetSleepCounter();
                    }
                }
                else
                {
                    isPetting = false;
                    wasActiveLastFrame = false;
                }

                // Returns the avatar to idle once, after petting ends and the avatar allows
                // leaving its current animation.
                if (!isPetting && wasPettingInitiated && petObject.activeAvatar.CanTransitionOut())
                {
                    petObject.activeAvatar.PlayIdle(true);
                    wasPettingInitiated = false;
                }
            }
        }

        void Update()
        {
                if(!mainUIManager.isUIActive && !mainUIManager.isTutorialActive)
                {
                    RaycastCamera();
                }

                if(!this.canPet)
                {
                    // Drains 0.1 per second whether or not a UI is up, so a full counter takes 10
                    // seconds to empty.
                    pettingCooldownCounter = Mathf.Clamp01(pettingCooldownCounter - (DECREASE_RATE * Time.deltaTime));
                    if(pettingCooldownCounter <= 0.0f)
                    {
                        this.canPet = true;
                    }
                }
        }
    }
}
