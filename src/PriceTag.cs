/*
 * Shows the character-token price in this TextMesh. If the price is still empty, it asks the store
 * to check the connection and fetch prices, then fills in the text on OnPriceFetched.
 */
using UnityEngine;
public class PriceTag : MonoBehaviour {
	
	void Start () {
		if(SnakeStore.instance.charTokenProduct.priceValue!=string.Empty)
		{
			TextMesh textMesh = GetComponent<TextMesh>();
			textMesh.text = SnakeStore.instance.charTokenProduct.priceValue;
		}
		else
		{
			SnakeStore.instance.CheckConnection(delegate(bool result){
				if(result) {
					SnakeStore.instance.CheckPrices();
				}
			});
			SnakeStore.instance.OnPriceFetched += UpdatePriceTag;
		}
	}
	
	void OnDestroy()
	{
		// Unsubscribes so the store's event no longer calls this destroyed tag.
		if(SnakeStore.instance != null)
		{
			SnakeStore.instance.OnPriceFetched -= UpdatePriceTag;
		}
	}
	
	void UpdatePriceTag(IAPProduct[] products)
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		textMesh.text = SnakeStore.instance.charTokenProduct.priceValue;
	}
}
