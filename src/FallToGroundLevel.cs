/*
 * Drops the object to y = 0, accelerating at 9.81 per second squared, or at once if instantly is
 * set. The component removes itself when the object lands or after 30 seconds.
 */
using UnityEngine;

public class FallToGroundLevel : MonoBehaviour 
{
    public bool instantly;
    float elapsed;
    float timeOut = 30;
	float speed;

    void Awake () 
    {
        if ( instantly )
        {
            Vector3 position = transform.position;
            position.y = 0;
            transform.position = position;
            Destroy( this );
        }
    }

    void Update () 
    {
        if ( transform.position.y > 0 && elapsed <= timeOut )
        {
            elapsed += Time.deltaTime;

			speed += 9.81f * Time.deltaTime;
			Vector3 pos = transform.position;
			pos.y = Mathf.Clamp( pos.y - speed * Time.deltaTime, 0.0f, 100.0f );
			transform.position = pos;

        }
        else
        {
            Destroy( this );
        }
    }
}
