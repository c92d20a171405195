/*
 * Turns the first touch on screen into Direction events on the static Swipe event. Each touch may
 * send one horizontal and one vertical swipe, so a bent drag can produce two. A drag is measured
 * in centimetres from the last point where a swipe fired and sorted by angle into four sectors. A
 * swipe matching Game.currentDirection is dropped unless the other axis already fired. No input is
 * read while Swipe has no subscriber.
 */
using UnityEngine;

public class SwipeEventManager : MonoBehaviour
{

	#region Fields and consts

	public static event System.Action<Direction> Swipe;

	/// <summary>
	/// Degrees by which each 90-degree direction sector is turned clockwise from the axis
	/// boundaries.
	/// </summary>
	private float deltaAngle = 25.0f;
	/// <summary>
	/// Seconds, counted only over Moved frames after the first swipe, during which a second swipe
	/// on the other axis is still accepted.
	/// </summary>
	private float doubleSwipeTime = 0.75f;
	/// <summary>
	/// Minimum drag length in centimetres before a direction is chosen.
	/// </summary>
	private float minSwipeMagnitude = 0.15f;
	private float minDoubleSwipeAngleDifference = 18f;

	private bool swiping = false;
	private bool sentVertical = false;
	private bool sentHorizontal = false;
	private Vector2 lastPosition = new Vector2 ();
	private Vector2 startPosition;
	private Vector2 startMousePosition;
	private float elapsedTime = 0;
	private Vector2 swipeStartPosition;
	private bool swipeStarted = false;
	private bool swipeEnd = false;
	private float lastAngle;

	private Game _game;

	#endregion


	#region Monobehaviour methods

	private void OnEnable ()
	{
		_game = FindObjectOfType<Game> ();
	}

	private void OnDisable ()
	{
		_game = null;
	}

	private void Update ()
	{
		ReadTouch();
	}

	private void ReadTouch()
	{
		if (Swipe != null && Input.touchCount > 0)
		{
			var _touch = Input.GetTouch (0);
			// Began resets the axis flags and the timer for a new gesture, but is ignored while a
			// swipe is still marked as started.
			if (!swipeStarted && _touch.phase == TouchPhase.Began)
			{
				swipeStartPosition = _touch.position;

				sentVertical = false;
				sentHorizontal = false;
				elapsedTime = 0;
			}
			else if(_touch.phase == TouchPhase.Moved)
			{
                if(!swipeEnd)
                {
                    if (sentHorizontal || sentVertical)
                    {
                        // Once 0.75 s of movement has passed after the first swipe, every later
                        // Moved frame of this touch is ignored.
                        if (elapsedTime >= doubleSwipeTime)
                        {
                            return;
                        }
                        else
                        {
                            elapsedTime += Time.deltaTime;
                        }
                    }
                    var _direction = _touch.position - swipeStartPosition;
                    // Converts pixels to centimetres through Screen.dpi. At 160 dpi, a 10-pixel
                    // drag is 10 / 160 * 2.54 ≈ 0.159 cm, just over the 0.15 cm threshold.
                    var _inCentimeters = _direction.magnitude / Screen.dpi * 2.54f;
                    if (_inCentimeters > minSwipeMagnitude)
                    {
                        if (!swipeStarted)
                        {
                            swipeStarted = true;
                            swipeEnd = false;
                        }

                        // Vector2.Angle gives only 0 to 180 degrees. The cross product's z equals
                        // the drag's y, so a negative value means a downward drag, and the angle
                        // is mirrored into 180 to 360, counter-clockwise from right.
                        var _angle = Vector2.Angle(Vector2.right, _direction);
                        var _cross = Vector3.Cross(Vector2.right, _direction);

                        if (_cross.z < 0)
                            _angle = 360.0f - _angle;
                        //Left = 180.00°±0°
                        //Up = 90.00°±0°
                        //Right = 0.00°±0°
                        //Down = 270.00°±0°
                        if (_angle > 270.0f - deltaAngle && _angle < 360.0f - deltaAngle)
                        {
                            // A swipe in the game's current direction is dropped unless it is the
                            // second axis of the gesture, and each axis fires at most once per
                            // touch.
                            if(!sentVertical && (_game.currentDirection != Direction.Down || sentHorizontal))
                            {
                                lastAngle = _angle;
                                Swipe(Direction.Down);
                                // Moving the origin here makes a second swipe measure only the
                                // drag after this point, so both legs of an L-shaped drag are
                                // judged separately.
                                swipeStartPosition = _touch.position;
                                sentVertical = true;
                                // With both axes sent, swipeEnd stops further reading until
                                // release.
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
			}
			else if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
			{
                // Release clears both flags so the next Began can reset the gesture.
                swipeEnd = false;
				swipeStarted = false;
			}
		}
	}

    #endregion
}
