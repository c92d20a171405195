/*
 * Data for drag events: the position, deltas, and the target object.
 */
using UnityEngine;

public struct DragEventArgs
{
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public GameObject gameObject;
}
