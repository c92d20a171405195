using UnityEngine;

/// <summary>
/// Animated hints of the guided tutorial, one per direction the current phase allows.
/// </summary>
public class TutorialAnimationController : MonoBehaviour
{
    // An animator need not have all four: the tap scheme only turns left or right.
    [SerializeField] private GameObject _leftHint;
    [SerializeField] private GameObject _rightHint;
    [SerializeField] private GameObject _upHint;
    [SerializeField] private GameObject _downHint;

    /// <summary>
    /// Shows the hints for the allowed directions and hides the others.
    /// </summary>
    public void Show(bool left, bool right, bool up, bool down)
    {
        SetHint(_leftHint, left);
        SetHint(_rightHint, right);
        SetHint(_upHint, up);
        SetHint(_downHint, down);
    }

    /// <summary>
    /// Hides every hint, once the expected turn has come.
    /// </summary>
    public void Hide()
    {
        Show(false, false, false, false);
    }

    private void SetHint(GameObject hint, bool visible)
    {
        if (hint != null)
        {
            hint.SetActive(visible);
        }
    }
}
