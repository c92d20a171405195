using UnityEngine;

/// <summary>
/// Control scheme that turns relative to the heading: a tap on the left half of the screen turns
/// the snake to its left, a tap on the right half to its right. Its HUD object is active only
/// while this scheme is the chosen one.
/// </summary>
public class TapController : MonoBehaviour
{
    public static event System.Action<Direction> ButtonDown;

    void Update()
    {
        if (ButtonDown != null)
        {
            // Every finger is read, and only the frame it touches down, so two thumbs can turn in
            // quick succession and a held finger does not repeat the turn.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began)
                {
                    if (touch.position.x < Screen.width * 0.5f)
                    {
                        ButtonDown(Direction.TurnLeft);
                    }
                    else
                    {
                        ButtonDown(Direction.TurnRight);
                    }
                }
            }
        }
    }
}
