/*
 * Event data for touches, holding only a screen point.
 */
using UnityEngine;

public struct TouchEventArgs
{
    public Vector2 screenPoint;
}
