/*
 * Moves a character through coroutines. A hop loop lifts it and drops it onto the highest collider
 * below it on its own layer, a tween slides and turns it toward a point, and pivot tweens tilt and
 * offset its first child. StartBounce and StopBounce each stop the bounce, rotate and fix-rotate
 * coroutines before starting their own, and Move keeps a single movement coroutine. Setting pause
 * ends every loop at its next check.
 */
using UnityEngine;
using System.Collections;

public class Follower : MonoBehaviour {
	/// <summary>
	/// Handles to running coroutines, kept so a later call can stop the earlier one.
	/// </summary>
	private Coroutine _bounceCoroutine;
	private Coroutine _rotateCoroutine;
	private Coroutine _fixRotateCoroutine;
	private Coroutine _moveCoroutine;

	public bool _debug;
	public AnimationCurve _animationCurve;
	public float yOffset;
	/// <summary>
	/// Each loop tests this every frame; once it is true the coroutine ends, and the bounce only
	/// starts again through StartBounce.
	/// </summary>
	public bool pause;
	private Vector3 _targetPosition = Vector3.zero;

	public Vector3 targetPosition
	{
		get { return _targetPosition; }
		set { _targetPosition = value; }
	}

	void Start()
	{
		_targetPosition = transform.position;
	}

	void ChangeDirection()
	{
		Transform pivot = transform.GetChild(0);
		Vector3 rot = pivot.localRotation.eulerAngles;
		Vector3 pos = Vector3.zero;

		// The integer Random.Range(-1, 1) gives -1 or 0, and Mathf.Sign returns 1 for zero, so a
		// turn of 30 to 90 degrees goes left or right with equal odds.
		float randomRot = Random.Range(30f, 90f);
		rot.x = -90;
		rot.y += randomRot * Mathf.Sign(Random.Range(-1, 1));

		// Places the pivot 0.45 units out along the new yaw on the XZ plane, so rot.y = 90 gives
		// pos (0.45, 0, 0).
		pos.x = 0.45f * Mathf.Sin(rot.y * Mathf.Deg2Rad);
		pos.z = 0.45f * Mathf.Cos(rot.y * Mathf.Deg2Rad);

		if(null != _rotateCoroutine)
		{
			StopCoroutine(_rotateCoroutine);
		}

		_rotateCoroutine = StartCoroutine(RotateCoroutine(transform.GetChild(0), rot, pos, 0.3f));
	}

	public void StartBounce()
	{
		if(null != _bounceCoroutine)
		{
			StopCoroutine(_bounceCoroutine);
		}

		if(null != _rotateCoroutine)
		{
			StopCoroutine(_rotateCoroutine);
		}

		if(null != _fixRotateCoroutine)
		{
			StopCoroutine(_fixRotateCoroutine);
		}

		_bounceCoroutine = StartCoroutine(BounceRoutine());
	}

	public void StopBounce()
	{
		if(null != _bounceCoroutine)
		{
			StopCoroutine(_bounceCoroutine);
		}

		if(null != _rotateCoroutine)
		{
			StopCoroutine(_rotateCoroutine);
		}

		if(null != _fixRotateCoroutine)
		{
			StopCoroutine(_fixRotateCoroutine);
		}

		_fixRotateCoroutine = StartCoroutine(FixRotateCoroutine(transform.GetChild(0), Quaternion.identity, Vector3.zero, 0.3f));
	}

	private IEnumerator FixRotateCoroutine(Transform pivot, Quaternion targetRotation, Vector3 targetPosition, float duration)
	{
		float percent = 0;
		float elapsed = 0;

		Quaternion startRotation = pivot.transform.localRotation;
		Vector3 startPosition = pivot.transform.localPosition;

		// A pause ends the loop early, but the child Animator is still enabled afterward.
		while(percent < 1 && !pause)
		{
			pivot.transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, percent);
			pivot.transform.localPosition = Vector3.Lerp(startPosition, targetPosition,percent);
			elapsed += Time.deltaTime;
			percent = elapsed / duration;

			yield return null;
		}

