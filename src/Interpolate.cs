using System;

/// <summary>
/// Sine easings from start to start + distance. Elapsed time is clamped to the duration, and
/// from the duration on the result is exactly start + distance, which loops waiting for the end
/// value rely on.
/// </summary>
public static class Interpolate
{
    public static float EaseInSine(float start, float distance, float elapsedTime, float duration)
    {
        if (elapsedTime >= duration)
        {
            return start + distance;
        }
        return start + distance - distance * (float)Math.Cos(Progress(elapsedTime, duration) * Math.PI / 2);
    }

    public static float EaseOutSine(float start, float distance, float elapsedTime, float duration)
    {
        if (elapsedTime >= duration)
        {
            return start + distance;
        }
        return start + distance * (float)Math.Sin(Progress(elapsedTime, duration) * Math.PI / 2);
    }

    public static float EaseInOutSine(float start, float distance, float elapsedTime, float duration)
    {
        if (elapsedTime >= duration)
        {
            return start + distance;
        }
        return start - distance / 2 * (float)(Math.Cos(Progress(elapsedTime, duration) * Math.PI) - 1);
    }

    private static double Progress(float elapsedTime, float duration)
    {
        return elapsedTime <= 0 ? 0 : (double)elapsedTime / duration;
    }
}
