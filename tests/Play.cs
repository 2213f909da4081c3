/*
 * Test harness shared by all test classes. Start rebuilds a clean run: it destroys the objects
 * left from the previous run, points data and hosts at fresh values, restores saved statics,
 * captures console output and loads a scene. Do and the readers then act on the running scene.
 * Test parallelization is off because all of this is process-wide state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts one of the player's scenes on a fresh data folder, as a new user would, and keeps what it prints.
public static class Play {
	static StringWriter output = new StringWriter();
	/// <summary>
	/// Maps every host to port 9 on loopback; the tests use this as the no-server case.
	/// </summary>
	const string NoServer = "api.flickshoot.example=127.0.0.1:9,ads.example=127.0.0.1:9,mp.flickshoot.example=127.0.0.1:9";
	/// <summary>
	/// Captured once, when Play is first used: the initial values of every writable static field of
	/// Setting, MessageBox, NetworkPopup_Variables and each Prime31-namespace type in the Engine
	/// assembly. Reference values are stored as the same objects, so Start restores the reference,
	/// not the contents of a collection.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> fresh = new[] { typeof(Setting), typeof(MessageBox), typeof(NetworkPopup_Variables) }
		.Concat(typeof(Engine).Assembly.GetTypes().Where(t => t.Namespace == "Prime31"))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
	public static string Output { get { return output.ToString(); } }

	public static void Start(string scene = "Menu", Action before = null, string hosts = null) {
		foreach (GameObject go in Engine.objects.ToList()) UnityEngine.Object.Destroy(go);
		Environment.SetEnvironmentVariable("FLICKSHOOT_DATA", Directory.CreateTempSubdirectory().FullName);
		Environment.SetEnvironmentVariable("FLICKSHOOT_HOSTS", hosts ?? NoServer);
		Environment.SetEnvironmentVariable("FLICKSHOOT_GOOGLE", null);
		Environment.SetEnvironmentVariable("FLICKSHOOT_FACEBOOK", null);
		// Runs before the before action, so values set there survive the reset.
		foreach (var field in fresh) field.Key.SetValue(null, field.Value);
		Engine.quit = false;
		Time.timeScale = 1;
		// A new writer for each start, so Output holds only what this run printed.
		Console.SetOut(output = new StringWriter());
		// Runs after the data folder and hosts are set, so it can replace either, as PopupTests
		// does with the data folder.
		before?.Invoke();
		Scenes.Register();
		Engine.LoadScene(scene);
		Player.Frames(1);
	}

	public static void Do(params string[] lines) {
		foreach (string line in lines) Player.Do(line);
	}

	public static string Text(string path) { return Player.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// activeInHierarchy is false when any parent is inactive, not just the object itself.
	/// </summary>
	public static bool Active(string path) { return Player.Find(path).activeInHierarchy; }
}
