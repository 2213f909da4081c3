/*
 * A footer component that records the current menu page and can hide the rate-gift object.
 */
using UnityEngine;

public class MenuFooter : MonoBehaviour {

	public GameObject rateGift;
	public MenuPages currentPage;

	public void Show ( MenuPages page ) {
		currentPage = page;
	}

	public void HideRateGift () {
		rateGift.SetActive(false);
	}
}
