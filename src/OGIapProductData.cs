/*
 * Serializable record of one product: id, display price, consumable flag.
 */
using System;
using Prime31;

[Serializable]
public class OGIapProductData
{
	public string productId = "notyetset";

	public string priceString = "notyetset";

	public bool isConsumable = true;
}
