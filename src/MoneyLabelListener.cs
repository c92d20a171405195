using System.Collections;
using UnityEngine;

public class MoneyLabelListener : MonoBehaviour {
    private LabelController moneyLabel;

    void Awake() {
        moneyLabel = GetComponent<LabelController>();
    }

    IEnumerator Start() {
        // Waits frame by frame until the store exists, because the label is filled from its cash
        // currency.
        while (SnakeStore.instance == null) {
            yield return null;
        }

        // Subscribes here when OnEnable found no store; taking it off first keeps one subscription.
        SnakeStore.instance.OnCashChanged -= OnCashChanged;
        SnakeStore.instance.OnCashChanged += OnCashChanged;
        moneyLabel.SetLabel(
            0,
            SnakeStore.instance.FindCurrency("cash").stock.ToString("n0"),
            "MoneyChange"
        );
    }

    void OnEnable() {
        // The store may not exist yet when the component is enabled, and Start subscribes once it
        // does; OnDisable checks for null because the store may be destroyed first at shutdown.
        if (SnakeStore.instance != null) {
            SnakeStore.instance.OnCashChanged += OnCashChanged;
        }
    }

    void OnDisable() {
        if (SnakeStore.instance != null) {
            SnakeStore.instance.OnCashChanged -= OnCashChanged;
        }
    }

    void OnCashChanged(float quantity) {
        // The "n0" format adds group separators and no decimals, so 12345.6 is shown as 12,346.
        moneyLabel.SetLabel(0, quantity.ToString("n0"), "MoneyChange");
    }
}
