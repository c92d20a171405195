/*
 * Emit starts a coroutine that advances three per-frame timers: one emits a single random-coloured
 * particle every _emissionRate seconds, one emits a burst of _burstQuantity particles every
 * _burstRate seconds, and one stops the routine after lifeTime.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Emits particles in randomly chosen colours, both at a steady rate and in periodic bursts.
/// </summary>
public class ParticleSystemColorChanger : MonoBehaviour
{

    [SerializeField]
    private Color[] _colors;

    [SerializeField]
    private float _emissionRate;

    [SerializeField]
    private float _burstRate;

    [SerializeField]
    private float _burstQuantity;

    private ParticleSystem particleSystem;

    public bool enabled = true;

    private void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    private void OnDisable()
    {
        // Ends any running emit routines, which do not resume when re-enabled.
        StopAllCoroutines();
    }

    public void Emit(float lifeTime)
    {
        StartCoroutine(EmitRoutine(lifeTime));
    }

    private IEnumerator EmitRoutine(float lifeTime)
    {
        // Starting at _burstRate makes the first frame fire a burst at once.
        float elapsedBurst = _burstRate;
        float elapsedRate = 0f;
        float elapsed = 0f;

        while (elapsed <= lifeTime)
        {
            // Only one steady particle fires per frame, so intervals shorter than a frame are
            // capped at the frame rate.
            if (elapsedRate >= _emissionRate)
            {
                elapsedRate = 0f;

                particleSystem.startColor = _colors[Random.Range(0, _colors.Length)];
                particleSystem.Emit(1);
            }

            if (elapsedBurst >= _burstRate)
            {
                // _burstQuantity is a float, so 2.5 yields three particles (i = 0, 1, 2).
                for(int i = 0; (i < _burstQuantity); i++)
                {
                    particleSystem.startColor = _colors[Random.Range(0, _colors.Length)];
                    particleSystem.Emit(1);
                }

                elapsedBurst = 0f;
            }

            elapsedBurst += Time.deltaTime;
            elapsedRate += Time.deltaTime;
            elapsed += Time.deltaTime;
 
            yield return null;
        }
    }
}
