// Stand-in for the in-app billing of Stan's Assets Android Native Plugin (AndroidInAppPurchaseManager, AndroidInventory, GoogleProductTemplate, BillingResult): the store connects, holds no product or purchase and answers every purchase unpaid; only a test puts a product with its price or a purchase in the inventory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate {
	public string SKU;
	public string price;
}

public class BillingResult {
	public string SKU;
	public bool isSuccess;
}

public class AndroidInventory {
	public List<GoogleProductTemplate> products { get; } = new List<GoogleProductTemplate>();
	public List<string> purchases { get; } = new List<string>();

	public GoogleProductTemplate GetProductDetails(string SKU) { return products.Find(p => p.SKU == SKU); }
	public bool IsProductPurchased(string SKU) { return purchases.Contains(SKU); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static Action<BillingResult> ActionProductPurchased = delegate { };
	public AndroidInventory inventory { get; } = new AndroidInventory();

	public void loadStore() { SA_Events.Live(ref ActionBillingSetupFinished)(new BillingResult { isSuccess = true }); }

	public void purchase(string SKU) {
		Debug.Log("[store] purchase " + SKU + ": not paid");
		SA_Events.Live(ref ActionProductPurchased)(new BillingResult { SKU = SKU });
	}

	public void consume(string SKU) { inventory.purchases.Remove(SKU); }
}
