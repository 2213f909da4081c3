// Stand-in for the AdMob plugin: no ads are shown; what is asked is printed.
using UnityEngine;

public static class AdMob {
	static bool ready;
	public static bool isInterstitalReady() { Engine.Say("AdMob isInterstitalReady " + ready); return ready; }
	public static void requestInterstital(string androidAdUnitId, string iosAdUnitId) { Engine.Say("AdMob requestInterstital " + androidAdUnitId); ready = true; }
	public static void destroyBanner() => Engine.Say("AdMob destroyBanner");
}
