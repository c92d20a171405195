/*
 * Hides this object whenever it is enabled after remove-ads was purchased.
 */
using UnityEngine;

public class LabelAnyPurchase : MonoBehaviour {
	void OnEnable () {
		if( SnakeStore.instance.isRemoveAdsPurchased) {
			gameObject.SetActive(false);
		}
	}
}
