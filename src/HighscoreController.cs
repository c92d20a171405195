/*
 * Animates a score counting up from 0 to its final value at a rate tied to the score, then shows
 * the final value. It plays a sound and, for high scores, confetti, and calls the caller's
 * callback. ShowScore starts the count-up coroutine, and OnEndShowingScore skips it by jumping the
 * current value to the end. OnEndShowingScoreEaea runs once per showing to finalize.
 */
using UnityEngine;

using System.Collections;



public class HighscoreController : MonoBehaviour

{

    [SerializeField] private TextMesh scoreText;
    [SerializeField] private ParticleSystemColorChanger[] confetti;

    private int _score;

    private bool _isHighScore;

    private bool _finished;



    private Animation _animation;

    private System.Action onFinish;



 

    private AudioSource _audioSource;

    private Coroutine updateScoreCoroutine;

    private int currentScore;



    public bool finished { get { return _finished; } }



    private AudioSource audioSource

    {

        get

        {

            if (_audioSource == null)

            {

                _audioSource = GetComponent<AudioSource>();

            }

            return _audioSource;

        }

    }



    private void Awake()

    {

        _animation = GetComponent<Animation>();

        // The ScaleText clip plays at double speed.
        _animation["ScaleText"].speed = 2;

        updateScoreCoroutine = null;

        _finished = false;

    }



    public void ShowScore(int score, bool isHighScore, System.Action onFinishAction)

    {

        if (score >= 0)

        {

            onFinish = onFinishAction;

            _finished = false;

            _score = score;

            _isHighScore = isHighScore;



            // Seconds per point: 1 / score, capped at 0.1. Scores of 10 or less count at 0.1 s per
            // point; 50 gives 0.02 s. A score of 0 gives infinity, which the cap turns into 0.1.
            float rateShow = Mathf.Clamp(1.0f / score, 0, 0.1f);

            updateScoreCoroutine = StartCoroutine(UpdateScoreCoroutine(rateShow));

        }

    }



    public void OnEndShowingScore()

    {

        // The coroutine's loop condition then fails on its next step, so it finishes normally.
        currentScore = _score; //forces end of score update in UpdateScoreCoroutine

    }



    public void OnEndShowingScoreEaea()

    {

        // The _finished flag makes this run once per ShowScore, whether reached by the coroutine
        // or by a skip.
        if (!_finished)

        {

            _finished = true;

            // Coroutines are stopped before the callback coroutine starts below, so the delayed
            // callback is not cancelled with them.
            StopAllCoroutines();

            scoreText.text = _score.ToString("n0");

            if (_isHighScore)

            {

                SoundManager.instance.PlayUI(6);

                if (_score >= 10)

                {

                    // Each confetti system emits 2 particles, only when the high score is at least
                    // 10.
                    foreach (var p in confetti) p.Emit(2);

                }

                // On a high score the callback comes 1 second later; otherwise it is called at
                // once.
                StartCoroutine(CallbackRoutine(1));

            }

            else

            {

                SoundManager.instance.PlayUI(7);

                if (onFinish != null) onFinish();

            }

            if (!_animation.isPlaying)_animation.Play();

            

        }

    }



    private IEnumerator CallbackRoutine(float time)

    {

        yield return new WaitForSeconds(time);

        if (onFinish != null) onFinish();

    }



    IEnumerator UpdateScoreCoroutine(float rate)

    {

        currentScore = 0;

        // The count-up does not start while any popup is open; it polls every 0.2 seconds.
        while (GUIManager.instance.isAnyPopupShowing)

        {

            yield return new WaitForSeconds(.2f);

        }

        float elapsedScore = 0;

        float elapsedText = 0;

        bool textChanged = false;

        while (isActiveAndEnabled && currentScore < _score)

        {

            elapsedScore += Time.deltaTime;

            elapsedText += Time.deltaTime;



            if (elapsedScore >= rate)

            {

                // Frames longer than the rate add several points at once. Example: rate 0.02 and a
                // 0.05 s frame add floor(2.5) = 2 points. The total is clamped so it never passes
                // the final score.
                currentScore = Mathf.Clamp(currentScore + Mathf.FloorToInt(elapsedScore / rate), 0, _score);

                elapsedScore = 0;

                textChanged = true;

            }



            // The text and tick sound update at most every 0.05 seconds, and only when the value
            // changed.
            if (elapsedText >= .05f)

            {

                elapsedText = 0;

                if (textChanged)

                {

                    textChanged = false;

                    scoreText.text = currentScore.ToString("n0");

                    if (PrefsManager.instance.GetSound())

                    {

                        audioSource.Play();

                    }

                }

            }



            yield return null;

        }

        // Reached on a normal finish, after a skip, or when the component stops being active; a
        // score of 0 comes here at once.
        OnEndShowingScoreEaea();

    }



    private void OnDisable()

    {

        // Disabling drops any pending callback as well as the count-up.
        StopAllCoroutines();

        _animation.Stop();

    }

}
