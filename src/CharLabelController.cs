/*
 * Writes the character name and the owned/total count into sets of TextMesh fields, giving every
 * field in a set the same text. Awake blanks them until the first update.
 */
using UnityEngine;

public class CharLabelController : MonoBehaviour
{
    [SerializeField]
    private TextMesh[] textCharCount;
    [SerializeField]
    private TextMesh[] textCharName;

    private void Awake()
    {
        foreach (TextMesh charCount in textCharCount)
        {
            charCount.text = string.Empty;
        }
        foreach (TextMesh charName in textCharName)
        {
            charName.text = string.Empty;
        }
    }

    public void UpdateCharCount(int value, int max)
    {
        foreach (TextMesh charCount in textCharCount)
        {
            // The "n0" format groups thousands with no decimals using the current culture. For
            // example, 1234 and 2000 show as "1,234/2,000" under English settings.
            charCount.text = value.ToString("n0") + "/" + max.ToString("n0");
        }
    }

    public void UpdateCharName(string value)
    {
        foreach (TextMesh charName in textCharName)
        {
            charName.text = value;
        }
    }
}
