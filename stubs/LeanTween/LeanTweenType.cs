// Stand-in for the LeanTween library: the ease types the game names, with their easing formulas.
using System;

/// <summary>
/// The eases the game passes to <see cref="LTDescr.setEase(LeanTweenType)"/>.
/// </summary>
public enum LeanTweenType
{
    /// <summary>
    /// This stub names only the eases the game uses; LeanTween itself defines many more, such as
    /// easeInCubic.
    /// </summary>
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInQuart,
    easeOutQuart,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeInCirc,
    easeOutCirc,
    easeOutBack,
    easeOutBounce,
    easeOutElastic
}

/// <summary>
/// Maps a linear ratio 0..1 through an ease. The result is 0 at 0 and 1 at 1; back and elastic
/// eases overshoot in between.
/// </summary>
internal static class LeanTweenEasing
{
    const float HalfPi = MathF.PI * 0.5f;

    public static float Evaluate(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad:
                if (t < 0.5f)
                {
                    return 2f * t * t;
                }
                else
                {
                    float u = -2f * t + 2f;
                    return 1f - u * u * 0.5f;
                }
            case LeanTweenType.easeInQuart:
                return t * t * t * t;
            case LeanTweenType.easeOutQuart:
            {
                float u = 1f - t;
                return 1f - u * u * u * u;
            }
            case LeanTweenType.easeInSine:
                return 1f - MathF.Cos(t * HalfPi);
            case LeanTweenType.easeOutSine:
                return MathF.Sin(t * HalfPi);
            case LeanTweenType.easeInOutSine:
                return -(MathF.Cos(MathF.PI * t) - 1f) * 0.5f;
            case LeanTweenType.easeInCirc:
                return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
            case LeanTweenType.easeOutCirc:
            {
                float u = t - 1f;
                return MathF.Sqrt(MathF.Max(0f, 1f - u * u));
            }
            case LeanTweenType.easeOutBack:
            {
                const float s = 1.70158f;
                float u = t - 1f;
                return 1f + (s + 1f) * u * u * u + s * u * u;
            }
            case LeanTweenType.easeOutBounce:
                return BounceOut(t);
            case LeanTweenType.easeOutElastic:
            {
                if (t <= 0f)
                {
                    return 0f;
                }
                if (t >= 1f)
                {
                    return 1f;
                }
                const float period = 0.3f;
                return MathF.Pow(2f, -10f * t) * MathF.Sin((t - period / 4f) * (2f * MathF.PI) / period) + 1f;
            }
            default:
                return t;
        }
    }

    static float BounceOut(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
        {
            return n * t * t;
        }
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
