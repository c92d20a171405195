/*
 * Slides a set of objects horizontally across the GUI camera's view like a moving sign. Hiding
 * carries them from their resting positions off one side, and showing brings them in from the
 * opposite side. Awake records each object's resting local position and computes both a left and a
 * right off-screen position for it, with all arrays sharing the index of objects. Motion is linear
 * in unscaled time. Colliders outside excludeColliders are switched off when hiding starts and
 * back on once showing ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiAnimationScrollSign : GUIAnimationController
{
    [SerializeField]
    private GameObject[] objects;
    /// <summary>
    /// Off-screen local positions per object, index-matched to objects; only x differs from the
    /// resting position.
    /// </summary>
    private Vector3[] leftFinalPosition;
    private Vector3[] rightFinalPosition;

    private Vector3[] originalPosition;

    [SerializeField]
    private List<Renderer> excludeRenderers;
    [SerializeField]
    private List<Collider> excludeColliders;

    /// <summary>
    /// When true, hiding exits to the left and showing enters from the right; false reverses both,
    /// so the sign keeps travelling one way.
    /// </summary>
    [SerializeField]
    private bool rightToLeft = true;


    [SerializeField]
    private Camera guiCamera;

    private void Awake()
    {
        if (guiCamera == null)
        {
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        // Resting positions are captured here because the coroutines always move relative to them
        // rather than to the current position.
        originalPosition = new Vector3 [objects.Length];
        for (int i = 0; i < objects.Length; ++i)
        {
            originalPosition[i] = objects[i].transform.localPosition;
        }

        InitializeDock(objects, ref leftFinalPosition, Direction.Left);
        InitializeDock(objects, ref rightFinalPosition, Direction.Right);

    }

    void InitializeDock(GameObject[] goArray, ref Vector3[] vectorArray, Direction direction)
    {
        vectorArray = new Vector3[goArray.Length];

        // Using a 2D orthographic cam, calculates the necesary size to position the submenu just outside the screen
        float orthoSize = guiCamera.orthographicSize;
        // The half view width comes from the half height times aspect. For example, size 5 at
        // aspect 2 gives 10.
        float width = orthoSize * guiCamera.aspect;
        Vector3 cameraDimensions = new Vector3(width, orthoSize, 0);

        for (int i = 0; i < goArray.Length; ++i)
        {
            // Bounds are seeded from the first renderer not in excludeRenderers, so the default
            // zero box at the origin is not folded in. When excludeRenderers is null, no renderer
            // is counted.
            Bounds bounds = new Bounds();
            var renderers = goArray[i].GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < renderers.Length; ++j)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(renderers[j]))
                {
                    bounds = renderers[j].bounds;
                    break;
                }
            }

            for (int j = 0; j < renderers.Length; ++j)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(renderers[j]))
                {
                    bounds.Encapsulate(renderers[j].bounds);
                }
            }

            switch (direction)
            {
                case Direction.Left:
                    // For example, half width 10, resting x 0 and bounds.max.x 1.5 give x = -11.5.
                    // The right case uses bounds.min.x and a positive sign.
                    Vector3 leftDirection = Vector3.left * (cameraDimensions.x + Mathf.Abs(goArray[i].transform.localPosition.x - bounds.max.x));
                    vectorArray[i] = new Vector3(leftDirection.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.Right:
                    Vector3 rightDirection = Vector3.right * (cameraDimensions.x + Mathf.Abs(goArray[i].transform.localPosition.x - bounds.min.x));
                    vectorArray[i] = new Vector3(rightDirection.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;
            }
        }
    }

    public override IEnumerator FadeOutCoroutine(float time, System.Action callback = null)
    {
        float percent = 0;
        float elapsed = 0;

        foreach (var collider in GetComponentsInChildren<Collider>(true))
        {
            if (!excludeColliders.Contains(collider))
            {
                collider.enabled = false;
            }
        }

        while (percent < 1)
        {
            // Progress is linear. On the last frame percent may exceed 1, which Vector3.Lerp
            // clamps to the target.
            percent = elapsed / time;

            if (rightToLeft)
            {
                for (int i = 0; i < objects.Length; ++i)
                {
                    objects[i].transform.localPosition = Vector3.Lerp(originalPosition[i], leftFinalPosition[i], percent);
                }
            }
            else
            {
                for (int i = 0; i < objects.Length; ++i)
                {
                    objects[i].transform.localPosition = Vector3.Lerp(originalPosition[i], rightFinalPosition[i], percent);
                }
            }
            yield return null;

            // Unscaled time keeps the scroll moving while Time.timeScale is 0.
            elapsed += Time.unscaledDeltaTime;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public override IEnumerator FadeInCoroutine(float time, System.Action callback = null)
    {
        float percent = 0;
        float elapsed = 0;

        while (percent < 1)
        {
            percent = elapsed / time;

            if (rightToLeft)
            {
                for (int i = 0; i < objects.Length; ++i)
                {
                    // Entering from the side opposite the exit keeps the motion in one direction
                    // across a hide followed by a show.
                    objects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i], originalPosition[i], percent);
                }
            }
            else
            {
                for (int i = 0; i < objects.Length; ++i)
                {
                    objects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i], originalPosition[i], percent);
                }
            }
            yield return null;

            elapsed += Time.unscaledDeltaTime;
        }

        // Colliders return only after the objects are back at their resting positions.
        foreach(var collider in GetComponentsInChildren<Collider>(true))
        {
            if (!excludeColliders.Contains(collider))
            {
                collider.enabled = true;
            }
        }

        if (callback != null)
        {
            callback();
        }
    }
}
