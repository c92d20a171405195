/*
 * Gives an object a random size, spin speed and rightward drift when it starts, then every frame
 * turns it about its local z axis and moves it right. Once it passes x = 28 it jumps back to x =
 * -28 with a new drift speed.
 */
using UnityEngine;

public class AsteroidController : MonoBehaviour 
{
	Vector3 rotationAxis;
	float speed;
	float moveSpeed;

	// Use this for initialization
	void Start () 
	{
        moveSpeed = Random.value * 0.25f;
        transform.localScale = Random.Range(0.25f, 0.7f) * Vector3.one;
        rotationAxis = new Vector3( Random.value, Random.value, Random.value );
        speed = Random.Range(0.15f, 0.8f);
        // Half the time the spin flips, so speed ends up in either -0.8..-0.15 or 0.15..0.8.
        if ( Random.value > 0.5f )
        {
            speed *= -1f; 
        }

        // The edge check runs every 5 seconds after a 15 second delay, so an asteroid can drift a
        // little past 28 before it wraps.
        InvokeRepeating("CheckReset", 15f, 5f);
    }
	
	// Update is called once per frame
	void Update () 
	{
        Vector3 newEuler = transform.localRotation.eulerAngles;
        newEuler.z += speed * 45f * Time.deltaTime;
        transform.localRotation = Quaternion.Euler( newEuler );

        transform.Translate( Vector3.right * moveSpeed * Time.deltaTime );
	}

    void CheckReset ()
    {
        if ( transform.localPosition.x > 28f )
        {
            moveSpeed = Random.value;
            Vector3 pos = transform.localPosition;
            pos.x = -28;
            transform.localPosition = pos;
        }
    }
}
