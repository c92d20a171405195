/*
 * Fades a set of sprite and mesh renderers out to transparent, or back in to their starting
 * opacity, as coroutines. Awake gathers the renderers under the configured parent objects,
 * skipping any whose transform is in toIgnore. It records each one's starting alpha in a parallel
 * list at the same index. Both coroutines then ease alpha between that recorded value and zero on
 * unscaled time, pruning destroyed renderers from both lists together. Fading out turns child
 * colliders off once the fade ends, and fading in turns them back on before it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiAnimationFade : GUIAnimationController
{
    [SerializeField]
    private GameObject[] spriteParents;
    [SerializeField]
    private GameObject[] meshParents;
    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;
    [SerializeField]
    private List<MeshRenderer> meshRenderers;

    [SerializeField]
    private List<Transform> toIgnore;

    [SerializeField]
    private List<float> originalSpriteAlphas;
    [SerializeField]
    private List<float> originalMeshAlphas;

    void Awake()
    {
        foreach (GameObject go in spriteParents)
        {
            // Passing true includes renderers on inactive children, so objects that are hidden at
            // start-up still get faded.
            foreach (SpriteRenderer renderer in go.GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (spriteRenderers == null)
                {
                    spriteRenderers = new List<SpriteRenderer>();
                }

                if (toIgnore == null || !toIgnore.Contains(renderer.transform))
                {
                    spriteRenderers.Add(renderer);
                }
            }
        }

        foreach (GameObject go in meshParents)
        {
            foreach (MeshRenderer renderer in go.GetComponentsInChildren<MeshRenderer>(true))
            {
                if (meshRenderers == null)
                {
                    meshRenderers = new List<MeshRenderer>();
                }

                if (toIgnore == null || !toIgnore.Contains(renderer.transform))
                {
                    meshRenderers.Add(renderer);
                }
            }
        }

        originalSpriteAlphas = new List<float>();
        originalMeshAlphas = new List<float>();
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            originalSpriteAlphas.Add(spriteRenderers[i].color.a);
        }

        for (int i = 0; i < meshRenderers.Count; i++)
        {
            // Renderer.material gives this renderer its own material instance, so reading and
            // later writing its colour affects only this renderer.
            originalMeshAlphas.Add(meshRenderers[i].material.color.a);
        }
    }

    public override IEnumerator FadeOutCoroutine(float time, System.Action callback = null)
    {
        float percent = 0;
        float elapsed = 0;

        while (percent < 1)
        {
            // The loop ends on the first frame the eased value reaches 1. Because elapsed is still
            // 0 on the first pass, the first frame is drawn at the start alpha.
            percent = Interpolate.EaseOutSine(0, 1, elapsed, time);
            // Walking backwards lets RemoveAt drop destroyed renderers without skipping the next
            // entry. Removing from both lists at the same index keeps each renderer paired with
            // its alpha.
            for (int i = spriteRenderers.Count - 1; i >= 0; --i)
            {
                // Unity's overloaded equality makes destroyed renderers compare equal to null.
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
            // Unscaled time keeps the fade running while Time.timeScale is 0.
            elapsed += Time.unscaledDeltaTime;
        }

        // Colliders are disabled only after the fade completes, so the UI keeps taking input until
        // it has fully faded.
        foreach (var collider in GetComponentsInChildren<Collider>(true))
        {
            collider.enabled = false;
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

        // Colliders come back on before the fade starts, so the UI responds while it is still
        // becoming visible.
        foreach (var collider in GetComponentsInChildren<Collider>(true))
        {
            collider.enabled = true;
        }

        while (percent < 1)
        {
            percent = Interpolate.EaseOutSine(0, 1, elapsed, time);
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

        if (callback != null)
        {
            callback();
        }
    }
}
