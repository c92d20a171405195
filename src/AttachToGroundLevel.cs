using UnityEngine;

/// <summary>
/// Utility class to attach gameobject to the nearest and aligned layer (useful for shadow blobs)
/// </summary>
public class AttachToGroundLevel:MonoBehaviour
{
    /// <summary>
    /// Layer we want to attach to
    /// </summary>
    [SerializeField]
    private LayerMask groundLayer;
    /// <summary>
    /// Max distance we want to attach (set high)
    /// </summary>
    [SerializeField]
    private float maxDistance = 1f;

    #region private fields
    #endregion

    void Start()
    {
       
    }
    #region private methods
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Move position to nearest ground if any
    /// </summary>
    void Update()
    {
        //Raycast down from out top position
        RaycastHit rHit;
        // The ray starts half of maxDistance above the object and reaches as far below it. A hit
        // places the object 0.02 above the ground point, and a miss places it at y 0.02. Only the
        // y value is ever changed.
        if (Physics.Raycast(transform.position + Vector3.up * maxDistance * 0.5f, Vector3.down, out rHit, maxDistance, (int)groundLayer))
        {
            //Found ground? Position the object
            transform.position = new Vector3(transform.position.x, rHit.point.y + 0.02f, transform.position.z);
        }
        else
        {
            //if not, reset position
            transform.position = new Vector3(transform.position.x, 0.02f, transform.position.z);
        }
    }
    #endregion
}