		GetComponentInChildren<Animator>().enabled = true;
	}

	private IEnumerator RotateCoroutine(Transform pivot, Vector3 targetRotation, Vector3 targetPosition, float duration)
	{
		float percent = 0;
		float elapsed = 0;

		Quaternion startRotation = pivot.transform.localRotation;
		Vector3 startPosition = pivot.transform.localPosition;

		while(percent < 1 && !pause)
		{
			pivot.transform.localRotation = Quaternion.Lerp(startRotation, Quaternion.Euler(targetRotation), percent);
			pivot.transform.localPosition = Vector3.Lerp(startPosition, targetPosition,percent);
			elapsed += Time.deltaTime;
			percent = elapsed / duration;

			yield return null;
		}
	}

	private IEnumerator BounceRoutine()
	{
		bool up = true;
		float percent = 0;
		float elapsed = 0;
		// Each half-hop, up or down, takes 0.23 seconds of curve time. maxHeight starts at world
		// height 3 and is later reset from each landing spot.
		float duration = 0.23f;

		float maxHeight = 3;
		ChangeDirection();
		Vector3 startPosition = transform.position;
		while(!pause)
		{
			Vector3 newPosition = transform.position;

			if(up)
			{
				// While rising, the curve maps time to height between the launch y and maxHeight,
				// and at percent 1 the direction flips and timing restarts from the apex.
				newPosition.y = Mathf.Lerp(startPosition.y, maxHeight, _animationCurve.Evaluate(percent));

				if(percent >= 1)
				{
					up = !up;
					elapsed = 0;
					percent = 0;
					startPosition = transform.position;
				}
			}
			else
			{
				// Casts a sphere of radius 0.25 down from 100 units above, against this object's
				// layer only, and keeps the highest hit outside this object's own hierarchy; with
				// no hits the floor stays at y 0.
				var hits = Physics.SphereCastAll(newPosition + Vector3.up * 100, 0.25f, Vector3.down, float.PositiveInfinity, 1 << gameObject.layer);

				float maxY = 0;

				if(hits.Length > 0)
				{
					foreach (var hit in hits)
					{
						if(!hit.collider.transform.root.gameObject.Equals(gameObject))
						{
							if(hit.point.y > maxY)
							{
								maxY = hit.point.y;
							}
						}
					}
				}


				// The fall mirrors the curve toward y 0 and lands as soon as the height reaches
				// that floor.
				newPosition.y = Mathf.Lerp(startPosition.y, 0, 1 - _animationCurve.Evaluate(1 - percent));

				if(newPosition.y <= maxY)
				{
					ChangeDirection();
					up = !up;
					elapsed = 0;
					percent = 0;
					// The next apex is 0.6 above the landing surface, so a landing at y 1.2 makes
					// the next hop peak at 1.8.
					maxHeight = maxY + 0.6f;
					startPosition = transform.position;
					startPosition.y = maxY;

				}
			}

			transform.position = newPosition;
			elapsed += Time.deltaTime;
			percent = elapsed / duration;
			yield return null;
		}
	}

	public void Move(Vector3 newPosition, Quaternion newRotation, float moveTime)
	{
		if(null != _moveCoroutine)
		{
			StopCoroutine(_moveCoroutine);
		}

		_moveCoroutine = StartCoroutine(MovementRoutine(transform, newPosition, newRotation, moveTime));
	}

	public void Move(Vector3 newPosition, float moveTime)
	{
		// Turns to face the target horizontally only; when the target is straight above, below or
		// at this position, the flattened vector is zero and the current rotation is kept.
		Vector3 dif = (newPosition - transform.position).normalized;
		dif.y = 0;
		Quaternion rot;

		if(dif.magnitude > 0)
		{
			rot = Quaternion.LookRotation(dif);
		}
		else
		{
			rot = transform.rotation;
		}

		Move(newPosition, rot, moveTime);
	}

	public IEnumerator MovementRoutine(Transform theTransform, Vector3 newPosition, Quaternion targetRotation, float moveTime)
	{
		Quaternion startRotation = theTransform.rotation;
		Vector3 startPosition = theTransform.position;
		float movingTime = 0;
		float percent = 0;

		while(percent < 1 && !pause)
		{
			movingTime += Time.deltaTime;

			percent = Mathf.Clamp01(movingTime / moveTime);

			// Quaternion.Lerp clamps its factor, so the turn ends in the first third of the move:
			// with moveTime 0.9 the facing is set after 0.3 seconds.
			theTransform.rotation = Quaternion.Lerp(startRotation, targetRotation, percent * 3);
			theTransform.position = Vector3.Lerp(startPosition, newPosition, percent);

			yield return null;
		}
	}
}
