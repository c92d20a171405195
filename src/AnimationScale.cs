/*
 * Periodically pulses and wiggles the object. After waiting delay seconds, it runs a round
 * timesScale times: grow to scaleRatio times the start scale, make timesShake swings about Z, ease
 * back to upright, then shrink back. Awake fixes both scale endpoints, OnEnable resets the pose
 * and starts the endless coroutine, and OnDisable stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationScale : MonoBehaviour
{
  public float scaleRatio = 1.1f;
  public float shakeAngle = 12f;
  public float delay = 5f;
  public float durationScale = 0.33f;
  public float durationShake = 0.2f;
  public int timesShake = 2;
  public int timesScale = 2;
  
  /// <summary>
  /// Set once in Awake, so changes to scaleRatio afterwards have no effect; a scale of (1,1,1) with
  /// 1.1 peaks at (1.1,1.1,1.1).
  /// </summary>
  private Vector3 initialScale;
  private Vector3 finalScale;
  
  /// <summary>
  /// This is a field, not a coroutine local, so time waited before a disable still counts toward
  /// the delay after re-enabling.
  /// </summary>
  private float totalElapsed = 0;
  private Coroutine animationRoutine;

  private void Awake()
  {
    initialScale = transform.localScale;
    finalScale = initialScale * scaleRatio;
  }
  
  private void OnEnable()
  {
    // Restores the rest pose first, since stopping mid-phase would leave the object enlarged or
    // tilted.
    transform.localScale = initialScale;
    transform.localRotation = Quaternion.identity;
    animationRoutine = StartCoroutine(animationScale());
  }
  
  private void OnDisable()
  {
    if (animationRoutine != null)
    {
      StopCoroutine(animationRoutine);
      animationRoutine = null;
    }
  }

  private IEnumerator animationScale()
  {
    float percent = 0;
    float elapsed = 0;
    
    // With the defaults, scale-up and scale-down each take 0.165 s (half of 0.33), and each swing
    // takes 0.05 s (a quarter of 0.2).
    float halfDurationScale = durationScale * 0.5f;
    float quarterDurationShake = durationShake * 0.25f;

    // This is read after OnEnable reset the rotation to identity, so only Z is ever animated.
    Quaternion initialRotation = transform.localRotation;
    
    while (true)
    {
      while (totalElapsed < delay)
      {
        yield return null;
        totalElapsed += Time.deltaTime;
      }
      totalElapsed = 0;
      
      for (int i = 0; i < timesScale; i++)
      {
        percent = 0;
        elapsed = 0;
        while (percent < 1f)
        {
          percent = Interpolate.EaseOutSine(0, 1, elapsed, halfDurationScale);
          transform.localScale = Vector3.Lerp(initialScale, finalScale, percent);
          // Skipping the yield once the value reaches 1 applies the final pose and starts the next
          // phase on the same frame.
          if (percent < 1)
          {
            yield return null;
            elapsed += Time.deltaTime;
          }
        }

        for (int iShake = 0; iShake < timesShake; iShake++)
        {
          // iDir steps through -1, 0 and 1, so each shake goes to -12°, 0° and then +12° by
          // default; the next shake starts from +12°.
          for (int iDir = -1; iDir < 2; iDir++)
          {
            percent = 0;
            elapsed = 0;
            
            Quaternion startRotation = transform.localRotation;
            Quaternion targetRotation = Quaternion.Euler(initialRotation.eulerAngles.x, initialRotation.eulerAngles.y, shakeAngle * iDir);

            while (percent < 1f)
            {
              percent = Interpolate.EaseOutSine(0, 1, elapsed, quarterDurationShake);
              transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, percent);
              if (percent < 1f)
              {
                yield return null;
                elapsed += Time.deltaTime;
              }
            }
          }
        }
        
        // Back to the initial rotation, just in case
        percent = 0;
        elapsed = 0;
            
        Quaternion startRotation2 = transform.localRotation;
        Quaternion targetRotation2 = Quaternion.Euler(initialRotation.eulerAngles.x, initialRotation.eulerAngles.y, 0);

        while (percent < 1f)
        {
          percent = Interpolate.EaseOutSine(0, 1, elapsed, quarterDurationShake);
          transform.localRotation = Quaternion.Lerp(startRotation2, targetRotation2, percent);
          if (percent < 1f)
          {
            yield return null;
            elapsed += Time.deltaTime;
          }
        }

        percent = 0;
        elapsed = 0;
        while (percent < 1f)
        {
          percent = Interpolate.EaseOutSine(0, 1, elapsed, halfDurationScale);
          transform.localScale = Vector3.Lerp(finalScale, initialScale, percent);
          if (percent < 1)
          {
            yield return null;
            elapsed += Time.deltaTime;
          }
        }
      }
    }
  }
}
