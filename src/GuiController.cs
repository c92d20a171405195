/*
 * Turns touches into name-based messages for GUI colliders. Each frame, Update reads the first
 * touch, or every touch when multitouch is on, and raycasts it through the GUI camera against
 * UIMask. The listener then gets messages named after the hit collider with _OnPointerDown,
 * _OnPointerHold or _OnClick appended, and the hit object itself gets OnButtonDown. Two lists
 * carry state between frames: objects currently pressed and objects hit this frame. CheckPointerUp
 * runs after the touches and releases each pressed object that no touch hit, so a click is
 * reported before its matching pointer-up.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;

public class GuiController : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private GameObject listener;
    [SerializeField]
    private LayerMask UIMask;

    [SerializeField]
    private bool autoSetListener = true;
    [SerializeField]
    private float rayDistance = 100.0f;
    public bool touchDownOnHover = false;
    [SerializeField]
    private bool _clickPassThrough = true;
    public bool multitouch = false;

    /// <summary>
    /// Objects pressed and not yet released; entries are unique and stay until a frame passes
    /// without any touch hitting them.
    /// </summary>
    [SerializeField]
    private List<GameObject> _lastClickedGOs;
    /// <summary>
    /// Objects hit by any touch in the current frame; CheckPointerUp clears this list at the end of
    /// each ReadTouch.
    /// </summary>
    [SerializeField]
    private List<GameObject> _touchedThisFrame ;
    private Vector2 _lastMousePosition;

	public GameObject Listener
	{
		get { return listener; }
		set { listener = value; }
	}
    
        #region Unity events

        // Use this for initialization
        private void Start()
        {
            _lastClickedGOs = new List<GameObject>();
            _touchedThisFrame = new List<GameObject>();
            // Camera fallback: the object named GUI Camera, otherwise any Camera in the scene.
            if (!_camera)
            {
                GameObject cameraGo = GameObject.Find("GUI Camera");
                if (cameraGo)
                {
                    _camera = cameraGo.GetComponent<Camera>();
                }
                else
                {
                    _camera = FindObjectOfType<Camera>();
                }
            }

            // With autoSetListener on and no listener assigned, messages go to this object.
            if (!listener && autoSetListener)
            {
                listener = gameObject;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // Nothing is read, not even Escape, while listener is null, since every message goes
            // through it.
            if (listener != null)
            {
                ReadTouch(Time.deltaTime);
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    listener.SendMessage("OnEscapeKeyDown", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        #endregion
        
    private void OnPointerDown(Vector2 position)
    {
        Ray ray = _camera.ScreenPointToRay(position); 
        RaycastHit[] collisions;
        
        // Pass-through hits every collider on UIMask along the ray, so stacked controls all
        // respond; otherwise only the nearest hit is used. A miss leaves the one-element array
        // holding a default hit whose collider is null, which the loop below skips.
        if(_clickPassThrough)
        {
            collisions = Physics.RaycastAll(ray, rayDistance , UIMask);
        }
        else
        {
            collisions = new RaycastHit[1];
            Physics.Raycast(ray, out collisions[0], rayDistance , UIMask);
        }

        foreach (RaycastHit collision in collisions)
        {
            if (collision.collider)
            {
                if (!_lastClickedGOs.Contains(collision.collider.gameObject))
                {
                    _lastClickedGOs.Add(collision.collider.gameObject);
                }
                if (!_touchedThisFrame.Contains(collision.collider.gameObject))
                {
                    _touchedThisFrame.Add(collision.collider.gameObject);
                }

                PointerEventArgs args;
                args.position = position;
                args.gameObject = collision.collider.gameObject;

                // Example: a collider named bt_hide makes the listener receive
                // bt_hide_OnPointerDown; a missing receiver is ignored.
                listener.SendMessage(collision.collider.name + "_OnPointerDown", args, SendMessageOptions.DontRequireReceiver);
                collision.collider.gameObject.SendMessage("OnButtonDown", args, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnPointerHold(Vector2 position, Vector2 deltaPosition, float deltaTime)
    {
		Ray ray = _camera.ScreenPointToRay(position);
        RaycastHit[] collisions;

        if(_clickPassThrough)
        {
            collisions = Physics.RaycastAll(ray, rayDistance, UIMask);
        }
        else
        {
            collisions = new RaycastHit[1];
            Physics.Raycast(ray, out collisions[0], rayDistance, UIMask);
        }
        
        foreach (RaycastHit collision in collisions)
        {
            if (collision.collider)
            {
                // With touchDownOnHover, dragging onto a control that was not pressed counts as a
                // press, but only the listener hears it; the object gets no OnButtonDown.
                if (touchDownOnHover && !_lastClickedGOs.Contains(collision.collider.gameObject))
                {
                    _lastClickedGOs.Add(collision.collider.gameObject);
                    
                    PointerEventArgs args;
                    args.gameObject = collision.collider.gameObject;
                    args.position = position;
                    
                    listener.SendMessage(collision.collider.name + "_OnPointerDown", args, SendMessageOptions.DontRequireReceiver);
                }
                if (!_touchedThisFrame.Contains(collision.collider.gameObject))
                {
                    _touchedThisFrame.Add(collision.collider.gameObject);
                }

                DragEventArgs dragArgs;
                dragArgs.position = position;
                dragArgs.deltaPosition = deltaPosition;
                dragArgs.deltaTime = deltaTime;
                dragArgs.gameObject = collision.collider.gameObject;
                
                listener.SendMessage(collision.collider.name + "_OnPointerHold", dragArgs, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Runs on TouchPhase.Ended and sends _OnClick only for objects that were pressed. It does not
    /// mark them as touched, so unless another touch still hits them, CheckPointerUp releases them
    /// in this same frame.
    /// </summary>
    private void OnPointerUp(Vector2 position)
    {
        Ray ray = _camera.ScreenPointToRay(position);
        RaycastHit[] collisions;
        
        if(_clickPassThrough)
        {
            collisions = Physics.RaycastAll(ray, rayDistance, UIMask);
        }
        else
        {
            collisions = new RaycastHit[1];
            Physics.Raycast(ray, out collisions[0], rayDistance, UIMask);
        }
        
        foreach (RaycastHit collision in collisions)
        {
            if (collision.collider)
            {
                PointerEventArgs args;
                args.position = position;
                args.gameObject = collision.collider.gameObject;
                
                if (_lastClickedGOs.Contains(collision.collider.gameObject))
                {
                    listener.SendMessage(collision.collider.name + "_OnClick", args, SendMessageOptions.DontRequireReceiver);              
                }
            }
        }
    }

    /// <summary>
    /// Releases pressed objects that no touch hit this frame. A finger slid off a control, a
    /// canceled touch and a lifted finger all end here: the listener gets _OnPointerUp and the
    /// object gets OnButtonUp, both with a zero position.
    /// </summary>
    private void CheckPointerUp()
    {
        if (_lastClickedGOs.Count > 0)
        {
            // Walking backwards keeps indices valid while entries are removed; destroyed objects
            // compare equal to null and are dropped without messages.
            for (int i = _lastClickedGOs.Count - 1; i >= 0; i--)
            {
                if (_lastClickedGOs[i] == null)
                {
                    _lastClickedGOs.RemoveAt(i);
                }
                else if (!_touchedThisFrame.Contains(_lastClickedGOs[i]))
                {
                    PointerEventArgs args;
                    args.position = Vector2.zero;
                    args.gameObject = _lastClickedGOs[i];
                    
                    listener.SendMessage(_lastClickedGOs[i].name + "_OnPointerUp", args, SendMessageOptions.DontRequireReceiver);
                    _lastClickedGOs[i].SendMessage("OnButtonUp", args, SendMessageOptions.DontRequireReceiver);

                    _lastClickedGOs.RemoveAt(i);
                }
            }
        }
        // Because the list is cleared here, a pressed object must be hit again next frame to stay
        // pressed.
        _touchedThisFrame.Clear();
    }
    
    private void ReadTouch(float deltaTime)
    {

        if (multitouch)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    OnPointerDown(touch.position);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    OnPointerUp(touch.position);
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    OnPointerHold(touch.position, touch.deltaPosition, touch.deltaTime);
                }
            }
        }
        else
        {
            // Without multitouch only the first touch counts; other fingers are ignored.
            if (Input.touches.Length > 0)
            {
                var touch = Input.touches[0];

                if (touch.phase == TouchPhase.Began)
                {
                    OnPointerDown(touch.position);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    OnPointerUp(touch.position);
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    OnPointerHold(touch.position, touch.deltaPosition, touch.deltaTime);
                }
            }
        }
        // Runs even when there are no touches, so any pressed object left without a touch hitting
        // it is released.
        CheckPointerUp();
    }
}
