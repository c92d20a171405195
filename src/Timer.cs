using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A countdown shown in seconds, with one decimal, on the TextMesh beside it; it calls back on
/// reaching zero and, with loop set, starts over. It runs on scaled time, the clock of the daily
/// reward round it times (its WaitSeconds and Invoke).
/// </summary>
public class Timer : MonoBehaviour
{
    private TextMesh _text;
    private Coroutine _countdown;

    public void StartTimer(float seconds, bool loop, Action onFinished)
    {
        // A new start replaces a countdown still running, so only one callback is pending.
        if (_countdown != null)
        {
            StopCoroutine(_countdown);
        }
        _countdown = StartCoroutine(CountdownCoroutine(seconds, loop, onFinished));
    }

    private IEnumerator CountdownCoroutine(float seconds, bool loop, Action onFinished)
    {
        while (true)
        {
            float remaining = seconds;
            while (remaining > 0f)
            {
                ShowTime(remaining);
                yield return null;
                remaining -= Time.deltaTime;
            }

            ShowTime(0f);
            if (onFinished != null)
            {
                onFinished();
            }

            if (!loop)
            {
                break;
            }
            // The next round starts on the next frame, so a zero-length loop cannot hang a frame.
            yield return null;
        }
        _countdown = null;
    }

    private void ShowTime(float remaining)
    {
        if (_text == null)
        {
            _text = GetComponent<TextMesh>();
        }
        _text.text = remaining.ToString("0.0");
    }
}
