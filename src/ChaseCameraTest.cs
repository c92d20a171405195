/*
 * Keeps this object at a fixed offset from a chosen target, applied in LateUpdate after the target
 * has moved.
 */
using UnityEngine;
public class ChaseCameraTest : MonoBehaviour
{
    public GameObject theCharacter;

    private Vector3 localPosition;

    private Vector3 originalPosition;

    private void Awake()
    {
        this.originalPosition = base.transform.position;
    }

    public void SetTarget(GameObject target)
    {
        this.theCharacter = target;
        // The offset is measured from the position stored in Awake, not the current one, so
        // retargeting keeps the original framing.
        this.localPosition = this.originalPosition - target.transform.position;
    }

    private void LateUpdate()
    {
        if (this.theCharacter != null)
        {
            base.transform.position = this.theCharacter.transform.position + this.localPosition;
        }
    }
}
