using System;
using UnityEngine;

/// <summary>
/// Turns the first touch into drag events in screen pixels: DragStart when it goes down,
/// DragMoved while it moves, DragEnded when it is lifted or cancelled. Moved and ended carry the
/// start point, the point of the previous event, the current point and the time since the start.
/// </summary>
public class DragEventManager : MonoBehaviour
{
    public static event Action<Vector2> DragStart;
    public static event Action<Vector2, Vector2, Vector2, float> DragMoved;
    public static event Action<Vector2, Vector2, Vector2, float> DragEnded;

    private bool _dragging;
    private Vector2 _startPosition;
    private Vector2 _lastPosition;
    private float _elapsed;

    private void OnDisable()
    {
        _dragging = false;
    }

    private void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            _dragging = true;
            _startPosition = touch.position;
            _lastPosition = touch.position;
            _elapsed = 0f;
            if (DragStart != null)
            {
                DragStart(touch.position);
            }
            return;
        }

        // A touch that began before this object was enabled is not a drag of its own.
        if (!_dragging)
        {
            return;
        }

        // The carousel divides the whole displacement by this time to get the fling speed; a
        // finger held still keeps the last point, so lifting it after a pause does not fling.
        _elapsed += Time.deltaTime;
        if (touch.phase == TouchPhase.Moved)
        {
            if (DragMoved != null)
            {
                DragMoved(_startPosition, _lastPosition, touch.position, _elapsed);
            }
            _lastPosition = touch.position;
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            _dragging = false;
            if (DragEnded != null)
            {
                DragEnded(_startPosition, _lastPosition, touch.position, _elapsed);
            }
        }
    }
}
