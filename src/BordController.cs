/*
 * Flies a board in from the preset start point nearest the target and swoops down onto the target.
 * It then parents the target to itself, tweens it into a carrying pose, and flies on for another
 * 25 units before destroying itself. FlyAndGrab starts the sequence, and GrabTarget runs alongside
 * the carry phase. If the board leaves x and z 2..11 after the first 5 units of the carry, the
 * target is released as a physics body, a coin and a "$1" text effect are spawned, and the target
 * is destroyed 10 seconds later.
 */
using UnityEngine;
using System.Collections;

public class BordController : MonoBehaviour 
{
    [SerializeField] ParticleSystem dustParticles;
    [SerializeField] Vector3[] _startPositions;
    [SerializeField] Vector3[] _endPositions;

    [SerializeField] Vector3 _startPosition;
    [SerializeField] Vector3 _endPosition;

    [SerializeField] GameObject bord;
    // Use this for initialization
	void Awake () {
	
	}

    public void FlyAndGrab( GameObject target )
    {
        StartCoroutine( FlyAndGrabCoroutine( target ) );
    }

    IEnumerator FlyAndGrabCoroutine ( GameObject target )
    {
        float minDistance = 500f;
        float theDistance = 0f;
        int posIndex = -1;
        // Picks the start point nearest the target's first child; because the minimum starts at
        // 500, only points within 500 units can be chosen.
        for(int i = 0; i < _startPositions.Length; i++)
        {
            theDistance = Vector3.Distance( target.transform.GetChild(0).position, _startPositions[i] );
            if ( theDistance < minDistance )
            {
                posIndex = i;
                minDistance = theDistance;
            }
        }
        _startPosition = _startPositions [ posIndex ];
        // The board starts 2 above the target's first child, clamped to 2..100, so it never starts
        // below y = 2.
        _startPosition.y = Mathf.Clamp(target.transform.GetChild(0).position.y + 2, 2, 100);
        bord.transform.position = _startPosition;
        bord.transform.localScale = Vector3.one * 0.5f;

        Vector3 newFW = target.transform.position - bord.transform.position;
        // Zeroing y makes the board face the target horizontally, and grabDist is the flat
        // distance it must cover.
        newFW.y = 0;
        bord.transform.forward = newFW;
        float speed = 25f;

        float dist = 0;
        float grabDist = newFW.magnitude;
        Vector3 newPosition = bord.transform.position;

        float distanceY = _startPosition.y - target.transform.GetChild(0).position.y - 1f;
        while( dist < grabDist )
        {
            yield return null;
            // Each frame the board moves speed * deltaTime along its forward while its height is
            // eased with dist as progress out of grabDist; distanceY is recomputed because the
            // target may move.
            newPosition = bord.transform.position + speed * Time.deltaTime * bord.transform.forward;
            distanceY = _startPosition.y - target.transform.GetChild (0).position.y - 1f;
          
            newPosition.y = Interpolate.EaseOutSine (_startPosition.y, -distanceY, dist, grabDist);
            bord.transform.localScale = Vector3.one * Interpolate.EaseOutSine (0.5f, 0.5f, dist, grabDist);
            bord.transform.position =  newPosition;
            dist += speed * Time.deltaTime;
        }

        // Removing the target's Animator and Follower before parenting leaves the board's
        // transform in control of it.
        Destroy( target.GetComponentInChildren<Animator>() );
        Destroy( target.GetComponent<Follower>() );
        target.transform.parent = bord.transform;

        // Tweens the carried target to a fixed local offset and rotation under the board over 0.2
        // seconds; the handle is kept so a release can stop the tween.
        Coroutine coroutine = StartCoroutine( GrabTarget( 
            target.transform, 
            new Vector3( 0.494f, -0.58f, 0.002f ), 
            new Vector3( 72f, 313f, 0f ), 
            0.2f
        ));

        dustParticles.transform.forward = bord.transform.forward;
        dustParticles.Emit( 10 );
        newFW.Normalize();

        dist = 0;
        float startY = bord.transform.position.y;
        float dropDistance = 5f;
        bool destroyed = false;
        // Carry phase: 25 more units at speed 25, so it lasts about one second.
        while( dist < 25f )
        {
            yield return null;
            newPosition = bord.transform.position + speed * Time.deltaTime * bord.transform.forward;

            newPosition.y = Interpolate.EaseInOutSine(startY, distanceY * 5, dist, 25);
            bord.transform.localScale = Vector3.one * Interpolate.EaseOutSine(1f, 0.5f, dist, 25);
            bord.transform.position =  newPosition;

            dist += speed * Time.deltaTime;

            // destroyed makes the release happen at most once, and dropDistance holds it off for
            // the first 5 units.
            if ( !destroyed && dist > dropDistance )
            {
                // Releases only outside the square 2..11 in x and z; for example x = 12 triggers
                // it, but x = 6, z = 6 does not.
                if ( newPosition.x < 2 || newPosition.x > 11 || newPosition.z < 2 || newPosition.z > 11 )
                {
                    if( coroutine != null )
                        StopCoroutine( coroutine );
                    
                    destroyed = true;
                    target.transform.parent = null;

                    Collider targetCollider = target.GetComponentInChildren<Collider> ();
                    targetCollider.material.dynamicFriction = 0f;
                    targetCollider.material.staticFriction = 0f;
                    targetCollider.material.frictionCombine = PhysicMaterialCombine.Minimum;

                    // Turning off kinematic hands the target to physics, with velocity and spin
                    // along the board's forward at 0.35 of speed, which is 8.75.
                    targetCollider.attachedRigidbody.isKinematic = false;
                    targetCollider.attachedRigidbody.velocity = bord.transform.forward * speed * 0.35f;

                    targetCollider.attachedRigidbody.angularVelocity = bord.transform.forward * speed * 0.35f;

                    GameObject cashDrop = Instantiate(
                        PrefabList.instance.GetCoin(2), 
                        target.transform.position, 
                        Quaternion.Euler(0, Random.value * 360f, 0)) as GameObject;

                    cashDrop.GetComponent<MoveAndGiveCash>().VuelaFelizHijoMio(
                        new Vector3(-3.37f, 9.5f, 5.4f), 0, 0.5f, 1
                    );

                    GameObject textEffect = Instantiate( PrefabList.instance.GetEffect(6), target.transform.position, Quaternion.identity) as GameObject;
                    textEffect.GetComponent<TextFadeEffect>().ShowText("$1", 0f, 2f, Vector3.up * 2f, true);

                    Destroy(target, 10f);
                }
            }
        }
        // The board removes itself when the carry ends, whether or not the target was dropped.
        Destroy( gameObject );
    }

