/*
 * Every 5 to 15 seconds, spawns one random astronaut prefab at this object's position under the
 * same parent. Each one gets a random size, a rightward velocity with a slight vertical part, and
 * a random spin. It then waits until that astronaut passes local x = 25 before starting the next
 * wait. Only the latest astronaut is kept, and it is destroyed along with this object.
 */
using UnityEngine;
using System.Collections;

public class AstronautEffect : MonoBehaviour 
{
    [SerializeField] GameObject[] astronautPrefabs;
    GameObject lastAstronaut;

    void Start ()
    {
       StartCoroutine( SpawnAstronautCoroutine() );
    }

    void OnDestroy ()
    {
        StopAllCoroutines();
        if ( lastAstronaut != null )
        {
            Destroy( lastAstronaut );
        }
    }

    IEnumerator SpawnAstronautCoroutine ()
    {
        while( true )
        {
            yield return new WaitForSeconds( Random.Range( 5f, 15f ));
            if ( lastAstronaut != null )
            {
                Destroy( lastAstronaut );
            }
            lastAstronaut = Instantiate( astronautPrefabs [ Random.Range( 0, astronautPrefabs.Length ) ] );
            lastAstronaut.transform.position = transform.position;
            lastAstronaut.transform.localScale = Vector3.one * Random.Range( 0.3f, 0.5f );
            lastAstronaut.transform.parent = transform.parent;
            Rigidbody rb = lastAstronaut.GetComponent<Rigidbody>();
            rb.velocity = Vector3.right * Random.Range( 0.25f, 0.8f ) + Vector3.up * Random.Range( -0.25f, 0.25f );
            rb.angularVelocity = Vector3.right * Random.value + Vector3.up * Random.value + Vector3.forward * Random.value;

            // Position is polled every 2 seconds, so the next spawn can come up to 2 seconds after
            // the astronaut crosses 25.
            while(lastAstronaut.transform.localPosition.x < 25f)
            {
                yield return new WaitForSeconds( 2f );
            }

            
        }
    }
}
