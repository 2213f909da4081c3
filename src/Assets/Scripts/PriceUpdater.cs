/*
 * Copies cached store prices into the shop labels. Update calls updatePrice once IAPReady is set,
 * unless an earlier call already set updated.
 */
using UnityEngine;

public class PriceUpdater : MonoBehaviour {
	public PurchaseScript purchaseScript;
	public UILabel starterPackPrice, ruby20PackPrice, coin10KPrice1, coin10KPrice2, ticket1Price, ticket5PricePackPrice, removeAdPrice;
	/// <summary>
	/// Set by every updatePrice call, which stops the polling in Update.
	/// </summary>
	private bool updated = false;
	
	void Update() {
		if(Setting.IAPReady && !updated) {
			updatePrice();
		}
	}
	
	/// <summary>
	/// Each label is filled only when its product id has a cached price. IAPids index 3 feeds both
	/// coin labels.
	/// </summary>
	public void updatePrice() {
		string price;
		if(Setting.iapPrices.ContainsKey(purchaseScript.IAPids[5])) {
			removeAdPrice.text = Setting.iapPrices[purchaseScript.IAPids[5]];
		}
		if(Setting.iapPrices.ContainsKey(purchaseScript.IAPids[9])) {
			starterPackPrice.text = Setting.iapPrices[purchaseScript.IAPids[9]];
		}
		if(Setting.iapPrices.ContainsKey(purchaseScript.IAPids[10])) {
			ruby20PackPrice.text = Setting.iapPrices[purchaseScript.IAPids[10]];
		}
		if(Setting.iapPrices.ContainsKey(purchaseScript.IAPids[3])) {
			price = Setting.iapPrices[purchaseScript.IAPids[3]];
			coin10KPrice1.text = price;
			coin10KPrice2.text = price;
		}
		if(Setting.iapPrices.ContainsKey(purchaseScript.IAPids[11])) {
			ticket1Price.text = Setting.iapPrices[purchaseScript.IAPids[11]];
		}
		if(Setting.iapPrices.ContainsKey(purchaseScript.IAPids[12])) {
			ticket5PricePackPrice.text = Setting.iapPrices[purchaseScript.IAPids[12]];
		}
		
		updated = true;
	}
}
