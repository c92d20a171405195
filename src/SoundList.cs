/*
 * Plays the jump or selection clip at this object's position, but only when the clip is assigned
 * and PrefsManager.instance.GetSound() allows sound.
 */
using UnityEngine;

public class SoundList : MonoBehaviour
{
    
	[SerializeField] AudioClip _jumpSound;
	[SerializeField] AudioClip _selectionSound;

	public void PlayJump()
	{
		if (_jumpSound != null && PrefsManager.instance.GetSound())
			AudioSource.PlayClipAtPoint(_jumpSound, transform.position);
	}

	public void PlaySelected()
	{
		if (_selectionSound != null && PrefsManager.instance.GetSound())
			AudioSource.PlayClipAtPoint(_selectionSound, transform.position);
	}
}
