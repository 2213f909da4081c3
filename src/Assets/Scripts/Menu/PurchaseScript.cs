/*
 * Handles in-app purchases through Prime31's billing plugin. While enabled it listens to the
 * plugin's events, and once billing is supported it queries every product id. On success it grants
 * what the product id names and refreshes the menu. It also opens and closes the get-coins dialog.
 */
using UnityEngine;
using Prime31;

public class PurchaseScript : MonoBehaviour {

	/// <summary>
	/// Positions matter: index 5 is removeads, 6 is dribbling and 7 is practice, as the Buy methods
	/// and CompletePurchase use them.
	/// </summary>
	public string[] IAPids = { "mp1k", "mp5k", "mp25k", "mp10k", "mp50k", "removeads", "dribbling", "practice", "mp100k", "starterpack", "ruby20", "ticket1", "ticket5" };
	public MenuScript menuScript;
	public GameObject dialog;
	public bool dialogState;
	public string currentProduct;

	private void OnEnable () {
		// Subscribed here and removed in OnDisable, so a disabled object gets no events and
		// re-enabling does not subscribe twice.
		GoogleIABManager.billingSupportedEvent += BillingSupported;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
	}

	private void OnDisable () {
		GoogleIABManager.billingSupportedEvent -= BillingSupported;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
	}

	private void Start () {
		GoogleIAB.init("YOUR_GOOGLE_PLAY_KEY");
	}

	private void BillingSupported () {
		GoogleIAB.queryInventory(IAPids);
	}

	private void PurchaseSucceeded ( GooglePurchase purchase ) {
		CompletePurchase(true, purchase.productId, false);
	}

	private void PurchaseFailed ( string error, int response ) {
		// The failure event carries no product id, so the one remembered by Buy is used.
		CompletePurchase(false, currentProduct, false);
	}

	public void BuyDribblingMode () {
		Buy(IAPids[6]);
	}

	public void BuyPracticeMode () {
		Buy(IAPids[7]);
	}

	private void Buy ( string productId ) {
		currentProduct = productId;
		GoogleIAB.purchaseProduct(productId);
	}

	public void CompletePurchase ( bool success, string productId, bool restore ) {

		if (!success) {
			MessageBox.Show("PurchaseFailed", MessageBoxType.OnlyOk, AlertType.Warning);
			return;
		}
		if (productId == IAPids[5]) UserPrefs.SetInt("no_ads", 1);
		if (productId == IAPids[6]) UserPrefs.SetInt("dribbling_mode", 1);
		if (productId == IAPids[7]) UserPrefs.SetInt("practice_mode", 1);
		// The amount comes from the id: mp25k becomes "25k", then "25000", which is added to
		// lastCoins. ticket5 likewise adds 5 tickets.
		if (productId.StartsWith("mp")) Setting.lastCoins += int.Parse(productId.Substring(2).Replace("k", "000"));
		if (productId.StartsWith("ticket")) Setting.playerTicket += int.Parse(productId.Substring(6));
		menuScript.RefreshUserInfo(false);

	}

	/// <summary>
	/// Sent as a message, so the menu's ReturnRate method is looked up by name.
	/// </summary>
	public void BtnRate () {
		menuScript.SendMessage("ReturnRate");
	}

	public void BtnLike () {
		Application.OpenURL("https://www.facebook.com/flickshoot");
		UserPrefs.SetInt("Liked", 1);
	}

	public void ButtonFree () {
		menuScript.RefreshUserInfo(false);
	}

	public void DialogOpen () {
		dialogState = true;
		dialog.SetActive(true);
	}

	public void DialogClose () {
		dialogState = false;
		dialog.SetActive(false);
	}
}
