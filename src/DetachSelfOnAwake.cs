/*
 * Unparents this object on Awake, keeping its world position.
 */
using UnityEngine;

public class DetachSelfOnAwake : MonoBehaviour {

    void Awake () 
    {
        transform.parent = null;
    }
}
