// Stand-in for the Google Analytics V3 Unity plugin: hits are printed, not sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void StartSession() => Engine.Say("Analytics StartSession");
	public void LogScreen(AppViewHitBuilder b) => Engine.Say("Analytics LogScreen " + b.hit);
	public void LogEvent(EventHitBuilder b) => Engine.Say("Analytics LogEvent" + b.hit);
}

public class AppViewHitBuilder {
	internal string hit;
	public AppViewHitBuilder SetScreenName(string v) { hit = v; return this; }
}

public class EventHitBuilder {
	internal string hit;
	/// <summary>
	/// Setters here append to one string, so a repeated call adds a second entry, where the
	/// plugin's builder overwrites the field.
	/// </summary>
	public EventHitBuilder SetEventCategory(string v) { hit += " category " + v; return this; }
	public EventHitBuilder SetEventAction(string v) { hit += " action " + v; return this; }
	public EventHitBuilder SetEventLabel(string v) { hit += " label " + v; return this; }
	public EventHitBuilder SetEventValue(long v) { hit += " value " + v; return this; }
}
