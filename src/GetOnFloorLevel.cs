/*
 * Places the object just above the floor at y = 0.01 and sets its x rotation to 270 and z to 0,
 * keeping only its y rotation.
 */
using UnityEngine;

public class GetOnFloorLevel : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        Vector3 pos = transform.position;


        pos.y = 0.01f;
        transform.position = pos;

        pos = transform.rotation.eulerAngles;
        pos.x = 270f;
        pos.z = 0f;
        transform.rotation = Quaternion.Euler( pos );
    }
}
