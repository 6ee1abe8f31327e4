// Stand-in for Prime31's combined in-app billing plugin (IAP, IAPProduct, Prime31.GooglePurchase):
// a plain stand-in, not the plugin. There is no store and no network, and it answers unpaid: every
// purchase fails with no receipt. This store lists no products, so a product-data request answers
// with an empty list and the game keeps its own prices. Only a test's own call to StandInRecordPurchase
// puts a purchase into androidPurchasedItems; nothing in the start or the game calls it.
using System;
using System.Collections.Generic;
using Prime31;

public class IAPProduct
{
	public string productId;
	public string price;
	public string description;
	public string currencyCode;
}

public static class IAP
{
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	public static void init(string androidPublicKey)
	{
	}

	// None of the ids asked is listed by this store.
	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		completionHandler(new List<IAPProduct>());
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string, string, string> completion)
	{
		completion(false, "Purchase failed: no payment was made for " + productId, null, null);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string, string, string> completion)
	{
		completion(false, "Purchase failed: no payment was made for " + productId, null, null);
	}

	// For tests only: records a purchase of productId, as a restore would find it.
	public static void StandInRecordPurchase(string productId)
	{
		androidPurchasedItems.Add(new GooglePurchase { productId = productId });
	}
}

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}
}
