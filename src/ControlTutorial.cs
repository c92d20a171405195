/*
 * Tutorial overlay that closes itself on Escape or on a touch released over its child named
 * "Collider", going back one game state.
 */
using UnityEngine;

public class ControlTutorial : MonoBehaviour {
	
	private Camera GUICamera;

	void Start () {
		GUICamera = GameObject.Find( "GUI Camera" ).GetComponent<Camera>();
	}
	
	float _elapsed;
	void Update () {
		// Input is ignored for the first second, counted in unscaled time so a zero time scale
		// does not stall it.
		if( _elapsed < 1) {
			_elapsed += Time.unscaledDeltaTime;
			return;
		}
		if( Input.touchCount > 0) {
			Touch t = Input.GetTouch( 0 );
			if( t.phase == TouchPhase.Ended) {
				Ray ray = GUICamera.ScreenPointToRay( t.position);
				RaycastHit hit;
				// The ray from the GUI camera tests only this object's layer.
				if( Physics.Raycast( ray, out hit, float.PositiveInfinity, 1 << gameObject.layer) ) {
					if( hit.collider.name == "Collider") {
						GameStateManager.Back();
						Destroy( gameObject );
					}
				}
			}
		}  else if( Input.GetKeyDown( KeyCode.Escape) ) {
			
			GameStateManager.Back();
			Destroy( gameObject );
		}
	}
}
