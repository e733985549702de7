using UnityEngine;

public class billing_manager : MonoBehaviour {

	public enum SKU{startup, flags}; // товары магазина = их id в Google Play
	public const int flags = 8; // число флагов в MSD.Flags
	public static bool isSuccess; // магазин подключен
	static bool consume; // покупку расходуем, чтобы её можно было купить снова

	void Start () {
		DontDestroyOnLoad(gameObject);
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnSetup;
		AndroidInAppPurchaseManager.ActionProductPurchased += OnPurchased;
		AndroidInAppPurchaseManager.instance.loadStore();
	}

	void OnSetup(BillingResult result){
		isSuccess = result.isSuccess;
	}

	public static void Purchase(SKU sku){
		consume = false;
		AndroidInAppPurchaseManager.instance.purchase(sku.ToString());
	}

	public static void ConsumePurchase(SKU sku){
		consume = true;
		AndroidInAppPurchaseManager.instance.purchase(sku.ToString());
	}

	void OnPurchased(BillingResult result){
		if (!result.isSuccess) return;
		if (result.SKU == SKU.startup.ToString()) GetStartUp();
		if (result.SKU == SKU.flags.ToString()) GetFlags();
		if (consume) AndroidInAppPurchaseManager.instance.consume(result.SKU);
	}

	// стартовый набор: монеты
	public static void GetStartUp(){
		mt.AddMoney(5000);
	}

	// открыть все флаги в магазине
	public static void GetFlags(){
		for (int i = 0; i < flags; i++) {
			PlayerPrefs.SetInt("isBuy-flags" + i, 1);
		}
	}
}
