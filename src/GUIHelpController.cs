/*
 * Rebuilds three display-only consumable previews each time the object is enabled, and removes
 * them when it is disabled. OnEnable first empties the bomb, lightning and ice pivots. It then
 * instantiates the consumables at indices 0, 1 and 2 from PrefabList and snaps each onto its
 * pivot. Each copy's Animator is switched to unscaled time, its whole hierarchy is moved to layer
 * 5, and every MonoBehaviour is stripped so only visuals and animation remain.
 */
using UnityEngine;

public class GUIHelpController : MonoBehaviour {
	[SerializeField]
	Transform bombPivot;
	
	[SerializeField]
	Transform lightningPivot;
	
	[SerializeField]
	Transform icePivot;
	
	void OnEnable()
	{
		foreach (Transform t in bombPivot.transform)
		{
			GameObject.Destroy (t.gameObject);
		}
		
		foreach (Transform t in lightningPivot.transform)
		{
			GameObject.Destroy (t.gameObject);
		}
		
		foreach (Transform t in icePivot.transform)
		{
			GameObject.Destroy (t.gameObject);
		}
		
		// Parenting comes before the local resets, so scale, rotation and position are set
		// relative to the pivot.
		GameObject ice = Instantiate (PrefabList.instance.GetConsumable(0));
		ice.transform.parent = icePivot;
		ice.transform.localScale = Vector3.one;
		ice.transform.localRotation = Quaternion.identity;
		ice.transform.localPosition = Vector3.zero;
        // Unscaled time keeps the animation playing even when Time.timeScale is zero.
        ice.GetComponentInChildren<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        foreach (Transform t in ice.GetComponentsInChildren<Transform>())
		{
			t.gameObject.layer = 5;
		}
		// Animators and renderers are not MonoBehaviours, so they survive this loop.
		foreach (MonoBehaviour script in ice.GetComponentsInChildren<MonoBehaviour>())
		{
			GameObject.Destroy (script);
		}
		
		GameObject lightning = Instantiate (PrefabList.instance.GetConsumable(1));
		lightning.transform.parent = lightningPivot;
		lightning.transform.localScale = Vector3.one;
		lightning.transform.localRotation = Quaternion.identity;
		lightning.transform.localPosition = Vector3.zero;
        lightning.GetComponentInChildren<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        foreach (Transform t in lightning.GetComponentsInChildren<Transform>())
		{
			t.gameObject.layer = 5;
		}
		foreach (MonoBehaviour script in lightning.GetComponentsInChildren<MonoBehaviour>())
		{
			GameObject.Destroy (script);
		}
		
		GameObject bomb = Instantiate (PrefabList.instance.GetConsumable(2));
		bomb.transform.parent = bombPivot;
		bomb.transform.localScale = Vector3.one;
		bomb.transform.localRotation = Quaternion.identity;
		bomb.transform.localPosition = Vector3.zero;
		// The bomb alone also loses its AudioSource.
		GameObject.Destroy (bomb.GetComponentInChildren< AudioSource >());
		bomb.GetComponentInChildren<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        foreach (Transform t in bomb.GetComponentsInChildren<Transform>())
		{
			t.gameObject.layer = 5;
		}
		foreach (MonoBehaviour script in bomb.GetComponentsInChildren<MonoBehaviour>())
		{
			GameObject.Destroy (script);
		}
		// The bomb's Animator is enabled explicitly once its scripts are gone.
		bomb.GetComponentInChildren<Animator>().enabled = true;
	}
	
	void OnDisable()
	{
		foreach (Transform t in bombPivot.transform)
		{
			GameObject.Destroy (t.gameObject);
		}
		
		foreach (Transform t in lightningPivot.transform)
		{
			GameObject.Destroy (t.gameObject);
		}
		
		foreach (Transform t in icePivot.transform)
		{
			GameObject.Destroy (t.gameObject);
		}
	}
}
