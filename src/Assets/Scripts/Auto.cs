/*
 * A coroutine helper that lerps a transform's scale from its current value over time seconds, one
 * step per frame, then snaps it to the exact target.
 */
using System.Collections;
using UnityEngine;

public static class Auto {

	public static IEnumerator ScaleTo ( Transform target, Vector3 scale, float time ) {
		Vector3 from = target.localScale;
		for (float t = 0; t < time; t += Time.deltaTime) {
			target.localScale = Vector3.Lerp(from, scale, t / time);
			yield return null;
		}
		target.localScale = scale;
	}
}
