using UnityEngine;
using System;

// This script is placed on the scene's terrain and when InGame is touched it triggers the OnInGameTouch event.
// Because it requires a collider to raycast
public class IngameTouchController : MonoBehaviour
{
	public static event Action<Vector3> OnInGameTouch;

	//Cached references
	private Camera _mainCamera;
	/// <summary>
	/// Camera.main is looked up once and again only if the cached camera is destroyed.
	/// </summary>
	private Camera mainCamera
	{
		get
		{
			if (_mainCamera == null)
			{
				_mainCamera = Camera.main;
			}
			return _mainCamera;
		}
	}
	
	private Camera _GUICamera;
	private Camera GUICamera
	{
		get
		{
			if (_GUICamera == null)
			{
				GameObject cameraObject = GameObject.Find("GUI Camera");
				_GUICamera = cameraObject.GetComponent<Camera>();
			}
			return _GUICamera;
		}
	}
	
	void OnEnable()
	{
		if (GUICamera.enabled)
		{			
			
		}
	}
	
	void Update ()
	{
		if (OnInGameTouch != null && Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			if(touch.phase == TouchPhase.Began)
			{
				Ray ray =  GUICamera.ScreenPointToRay(touch.position);
				RaycastHit hitInfo;
				
				// Mask 32 is layer 5; a terrain hit counts only when the touch first lands on the
				// TouchUICollider within 22 units.
				if (Physics.Raycast(ray, out hitInfo, 22f, 32) 
				    && hitInfo.collider.name == "TouchUICollider" )
				{
					ray = mainCamera.ScreenPointToRay(touch.position);
					
					// The second ray uses the main camera and only this object's layer, reporting
					// the world point touched.
					if (Physics.Raycast(ray, out hitInfo, 200, 1 << gameObject.layer))
					{
						OnInGameTouch(hitInfo.point);	
					}
				}
			}
		}
	}
}
