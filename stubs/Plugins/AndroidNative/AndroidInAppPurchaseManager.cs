// Stand-in for Android Native's Google Play billing (AndroidInAppPurchaseManager, its inventory, BillingResult, product and purchase templates).
// It never takes payment: products the game adds are listed with the stand-in price, nothing is owned and every purchase fails.
// Connecting and retrieving product details succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public const string StandInPrice = "$0.99";
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
	public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;

	public static AndroidInAppPurchaseManager Client { get { return Instance; } }

	readonly AndroidInventory inventory = new AndroidInventory();
	public AndroidInventory Inventory { get { return inventory; } }
	public bool IsConnected { get; private set; }

	public void AddProduct(string sku)
	{
		inventory.AddProduct(sku);
	}

	public void Connect()
	{
		Later(() =>
		{
			IsConnected = true;
			if (ActionBillingSetupFinished != null) ActionBillingSetupFinished(new BillingResult(BILLING_RESPONSE_RESULT_OK, "Billing service connected"));
		});
	}

	public void RetrieveProducDetails()
	{
		Later(() =>
		{
			// Success here only counts the products added through AddProduct and queries no store;
			// in Google Play billing the product details are fetched from the Play Store.
			BillingResult r = IsConnected
				? new BillingResult(BILLING_RESPONSE_RESULT_OK, "Retrieved " + inventory.Products.Count + " products")
				: new BillingResult(BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing service not connected");
			if (ActionRetrieveProducsFinished != null) ActionRetrieveProducsFinished(r);
		});
	}

	public void Purchase(string sku)
	{
		Later(() =>
		{
			BillingResult r;
			if (!IsConnected) r = new BillingResult(BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing service not connected", sku);
			else if (inventory.GetProductDetails(sku) == null) r = new BillingResult(BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE, "Item unavailable: " + sku, sku);
			else r = new BillingResult(BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Payment unavailable (billing stand-in takes no payment)", sku);
			Debug.Log("AndroidInAppPurchaseManager: Purchase(" + sku + ") -> " + r.Response + " " + r.Message);
			if (ActionProductPurchased != null) ActionProductPurchased(r);
		});
	}
}

public class AndroidInventory
{
	readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();

	public List<GoogleProductTemplate> Products { get { return products; } }

	internal void AddProduct(string sku)
	{
		// The entry and its fixed price exist as soon as the product is added; in Google Play
		// billing the localized price arrives only with the retrieved details.
		if (GetProductDetails(sku) == null) products.Add(new GoogleProductTemplate(sku, AndroidInAppPurchaseManager.StandInPrice));
	}

	public bool IsProductPurchased(string sku) { return false; }   // nothing is owned: the stand-in takes no payment

	public GoogleProductTemplate GetProductDetails(string sku)
	{
		return products.Find(p => string.Equals(p.SKU, sku, StringComparison.OrdinalIgnoreCase));
	}
}

public class GoogleProductTemplate
{
	public GoogleProductTemplate(string sku, string price) { SKU = sku; LocalizedPrice = price; }
	public string SKU { get; private set; }
	public string LocalizedPrice { get; private set; }
}

public class GooglePurchaseTemplate
{
	public GooglePurchaseTemplate(string sku) { SKU = sku; }
	public string SKU { get; private set; }
}

public class BillingResult
{
	public BillingResult(int response, string message, string sku = null)
	{
		Response = response;
		Message = message;
		if (sku != null) Purchase = new GooglePurchaseTemplate(sku);
	}
	public int Response { get; private set; }
	public string Message { get; private set; }
	public GooglePurchaseTemplate Purchase { get; private set; }
	public bool IsSuccess { get { return Response == AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK; } }
	public bool IsFailure { get { return !IsSuccess; } }
}
