using UnityEngine;

/// <summary>
/// A label made of several TextMeshes (e.g. a text and its shadow), set one by index, with an
/// optional Animator on the same object that plays a trigger on each change.
/// </summary>
public class LabelController : MonoBehaviour
{
    [SerializeField]
    private TextMesh[] _labels;

    public void SetLabel(int index, string text, string trigger)
    {
        _labels[index].text = text;

        // Looked up on each call: MoneyLabelListener may set the label before this object's
        // Awake would have run.
        Animator animator = GetComponent<Animator>();
        if (animator != null && !string.IsNullOrEmpty(trigger))
        {
            animator.SetTrigger(trigger);
        }
    }
}
