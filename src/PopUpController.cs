/*
 * Reusable modal popup. ShowPopUp sets the title and message keys, optionally shows an
 * illustration with the message placed below it, lays out OK and Cancel, can switch to the buy
 * panel with a world price tag, and fades in. Input is accepted only once the fade-in finishes. OK
 * or Cancel (Escape acts as Cancel) clears input, fades out, hides the object, then passes true or
 * false to the stored callback. Each new fade stops the running coroutine, so a fade-in that has
 * not finished cannot re-enable input during a fade-out. The shorter overloads fill in defaults
 * and forward to the full one.
 */
using System;
using UnityEngine;

public class PopUpController : MonoBehaviour {

    [SerializeField]
    private Camera GUICamera;

    [SerializeField]
    private GameObject panelNormal;

    [SerializeField]
    private GameObject panelBuy;

    [SerializeField]
    private GameObject okButton;

    [SerializeField]
    private GameObject cancelButton;

    [SerializeField]
    private Transform _textTitle;

    [SerializeField]
    private Transform _textMessage;

    [SerializeField]
    private SpriteRenderer _sprite;

    [SerializeField]
    private Sprite[] _popupSprites;

    private string _translationKeyPrefix;
    
    public delegate void PopupCallbackDelegate(bool result);

    private PopupCallbackDelegate _callback;

    private Coroutine _currentCoroutine;

    private bool _inputActive;

    public void ShowPopUp(string titleKey, string messageKey, bool showCancel, PopupCallbackDelegate callback) {
        // A sprite index of -1 falls outside the sprite array, so the sprite is cleared and the
        // message is placed at world y 0.
        ShowPopUp(titleKey, messageKey, showCancel, -1, callback);
    }

    public void ShowPopUp(string messageKey, bool showCancel, int spriteIndex, PopupCallbackDelegate callback) {
        ShowPopUp(string.Empty, messageKey, showCancel, spriteIndex, callback);
    }

    public void ShowPopUp(string titleKey, string messageKey, bool showCancel, int spriteIndex, PopupCallbackDelegate callback, string replaceText = null, string newText = null, int buyWorld = -1) {
        // Any buyWorld of 0 or more selects the buy panel, and the default -1 keeps the normal
        // panel.
        bool isBuyPanel = buyWorld > -1;

        _textTitle.GetComponent<TextMeshTranslator>().stringID = titleKey;
        _textMessage.GetComponent<TextMeshTranslator>().stringID = messageKey;

        gameObject.SetActive(true);
        // A new call replaces any stored callback, so a popup that is still open loses its pending
        // result.
        _callback = callback;

        Vector3 pos = _textMessage.position;
        if (spriteIndex >= 0 && spriteIndex < _popupSprites.Length) {
            _sprite.sprite = _popupSprites[spriteIndex];
            if (isBuyPanel) {
                // The message sits halfway between the sprite's bottom and the active panel's top.
                // For example, a sprite bottom of 1.0 and a panel top of 3.0 give y 2.0.
                pos.y = (_sprite.bounds.min.y + panelBuy.GetComponent<SpriteRenderer>().bounds.max.y) / 2;
            } else {
                pos.y = (_sprite.bounds.min.y + panelNormal.GetComponent<SpriteRenderer>().bounds.max.y) / 2;
            }
            _textMessage.position = pos;
        } else {
            _sprite.sprite = null;
            pos.y = 0;
            _textMessage.position = pos;
        }

        pos = okButton.transform.position;
        // With Cancel shown, OK moves 1.5 left of its parent's x to make room. On its own, it is
        // centred at world x 0.
        pos.x = showCancel ? okButton.transform.parent.position.x - 1.5f : 0f;
        okButton.transform.position = pos;

        panelNormal.SetActive(!isBuyPanel);
        panelBuy.SetActive(isBuyPanel);

        if (isBuyPanel) {
            GetComponentInChildren<PriceTagWorld>().UpdatePriceTag(buyWorld);
        }

        cancelButton.SetActive(showCancel);

        if (_currentCoroutine != null) {
            StopCoroutine(_currentCoroutine);
        }
        _currentCoroutine = StartCoroutine(GetComponent<GUIAnimationController>().FadeInCoroutine(0.25f, () => {
            _inputActive = true;
        }));

        // Replaces text in the mesh as it stands after the key was assigned, and only when both
        // strings are given.
        if (replaceText != null && newText != null) {
            _textMessage.GetComponent<TextMeshTranslator>().textMesh.text = _textMessage.GetComponent<TextMeshTranslator>().textMesh.text.Replace(replaceText, newText);
        }
    }

    public void ShowPopUp(string popupKey) {
        // popupKey "exit" becomes the keys "exitTitle" and "exitMessage", with OK only and no
        // callback.
        ShowPopUp(popupKey + "Title", popupKey + "Message", false, null);
    }

    // BUTTON EVENTS        ------------------------------
    private void bt_ok_OnClick() {
        if (_inputActive) {
            // Clearing input at once makes further taps during the 0.2 fade-out do nothing, so the
            // callback fires once.
            _inputActive = false;
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            if (_currentCoroutine != null) {
                StopCoroutine(_currentCoroutine);
            }
            _currentCoroutine = StartCoroutine(GetComponent<GUIAnimationController>().FadeOutCoroutine(0.2f, () => {
                // The popup is hidden before the callback runs, so the callback can open it again.
                gameObject.SetActive(false);
                if (_callback != null) {
                    _callback(true);
                }
            }));
        }
    }

    private void bt_cancel_OnClick() {
        if (_inputActive) {
            _inputActive = false;
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            if (_currentCoroutine != null) {
                StopCoroutine(_currentCoroutine);
            }
            _currentCoroutine = StartCoroutine(GetComponent<GUIAnimationController>().FadeOutCoroutine(0.2f, () => {
                gameObject.SetActive(false);
                if (_callback != null) {
                    _callback(false);
                }
            }));
        }
    }

    private void OnEscapeKeyDown() {
        bt_cancel_OnClick();
    }
}
