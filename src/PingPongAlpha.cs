/*
 * Swings a sprite's alpha between maxAlpha and minAlpha over fadeTime, updating it only once every
 * updateRate seconds.
 */
using UnityEngine;

public class PingPongAlpha : MonoBehaviour 
{
    public float maxAlpha = 1f;
    public float minAlpha = 0f;
    public float elapsed = 0;
    float elapsedStep;
    public float updateRate = 0.1f;
    public float fadeTime = 2f;

    SpriteRenderer spriteRenderer;
    public Color color;

    bool ping;

    // Use this for initialization
    void Start () 
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        color = spriteRenderer.color;
    }
    
    // Update is called once per frame
    void Update () 
    {
        elapsed += Time.deltaTime;
        elapsedStep += Time.deltaTime;

        if ( elapsedStep > updateRate )
        {
            elapsedStep = 0f;

            color.a = ping? 
                Mathf.Lerp(minAlpha, maxAlpha, elapsed / fadeTime ) :
                Mathf.Lerp(maxAlpha, minAlpha, elapsed / fadeTime );

            spriteRenderer.color = color;

            // Lerp clamps its fraction, so once elapsed reaches fadeTime the alpha equals a bound
            // exactly; that resets elapsed and flips direction. For example, fadeTime 2 with
            // updateRate 0.1 gives about 20 steps per swing.
            if ( color.a == maxAlpha || color.a == minAlpha )
            {
                elapsed = 0f;
                ping = ! ping;
            }
        }
    }
}
