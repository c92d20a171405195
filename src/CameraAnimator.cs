/*
 * Tweens an orthographic camera's position, rotation and size with sine easing over unscaled time,
 * so these motions run even while the game is paused. Each public tween first stops every
 * coroutine on this component, cancelling any tween in progress together with its callback, then
 * starts one. Compound moves start separate rotate, zoom and move coroutines side by side and call
 * back once all of them have set their flags. Sizes are treated as virtual sizes: FitViewport maps
 * one to the camera's orthographicSize for the current screen aspect and scale mode, and
 * GetVirtualSize maps back.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAnimator : MonoBehaviour
{
    /// <summary>
    /// Falls back to the Camera on this object in Awake when left empty.
    /// </summary>
    [SerializeField]
    private Camera camera;

    /// <summary>
    /// Width over height of the design view that FitViewport adapts to the real screen.
    /// </summary>
    [SerializeField]
    private float virtualAspectRatio;

    [SerializeField]
    private ScaleMode scaleMode;

    private Vector3 initialPosition;

    private Quaternion initialRotation;

    /// <summary>
    /// Raw orthographicSize read in Awake, before Start fits the viewport; later passed around as a
    /// virtual size.
    /// </summary>
    private float initialSize;

    [SerializeField]
    private Transform fogTransform;

    public void MoveCamera(Vector3 position, float time, Action callback)
    {
        // Stopping first keeps one tween at a time; an interrupted tween's callback never runs.
        base.StopAllCoroutines();
        base.StartCoroutine(this.MoveCoroutine(position, time, callback));
    }

    private IEnumerator MoveCoroutine(Vector3 targetPosition, float time, Action callback)
    {
        Vector3 startPosition = base.transform.position;
        float elapsed = 0f;
        float percent = 0f;
        while (percent < 1f)
        {
            // percent is computed before the yield and elapsed grows after it, so the first frame
            // applies the start position and the loop stops on the frame where the easing reaches
            // 1; Vector3.Lerp clamps, so that frame lands on the target.
            percent = Interpolate.EaseInOutSine(0f, 1f, elapsed, time);
            base.transform.position = Vector3.Lerp(startPosition, targetPosition, percent);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public void FocusTarget(Vector3 position, float size, float time, Action callback)
    {
        // The rotation is fixed from the current position at call time; moving the camera
        // afterwards does not re-aim it.
        Quaternion targetRotation = Quaternion.LookRotation(position - base.transform.position);
        base.StopAllCoroutines();
        base.StartCoroutine(this.FocusCoroutine(targetRotation, size, time, callback));
    }

    public void FocusTarget(Transform target, float size, float time, Action callback)
    {
        // Same as the Vector3 overload, using the target's position at call time.
        Quaternion targetRotation = Quaternion.LookRotation(target.position - base.transform.position);
        base.StopAllCoroutines();
        base.StartCoroutine(this.FocusCoroutine(targetRotation, size, time, callback));
    }

    private IEnumerator FocusCoroutine(Quaternion targetRotation, float size, float time, Action callback)
    {
        bool lookFinished = false;
        bool zoomFinished = false;
        // Rotation and zoom run as separate coroutines on this component; the flags set by their
        // callbacks let this one wait for both, and StopAllCoroutines cancels all three together.
        base.StartCoroutine(this.RotateCoroutine(targetRotation, time, delegate
        {
            lookFinished = true;
        }));
        base.StartCoroutine(this.ZoomSizeCoroutine(size, time, delegate
        {
            zoomFinished = true;
        }));
        while (!lookFinished || !zoomFinished)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public void LookAt(Transform target, float time, Action callback)
    {
        Quaternion targetRotation = Quaternion.LookRotation(target.position - base.transform.position);
        base.StopAllCoroutines();
        base.StartCoroutine(this.RotateCoroutine(targetRotation, time, callback));
    }

    private IEnumerator RotateCoroutine(Quaternion targetRotation, float time, Action callback)
    {
        Quaternion startRotation = base.transform.rotation;
        float elapsed = 0f;
        float percent = 0f;
        while (percent < 1f)
        {
            percent = Interpolate.EaseInOutSine(0f, 1f, elapsed, time);
            base.transform.rotation = Quaternion.Lerp(startRotation, targetRotation, percent);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public void ZoomSize(float size, float time, Action callback = null)
    {
        base.StopAllCoroutines();
        base.StartCoroutine(this.ZoomSizeCoroutine(size, time, callback));
    }

    private IEnumerator ZoomSizeCoroutine(float targetSize, float time, Action callback)
    {
        // Starting from the current virtual size keeps the interpolation in virtual units, so
        // FitViewport re-derives the real size each frame.
        float startSize = this.GetVirtualSize();
        float elapsed = 0f;
        float percent = 0f;
        float startFogScale = this.fogTransform.localScale.x;
        // Fog scale falls linearly as size grows: a target size of 5.5 gives 1.6 - 0.3 = 1.3.
        float targetFogScale = -0.054545455f * targetSize + 1.6f;
        // Any CloudController in the scene scales its clouds to the same fog value over the same
        // duration, but on its own coroutine driven by scaled time.
        CloudController cc = GameObject.FindObjectOfType<CloudController>();
        if (cc != null)
        {
            cc.Zoom(targetFogScale, time);
        }
        while (percent < 1f)
        {
            percent = Interpolate.EaseInOutSine(0f, 1f, elapsed, time);
            this.FitViewport(Mathf.Lerp(startSize, targetSize, percent));
            this.fogTransform.localScale = Vector3.one * Mathf.Lerp(startFogScale, targetFogScale, percent);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public void ResetCamera(float time, Action callback = null)
    {
        // Returns rotation, virtual size and position to the values captured in Awake.
        base.StopAllCoroutines();
        base.StartCoroutine(this.ResetCameraCoroutine(time, callback));
    }

    private IEnumerator ResetCameraCoroutine(float time, Action callback)
    {
        bool lookFinished = false;
        bool zoomFinished = false;
        bool moveFinished = false;
        base.StartCoroutine(this.RotateCoroutine(this.initialRotation, time, delegate
        {
            lookFinished = true;
        }));
        base.StartCoroutine(this.ZoomSizeCoroutine(this.initialSize, time, delegate
        {
            zoomFinished = true;
        }));
        base.StartCoroutine(this.MoveCoroutine(this.initialPosition, time, delegate
        {
            moveFinished = true;
        }));
        while (!lookFinished || !zoomFinished || !moveFinished)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public void SetGameCamera(float time, Action callback = null)
    {
        base.StopAllCoroutines();
        base.StartCoroutine(this.SetGameCameraCoroutine(time, callback));
    }

    private IEnumerator SetGameCameraCoroutine(float time, Action callback)
    {
        bool lookFinished = false;
        bool zoomFinished = false;
        bool moveFinished = false;
        base.StartCoroutine(this.RotateCoroutine(this.initialRotation, time, delegate
        {
            lookFinished = true;
        }));
        // Differs from ResetCameraCoroutine only in zooming to a virtual size of 5.5 instead of
        // initialSize.
        base.StartCoroutine(this.ZoomSizeCoroutine(5.5f, time, delegate
        {
            zoomFinished = true;
        }));
        base.StartCoroutine(this.MoveCoroutine(this.initialPosition, time, delegate
        {
            moveFinished = true;
        }));
        while (!lookFinished || !zoomFinished || !moveFinished)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    /// <summary>
    /// Snaps to the Awake pose at once with no callback, passing initialSize through FitViewport;
    /// running tweens are not stopped and keep writing on later frames.
    /// </summary>
    public void ResetCamera()
    {
        base.transform.position = this.initialPosition;
        base.transform.rotation = this.initialRotation;
        this.FitViewport(this.initialSize);
    }

    public void Awake()
    {
        if (this.camera == null)
        {
            this.camera = base.GetComponent<Camera>();
        }
        this.initialPosition = base.transform.position;
        this.initialRotation = base.transform.rotation;
        this.initialSize = this.camera.orthographicSize;
    }

    public void Start()
    {
        this.FitViewport(this.initialSize);
    }

    public float GetVirtualSize()
    {
        float result = 0f;
        // Cast to float so integer screen sizes give a fractional aspect.
        float screenAspect = (float)Screen.width / Screen.height;
        // A perspective camera yields 0.
        if (this.camera.orthographic)
        {
            switch (this.scaleMode)
            {
                case ScaleMode.ScaleAndCrop:
                    // Inverse of FitViewport: with virtualAspectRatio 0.5625, a 0.75 screen and
                    // orthographicSize 3.75 this gives 3.75 × 0.75 / 0.5625 = 5.
                    result = this.camera.orthographicSize * screenAspect / this.virtualAspectRatio;
                    break;
                case ScaleMode.ScaleToFit:
                    if (this.virtualAspectRatio <= screenAspect)
                    {
                        result = this.camera.orthographicSize;
                    }
                    else
                    {
                        result = this.camera.orthographicSize * screenAspect / this.virtualAspectRatio;
                    }
                    break;
                case ScaleMode.StretchToFill:
                    result = this.camera.orthographicSize;
                    break;
            }
        }
        return result;
    }

    public void FitViewport(float virtualOrthographicSize)
    {
        float screenAspect = (float)Screen.width / Screen.height;
        if (this.camera.orthographic)
        {
            switch (this.scaleMode)
            {
                case ScaleMode.ScaleAndCrop:
                    // ScaleAndCrop keeps the virtual width: virtual size 5, virtualAspectRatio
                    // 0.5625 and a 0.75 screen give 5 × 0.5625 / 0.75 = 3.75, so a wider screen
                    // shows less height.
                    this.camera.orthographicSize = virtualOrthographicSize * this.virtualAspectRatio / screenAspect;
                    break;
                case ScaleMode.ScaleToFit:
                    // ScaleToFit keeps the whole virtual area in view: a screen at least as wide
                    // keeps the size, a narrower one enlarges it, e.g. virtual 0.75 on a 0.5625
                    // screen turns 5 into about 6.67.
                    if (this.virtualAspectRatio <= screenAspect)
                    {
                        this.camera.orthographicSize = virtualOrthographicSize;
                    }
                    else
                    {
                        this.camera.orthographicSize = virtualOrthographicSize * this.virtualAspectRatio / screenAspect;
                    }
                    break;
                case ScaleMode.StretchToFill:
                    this.camera.orthographicSize = virtualOrthographicSize;
                    // StretchToFill keeps the size and forces the camera's aspect to the virtual
                    // one, stretching the image on screens of other shapes.
                    this.camera.aspect = this.virtualAspectRatio;
                    break;
            }
        }
    }
}
