/*
 * A racer that gains a permanent speed boost from each pickup and loses half of it on a hit. Start
 * caches the base speeds after RacerMovement has set up. Every change then recomputes move, boost
 * and in-air jump speeds from those cached values.
 */
using UnityEngine;

namespace MiniGameApp {
public class DogRacer : RacerMovement {
    private float startingMoveSpeed;
    private float startingBoostSpeed;
    private float jumpInAirSpeedRatio;

    [Header("Dog Racer")]
    public ParticleSystem boneDust;

    public float speedIncreasePerBoost;
    private float permanentBoost;

    protected override void Start() {
        base.Start();
        startingMoveSpeed = moveSpeed;
        startingBoostSpeed = boostSpeed;
        // Keeps in-air speed proportional to moveSpeed: with jumpInAirSpeed 4 and moveSpeed 5 the
        // ratio is 0.8, so a boosted moveSpeed of 7 gives 5.6.
        jumpInAirSpeedRatio = jumpInAirSpeed / moveSpeed;
        permanentBoost = 0f;
    }

    public void AddPermanentBoost() {
        // Adds the same amount to both speeds; for example, bases of 5 and 8 with an increment of
        // 1 become 7 and 10 after two pickups.
        permanentBoost += speedIncreasePerBoost;
        UpdateBoostValues();
        
        boneDust.Play();

        AudioManager.PlayOneShot(boostSFXName, 1f);
    }

    public override void setBoost() {
        base.setBoost();
        boneDust.Play();
    }

    /// <summary>
    /// Restores the starting speeds and clears permanentBoost, so a later hit or bone starts
    /// from no boost.
    /// </summary>
    public void ResetPermanentBoost() {
        permanentBoost = 0f;
        moveSpeed = startingMoveSpeed;
        boostSpeed = startingBoostSpeed;
        jumpInAirSpeed = moveSpeed * jumpInAirSpeedRatio;
    }

    private void UpdateBoostValues() {
        moveSpeed = startingMoveSpeed + permanentBoost;
        boostSpeed = startingBoostSpeed + permanentBoost;
        jumpInAirSpeed = moveSpeed * jumpInAirSpeedRatio;
    }

    public override void setHit() {
        // Returning early while already hit means each hit halves the boost only once.
        if (isHit) {
            return;
        }

        base.setHit();

        // For example, a boost of 2 becomes 1, which gives speeds of 6 and 9 from bases of 5 and
        // 8.
        permanentBoost /= 2f;

        UpdateBoostValues();
    }
}
}
