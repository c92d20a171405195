using UnityEngine;

/// <summary>
/// The in-game score and the start countdown.
/// </summary>
public class InGameUIController : MonoBehaviour
{
    [SerializeField] private TextMesh _scoreLabel;
    [SerializeField] private TextMesh _countdownLabel;

    /// <summary>
    /// Readies the display for a new game. Game.ClearField hides this object just before, so it is
    /// shown again here.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
        UpdateScore(0);
        UpdateCountdown(-1);
    }

    public void UpdateScore(int score)
    {
        _scoreLabel.text = score.ToString();
    }

    /// <summary>
    /// Shows the number; -1 hides the countdown.
    /// </summary>
    public void UpdateCountdown(int value)
    {
        if (value < 0)
        {
            _countdownLabel.gameObject.SetActive(false);
        }
        else
        {
            _countdownLabel.gameObject.SetActive(true);
            _countdownLabel.text = value.ToString();
        }
    }
}
