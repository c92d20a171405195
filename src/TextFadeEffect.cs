using System.Collections;
using UnityEngine;

/// <summary>
/// A floating text such as "$3" over a pickup. The effect object owns its lifetime: nobody else
/// keeps it, so it destroys itself once shown.
/// </summary>
public class TextFadeEffect : MonoBehaviour
{
    /// <summary>
    /// After delay seconds shows text, drifts it by movement over duration seconds, fading it out
    /// when fade is set, and then destroys the effect object.
    /// </summary>
    public void ShowText(string text, float delay, float duration, Vector3 movement, bool fade)
    {
        StartCoroutine(ShowTextCoroutine(text, delay, duration, movement, fade));
    }

    private IEnumerator ShowTextCoroutine(string text, float delay, float duration, Vector3 movement,
        bool fade)
    {
        TextMesh textMesh = GetComponentInChildren<TextMesh>();
        MeshRenderer textRenderer = textMesh.GetComponent<MeshRenderer>();

        // Blank while waiting, so a delayed popup does not show the prefab's text.
        textMesh.text = string.Empty;

        // Scaled time: the text belongs to the board and waits out a pause with it.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        textMesh.text = text;

        Vector3 startPosition = transform.position;
        Color color = textRenderer != null ? textRenderer.material.color : Color.white;
        float startAlpha = color.a;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float percent = Interpolate.EaseOutSine(0f, 1f, elapsed, duration);
            transform.position = startPosition + movement * percent;

            if (fade && textRenderer != null)
            {
                color.a = Mathf.Lerp(startAlpha, 0f, elapsed / duration);
                textRenderer.material.color = color;
            }

            yield return null;
            elapsed += Time.deltaTime;
        }

        transform.position = startPosition + movement;
        Destroy(gameObject);
    }
}
