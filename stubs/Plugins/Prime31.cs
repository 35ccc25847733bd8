// Stand-in for the Prime31 in-app billing plug-in: the store is unpaid - no product data, every purchase fails.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;
		public string price;
		public string currencyCode;
	}

	public static class IAP
	{
		// Set by tests only: what the store sells and whether purchases go through. Left alone, billing is unpaid.
		public static List<IAPProduct> TestProducts = new List<IAPProduct>();
		public static bool TestPurchasesSucceed;

		public static void init(string androidPublicKey)
		{
			Debug.Log("[IAP] billing connected");
		}

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			var skus = new List<string>(androidSkus);
			completionHandler(TestProducts.FindAll(p => skus.Contains(p.productId)));
		}

		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			bool sold = TestPurchasesSucceed;
			Debug.Log("[IAP] purchase " + productId + (sold ? ": paid" : ": failed"));
			completionHandler(sold, sold ? null : "Billing unavailable");
		}
	}
}
