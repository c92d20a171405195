/*
 * Reads the first touch each frame, raycasts it against colliders on this object's layer and
 * raises the static ButtonDown event with the direction named by the hit collider, if that
 * direction's static flag allows it. It fires for Began, Stationary and Moved, so holding a finger
 * on a button raises the event every frame. The pressed arrow sprite shows while touched, and the
 * idle sprite otherwise.
 */
using UnityEngine;

public class DirectionButtonEventManager : MonoBehaviour
{
	public static bool rightEnabled = true;
	public static bool leftEnabled = true;
	public static bool upEnabled = true;
	public static bool downEnabled = true;
	
    public static event System.Action<Direction> ButtonDown;

    [SerializeField] private Camera GUICamera;

    [SerializeField] private SpriteRenderer _inactiveSprite;
    [SerializeField] private SpriteRenderer _horizontalSprite;
    [SerializeField] private SpriteRenderer _verticalSprite;
    private Vector3 _lastRotation;
    private float _adjustElapsed;

    private void Awake()
    {
        _lastRotation = new Vector3(0f, 180f, 0f);
    }

    private void ButtonAction(string buttonName, Vector2 position)
    {
		switch(buttonName)
		{
		    case "UpButton":
				if (upEnabled)
                {
                    _inactiveSprite.enabled = false;
                    _verticalSprite.enabled = true;
                    _horizontalSprite.enabled = false;

					// The vertical sprite points up at 180 degrees about z and down at zero; the
					// horizontal one uses zero for left and 180 for right.
					_verticalSprite.transform.localRotation = Quaternion.Euler(Vector3.forward * 180f);
		            // Called without a null check, because ButtonAction is reached only from
		            // Update after it has confirmed a subscriber.
		            ButtonDown(Direction.Up);
		        }
		        break;

		    case "DownButton":
			 	if (downEnabled)
                {
					_inactiveSprite.enabled = false;
		            _verticalSprite.enabled = true;
		            _horizontalSprite.enabled = false;

                    _verticalSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);		            
                    ButtonDown(Direction.Down);
		        }
		        break;

		    case "LeftButton":
				if (leftEnabled)
                {
					_inactiveSprite.enabled = false;
                    _verticalSprite.enabled = false;
                    _horizontalSprite.enabled = true;

					_horizontalSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
					ButtonDown(Direction.Left);
                }
		        break;

		    case "RightButton":
			 	if (rightEnabled)
                {
					_inactiveSprite.enabled = false;
                    _verticalSprite.enabled = false;
                    _horizontalSprite.enabled = true;

					_horizontalSprite.transform.localRotation = Quaternion.Euler(Vector3.forward * 180f);
		            ButtonDown(Direction.Right);
		        }
		        break;
		}
	}

    void Update()
    {
        // With no subscriber, nothing is read and the sprites stay as last set.
        if (ButtonDown != null)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    var ray = GUICamera.ScreenPointToRay(Input.GetTouch(0).position);

                    RaycastHit hit;
                    // Only the hit collider's name matters; hit.point is passed, but the switch
                    // reads just the name.
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << gameObject.layer))
                    {
                        ButtonAction(hit.collider.name, hit.point);
                    }
                }
                else
                {
                    // An Ended or Canceled touch, and, below, no touch at all, both return the pad
                    // to the idle sprite.
                    _inactiveSprite.enabled = true;
                    _verticalSprite.enabled = false;
                    _horizontalSprite.enabled = false;
                }
            }
            else
            {
                _inactiveSprite.enabled = true;
                _verticalSprite.enabled = false;
                _horizontalSprite.enabled = false;
            }
        }
    }
}
