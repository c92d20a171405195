/*
 * Slides groups of GUI objects off the four screen edges and back, driven by unscaled time. Awake
 * records two positions for every object in each side's array: its current local position and an
 * off-screen target just past that edge of the orthographic GUI camera. FadeOutCoroutine disables
 * the non-excluded colliders, then moves each object from start to target. FadeInCoroutine runs
 * the reverse and re-enables those colliders only once the motion ends. Each coroutine invokes its
 * optional callback after it finishes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GuiAnimationSides : GUIAnimationController
{
    private enum Direction
    {
        left,
        right,
        up,
        down
    }

    [SerializeField]
    private GameObject[] leftObjects;
    /// <summary>
    /// Row i holds object i's start local position in column 0 and its off-screen position in
    /// column 1; the other three arrays use the same layout.
    /// </summary>
    private Vector3[,] leftFinalPosition;

    [SerializeField]
    private GameObject[] rightObjects;
    private Vector3[,] rightFinalPosition;

    [SerializeField]
    private GameObject[] upObjects;
    private Vector3[,] upFinalPosition;

    [SerializeField]
    private GameObject[] downObjects;
    private Vector3[,] downFinalPosition;

    /// <summary>
    /// Renderers listed here are left out of the size measurement, and colliders in
    /// excludeColliders keep their enabled state during the fades.
    /// </summary>
    [SerializeField]
    private List<Renderer> excludeRenderers;

    [SerializeField]
    private List<Collider> excludeColliders;

    [SerializeField]
    private Camera guiCamera;

    private void Awake()
    {
        // Without an assigned camera, the object named GUI Camera is looked up; every dock below
        // needs it.
        if (guiCamera == null)
        {
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        InitializeDock(leftObjects, ref leftFinalPosition, Direction.left);
        InitializeDock(rightObjects, ref rightFinalPosition, Direction.right);
        InitializeDock(upObjects, ref upFinalPosition, Direction.up);
        InitializeDock(downObjects, ref downFinalPosition, Direction.down);
    }

    private void InitializeDock(GameObject[] goArray, ref Vector3[,] vectorArray, Direction direction)
    {
        // The array is reallocated to match goArray's length, so each call starts fresh.
        vectorArray = new Vector3[goArray.Length, 2];
        // The half-height is orthographicSize and the half-width that times aspect. screenHalf.x is
        // therefore horizontal, e.g. size 5 and aspect 1.6 give (8, 5, 0).
        float screenHalfHeight = guiCamera.orthographicSize;
        float screenHalfWidth = screenHalfHeight * guiCamera.aspect;
        Vector3 screenHalf = new Vector3(screenHalfWidth, screenHalfHeight, 0.0f);

        for (int i = 0; i < goArray.Length; i++)
        {
            vectorArray[i, 0] = goArray[i].transform.localPosition;
            Bounds bounds = new Bounds();
            Renderer[] renderers = goArray[i].GetComponentsInChildren<Renderer>(true);

            // The first renderer that is not excluded seeds the bounds, so the union does not
            // start from the default empty box at the origin; the second loop then grows it over
            // every non-excluded renderer.
            for (int u = 0; u < renderers.Length; u++)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(renderers[u]))
                {
                    bounds = renderers[u].bounds;
                    break;
                }
            }

            for (int u = 0; u < renderers.Length; u++)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(renderers[u]))
                {
                    bounds.Encapsulate(renderers[u].bounds);
                }
            }

            switch (direction)
            {
                case Direction.left:
                    // For the left edge, the target x is minus the half-width plus the gap between
                    // the object's x and its bounds' right edge. Example: half-width 8, local x -6
                    // and bounds.max.x -4 give a gap of 2 and a target x of -10, with y and z
                    // unchanged. The other cases mirror this on their own edge and axis.
                    Vector3 moveVector = Vector3.left * (screenHalf.x + Mathf.Abs(goArray[i].transform.localPosition.x - bounds.max.x));
                    vectorArray[i, 1] = new Vector3(moveVector.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.right:
                    moveVector = Vector3.right * (screenHalf.x + Mathf.Abs(goArray[i].transform.localPosition.x - bounds.min.x));
                    vectorArray[i, 1] = new Vector3(moveVector.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.up:
                    moveVector = Vector3.up * (screenHalf.y + Mathf.Abs(goArray[i].transform.localPosition.y - bounds.min.y));
                    vectorArray[i, 1] = new Vector3(goArray[i].transform.localPosition.x, moveVector.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.down:
                    moveVector = Vector3.down * (screenHalf.y + Mathf.Abs(goArray[i].transform.localPosition.y - bounds.max.y));
                    vectorArray[i, 1] = new Vector3(goArray[i].transform.localPosition.x, moveVector.y, goArray[i].transform.localPosition.z);
                    break;
            }
        }
    }

    public override IEnumerator FadeOutCoroutine (float time, System.Action callback = null)
	{
		float percent = 0.0f;
		float elapsed = 0.0f;
        
        // Colliders are turned off before any movement so the departing objects cannot be pressed;
        // inactive children are included.
        Collider[] guiColliders = GetComponentsInChildren<Collider>(true);
        
        foreach (Collider c in guiColliders)
        {
            if (!excludeColliders.Contains(c))
            {
                c.enabled = false;
            }
        }
        
		while (percent < 1f)
		{
			elapsed += Time.unscaledDeltaTime;
			// On the last frame percent can pass 1, but Vector3.Lerp clamps it, so objects land
			// exactly on their targets.
			percent = elapsed / time;
            
            for (int i = 0; i < leftObjects.Length; i++)
            {
                leftObjects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i, 0], leftFinalPosition[i, 1], percent);
            }

            for (int i = 0; i < rightObjects.Length; i++)
            {
                rightObjects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i, 0], rightFinalPosition[i, 1], percent);
            }

            for (int i = 0; i < upObjects.Length; i++)
            {
                upObjects[i].transform.localPosition = Vector3.Lerp(upFinalPosition[i, 0], upFinalPosition[i, 1], percent);
            }

            for (int i = 0; i < downObjects.Length; i++)
            {
                downObjects[i].transform.localPosition = Vector3.Lerp(downFinalPosition[i, 0], downFinalPosition[i, 1], percent);
            }

            yield return null;
		}

        // The callback fires only after the final frame's positions are set.
        if (callback != null)
        {
            callback();
        }
	}

        public override IEnumerator FadeInCoroutine (float time, System.Action callback = null)
	{
		float percent = 0.0f;
		float elapsed = 0.0f;

		while (percent < 1f)
		{
			elapsed += Time.unscaledDeltaTime;
			percent = elapsed / time;
            
            for (int i = 0; i < leftObjects.Length; i++)
            {
                leftObjects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i, 1], leftFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < rightObjects.Length; i++)
            {
                rightObjects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i, 1], rightFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < upObjects.Length; i++)
            {
                upObjects[i].transform.localPosition = Vector3.Lerp(upFinalPosition[i, 1], upFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < downObjects.Length; i++)
            {
                downObjects[i].transform.localPosition = Vector3.Lerp(downFinalPosition[i, 1], downFinalPosition[i, 0], percent);
            }
			yield return null;
		}

        // Re-enabling waits until every object is back in its start position.
        Collider[] guiColliders = GetComponentsInChildren<Collider>(true);
        foreach (Collider c in guiColliders)
        {
            if (!excludeColliders.Contains(c))
            {
                c.enabled = true;
            }
        }

        if (callback != null)
        {
            callback();
        }
        
	}
}
