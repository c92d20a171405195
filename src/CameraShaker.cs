using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on around where it stands, for hits, crashes and explosions.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    private Coroutine _shakeCoroutine;
    // The shake is kept as an offset added to localPosition, so removing it restores the camera
    // even if CameraAnimator moved it meanwhile.
    private Vector3 _offset = Vector3.zero;

    /// <summary>
    /// Shakes for duration seconds, up to magnitude units away, picking a new direction frequency
    /// times a second; the shake dies down towards the end. A new shake replaces a running one.
    /// </summary>
    public void ShakeCamera(float duration, float magnitude, float frequency)
    {
        if (_shakeCoroutine != null)
        {
            StopCoroutine(_shakeCoroutine);
        }

        _shakeCoroutine = StartCoroutine(ShakeCoroutine(duration, magnitude, frequency));
    }

    void OnDisable()
    {
        // Coroutines stop with the behaviour, so the camera is put back here.
        SetOffset(Vector3.zero);
        _shakeCoroutine = null;
    }

    private IEnumerator ShakeCoroutine(float duration, float magnitude, float frequency)
    {
        float step = frequency > 0 ? 1f / frequency : duration;
        float elapsed = 0f;
        float stepElapsed = 0f;
        Vector3 from = _offset;
        Vector3 to = RandomOffset(magnitude);

        while (elapsed < duration)
        {
            float damping = 1f - elapsed / duration;
            SetOffset(Vector3.Lerp(from, to * damping, stepElapsed / step));

            yield return null;

            // Unscaled, like CameraAnimator, so a pause right after a hit cannot leave the
            // camera displaced.
            elapsed += Time.unscaledDeltaTime;
            stepElapsed += Time.unscaledDeltaTime;

            if (stepElapsed >= step)
            {
                stepElapsed = 0f;
                from = _offset;
                to = RandomOffset(magnitude);
            }
        }

        SetOffset(Vector3.zero);
        _shakeCoroutine = null;
    }

    private Vector3 RandomOffset(float magnitude)
    {
        return new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude),
            Random.Range(-magnitude, magnitude));
    }

    private void SetOffset(Vector3 offset)
    {
        transform.localPosition = transform.localPosition - _offset + offset;
        _offset = offset;
    }
}
