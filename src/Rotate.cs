/*
 * Spins the object about _axis each frame at _speed scaled by smoothed frame time. While _fadeOut
 * is set, it switches each child mesh material to a transparent shader and lowers its alpha by
 * _fadeSpeed per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
    public float _speed;
    public Vector3 _axis;

    public bool _fadeOut;

    // fade speed
    public float _fadeSpeed = 1f;

    void Start() {
    }

    void LateUpdate() {
        this.transform.RotateAround(_axis, _speed * Time.smoothDeltaTime);
        if (_fadeOut) {
            MeshRenderer[] childrenRenderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < childrenRenderers.Length; i++) {
                MeshRenderer renderer = childrenRenderers[i];
                // renderer.material gives each renderer its own material instance, so the fade
                // leaves shared materials unchanged.
                Material material = renderer.material;
                if (material.shader != Shader.Find("Transparent/Diffuse")) {
                    material.shader = Shader.Find("Transparent/Diffuse");
                }
                Color color = renderer.material.color;
                // Alpha keeps falling past zero. For example, _fadeSpeed 1 takes alpha from 1 to 0
                // in about a second.
                color.a -= Time.smoothDeltaTime * _fadeSpeed;
                renderer.material.color = color;
            }
        }
    }

}
