/*
 * Sells six store products through OpenIAB on the Google store only. Start maps the SKUs and calls
 * init. Success arrives in billingSupportedEvent, which unlocks PurchaseCall and queries the
 * inventory. The inventory handler restores the ad-removal flag from owned non-consumables and
 * consumes leftover coin purchases. purchaseSucceededEvent grants rewards into PlayerPrefs and
 * consumes the consumable SKUs, while _label keeps the text of the latest billing outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;

public class InAppBtn: MonoBehaviour {

	/// <summary>
	/// Each constant is both the app-side SKU and, through mapSku, the Google store SKU, and it
	/// serves as a case label in purchaseSucceededEvent.
	/// </summary>
	public const string SKU_10000_COINS = "buy_10000_coins";
	public const string SKU_50000_COINS = "buy_50000_coins";
	public const string SKU_100000_COINS = "buy_100000_coins";
	public const string SKU_1000000_COINS = "buy_1000000_coins";
	public const string SKU_PREMIUM_PACK = "premium_pack";
	public const string SKU_BUY_PRO = "buy_pro";
	private const string SKU = "sku";
	private bool _isInitialized;
	private Inventory _inventory;
	private string _label = string.Empty;


	/// <summary>
	/// Pairing these subscriptions with the removals in OnDisable keeps the static events from
	/// calling this component while it is disabled.
	/// </summary>
	private void OnEnable() {
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	private void OnDisable() {
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	private void Awake() 
	{
		// The object survives scene loads, so billing callbacks still find it after the scene
		// changes.
		DontDestroyOnLoad(gameObject);
	}

	private void Start() {
		// init's outcome comes back only through billingSupportedEvent or
		// billingNotSupportedEvent, never as a return value.
		OpenIAB.mapSku(SKU_10000_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_10000_COINS);
		OpenIAB.mapSku(SKU_50000_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_50000_COINS);
		OpenIAB.mapSku(SKU_100000_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_100000_COINS);
		OpenIAB.mapSku(SKU_1000000_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_1000000_COINS);
		OpenIAB.mapSku(SKU_PREMIUM_PACK, OpenIAB_Android.STORE_GOOGLE, SKU_PREMIUM_PACK);
		OpenIAB.mapSku(SKU_BUY_PRO, OpenIAB_Android.STORE_GOOGLE, SKU_BUY_PRO);

		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		// Google is the only allowed and preferred store. Inventory is not checked during init;
		// billingSupportedEvent queries it instead.
		Options options = new Options()
		{
			checkInventory = false,
			verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
			prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE },
			availableStoreNames =  new string[] { OpenIAB_Android.STORE_GOOGLE },
			storeKeys = new Dictionary<string, string> {{OpenIAB_Android.STORE_GOOGLE, key}},
			storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
		};
		OpenIAB.init(options);
	}


	/// <summary>
	/// Calls are ignored until billingSupportedEvent sets _isInitialized, and again after
	/// billingNotSupportedEvent clears it. Results arrive through purchaseSucceededEvent or
	/// purchaseFailedEvent.
	/// </summary>
	public void PurchaseCall(string productType)
	{
		if(_isInitialized)
		OpenIAB.purchaseProduct(productType, string.Empty);
	}


	private void billingSupportedEvent() {
		_isInitialized = true;
		Debug.Log("billingSupportedEvent");
		// Only SKU_BUY_PRO is listed here, but the handler also looks up the premium pack and the
		// coin SKUs in the returned inventory.
		OpenIAB.queryInventory(new string[] { SKU_BUY_PRO});
	}

	private void billingNotSupportedEvent(string error) {
		_isInitialized = false;
		Debug.Log("billingNotSupportedEvent: " + error);
	}

	private void queryInventorySucceededEvent(Inventory inventory) {
		Debug.Log("queryInventorySucceededEvent: " + inventory);
		// A null inventory leaves _inventory, _label and every PlayerPrefs value unchanged.
		if(inventory != null)
		{
			_label = inventory.ToString();
			_inventory = inventory;

			// The premium check writes RemoveAds as 0 or 1 on every query, and the pro check runs
			// after it. So with no premium pack but pro owned, RemoveAds goes 0 then 1 and ends at
			// 1.
			Purchase premiumP = inventory.GetPurchase(SKU_PREMIUM_PACK);
			bool premiumIsPurchased = (premiumP != null);
			Debug.Log("User " + (premiumIsPurchased ? "HAS" : "HAS NOT") + " purchased premium pack");
			if(premiumIsPurchased)
			{
				PlayerPrefs.SetInt("RemoveAds",1);
				PlayerPrefs.Save();
				GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>().HideAd();
			}
			else
			{
				PlayerPrefs.SetInt("RemoveAds",0);
				PlayerPrefs.Save();
			}

			Purchase proP = inventory.GetPurchase(SKU_BUY_PRO);
			bool proIsPurchased = (proP != null);
			Debug.Log("User " + (proIsPurchased ? "HAS" : "HAS NOT") + " purchased pro");
			if(proIsPurchased)
			{
				PlayerPrefs.SetInt("RemoveAds",1);
				PlayerPrefs.Save();
				GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>().HideAd();
			}

			// Coin purchases still owned at query time are consumed here without granting any
			// reward, which makes them buyable again.
			Purchase purchase1 = inventory.GetPurchase(SKU_10000_COINS);
			if(purchase1 != null)
			{
				OpenIAB.consumeProduct(inventory.GetPurchase(SKU_10000_COINS));
			}

			Purchase purchase2 = inventory.GetPurchase(SKU_50000_COINS);
			if(purchase2 != null)
			{
				OpenIAB.consumeProduct(inventory.GetPurchase(SKU_50000_COINS));
			}

			Purchase purchase3 = inventory.GetPurchase(SKU_100000_COINS);
			if(purchase3 != null)
			{
				OpenIAB.consumeProduct(inventory.GetPurchase(SKU_100000_COINS));
			}

			Purchase purchase4 = inventory.GetPurchase(SKU_1000000_COINS);
			if(purchase4 != null)
			{
				OpenIAB.consumeProduct(inventory.GetPurchase(SKU_1000000_COINS));
			}
		}
	}

	private void queryInventoryFailedEvent(string error) {
		Debug.Log("queryInventoryFailedEvent: " + error);
		_label = error;
	}

	private void purchaseSucceededEvent(Purchase purchase) {
		Debug.Log("purchaseSucceededEvent: " + purchase);
		_label = "PURCHASED:" + purchase;
		// Example: a LevelUnlock of 10 becomes 62 after SKU_10000_COINS. The four coin SKUs are
		// consumed right away. The premium pack and pro are not, so they stay owned and the
		// inventory query restores their effect.
		switch(purchase.Sku)
		{
		case SKU_10000_COINS:
			PlayerPrefs.SetInt("LevelUnlock", PlayerPrefs.GetInt("LevelUnlock") + 52);
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_50000_COINS:
			PlayerPrefs.SetInt("HintCount", PlayerPrefs.GetInt("HintCount") + 100000);
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_100000_COINS:
			PlayerPrefs.SetInt("LevelUnlock", PlayerPrefs.GetInt("LevelUnlock") + 52);
			PlayerPrefs.SetInt("HintCount", PlayerPrefs.GetInt("HintCount") + 100000);
			PlayerPrefs.SetInt("RemoveAds",1);
			PlayerPrefs.Save();
			GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>().HideAd();
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_1000000_COINS:
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_PREMIUM_PACK:
			// The premium pack sets "ALL" here, while the inventory query uses the same purchase
			// to decide RemoveAds.
			PlayerPrefs.SetInt("ALL",1);
			PlayerPrefs.Save();
			break;
		case SKU_BUY_PRO:
			PlayerPrefs.SetInt("RemoveAds",1);
			PlayerPrefs.Save();
			GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>().HideAd();
			break;
		default:
			Debug.LogWarning("Unknown SKU: " + purchase.Sku);
			break;

		}
	}

	private void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log("purchaseFailedEvent: " + errorMessage);
		_label = "Purchase Failed: " + errorMessage;
	}

	private void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		// Consume results only update _label and the log; rewards were already granted before
		// consumeProduct was called.
		_label = "CONSUMED: " + purchase;
	}

	private void consumePurchaseFailedEvent(string error) {
		Debug.Log("consumePurchaseFailedEvent: " + error);
		_label = "Consume Failed: " + error;
	}
}
