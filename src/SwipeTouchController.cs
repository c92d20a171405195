/*
 * Reads the first touch as swipes or taps and reports them on two static events. Swipe carries a
 * Direction, sorted into angle sectors as in SwipeEventManager and limited to one swipe per axis.
 * Touch carries the world point hit by a ray from the main camera against this object's layer. A
 * touch held 0.3 s without a swipe raises Touch once while held. A release with no swipe and no
 * hold raises Touch at the lift point. A second swipe must come within 0.75 s and differ by at
 * least 18 degrees from the first. Nothing is read unless both events have subscribers.
 */
using UnityEngine;
using System;

public class SwipeTouchController : MonoBehaviour
{

	#region Fields and consts

	public static event System.Action<Direction> Swipe;
	/// <summary>
	/// Carries a world-space hit point, not a screen position.
	/// </summary>
	public static event System.Action<Vector3> Touch;

	private float deltaAngle = 25.0f;
	private float doubleSwipeTime = 0.75f;
	/// <summary>
	/// Seconds of Moved or Stationary frames after which a touch that has not swiped counts as a
	/// hold.
	/// </summary>
	private float maxSwipeTime = 0.3f;
	private float minSwipeMagnitude = 0.15f;
	/// <summary>
	/// Minimum change in degrees between the first swipe's angle and a candidate second swipe.
	/// </summary>
	private float minDoubleSwipeAngleDifference = 18f;

	private bool swiping = false;
	private bool sentVertical = false;
	private bool sentHorizontal = false;
	private Vector2 lastPosition = new Vector2 ();
	private Vector2 startPosition;
	private Vector2 startMousePosition;
    /// <summary>
    /// Times the window for a second-axis swipe and starts counting only after the first swipe.
    /// </summary>
    private float doubleSwipeElapsedTime = 0;
    /// <summary>
    /// Times the whole gesture from Began, for the hold test.
    /// </summary>
    private float elapsedTime = 0;
	private Vector2 swipeStartPosition;
	private bool swipeStarted = false;
	private bool touchStarted = false;
	private bool swipeEnd = false;
	private float lastAngle;

	private Game _game;
	private Camera mainCamera;

	#endregion


	#region Monobehaviour methods

	private void OnEnable ()
	{
		_game = FindObjectOfType<Game> ();
		// Cached here for the raycasts made on hold and on release.
		mainCamera = Camera.main;
	}

	private void OnDisable ()
	{
		_game = null;
		mainCamera = null;
	}

	private void Update ()
	{
		ReadTouch();
	}

