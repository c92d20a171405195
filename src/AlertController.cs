/*
 * Places an alert over a target sprite: a glow frame is scaled to wrap the sprite and centred on
 * it whatever its pivot, and a balloon is placed at a size-relative offset from the sprite's
 * corner, well forward in z. The overload without a button destroys the background and quad; the
 * button overloads size both to the button's collider and move the button under the quad, and
 * OnDestroy puts it back under its previous parent.
 */
using UnityEngine;

public class AlertController : MonoBehaviour {
	[SerializeField] Transform glowPivot;
	[SerializeField] Transform alertPivot;
	[SerializeField] Transform background;
	[SerializeField] Transform quad;
	

	void Awake() {
		gameObject.SetActive(false);
	}

	public void ShowAlert(Transform t, Vector3 offset, Vector2 balloonScale) {
		transform.parent = t;
		transform.localScale = Vector3.one;
		transform.position = t.position;

		var sr = t.GetComponent<SpriteRenderer>();
		if (sr) {
			var border = glowPivot.GetChild(0).GetComponent<SpriteRenderer>();
			// Ratio of sprite to border size plus padding; a 2-unit sprite, 1-unit border and
			// target scale 1 give 2.3.
			glowPivot.localScale = new Vector3(sr.bounds.size.x / border.bounds.size.x + 0.3f*t.localScale.x,
											   sr.bounds.size.y / border.bounds.size.y + 0.3f*t.localScale.y,
											   1);
		}

		// Turns the pivot from pixels into a 0–1 fraction of the sprite: 25 px on a 100 px sprite
		// at 100 pixels per unit gives 0.25.
		var pivot = (Vector3)sr.sprite.pivot;
		pivot.x /= sr.sprite.pixelsPerUnit*sr.sprite.bounds.size.x;
		pivot.y /= sr.sprite.pixelsPerUnit*sr.sprite.bounds.size.y;
		pivot.z /= sr.sprite.pixelsPerUnit*sr.sprite.bounds.size.z;
		// Offset from the pivot to the sprite's centre in world units: 0.5 − 0.25 = 0.25 of the
		// width.
		var distance = new Vector3(0.5f, 0.5f, 0) - pivot;
		distance.x *= sr.bounds.size.x;
		distance.y *= sr.bounds.size.y;
		distance.z *= sr.bounds.size.z;

		glowPivot.position = t.position + distance + Vector3.forward*0.02f;
		// The world placement fixes x and y; local z is then forced to 0.02 regardless of the
		// parent's depth.
		glowPivot.localPosition = new Vector3(glowPivot.localPosition.x, glowPivot.localPosition.y, 0.02f);

		// Negated pivot fraction times size is the offset from the pivot to the bottom-left
		// corner, which the balloon offset is measured from.
		distance = -pivot;
		distance.x *= sr.bounds.size.x;
		distance.y *= sr.bounds.size.y;
		distance.z *= sr.bounds.size.z;

		alertPivot.position = t.position + (distance + new Vector3(sr.bounds.size.x*offset.x, sr.bounds.size.y*offset.y, 0f)) - Vector3.forward*4.02f;
		alertPivot.localScale = new Vector3(balloonScale.x, balloonScale.y, 1);

		gameObject.SetActive(true);

		// This overload has no button, so the button backdrop pieces are removed.
		Destroy(background.gameObject);
		Destroy(quad.gameObject);
	}

	/// <summary>
	/// The button reparented under the quad and its former parent, kept so OnDestroy can restore
	/// it.
	/// </summary>
	BoxCollider _button;
	Transform lastParent;

	public void ShowAlert(Transform t, BoxCollider button, Color backgroundColor, Vector3 offset, Vector2 balloonScale) {
		ShowAlert(t, button, Vector3.one, backgroundColor, offset, balloonScale);
	}

	void OnDestroy() {
		// Set only by the button overloads, so a plain alert restores nothing.
		if (_button) {
			_button.transform.parent = lastParent;
		}
	}

	public void ShowAlert(Transform t, BoxCollider button, Vector3 backgroundScale, Color backgroundColor, Vector3 offset, Vector2 balloonScale) {
		var sr = t.GetComponent<SpriteRenderer>();
		transform.parent = t;
		transform.localScale = Vector3.one;
		transform.position = t.position;
		if (sr) {
			var border = glowPivot.GetChild(0).GetComponent<SpriteRenderer>();
			glowPivot.localScale = new Vector3(sr.bounds.size.x / border.bounds.size.x + 0.3f*t.localScale.x,
											   sr.bounds.size.y / border.bounds.size.y + 0.3f*t.localScale.y,
											   1);
		}

		var pivot = (Vector3)sr.sprite.pivot;
		pivot.x /= sr.sprite.pixelsPerUnit*sr.sprite.bounds.size.x;
		pivot.y /= sr.sprite.pixelsPerUnit*sr.sprite.bounds.size.y;
		pivot.z /= sr.sprite.pixelsPerUnit*sr.sprite.bounds.size.z;
		var distance = new Vector3(0.5f, 0.5f, 0) - pivot;
		distance.x *= sr.bounds.size.x;
		distance.y *= sr.bounds.size.y;
		distance.z *= sr.bounds.size.z;

		glowPivot.position = t.position + distance + Vector3.forward*0.02f;
		glowPivot.localPosition = new Vector3(glowPivot.localPosition.x, glowPivot.localPosition.y, 0.02f);

		distance = -pivot;
		distance.x *= sr.bounds.size.x;
		distance.y *= sr.bounds.size.y;
		distance.z *= sr.bounds.size.z;

		alertPivot.position = t.position + (distance + new Vector3(sr.bounds.size.x*offset.x, sr.bounds.size.y*offset.y, 0f)) - Vector3.forward*4.02f;
		alertPivot.localScale = new Vector3(balloonScale.x, balloonScale.y, 1);

		gameObject.SetActive(true);

		// Size is the collider size times the button's local scale: (2,1,1) with scale (1.5,1.5,1)
		// gives (3,1.5,1).
		var position = button.transform.position;
		position.z = -4;
		var scale = button.size;
		scale.Scale(button.transform.localScale);

		background.transform.position = position;
		background.transform.localScale = scale;
		var s = background.transform.localScale;
		// Only the background gets the extra scale; the quad keeps the button's size.
		s.Scale(backgroundScale);
		background.transform.localScale = s;
		background.GetComponent<SpriteRenderer>().color = backgroundColor;
		
		quad.transform.position = position;
		quad.transform.localScale = scale;

		quad.name = button.name;

		// The old parent must be saved before reparenting, or OnDestroy would restore the quad.
		lastParent = button.transform.parent;
		button.transform.parent = quad.transform;
		
		_button = button;
	}

}
