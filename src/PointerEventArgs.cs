/*
 * Data for pointer events: a target object and a 2D position.
 */
using UnityEngine;

public struct PointerEventArgs
{
    public GameObject gameObject;
    public Vector2 position;
}
