/*
 * Extends the store Product with a serializable price text field, which is set to empty on
 * construction.
 */
using BxLib.Store;
using UnityEngine;

[System.Serializable]
public class IAPProduct : Product
{
	public string priceValue = string.Empty;

	IAPProduct(string id, IAPIdProvider iaps, string name, string description,float quantity) : 
        base(id, iaps, name, description,quantity)
	{
		priceValue = string.Empty;
	}
}
