/*
 * Starts a cloud at a random serialized spawn point, then moves it along its own right axis at
 * speed units per second.
 */
using UnityEngine;

public class SingleCloudController : MonoBehaviour
{

    [SerializeField]
    private Vector3[] spawnPoints;

    [SerializeField]
    private float speed;

    SpriteRenderer spriteRenderer;

    void Start()
    {
        transform.position = spawnPoints[Random.Range(0, spawnPoints.Length)];
    }
    
    void Update () {

        transform.position += transform.right * speed * Time.deltaTime;

    }
}
