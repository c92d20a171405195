/*
 * Shows a hint screen. The stored hint index picks one of six advanced hints, each marking its
 * tutorial as seen, or else a random basic hint, placed under the anchor. Advanced hints hide the
 * skip area for 5 s. Skipping goes to the game over screen, and deactivation destroys the current
 * hint.
 */
using System.Collections;
using UnityEngine;

public class GameHintController : GuiBehaviour
{
    [SerializeField] private GameObject skipArea;
    [SerializeField] private GameObject[] _hints;
    [SerializeField] private GameObject[] _advancedHints;
    [SerializeField] private Transform anchor;

    private GameObject lastHint;

    public override void SetGuiActive(bool value)
    {
        if (value)
        {
            base.SetGuiActive(value);
            ShowHint();
        }
        else
        {
            if (lastHint != null)
            {
                Destroy(lastHint);
            }

            base.SetGuiActive(value);
        }
    }

    /// <summary>
    /// Waits frame by frame until _inputActive is true or more than timeOut seconds of scaled time
    /// pass, then runs the callback either way. With the default timeout, only input ends the wait.
    /// </summary>
    private IEnumerator WaitForInputActive(System.Action callback, float timeOut = Mathf.Infinity)
    {
        float elapsed = 0f;

        while (!_inputActive && (elapsed <= timeOut))
        {
            yield return null;
            elapsed += Time.deltaTime;
        }

        if (callback != null)
        {
            callback();
        }
    }
    
    public void ShowHint()
    {
        int index = PrefsManager.instance.storedHintIndex;
        // Records when a hint was last shown in real time, so time scale does not affect it.
        PrefsManager.instance.lastHintTime = Time.realtimeSinceStartup;

        var canSkip = true;

        if (index == 0)
        {
            lastHint = Instantiate(_advancedHints[0]);
            PrefsManager.instance.MarkTutorials(TutorialFlags.BombDeath);
        } 
        else if (index == 1)
        {
            lastHint = Instantiate(_advancedHints[1]);
            PrefsManager.instance.MarkTutorials(TutorialFlags.LightningDeath);
        }
        else if (index == 2)
        {
	        lastHint = Instantiate(_advancedHints[2]);
	        PrefsManager.instance.MarkTutorials(TutorialFlags.LightningDodge);
        }
        else if (index == 3)
        {
	        lastHint = Instantiate(_advancedHints[3]);
	        PrefsManager.instance.MarkTutorials(TutorialFlags.IceDodge);
        }
        else if (index == 4)
        {
	        lastHint = Instantiate(_advancedHints[4]);
	        PrefsManager.instance.MarkTutorials(TutorialFlags.MovingCashIgnore);
        }
        else if (index == 5)
        {
            lastHint = Instantiate(_advancedHints[5]);
            PrefsManager.instance.MarkTutorials(TutorialFlags.CashIgnore);
        }
        else
        {
            // Integer Range excludes the maximum, so any basic hint can be picked. For these,
            // skipArea is left as it is.
            lastHint = Instantiate(_hints[UnityEngine.Random.Range(0, _hints.Length)]);
            canSkip = false;
        }

        if (canSkip)
        {
            skipArea.SetActive(false);
            // After 5 s, ActivateCollider shows the skip area again, which also lets Escape skip
            // once more.
            Invoke("ActivateCollider", 5f);
        }

        lastHint.transform.parent = anchor;
        lastHint.transform.localPosition = Vector3.zero;
        lastHint.transform.localRotation = Quaternion.identity;
        lastHint.transform.localScale = Vector3.one;
    }

    private void ActivateCollider()
    {
        skipArea.SetActive(true);
    }

    private void bt_skip_hint_OnClick()
    {
        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
        GUIManager.instance.ChangeGUI(GUIType.GameOver);
    }

    void OnEscapeKeyDown()
    {
        if (inputActive && skipArea.activeSelf)
        {
            bt_skip_hint_OnClick();
        }
    }
}
