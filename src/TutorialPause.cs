/*
 * Pauses the game while enabled by zeroing Time.timeScale, and restores the saved scale on
 * disable, with -1 meaning none is saved. bt_hide clicks and Escape hide it.
 */
using UnityEngine;

public class TutorialPause : MonoBehaviour
{
    public float timeScale = -1.0f;
    void OnEnable()
    {
        if (timeScale == -1.0f)
        {
            timeScale = Time.timeScale;
        }
        Time.timeScale = 0.0f;
    }
    void OnDisable()
    {
        Time.timeScale = timeScale;
        timeScale = -1.0f;
    }

    void bt_hide_OnClick()
    {
        gameObject.SetActive(false);
    }

    void OnEscapeKeyDown()
	{
		gameObject.SetActive (false);
	}
}
