/*
 * Counts down the time left until the character-selection ad can be shown again and writes it as
 * mm:ss into this object's TextMesh. Enabling the object recomputes the remaining span and starts
 * a coroutine that subtracts one second per unscaled second; at zero it shows the ad button and
 * disables itself, which stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdTimerController : MonoBehaviour {
	[SerializeField] GameObject adButtonSprite;

	private TimeSpan time;
	private TextMesh textMesh;
	
	void Awake() {
		textMesh = GetComponent<TextMesh>();
	}

	void OnEnable() {
		Reset();
		StartCoroutine(UpdateTimeCoroutine());
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	public void Reset() {
		time = PrefsManager.instance.lastCharSelectAdTime.AddMinutes(PrefsManager.instance.charSelectionAdTime).Subtract(DateTime.Now);
	}

	private IEnumerator UpdateTimeCoroutine() {
		float elapsed = 0f;
		textMesh.text = time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");

		while (true) {
			if (elapsed >= 1f) {
				time = time.Subtract(TimeSpan.FromSeconds(1));
				// Subtracting one rather than zeroing keeps the leftover fraction, so ticks don't
				// drift: 1.03 becomes 0.03.
				elapsed--;

				if (isActiveAndEnabled) {
					textMesh.text = time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");
					if (time.TotalMilliseconds <= 0) {
						adButtonSprite.SetActive(true);
						gameObject.SetActive(false);
					}
				}
			}
			elapsed += Time.unscaledDeltaTime;
			yield return null;
		}
	}
}
