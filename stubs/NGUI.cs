// Stand-in for the NGUI toolkit: widgets keep what they show, buttons and popup lists send their messages, Localization reads Resources/Localization.txt.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour { public string text = ""; public Color color = Color.white; }
public class UISprite : MonoBehaviour { public float fillAmount = 1; public Color color = Color.white; }

public class UITexture : MonoBehaviour {
	public Material material = new Material();
	public Texture mainTexture { get { return material.mainTexture; } set { material.mainTexture = value; } }
}

public class UICamera : MonoBehaviour { public bool useMouse = true, useTouch = true; }

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;
	void OnClick() { if (enabled) (target ?? gameObject).SendMessage(functionName, gameObject); }
}

public class UIPopupList : MonoBehaviour {
	public static UIPopupList current;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string selected;
	public string value {
		get { return selected; }
		set { if (selected == value) return; selected = value; current = this; if (eventReceiver != null) eventReceiver.SendMessage(functionName); }
	}
}

public class UIGrid : MonoBehaviour {
	public float cellHeight = 100;
	/// <summary>
	/// Stacks active children in a single column, cellHeight apart from zero; NGUI's UIGrid also
	/// lays children out by arrangement, cellWidth and maxPerLine, which this stub lacks.
	/// </summary>
	public void Reposition() {
		int i = 0;
		foreach (Transform t in transform) if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public class TweenScale : MonoBehaviour {
	Vector3 from, to;
	float duration, elapsed;
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}
	void Update() {
		elapsed += Time.deltaTime;
		transform.localScale = Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
		if (elapsed >= duration) enabled = false;
	}
}

public static class Localization {
	static string[][] rows;
	static int column = 1;
	public static string language {
		get { return Rows()[0][column]; }
		set { column = Math.Max(1, Array.IndexOf(Rows()[0], value)); }
	}
	static string[][] Rows() {
		return rows ??= ((TextAsset)Resources.Load("Localization")).text.Split('\n').Where(l => l.Trim() != "").Select(l => l.TrimEnd('\r').Split('\t')).ToArray();
	}
	public static string Get(string key) {
		string[] row = Rows().FirstOrDefault(r => r[0] == key);
		return row == null ? key : row[Math.Min(column, row.Length - 1)];
	}
}
