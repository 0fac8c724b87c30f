/*
 * A hoop pickup that can bob up and down. When triggered, it boosts its owner's racer, disables
 * its own collider, grows to twice its size and fades out both hoop sprites.
 */
using UnityEngine;

namespace MiniGameApp {
public class HoopPowerup : PowerUp {
    public bool isBobbing;
    public float bobOffsetY;
    private float startY;

    public GameObject backHoop, frontHoop;

    void Start() {
        startY = transform.localPosition.y;
        destroyOnTrigger = false;
    }

    void Update() {
        if (isBobbing) {
            Vector3 newPos = transform.localPosition;
            // Sine of game time: the hoop swings bobOffsetY above and below its starting local
            // height, one cycle every 2π seconds.
            newPos.y = startY + (Mathf.Sin(Time.time) * bobOffsetY);
            transform.localPosition = newPos;
        }
    }

    public override void ActivatePowerup() {
        owner.GetComponent<RacerMovement>().setBoost();

        // Disabling the collider stops the hoop from triggering again while it animates.
        GetComponent<Collider2D>().enabled = false;

        LeanTween.scale(gameObject, transform.localScale*2, 0.5f).setEase(LeanTweenType.easeOutSine);

        // The fades start 0.2 s in and last 0.3 s, so they finish as the 0.5 s scale-up ends; each
        // renderer is passed as the callback's object argument.
        LeanTween.value(backHoop, 1, 0, 0.3f).setOnUpdate(SetSpriteAlpha, backHoop.GetComponent<SpriteRenderer>()).setEase(LeanTweenType.easeOutSine).setDelay(0.2f);
        LeanTween.value(frontHoop, 1, 0, 0.3f).setOnUpdate(SetSpriteAlpha, frontHoop.GetComponent<SpriteRenderer>()).setEase(LeanTweenType.easeOutSine).setDelay(0.2f);
    }

    /// <summary>
    /// Changes only the alpha and keeps the sprite's colour.
    /// </summary>
    void SetSpriteAlpha(float f, object o) {
        SpriteRenderer renderer = (SpriteRenderer) o;
        Color currColor = renderer.color;
        currColor.a = f;
        renderer.color = currColor;
    }
}
}
