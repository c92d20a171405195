/*
 * Adjusts the camera once at start toward a target aspect ratio. ScaleAndCrop scales the
 * orthographic size or field of view by the target aspect over the screen aspect. ScaleToFit does
 * the same only when the screen is narrower than the target. StretchToFill forces camera.aspect to
 * the target.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FitViewport : MonoBehaviour {
	[SerializeField]
	float virtualAspectRatio = 0;
	[SerializeField]
	ScaleMode scaleMode = ScaleMode.StretchToFill;
	[SerializeField]
	private Camera camera;

	void Start ()
	{
		if ( camera == null )
		{
			camera = this.GetComponent<Camera>();
		}

		float currentAspectRatio = (float) Screen.width / Screen.height;
		if(camera.orthographic)
		{
			switch( scaleMode )
			{
			case ScaleMode.ScaleAndCrop:
				// For example, a target of 1.5 on a 1.0 screen multiplies the orthographic size by
				// 1.5.
				camera.orthographicSize *= virtualAspectRatio / currentAspectRatio;
				break;
			case ScaleMode.ScaleToFit:
				if ( virtualAspectRatio <= currentAspectRatio )
				{
					return;
				}
				camera.orthographicSize *= virtualAspectRatio / currentAspectRatio;
				break;
			case ScaleMode.StretchToFill:
				camera.aspect = virtualAspectRatio;
				break;
			}
		}
		else
		{
			switch( scaleMode )
			{
			case ScaleMode.ScaleAndCrop:
				camera.fieldOfView *= virtualAspectRatio / currentAspectRatio;
				break;
			case ScaleMode.ScaleToFit:
				if ( virtualAspectRatio <= currentAspectRatio )
				{
					return;
				}
				camera.fieldOfView *= virtualAspectRatio / currentAspectRatio;
				break;
			case ScaleMode.StretchToFill:
				camera.aspect = virtualAspectRatio;
				break;
			}
		}
	}
}
