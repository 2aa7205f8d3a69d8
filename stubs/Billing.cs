// Stand-in for OpenIAB in-app billing (namespace OnePF). No store is reached: billing is always
// supported, and every purchase is refused as unpaid unless a test has marked that SKU as paid.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public enum OptionsVerifyMode { VERIFY_EVERYTHING }
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames, availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public class Purchase
	{
		public string Sku;
		public override string ToString() => Sku;
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases;
		internal Inventory(Dictionary<string, Purchase> owned) { purchases = new Dictionary<string, Purchase>(owned); }
		public Purchase GetPurchase(string sku) => purchases.TryGetValue(sku, out var purchase) ? purchase : null;
	}

	public static class OpenIABEventManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action<Purchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;
	}

	public static class OpenIAB
	{
		static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();
		static readonly HashSet<string> paid = new HashSet<string>();

		// For the tests alone: the next purchase of this SKU goes through.
		internal static void MarkPaid(string sku) => paid.Add(sku);

		/// <summary>
		/// mapSku records nothing here, whereas OpenIAB keeps the mapping from the app's SKU to
		/// each store's SKU.
		/// </summary>
		public static void mapSku(string sku, string storeName, string storeSku) { }
		/// <summary>
		/// Options are ignored and billingSupportedEvent fires before init returns, where OpenIAB
		/// reports later, once the store connection is up.
		/// </summary>
		public static void init(Options options) => OpenIABEventManager.billingSupportedEvent?.Invoke();
		public static void queryInventory(string[] skus) => OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(owned));

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!paid.Remove(sku))
			{
				OpenIABEventManager.purchaseFailedEvent?.Invoke(1, "unpaid: " + sku);
				return;
			}
			owned[sku] = new Purchase { Sku = sku };
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(owned[sku]);
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (owned.Remove(purchase.Sku)) OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
			else OpenIABEventManager.consumePurchaseFailedEvent?.Invoke("not owned: " + purchase.Sku);
		}
	}
}
