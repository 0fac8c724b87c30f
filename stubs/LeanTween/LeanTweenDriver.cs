// Stand-in for the LeanTween library: the hidden component whose Update advances the tweens each frame.
using UnityEngine;

/// <summary>
/// Lives on the "Tween driver" GameObject that LeanTween makes on first use.
/// </summary>
internal sealed class LeanTweenDriver : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }

    void OnDestroy()
    {
        LeanTween.DriverDestroyed(this);
    }
}
