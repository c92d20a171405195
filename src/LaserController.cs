/*
 * Drives a laser burst from the preset point nearest this object toward the object. Awake moves
 * the particle emitter and a light sprite to that point, rotates the sprite for points past index
 * 1, and aims the emitter 0.5 above the object. Each enable then moves the emitter along that line
 * over 0.1 seconds, stepping its simulation by hand, while the light sprite shrinks to nothing
 * over 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class LaserController : MonoBehaviour 
{
    [SerializeField]ParticleSystem _particleSystem;
    private float fadeTime = 0.1f;
    float elapsedTime;
    float initialAlpha;

    [SerializeField] Vector3[] _laserPositions;
    Vector3 initialPosition;
    [SerializeField] Transform lightSprite;
	// Use this for initialization
	void Awake () 
	{
        float minDistance = 500f;
        float theDistance = 0f;
        int posIndex = 0;
        for (int i = 0; i < _laserPositions.Length; i++)
        {
            theDistance = Vector3.Distance( transform.position, _laserPositions[i] );
            if ( theDistance < minDistance )
            {
                posIndex = i;
                minDistance = theDistance;
            }
        }

        // If no point lies within 500 units, index 0 is kept.
        initialPosition = _laserPositions [ posIndex ];

        _particleSystem.enableEmission = false;
        _particleSystem.transform.position = initialPosition;
        lightSprite.position = initialPosition;

        // Points at index 2 and later turn the sprite 90 degrees about y; indexes 0 and 1 leave it
        // unrotated.
        if ( posIndex > 1 )
        {
            lightSprite.rotation = Quaternion.Euler( 0, 90, 0 );
        }
        else
        {
            lightSprite.rotation = Quaternion.Euler( 0, 0, 0 );
        }



        _particleSystem.enableEmission = true;
        _particleSystem.transform.LookAt( transform.position +  Vector3.up * 0.5f );
	}

    void OnEnable ()
    {
        StartCoroutine( FadeOut() );
        StartCoroutine( FadeLight( 3 ) );
    }
    
    void OnDisable ()
    {
        StopAllCoroutines();
    }

    IEnumerator FadeLight(float time)
    {
        float percent = 0, elapsed = 0;
        Vector3 startScale = lightSprite.localScale;
        Vector3 endScale = Vector3.zero;

        while(percent < 1)
        {
            percent = Interpolate.EaseInSine(0, 1, elapsed, time);
            lightSprite.localScale = Vector3.Lerp( startScale, endScale, percent );

            yield return null;
            elapsed += Time.deltaTime;
        }
    }

    IEnumerator FadeOut ()
    {

        elapsedTime = 0;
        float percent = 0;
        _particleSystem.Stop();
        // Stopping and then simulating zero time with restart set clears the system, so each
        // enable starts fresh.
        _particleSystem.Simulate( 0, false, true );
        _particleSystem.Play();

        while( percent < 1 )
        {
            percent = elapsedTime / fadeTime;
            _particleSystem.transform.position = Vector3.Lerp( initialPosition, transform.position + Vector3.up * 0.5f, percent );
            // Each frame the simulation is advanced by hand by deltaTime without restarting.
            _particleSystem.Simulate( Time.deltaTime, false, false );
            _particleSystem.Play();
            yield return null;
            elapsedTime += Time.deltaTime;
        }
    }
}