    /// <summary>
    /// Eases the target's local position and rotation from their current values to the given ones
    /// over time seconds, stopping as soon as the eased percent reaches exactly 1.
    /// </summary>
    IEnumerator GrabTarget ( 
        Transform target, 
        Vector3 endPosition, 
        Vector3 endRotation, 
        float time )
    {
        Vector3 startPosition = target.localPosition;
        Quaternion startRotation = target.localRotation;
        Quaternion qEndRotation = Quaternion.Euler( endRotation );

        float elapsed = 0, percent = 0;
        while( percent < 1 )
        {
            percent = Interpolate.EaseInSine(0, 1, elapsed, time);
            target.localPosition = Vector3.Lerp( startPosition, endPosition, percent );
            target.localRotation = Quaternion.Lerp(startRotation, qEndRotation, percent );

            if ( percent == 1 )
            {
                break;
            }
            yield return null;
            elapsed += Time.deltaTime;
        }
    }

    IEnumerator FlyAway ( Vector3 endPosition, Quaternion endRotation )
    {
        Vector3 startPosition = bord.transform.position;
        float elapsed = 0;
        float percent = 0;
        Quaternion startRotation = bord.transform.rotation;

        while( percent < 1 )
        {
            elapsed += Time.deltaTime;
            percent = Interpolate.EaseOutSine(0f, 1f, elapsed, 1);

            bord.transform.position = Vector3.Lerp(startPosition, endPosition, percent);
            bord.transform.rotation = Quaternion.Lerp(startRotation, endRotation, percent);

            yield return null;
        }
    }
}
