/*
 * Places and sizes GUI groups inside screen-relative boxes of an orthographic GUI camera. Scale
 * runs on Awake and again whenever debugScale is ticked. For each GuiComponent it turns the
 * normalized rect into a world box and moves the pivot to the chosen anchor of that box. It then
 * measures the world bounds of the group's sprites, or its colliders when there are no sprites,
 * and rescales the pivot to fit. Components marked shareScale only record their fit factor in this
 * first pass, and a second pass applies the smallest factor to all of them.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Fractions of the camera's full width and height, measured from its bottom-left corner.
/// </summary>
[System.Serializable]
public class RectDefinition
{
    public Vector2 min;
    public Vector2 max;
}

/// <summary>
/// One pivot to place and fit. scaleUp allows enlarging, stretching per axis unless keepAspect is
/// set, and fillHorizontal matches the box width and scales y by the same factor. scaleZ lets z
/// change too, and toIgnore lists transforms left out of the measurement.
/// </summary>
[System.Serializable]
public class GuiComponent
{
    public List<Transform> toIgnore;
    public Transform pivot;
    public bool scaleUp, keepAspect, scaleZ, fillHorizontal;

    public RectDefinition boundRect;
    public PivotPosition pivotPosition;
    public bool shareScale;
}

public class GuiScaler : MonoBehaviour
{
    public bool debugScale;
	
    [SerializeField]
	public List<GuiComponent> _guiComponents;
	public List<GuiComponent> GuiComponents
	{
		get { return _guiComponents; }
		set { _guiComponents = value; }
	}

    [SerializeField]
    private string _guiCameraName = "GUI Camera";
	[SerializeField]
	private Camera _guiCamera;

	[SerializeField]
	private bool sameScaleForAll;

    [SerializeField]
    public bool showGizmos;

    /// <summary>
    /// Smallest fit factor among shareScale components; because it starts at 1, shared components
    /// are only ever shrunk, never enlarged.
    /// </summary>
    private float minScaleFactor;

	// Use this for initialization
	void Awake()
	{
        Scale();
	}

    void Update()
    {
        // A one-shot trigger: the flag resets itself so Scale runs once per tick.
        if (debugScale)
        {
            debugScale = false;
            Scale();
        }

    }

	public void Scale()
	{
		Debug.Log ("Scaling " + name);

			if (_guiCamera == null)
			{
				_guiCamera = GameObject.Find(_guiCameraName).GetComponent<Camera>();
			}

            minScaleFactor = 1.0f;
			// Example: orthographicSize 5 and aspect 1.6 give a half size of (8, 5), a full size
			// of (16, 10) and a bottom-left corner 8 left of and 5 below the camera.
			Vector2 cameraHalfSize = new Vector2 (_guiCamera.orthographicSize * _guiCamera.aspect, _guiCamera.orthographicSize);
			Vector2 worldBottomLeft = (Vector2)_guiCamera.transform.position - cameraHalfSize;
			Vector2 cameraSize = cameraHalfSize * 2.0f;

			if (_guiComponents != null)
			{

				bool isActive;
				foreach (GuiComponent guiComp in _guiComponents)
				{
                    // Measuring needs the pivot active; its former state is restored at the end of
                    // the iteration.
                    isActive = guiComp.pivot.gameObject.activeSelf;
					guiComp.pivot.gameObject.SetActive (true);

					// Example: rect min (0.1, 0.8) and max (0.9, 1) on a 16 by 10 camera give a
					// box from (1.6, 8) to (14.4, 10), size 12.8 by 2, still relative to the
					// bottom-left corner.
					Rect boundBox = new Rect ();
					boundBox.min = Vector2.Scale (cameraSize, guiComp.boundRect.min);
					boundBox.max = Vector2.Scale (cameraSize, guiComp.boundRect.max);

					Vector3 pivotWorldPosition;
                    switch (guiComp.pivotPosition)
					{
                        case PivotPosition.TopLeft:
						pivotWorldPosition = worldBottomLeft + new Vector2 (boundBox.min.x, boundBox.max.y);
						break;
                        case PivotPosition.TopCenter:
						pivotWorldPosition = worldBottomLeft + new Vector2 (boundBox.center.x, boundBox.max.y);
						break;
                        case PivotPosition.TopRight:
						pivotWorldPosition = worldBottomLeft + boundBox.max;
						break;
                        case PivotPosition.MiddleLeft:
						pivotWorldPosition = worldBottomLeft + new Vector2 (boundBox.min.x, boundBox.center.y);
						break;
                        // Unlisted values fall through to MiddleCenter.
                        default:
                        case PivotPosition.MiddleCenter:
						pivotWorldPosition = worldBottomLeft + boundBox.center;
						break;
                        case PivotPosition.MiddleRight:
						pivotWorldPosition = worldBottomLeft + new Vector2 (boundBox.max.x, boundBox.center.y);
						break;
                        case PivotPosition.BottomLeft:
						pivotWorldPosition = worldBottomLeft + boundBox.min;
						break;
                        case PivotPosition.BottomCenter:
						pivotWorldPosition = worldBottomLeft + new Vector2 (boundBox.center.x, boundBox.min.y);
						break;
                        case PivotPosition.BottomRight:
						pivotWorldPosition = worldBottomLeft + new Vector2(boundBox.max.x, boundBox.min.y);
						break;
					}


					// Only x and y are placed; the pivot keeps its own depth.
					pivotWorldPosition.z = guiComp.pivot.position.z;
					guiComp.pivot.position = pivotWorldPosition;

					// Inactive children count too; each renderer is enabled while it is read and
					// then set back to its earlier state.
					SpriteRenderer[] rend = guiComp.pivot.GetComponentsInChildren<SpriteRenderer> (true);
					Bounds newBounds = new Bounds ();
					bool startedBounding = false;

                    bool enabledFlag;
					if (rend.Length > 0)
					{
						for (int i = 0; i < rend.Length; i++)
						{
                            enabledFlag = rend[i].enabled;
							rend[i].enabled = true;
							if (!startedBounding)
							{
								// Sprites whose material name contains DepthMask, and transforms
								// in toIgnore, neither start nor extend the bounds.
								if (!rend[i].sharedMaterial.name.Contains ("DepthMask"))
								{
									if (guiComp.toIgnore == null || !guiComp.toIgnore.Contains (rend[i].transform))
									{
										newBounds = rend[i].bounds;
										startedBounding = true;
									}
                                }
                            }
							else
							{
								if (!rend[i].sharedMaterial.name.Contains ("DepthMask"))
								{
									if (guiComp.toIgnore == null || !guiComp.toIgnore.Contains (rend[i].transform))
									{
										newBounds.Encapsulate (rend[i].bounds);
									}
								}
							}
                            rend[i].enabled = enabledFlag;
						}
                        // Example: a 12.8 by 2 box and bounds of 6.4 by 4 give min(2, 0.5) = 0.5,
                        // the factor that fits both axes.
                        float bestScale = Mathf.Min(boundBox.size.x / newBounds.size.x, boundBox.size.y / newBounds.size.y);
                        // Nothing measured leaves the scale alone. shareScale has priority over
                        // scaleUp and fillHorizontal. The scale is only collected here and applied
                        // in the second pass.
                        if (newBounds.size.x == 0 || newBounds.size.y == 0)
                        {
                            Debug.LogFormat("Error. Superbounds size is {0}", newBounds.size.ToString());
                        }
                        else if (guiComp.shareScale)
                        {
                            minScaleFactor = Mathf.Min(minScaleFactor, bestScale);
                        }
                        else if (guiComp.scaleUp)
						{
                            if (!guiComp.keepAspect)
                            {
                                // The measured bounds already carry the pivot's scale, so the ratios
                                // multiply it.
                                Vector3 newScale = Vector3.Scale(guiComp.pivot.localScale, new Vector3(boundBox.size.x / newBounds.size.x, boundBox.size.y / newBounds.size.y, 1.0f));
                                if (!guiComp.scaleZ)
                                {
                                    newScale.z = guiComp.pivot.localScale.z;
                                }
                                else
                                {
                                    newScale.z = Mathf.Min(newScale.x, newScale.y);
                                }
                                guiComp.pivot.localScale = newScale;
                            }
                            else
                            {
								float scalar = Mathf.Min(boundBox.size.x / newBounds.size.x, boundBox.size.y / newBounds.size.y);
								Vector3 newScale = guiComp.pivot.localScale * scalar;
								if (!guiComp.scaleZ)
								{
									newScale.z = guiComp.pivot.localScale.z;
								}
								else
								{
									newScale.z = Mathf.Min(newScale.x, newScale.y);
								}
								guiComp.pivot.localScale = newScale;
							}
						}
                        else if (guiComp.fillHorizontal)
                        {
                            // For fillHorizontal, x takes the width ratio and y is multiplied by
                            // the same factor, keeping the aspect. Example: scale (1, 1), box
                            // width 12.8 and bounds width 6.4 give (2, 2).
                            Vector3 newScale = new Vector3(guiComp.pivot.localScale.x * boundBox.size.x / newBounds.size.x, guiComp.pivot.localScale.y, 1.0f);

                            newScale.y *= newScale.x / guiComp.pivot.localScale.x;

                            if (!guiComp.scaleZ)
                            {
                                newScale.z = guiComp.pivot.localScale.z;
                            }
                            else
                            {
                                newScale.z = Mathf.Min(newScale.x, newScale.y);
                            }
                            guiComp.pivot.localScale = newScale;
                        }
                        else if (bestScale > 0.0f && bestScale < 1.0f)
						{
							// This default mode only shrinks, so a factor of 1 or more leaves the
							// scale alone. With scaleZ on, z is scaled along with x and y.
							Vector3 newScale = guiComp.pivot.localScale * bestScale;
							if (!guiComp.scaleZ)
							{
								newScale.z = guiComp.pivot.localScale.z;
							}

							guiComp.pivot.localScale = newScale;
						}
					}
					else
					{
						// Fallback when the group has no sprites: the union of all its colliders,
						// each enabled while read, with no exclusions.
						Collider[] colliders = guiComp.pivot.GetComponentsInChildren<Collider> (true);
						for (int i = 0; i < colliders.Length; i++)
						{
                            enabledFlag = colliders[i].enabled;
							colliders[i].enabled = true;
							if (!startedBounding)
							{
								newBounds = colliders[i].bounds;
								startedBounding = true;
							}
							else
							{
								newBounds.Encapsulate (colliders[i].bounds);
							}
                            colliders[i].enabled = enabledFlag;
						}
                        float bestScale = Mathf.Min(boundBox.size.x / newBounds.size.x, boundBox.size.y / newBounds.size.y);
                        if (guiComp.shareScale)
                        {
                            minScaleFactor = Mathf.Min(minScaleFactor, bestScale);
                        }
                        else if (bestScale > 0.0f && bestScale < 1.0f || guiComp.scaleUp)
                        {
                            // Reached when the fit is below 1 or scaleUp is set; zero-sized bounds
                            // are logged instead of scaled.
                            if (newBounds.size.x != 0 && newBounds.size.y != 0)
                            {
                                // Stretched only to fill with scaleUp and no keepAspect; otherwise the
                                // tighter axis' factor applies to both.
                                Vector3 newScale = Vector3.Scale(guiComp.pivot.localScale, guiComp.scaleUp && !guiComp.keepAspect ? new Vector3(boundBox.size.x / newBounds.size.x, boundBox.size.y / newBounds.size.y, 1.0f) : Vector3.one * bestScale);
                                if (!guiComp.scaleZ)
                                {
                                    newScale.z = guiComp.pivot.localScale.z;
                                }
                                else
                                {
                                    newScale.z = Mathf.Min(newScale.x, newScale.y);
                                }
                                guiComp.pivot.localScale = newScale;

                            }
                            else
                            {
                                Debug.LogFormat("Error. Superbounds size is {0}", newBounds.size.ToString());
                            }
                        }
                    }
                    // Restoring the active state after scaling leaves hidden groups hidden but
                    // already fitted.
                    guiComp.pivot.gameObject.SetActive(isActive);
				}
                if (minScaleFactor != float.PositiveInfinity)
                {
                    // Second pass: every shareScale component gets the same factor. Example: fits
                    // of 0.8 and 0.6 scale both by 0.6, keeping their relative sizes, while fits
                    // above 1 change nothing.
                    foreach (GuiComponent guiComp in _guiComponents)
                    {
                        if (guiComp.shareScale)
                        {
                            Vector3 newScale = guiComp.pivot.localScale * minScaleFactor;
                            if (!guiComp.scaleZ)
                            {
                                newScale.z = guiComp.pivot.localScale.z;
                            }
                            guiComp.pivot.localScale = newScale;
                        }
                    }
                }
            }
    }
}
