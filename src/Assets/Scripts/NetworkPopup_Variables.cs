/*
 * Holds one shared static flag, false until some caller sets it.
 */
using UnityEngine;

public static class NetworkPopup_Variables {
	public static bool didDisplayAd = false;
}
