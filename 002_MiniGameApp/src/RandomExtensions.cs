using UnityEngine;

/// <summary>
/// Random draws beyond UnityEngine.Random's uniform ones.
/// </summary>
public static class RandomExtensions
{
    /// <summary>
    /// A normal draw with the given mean and standard deviation (Box-Muller over Random.Range),
    /// drawn again until it lies within min..max.
    /// </summary>
    public static float NextGaussian(float mean, float standardDeviation, float min, float max)
    {
        float value;
        do
        {
            float u1 = Random.Range(0f, 1f);
            float u2 = Random.Range(0f, 1f);
            float standardNormal = (float)(System.Math.Sqrt(-2.0 * System.Math.Log(u1)) * System.Math.Sin(2.0 * System.Math.PI * u2));
            value = mean + standardDeviation * standardNormal;
            // A draw of u1 = 0 gives an infinite value, which fails the range test and is drawn
            // again.
        } while (!(value >= min && value <= max));
        return value;
    }
}
