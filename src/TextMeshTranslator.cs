using UnityEngine;

/// <summary>
/// Localized label: shows on the TextMesh beside it the text BxAds has for stringID. The text is
/// looked up again on enable, on UpdateText and whenever GUIManager announces a language change.
/// </summary>
public class TextMeshTranslator : MonoBehaviour
{
    [SerializeField]
    private string _stringID;

    private TextMesh _textMesh;

    /// <summary>
    /// Setting the key does not translate by itself: an inactive label translates when enabled,
    /// and callers that change the key of an active label call UpdateText.
    /// </summary>
    public string stringID
    {
        get { return _stringID; }
        set { _stringID = value; }
    }

    public TextMesh textMesh
    {
        get
        {
            // Looked up on first use, since callers may reach it before this object has woken.
            if (_textMesh == null)
            {
                _textMesh = GetComponent<TextMesh>();
            }
            return _textMesh;
        }
    }

    private void OnEnable()
    {
        GUIManager.OnLanguageChanged += OnLanguageChanged;
        UpdateText();
    }

    private void OnDisable()
    {
        GUIManager.OnLanguageChanged -= OnLanguageChanged;
    }

    public void UpdateText()
    {
        // Without the ads library there is no text table yet, so the label keeps its text.
        if (BxLib.BxAds.BxAds.GetInstance() == null)
        {
            return;
        }

        // An empty key blanks the label, e.g. a popup shown without a title.
        textMesh.text = string.IsNullOrEmpty(_stringID) ? string.Empty : BxLib.BxAds.BxAds.GetInstance().GetLanguageValue(_stringID);
    }

    private void OnLanguageChanged(string langId)
    {
        UpdateText();
    }
}
