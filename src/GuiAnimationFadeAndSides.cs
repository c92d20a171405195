/*
 * Hides or shows a panel by sliding groups of child objects off the left, right, top or bottom of
 * an orthographic GUI camera's view, while fading every sprite and mesh renderer under them. For
 * each docked object, Awake computes its resting local position and an off-screen target. It also
 * records each renderer's starting alpha in lists kept index-aligned with the renderer lists;
 * justFadeObjects only fade. Both coroutines interpolate positions and alphas together on unscaled
 * time. The inherited _currentState moves through Shown, Hiding, Hidden and Showing, and colliders
 * not in excludeColliders are switched off when hiding starts and back on when showing ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiAnimationFadeAndSides : GUIAnimationController
{
    [SerializeField]
    private GameObject[] leftObjects;
    /// <summary>
    /// Per object, [i,0] is the resting local position read in Awake and [i,1] is the off-screen
    /// local position; the other three direction arrays use the same layout.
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

    [SerializeField]
    private GameObject[] justFadeObjects;

    /// <summary>
    /// Renderers left out of the size measurement used to place objects off screen; they are still
    /// faded.
    /// </summary>
    [SerializeField]
    private List<Renderer> excludeRenderers;
    [SerializeField]
    private List<Collider> excludeColliders;

    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;
    [SerializeField]
    private List<MeshRenderer> meshRenderers;

    [SerializeField]
    private List<float> originalSpriteAlphas;
    [SerializeField]
    private List<float> originalMeshAlphas;

    [SerializeField]
    private Camera guiCamera;

    private void Awake()
    {
        // The alpha lists are created before the Initialize calls because those calls append to
        // them; the renderer lists are created on demand there.
        originalSpriteAlphas = new List<float>();
        originalMeshAlphas = new List<float>();
        if (guiCamera == null)
        {
            // Falls back to a scene object named "GUI Camera" when none is assigned, because
            // InitializeDock needs the camera's view size.
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        InitializeDock(leftObjects, ref leftFinalPosition, Direction.left);
        InitializeDock(rightObjects, ref rightFinalPosition, Direction.right);
        InitializeDock(upObjects, ref upFinalPosition, Direction.up);
        InitializeDock(downObjects, ref downFinalPosition, Direction.down);
        InitializeOthers(justFadeObjects);
        // The panel starts out visible, so the first FadeOut call animates instead of being
        // skipped.
        _currentState = GUIAnimationState.Shown;
    }

    /// <summary>
    /// Registers the renderers under objects that only fade, with no slide, appending each starting
    /// alpha at the same index as its renderer.
    /// </summary>
    void InitializeOthers(GameObject[] goArray)
    {
        for (int i = 0; i < goArray.Length; ++i)
        {
            foreach (SpriteRenderer renderer in goArray[i].GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (spriteRenderers == null)
                {
                    spriteRenderers = new List<SpriteRenderer>();
                }
                spriteRenderers.Add(renderer);
                originalSpriteAlphas.Add(renderer.color.a);
            }

            foreach (MeshRenderer renderer in goArray[i].GetComponentsInChildren<MeshRenderer>(true))
            {
                if (meshRenderers == null)
                {
                    meshRenderers = new List<MeshRenderer>();
                }
                meshRenderers.Add(renderer);
                originalMeshAlphas.Add(renderer.material.color.a);
            }
        }
    }

    /// <summary>
    /// Fills vectorArray with resting and off-screen positions for one side, and also registers
    /// every sprite and mesh renderer under those objects for fading.
    /// </summary>
    void InitializeDock(GameObject[] goArray, ref Vector3[,] vectorArray, Direction direction)
    {
        vectorArray = new Vector3[goArray.Length, 2];

        // Using a 2D orthographic cam, calculates the necesary size to position the submenu just outside the screen
        float orthoSize = guiCamera.orthographicSize;
        // orthographicSize is half the view height, so width is half the view width. For example,
        // size 5 at aspect 1.6 gives half extents of 8 by 5.
        float width = orthoSize * guiCamera.aspect;
        Vector3 cameraDimensions = new Vector3(width, orthoSize, 0);

        for (int i = 0; i < goArray.Length; ++i)
        {
            foreach (SpriteRenderer renderer in goArray[i].GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (spriteRenderers == null)
                {
                    spriteRenderers = new List<SpriteRenderer>();
                }
                spriteRenderers.Add(renderer);
                originalSpriteAlphas.Add(renderer.color.a);
            }

            foreach (MeshRenderer renderer in goArray[i].GetComponentsInChildren<MeshRenderer>(true))
            {
                if (meshRenderers == null)
                {
                    meshRenderers = new List<MeshRenderer>();
                }
                meshRenderers.Add(renderer);
                originalMeshAlphas.Add(renderer.material.color.a);
            }

            vectorArray[i, 0] = goArray[i].transform.localPosition;

            // The first renderer not in excludeRenderers seeds the bounds, so Encapsulate does not
            // also take in the zero-size box at the origin that new Bounds() starts from. When
            // excludeRenderers is null, both loops skip every renderer and the bounds stay that
            // zero box.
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

            // Encapsulating the seed renderer a second time changes nothing; the result covers
            // every counted renderer.
            for (int j = 0; j < renderers.Length; ++j)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(renderers[j]))
                {
                    bounds.Encapsulate(renderers[j].bounds);
                }
            }

            switch (direction)
            {
                case Direction.left:
                    // The off-screen x is minus the half view width minus the gap between the
                    // object's x and the right edge of its bounds. For example, half width 8, x 2
                    // and bounds.max.x 3 give x = -(8 + 1) = -9, while y and z keep their resting
                    // values.
                    Vector3 leftDirection = Vector3.left * (cameraDimensions.x + Mathf.Abs(goArray[i].transform.localPosition.x - bounds.max.x));
                    vectorArray[i, 1] = new Vector3(leftDirection.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.right:
                    // Mirrors the left case using the left edge of the bounds, which gives a
                    // positive x.
                    Vector3 rightDirection = Vector3.right * (cameraDimensions.x + Mathf.Abs(goArray[i].transform.localPosition.x - bounds.min.x));
                    vectorArray[i, 1] = new Vector3(rightDirection.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.up:
                    // Applies the same rule on y with the half view height, using the bottom edge
                    // of the bounds for up and the top edge for down.
                    Vector3 upDirection = Vector3.up * (cameraDimensions.y + Mathf.Abs(goArray[i].transform.localPosition.y - bounds.min.y));
                    vectorArray[i, 1] = new Vector3(goArray[i].transform.localPosition.x, upDirection.y, goArray[i].transform.localPosition.z);
                    break;
                case Direction.down:
                    Vector3 downDirection = Vector3.down * (cameraDimensions.y + Mathf.Abs(goArray[i].transform.localPosition.y - bounds.max.y));
                    vectorArray[i, 1] = new Vector3(goArray[i].transform.localPosition.x, downDirection.y, goArray[i].transform.localPosition.z);
                    break;
            }
        }
    }

    public override IEnumerator FadeOutCoroutine(float time, System.Action callback = null)
    {
        // A second hide while the panel is already hiding or hidden skips the animation, but still
        // runs the callback and ends in Hidden.
        if (_currentState != GUIAnimationState.Hidden && _currentState != GUIAnimationState.Hiding)
        {
            _currentState = GUIAnimationState.Hiding;

            float percent = 0;
            float elapsed = 0;

            // Colliders are disabled before the slide starts, so input stops as soon as hiding
            // begins.
            foreach (var collider in GetComponentsInChildren<Collider>(true))
            {
                if (!excludeColliders.Contains(collider))
                {
                    collider.enabled = false;
                }
            }

            while (percent < 1)
            {
                // Each frame recomputes every position from the stored endpoints, so objects
                // always travel from [i,0] to [i,1] whatever their current position.
                percent = Interpolate.EaseOutSine(0, 1, elapsed, time);
                for (int i = 0; i < leftObjects.Length; ++i)
                {
                    leftObjects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i, 0], leftFinalPosition[i, 1], percent);
                }

                for (int i = 0; i < rightObjects.Length; ++i)
                {
                    rightObjects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i, 0], rightFinalPosition[i, 1], percent);
                }

                for (int i = 0; i < upObjects.Length; ++i)
                {
                    upObjects[i].transform.localPosition = Vector3.Lerp(upFinalPosition[i, 0], upFinalPosition[i, 1], percent);
                }

                for (int i = 0; i < downObjects.Length; ++i)
                {
                    downObjects[i].transform.localPosition = Vector3.Lerp(downFinalPosition[i, 0], downFinalPosition[i, 1], percent);
                }

                // The backward walk lets destroyed renderers, which equal null under Unity's
                // equality, be removed from the renderer and alpha lists at the same index without
                // skipping entries.
                for (int i = spriteRenderers.Count - 1; i >= 0; --i)
                {
                    if(spriteRenderers[i] != null)
                    {
                        Color newColor = spriteRenderers[i].color;
                        newColor.a = Mathf.Lerp(originalSpriteAlphas[i], 0, percent);
                        spriteRenderers[i].color = newColor;
                    }
                    else
                    {
                        spriteRenderers.RemoveAt(i);
                        originalSpriteAlphas.RemoveAt(i);
                    }
                }

                for (int i = meshRenderers.Count - 1; i >= 0; --i)
                {
                    if(meshRenderers[i] != null)
                    {
                        Color newColor = meshRenderers[i].material.color;
                        newColor.a = Mathf.Lerp(originalMeshAlphas[i], 0, percent);
                        meshRenderers[i].material.color = newColor;
                    }
                    else
                    {
                        meshRenderers.RemoveAt(i);
                        originalMeshAlphas.RemoveAt(i);
                    }
                }

                yield return null;

                // Unscaled time keeps the animation going while Time.timeScale is 0.
                elapsed += Time.unscaledDeltaTime;
            }
        }

        if (callback != null)
        {
            callback();
        }

        // Hidden is set after the callback, so the callback still sees Hiding, or the earlier
        // state when the animation was skipped.
        _currentState = GUIAnimationState.Hidden;
    }

    public override IEnumerator FadeInCoroutine(float time, System.Action callback = null)
    {
        // Showing has no guard: it always animates from the off-screen positions back to rest,
        // even when the panel is already shown.
        _currentState = GUIAnimationState.Showing;

        float percent = 0;
        float elapsed = 0;

        while (percent < 1)
        {
            percent = Interpolate.EaseOutSine(0, 1, elapsed, time);
            for (int i = 0; i < leftObjects.Length; ++i)
            {
                leftObjects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i, 1], leftFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < rightObjects.Length; ++i)
            {
                rightObjects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i, 1], rightFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < upObjects.Length; ++i)
            {
                upObjects[i].transform.localPosition = Vector3.Lerp(upFinalPosition[i, 1], upFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < downObjects.Length; ++i)
            {
                downObjects[i].transform.localPosition = Vector3.Lerp(downFinalPosition[i, 1], downFinalPosition[i, 0], percent);
            }

            for (int i = spriteRenderers.Count - 1; i >= 0; --i)
            {
                if(spriteRenderers[i] != null)
                {
                    Color newColor = spriteRenderers[i].color;
                    newColor.a = Mathf.Lerp(0, originalSpriteAlphas[i], percent);
                    spriteRenderers[i].color = newColor;
                }
                else
                {
                    spriteRenderers.RemoveAt(i);
                    originalSpriteAlphas.RemoveAt(i);
                }
            }

            for (int i = meshRenderers.Count - 1; i >= 0; --i)
            {
                if(meshRenderers[i] != null)
                {
                    Color newColor = meshRenderers[i].material.color;
                    newColor.a = Mathf.Lerp(0, originalMeshAlphas[i], percent);
                    meshRenderers[i].material.color = newColor;
                }
                else
                {
                    meshRenderers.RemoveAt(i);
                    originalMeshAlphas.RemoveAt(i);
                }
            }
            yield return null;

            elapsed += Time.unscaledDeltaTime;
        }

        // Colliders are re-enabled only once the panel has fully arrived at rest.
        foreach (var collider in GetComponentsInChildren<Collider>(true))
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

        _currentState = GUIAnimationState.Shown;
    }

    /// <summary>
    /// Selects which side of the view InitializeDock places objects beyond.
    /// </summary>
    private enum Direction
    {
        left = 0, right, up, down
    }
}
