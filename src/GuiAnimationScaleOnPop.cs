/*
 * Pops a pivot transform in or out with a short overshoot. Scaling out grows it by 20% and then
 * collapses it, while scaling in grows it from collapsed past full size and then settles it back.
 * Awake records the starting scale, and OnEnable restores it whenever the object is re-enabled.
 * With scaleHorizontal false only the y axis changes; when it is true, x and y scale together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiAnimationScaleOnPop : GUIAnimationController
{
    [SerializeField]
    private Transform pivot;
    private bool scaleHorizontal;
    private Vector3 initialScale;

    private void Awake()
    {
        initialScale = pivot.localScale;
    }

    private void OnEnable()
    {
        // Awake runs before the first OnEnable, so initialScale is already set when it is applied
        // here.
        pivot.localScale = initialScale;
    }

    public override IEnumerator FadeOutCoroutine(float time, System.Action callback = null)
    {
        Vector3 startScale = pivot.localScale;
        Vector3 endScale = scaleHorizontal ? new Vector3(0, 0, initialScale.z) : new Vector3(initialScale.x, 0, initialScale.z);

        Vector3 limitScale = scaleHorizontal ? startScale * 1.2f : new Vector3(startScale.x, startScale.y * 1.2f, startScale.z);

        float percent = 0;
        float elapsed = 0;

        // Scaling out spends 40% of the time growing and 60% shrinking, and scaling in swaps that
        // split. For example, time 1 gives 0.4 s then 0.6 s.
        float upTime = time * 0.4f;
        float downTime = time * 0.6f;

        while (percent < 1)
        {
            percent = elapsed / upTime;
            // percent can pass 1 on the last frame; Vector3.Lerp clamps it, so the scale lands
            // exactly on limitScale.
            pivot.localScale = Vector3.Lerp(startScale, limitScale, percent);
            yield return null;

            elapsed += Time.unscaledDeltaTime;
        }

        // The second phase starts one frame's worth of time in rather than at 0.
        elapsed = Time.unscaledDeltaTime;

        percent = 0;

        while (percent < 1)
        {
            percent = elapsed / downTime;
            pivot.localScale = Vector3.Lerp(limitScale, endScale, percent);
            yield return null;

            elapsed += Time.unscaledDeltaTime;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public override IEnumerator FadeInCoroutine(float time, System.Action callback = null)
    {
        Vector3 startScale = scaleHorizontal ? (Vector3.zero + Vector3.forward * initialScale.z) : 
            (Vector3.zero + Vector3.right * initialScale.x + Vector3.forward * initialScale.z);
        
        Vector3 limitScale = scaleHorizontal ? initialScale * 1.2f : new Vector3(initialScale.x, initialScale.y * 1.2f, initialScale.z);

        float percent = 0;
        float elapsed = 0;

        float upTime = time * 0.6f;
        float downTime = time * 0.4f;

        while (percent < 1)
        {
            percent = elapsed / upTime;
            pivot.localScale = Vector3.Lerp(startScale, limitScale, percent);
            yield return null;

            elapsed += Time.unscaledDeltaTime;
        }

        elapsed = Time.unscaledDeltaTime;

        percent = 0;

        while (percent < 1)
        {
            percent = elapsed / downTime;
            pivot.localScale = Vector3.Lerp(limitScale, initialScale, percent);
            yield return null;

            elapsed += Time.unscaledDeltaTime;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
