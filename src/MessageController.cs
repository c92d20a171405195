/*
 * Closable message panel whose text is set by translation key. A tap or Escape hides it and then
 * calls onClose, except while the tutorial pause is active. The closing flag, reset on each
 * enable, keeps Escape from closing it twice.
 */
using System;
using UnityEngine;

public class MessageController : MonoBehaviour {

    [SerializeField]
    private TextMeshTranslator _textMesh;

    public Action onClose;

    private bool closing;

    void OnEnable() {
        closing = false;
    }

    public void OnEscapeKeyDown() {
        if (!closing && !GUIManager.instance.isTutorialPauseActive) {
            area_close_OnClick();
        }
    }

    public void SetText(string text) {
        _textMesh.stringID = text;
    }

    // BUTTON EVENTS        ------------------------------
    private void area_close_OnClick() {
        if (!GUIManager.instance.isTutorialPauseActive) {
            closing = true;
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            // The panel is deactivated before onClose runs, so the callback can show it again and
            // OnEnable will reset closing.
            gameObject.SetActive(false);
            if (onClose != null) {
                onClose();
            }
        }
    }
}
