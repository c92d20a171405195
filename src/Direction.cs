/*
 * Movement and turn directions, with None as the last value.
 */
using UnityEngine;

public enum Direction
{
    Left = 0,
    Right = 1,
    Up = 2,
    Down = 3,
    TurnLeft = 4,
    TurnRight = 5,
    None = 6
}
