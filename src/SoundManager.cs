/*
 * Plays music and sound effects for the game through two audio sources, one for music and one for
 * effects. It is reached through a singleton that is found in the scene on first use. Music clips
 * are swapped on musicSource, and effects are fired as one-shots on sfxSource. Each play path
 * checks PrefsManager.instance.GetSound() before making sound. PrefsManager.currentWorld picks
 * which falling and lightning clips are used. Start begins the menu track.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

	private static SoundManager _instance;

	private bool _soundEnabled;

	#region Sounds

	[SerializeField] AudioClip[] _inGameMusic;
	[SerializeField] AudioClip[] _menuMusic;
	[SerializeField] AudioClip[] _fallingClips;
	[SerializeField] AudioClip[] _spawningClips;
	[SerializeField] AudioClip[] _hitClips;
	[SerializeField] AudioClip[] _bombClips;
	[SerializeField] AudioClip[] _lightningClips;
	[SerializeField] AudioClip[] _iceClips;
	[SerializeField] AudioClip[] _turningClips;
	[SerializeField] AudioClip[] _UISounds;

	#endregion

	#region AudioSources

	[SerializeField] AudioSource musicSource;
	[SerializeField] AudioSource sfxSource;

	#endregion

	#region Properties
	/// <summary>
	/// Finds the scene's SoundManager on first access and caches it. Unity reports a destroyed
	/// object as equal to null, so after destruction the lookup runs again.
	/// </summary>
	public static SoundManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<SoundManager>();
			return _instance;
		}
	}

	public bool soundEnabled
	{
		get { return _soundEnabled; }
		set { _soundEnabled = value; }
	}

	#endregion

	#region Music
	void Start()
	{
		PlayMenuMusic(0);//InTitleScreen
	}

	public void PlayMusic()
	{
		if (!musicSource.isPlaying)
			musicSource.Play();
	}

	public void StopMusic()
	{
		if (musicSource.isPlaying)
            musicSource.Stop();
	}

	public void PlayInGameMusic()
	{
		// Random.Range with int bounds excludes the upper bound, so every track can be picked. An
		// empty _inGameMusic array makes the index 0 and throws.
		var _clip = _inGameMusic[UnityEngine.Random.Range(0, _inGameMusic.Length)];
		// If the picked clip is already loaded, nothing happens, so a playing track is not
		// restarted.
		if(musicSource.clip != _clip)
		{
			musicSource.Stop();
			musicSource.clip = _clip;
			// With sound off the clip is still assigned and simply left stopped, so a later
			// PlayMusic call can start it.
			if (PrefsManager.instance.GetSound())
				musicSource.Play();
		}
	}

	public void PlayMenuMusic(int index)
	{
		var _clip = _menuMusic[0];
		// Uses the same swap-only-when-different rule as PlayInGameMusic.
		if (musicSource.clip != _clip)
		{
			musicSource.Stop();
			musicSource.clip = _clip;
			if (PrefsManager.instance.GetSound())
				musicSource.Play();
		}
	}
	#endregion
	#region SoundEffects

	/// <summary>
	/// Picks from the half-open index range [start, max), and a negative max means the whole array.
	/// For example, start 0 and max 2 picks index 0 or 1. When start equals max, Random.Range
	/// returns start, so (3, 3) always plays index 3.
	/// </summary>
	private void PlayRandomClip(AudioClip[] _availableClips, int start = 0, int max = -1)
	{
		if(_availableClips.Length > 0 && PrefsManager.instance.GetSound())
		{
			var _clip = _availableClips[UnityEngine.Random.Range(start, max < 0 ? _availableClips.Length : max)];
			sfxSource.PlayOneShot(_clip);
		}
	}

	public void PlayHit()
	{
		PlayRandomClip(_hitClips);
	}

	public void PlayFall()
	{
		if (PrefsManager.instance.GetSound()) {
			// World 1 uses the second falling clip, and every other world uses the first. The
			// length checks skip a clip that is missing.
			if (PrefsManager.instance.currentWorld == 1) {
				if (_fallingClips.Length > 1)
					sfxSource.PlayOneShot (_fallingClips [1]);
			} else {
				if (_fallingClips.Length > 0)
					sfxSource.PlayOneShot (_fallingClips [0]);
			}
		}

	}

	public void PlaySpawning()
	{
		PlayRandomClip(_spawningClips);
	}

	public void PlayExplosion()
	{
		PlayRandomClip(_bombClips);
	}

	public void PlayLightning()
	{
		// World 0 draws index 0 or 1, world 1 always plays index 3, and world 2 always plays index
		// 2. Any other world value plays nothing.
		if (PrefsManager.instance.currentWorld == 0)
		{
			PlayRandomClip(_lightningClips, 0, 2);
		}
		else if (PrefsManager.instance.currentWorld == 1)
		{
			PlayRandomClip(_lightningClips, 3, 3);
		}
		else if (PrefsManager.instance.currentWorld == 2)
		{
			PlayRandomClip(_lightningClips, 2, 2);
		}
	}

	public void PlayIce()
	{
		PlayRandomClip(_iceClips);
	}

	public void PlayTurning()
	{
		PlayRandomClip(_turningClips);
	}

	public void PlayUI(int index)
	{
		if(PrefsManager.instance.GetSound())
		{
			// Time.timeScale is forced to 1 around the call and restored right after, so the
			// caller's scale is unchanged on return.
			var _timeScale = Time.timeScale;
			Time.timeScale = 1;
			sfxSource.PlayOneShot(_UISounds[index]);
			Time.timeScale = _timeScale;
		}
	}

	public void PlayUI(int index, float volume)
	{
		if (PrefsManager.instance.GetSound())
		{
			var _timeScale = Time.timeScale;
			Time.timeScale = 1;
			sfxSource.PlayOneShot(_UISounds[index], volume);
			Time.timeScale = _timeScale;
		}
	}
	#endregion

}