	private void ReadTouch()
	{
		if (Swipe != null && Touch != null && Input.touchCount > 0)
		{
			var _touch = Input.GetTouch (0);
			// Began marks both swipe and touch as started, so the release branch knows a gesture
			// is active, and clears the flags and timers of the last gesture.
			if (!swipeStarted && _touch.phase == TouchPhase.Began)
			{
				swipeStartPosition = _touch.position;

				sentVertical = false;
				sentHorizontal = false;
				swipeStarted = true;
                touchStarted = true;
                swipeEnd = false;
                doubleSwipeElapsedTime = 0;
				elapsedTime = 0;
			}
			else if((_touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Stationary) && !swipeEnd)
			{
                // Only Moved and Stationary frames add time, so with a steady frame rate the 0.3 s
                // hold is measured while the finger is down.
                elapsedTime += Time.deltaTime;
                if (sentHorizontal || sentVertical)
                {
                    if (doubleSwipeElapsedTime >= doubleSwipeTime)
                    {
                        return;
                    }
                    else
                    {
                        doubleSwipeElapsedTime += Time.deltaTime;
                    }
                }
                else
                {
                    if(elapsedTime >= maxSwipeTime)
                    {
                        // Setting swipeEnd stops swipe reading from the next frame and also
                        // suppresses the Touch on release. The rest of this frame still runs, so a
                        // drag already past the threshold can still swipe now.
                        swipeEnd = true;
                        
                        var _inputRay = mainCamera.ScreenPointToRay(_touch.position);
                        RaycastHit _hit;

                        // The ray is capped at 200 units and hits only colliders on this object's
                        // own layer, and a miss raises nothing.
                        if (Physics.Raycast(_inputRay, out _hit, 200f, 1 << gameObject.layer))
                        {
                            Touch(_hit.point);
                        }
                    }
                }
                var _direction = _touch.position - swipeStartPosition;
                // Uses the same pixel-to-centimetre conversion through Screen.dpi as
                // SwipeEventManager.
                var _inCentimeters = _direction.magnitude / Screen.dpi * 2.54f;
                if (_inCentimeters > minSwipeMagnitude)
                {
                    var _angle = Vector2.Angle(Vector2.right, _direction);
                    var _cross = Vector3.Cross(Vector2.right, _direction);

                    if (_cross.z < 0)
                        _angle = 360.0f - _angle;

                    // Compares raw angles to the first swipe. For example, a first swipe at 10
                    // degrees followed by a drag at 20 is dropped (difference 10), while one at 80
                    // goes on to the sector test and reads as Up.
                    if(sentHorizontal || sentVertical)
                    {
                        if(Mathf.Abs(_angle - lastAngle) < minDoubleSwipeAngleDifference)
                        {
                            return;
                        }
                    }

                    //Left = 180.00°±0°
                    //Up = 90.00°±0°
                    //Right = 0.00°±0°
                    //Down = 270.00°±0°
                    if (_angle > 270.0f - deltaAngle && _angle < 360.0f - deltaAngle)
                    {
                        // A swipe matching the game's current direction counts only as the second
                        // axis of a gesture.
                        if(!sentVertical && (_game.currentDirection != Direction.Down || sentHorizontal))
                        {
                            lastAngle = _angle;
                            Swipe(Direction.Down);
                            // Later swipes are measured from this point.
                            swipeStartPosition = _touch.position;
                            sentVertical = true;
                            if (sentHorizontal)
                                swipeEnd = true;
                        }
                    }
                    else if (_angle > 360.0f - deltaAngle || _angle < 90.0f - deltaAngle)
                    {
                        if (!sentHorizontal && (_game.currentDirection != Direction.Right || sentVertical))
                        {
                            lastAngle = _angle;
                            Swipe(Direction.Right);
                            swipeStartPosition = _touch.position;
                            sentHorizontal = true;
                            if (sentVertical)
                                swipeEnd = true;
                        }
                    }
                    else if (_angle > 90.0f - deltaAngle && _angle < 180.0f - deltaAngle)
                    {
                        if (!sentVertical && (_game.currentDirection != Direction.Up || sentHorizontal))
                        {
                            lastAngle = _angle;
                            Swipe(Direction.Up);
                            swipeStartPosition = _touch.position;
                            sentVertical = true;
                            if (sentHorizontal)
                                swipeEnd = true;
                        }
                    }
                    else if (_angle > 180.0f - deltaAngle && _angle < 270.0f - deltaAngle)
                    {
                        if (!sentHorizontal && (_game.currentDirection != Direction.Left || sentVertical))
                        {
                            lastAngle = _angle;
                            Swipe(Direction.Left);
                            swipeStartPosition = _touch.position;
                            sentHorizontal = true;
                            if (sentVertical)
                                swipeEnd = true;
                        }
                    }
                }
            }
            else if ((swipeStarted || touchStarted) && _touch.phase != TouchPhase.Moved && _touch.phase != TouchPhase.Stationary)
            {
                
                // Only a gesture that sent no swipe, and no touch while held, reports a touch on
                // release.
                if (!sentVertical && !sentHorizontal && !swipeEnd)
                {
                    // The ray uses the lift position, not the start position.
                    var _inputRay = mainCamera.ScreenPointToRay(_touch.position);
                    RaycastHit _hit;

                    if (Physics.Raycast(_inputRay, out _hit, 200f, 1 << gameObject.layer))
                    {
                       Touch(_hit.point);
                    }
                }
                // Leaving swipeEnd true blocks any Moved frames that arrive before the next Began,
                // and clearing both start flags lets that Began reset the state.
                swipeEnd = true;
                swipeStarted = false;
                touchStarted = false;
            }
		}
	}

    #endregion
}
