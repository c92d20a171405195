/*
 * Scatters cloudNumber sprite clouds as children across a 2 × length by 2 × height area and drifts
 * each sideways at a speed tied to its size. When maxSpeed is positive, any cloud that has passed
 * the GUI camera's edge is moved back to the left with a new sprite, size and alpha. Perlin noise
 * sampled with the shared _curr seed, which advances with each use, picks sizes and starting
 * heights. Zoom rescales all clouds over time and then stores the new factor in globalScale, which
 * later recycled clouds are built with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    public bool canFlipV;

    public Sprite[] cloudSprites;

    public int cloudNumber = 8;

    public float minScale = 0.5f;

    public float maxScale = 2f;

    public float minAspectFactor = 1f;

    public float maxAspectFactor = 1.8f;

    public float maxSpeed = 0.2f;

    public bool canFlipH = true;

    public Color spriteColor = Color.white;

    public float minAlpha = 0.8f;

    public float maxAlpha = 1f;

    public float length = 25f;

    public float height = 12f;

    public float globalScale = 1f;

    private SpriteRenderer[] _activeClouds;

    private float[] _activeCloudSpeeds;

    private float _rand;

    public float _curr;

    public Vector3 moveDirection;

    public float zoomTime = 2f;

    public float zoomFactor = 1.5f;

    /// <summary>
    /// Half-width and half-height of the GUI camera's view, measured once in Awake; Update compares
    /// world-space cloud bounds against them.
    /// </summary>
    private Vector2 cameraBounds;

    private bool _zooming;

    private void Awake()
    {
        this.cameraBounds = new Vector2(GUIManager.instance.guiCamera.orthographicSize * GUIManager.instance.guiCamera.aspect, GUIManager.instance.guiCamera.orthographicSize);
        this._activeClouds = new SpriteRenderer[this.cloudNumber];
        this._activeCloudSpeeds = new float[this.cloudNumber];
        this._rand = 13160.4f;
        this._curr = UnityEngine.Random.Range(0f, 65535f);
        // Each cloud gets its own slot: length 25 and 8 clouds give 6.25, so cloud 0 starts
        // between -25 and -21.875, jittered within the first half of its slot.
        float slotWidth = this.length * 2f / this.cloudNumber;
        for (int i = 0; i < this.cloudNumber; i++)
        {
            GameObject cloudObject = new GameObject();
            cloudObject.layer = base.gameObject.layer;
            cloudObject.transform.parent = base.transform;
            cloudObject.transform.rotation = Quaternion.identity;
            this._activeClouds[i] = cloudObject.AddComponent<SpriteRenderer>();
            this._activeClouds[i].sprite = this.cloudSprites[UnityEngine.Random.Range(0, this.cloudSprites.Length)];
            Vector3 position = new Vector3();
            // With positive speed the clouds are laid out from the left edge, otherwise mirrored
            // from the right.
            if (this.maxSpeed > 0f)
            {
                position.x = -this.length + i * slotWidth + slotWidth * 0.5f * UnityEngine.Random.value;
            }
            else
            {
                position.x = this.length - i * slotWidth - slotWidth * 0.5f * UnityEngine.Random.value;
            }
            // Perlin noise lies roughly between 0 and 1, so with the random sign flip below y
            // spans about -height to height.
            position.y = Mathf.PerlinNoise(this._rand, i * this._rand + this._curr) * this.height;
            if (UnityEngine.Random.value > 0.5f)
            {
                position.y *= -1f;
            }
            position.z = 0f;
            this._activeClouds[i].transform.localPosition = position;
            // _curr advances here so each cloud samples a new noise point; because the sample is
            // multiplied by i, cloud 0 always samples 0 on that axis.
            float scale = Mathf.Lerp(this.minScale, this.maxScale, Mathf.PerlinNoise(this._rand, (this._curr += UnityEngine.Random.value) * i));
            Vector3 cloudScale = Vector3.one * scale;
            // Speed scales with size: maxScale 2 and scale 1 give half of maxSpeed, so larger
            // clouds move faster; the aspect stretch below does not affect speed.
            this._activeCloudSpeeds[i] = this.maxSpeed * (scale / this.maxScale);
            cloudScale.x *= UnityEngine.Random.Range(this.minAspectFactor, this.maxAspectFactor);
            if (this.canFlipH && UnityEngine.Random.value > 0.5f)
            {
                cloudScale.x *= -1f;
            }
            if (this.canFlipV && UnityEngine.Random.value > 0.5f)
            {
                cloudScale.y *= -1f;
            }
            // globalScale applies as for a recycled cloud.
            this._activeClouds[i].transform.localScale = cloudScale * this.globalScale;
            // spriteColor is a shared field; only its alpha is rewritten for each cloud before it
            // is copied to the renderer.
            this.spriteColor.a = UnityEngine.Random.Range(this.minAlpha, this.maxAlpha);
            this._activeClouds[i].color = this.spriteColor;
        }
    }

    private IEnumerator ZoomCoroutine(float scale, float time)
    {
        this._zooming = true;
        float currentFactor = 1f;
        float elapsed = 0f;
        float percent = 0f;
        // A ratio to the current factor: globalScale 1 and scale 1.3 multiply each cloud's
        // captured scale by up to 1.3.
        float targetScale = scale / this.globalScale;
        List<Vector3> actualScale = new List<Vector3>();
        foreach (SpriteRenderer spriteRenderer in this._activeClouds)
        {
            actualScale.Add(spriteRenderer.transform.localScale);
        }
        while (percent < 1f)
        {
            // Uses scaled time, so the zoom halts while time scale is 0; Mathf.Lerp clamps the
            // overshoot on the last frame.
            percent = elapsed / time;
            currentFactor = Mathf.Lerp(1f, targetScale, percent);
            for (int i = 0; i < this._activeClouds.Length; i++)
            {
                this._activeClouds[i].transform.localScale = actualScale[i] * currentFactor;
            }
            yield return null;
            elapsed += Time.deltaTime;
        }
        actualScale = null;
        // Stored only at the end, so clouds recycled mid-zoom are built at the previous factor.
        this.globalScale = scale;
        this._zooming = false;
        yield break;
    }

    public void Zoom(float scale, float time)
    {
        // Each call starts its own coroutine; earlier zooms are neither cancelled nor queued.
        base.StartCoroutine(this.ZoomCoroutine(scale, time));
    }

    private void Update()
    {
        for (int i = 0; i < this._activeClouds.Length; i++)
        {
            // Recycling happens only for positive speed; otherwise clouds just keep drifting.
            if (this.maxSpeed > 0f)
            {
                Bounds bounds = this._activeClouds[i].bounds;
                // A cloud is recycled once its left edge has passed the camera's right edge or its
                // bottom has passed the top edge.
                if (bounds.min.x > this.cameraBounds.x || this._activeClouds[i].bounds.min.y > this.cameraBounds.y)
                {
                    this._activeClouds[i].sprite = this.cloudSprites[UnityEngine.Random.Range(0, this.cloudSprites.Length)];
                    float scale = Mathf.Lerp(this.minScale, this.maxScale, Mathf.PerlinNoise(this._rand, this._curr += UnityEngine.Random.value));
                    Vector3 cloudScale = Vector3.one * scale;
                    this._activeCloudSpeeds[i] = this.maxSpeed * (scale / this.maxScale);
                    cloudScale.x *= UnityEngine.Random.Range(this.minAspectFactor, this.maxAspectFactor);
                    if (this.canFlipH && UnityEngine.Random.value > 0.5f)
                    {
                        cloudScale.x *= -1f;
                    }
                    if (this.canFlipV && UnityEngine.Random.value > 0.5f)
                    {
                        cloudScale.y *= -1f;
                    }
                    this._activeClouds[i].transform.localScale = cloudScale * this.globalScale;
                    this.spriteColor.a = UnityEngine.Random.Range(this.minAlpha, this.maxAlpha);
                    this._activeClouds[i].color = this.spriteColor;
                    Vector3 position = new Vector3();
                    if (this.maxSpeed > 0f)
                    {
                        position.x = -this.length;
                    }
                    else
                    {
                        position.x = this.length;
                    }
                    position.y = this._activeClouds[i].transform.localPosition.y;
                    position.z = 0f;
                    this._activeClouds[i].transform.localPosition = position;
                    // After placing the cloud at the left edge in local space, this shifts it left
                    // along this object's right axis by its bounds extent, so it re-enters from
                    // outside the view.
                    position = this._activeClouds[i].transform.position;
                    position -= base.transform.right * this._activeClouds[i].bounds.extents.magnitude;
                    this._activeClouds[i].transform.position = position;
                    continue;
                }
            }
            // Drift runs along this object's local x axis in scaled time; a negative maxSpeed
            // gives negative speeds and leftward drift.
            this._activeClouds[i].transform.localPosition += Vector3.right * this._activeCloudSpeeds[i] * Time.deltaTime;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = Matrix4x4.TRS(base.transform.position, base.transform.rotation, base.transform.lossyScale);
        // Outlines the spawn area in this object's local frame.
        Gizmos.DrawWireCube(Vector3.zero, new Vector3(this.length * 2f, this.height * 2f, 1f));
    }
}
