/*
 * When enabled, fades a particle emitter's rate to zero over fadeTime. The second phase then fades
 * an optional sprite's alpha to zero over destroyTime, and if destroy is set, destroys the root
 * object after that same time. Update advances the shared elapsedTime, which the coroutine samples
 * every 0.1 seconds and resets between the two phases.
 */
using UnityEngine;
using System.Collections;

public class FadeAndDestroySelf : MonoBehaviour 
{
    float elapsedTime;
    [SerializeField] float fadeTime = 5.0f;
    [SerializeField] float destroyTime = 3.0f;
    float startEmissionRate;

	bool destroying;
    [SerializeField] bool destroy = true;
    ParticleSystem particleSystem;
    [SerializeField] private SpriteRenderer spriteToFade;

	void Awake () 
	{
		particleSystem = GetComponent<ParticleSystem>();
		if (particleSystem != null)
		{
			startEmissionRate = particleSystem.emissionRate;
		}
	}
	
	
	void OnEnable () 
	{
		// Resetting here makes a re-enabled object restart the fade from the beginning.
		elapsedTime = 0;
        StartCoroutine( FadeRoutine() );
	}

    void OnDisable ()
    {
        StopAllCoroutines();
    }
	
	IEnumerator FadeRoutine () 
	{
        float percent = 0f;
        destroying = false;

        float startAlpha = 1f;
        Color newColor = Color.white;
        if (spriteToFade)
        {
            startAlpha = spriteToFade.color.a;
            newColor = spriteToFade.color;
        }

        while( true )
        {
            if (!destroying)
            {
                // For example, with fadeTime 5 the emission rate is half its start value after 2.5
                // seconds.
                percent = Mathf.Clamp01( elapsedTime / fadeTime );
                if ( percent < 1 )
                {
                    if (particleSystem != null)
                    {
                        particleSystem.emissionRate = Mathf.Lerp(startEmissionRate, 0, percent);
                    }
                }
                else
                {
                    if( particleSystem != null )
                        particleSystem.emissionRate = 0;
                    
                    destroying = true;
                    elapsedTime = 0;

                    if ( destroy )
                    {
                        // Destroys the whole root hierarchy, not just this object.
                        Destroy( transform.root.gameObject, destroyTime);
                    }
                }
            }
            else
            {
                percent = Mathf.Clamp01(elapsedTime / destroyTime);
                if ( spriteToFade )
                {
                    newColor.a = Mathf.Lerp(startAlpha, 0f, percent);
                    spriteToFade.color = newColor;
                }
            }

			yield return new WaitForSeconds(0.1f);
        }

	}

    void Update () 
    {
		elapsedTime += Time.deltaTime;
    }
}
