// The start: plays Unity's part for Mini Hockey. Registers the scenes and prefabs, loads "logo" and runs frames
// in real time, reading the player's commands from standard input, one a line (coordinates in world units):
//   tap X Y | drag X1 Y1 X2 Y2 [HOLD] (HOLD: seconds held at the end) | key escape | wait SECONDS | show | type TEXT (into the input field) | quit
// and what the services' side does (Scenes.Plugins.cs): invite NAME | accept NAME (a Google Play invitation or its
// acceptance arrives) | dialog yes|no (answers the Android dialog) | plus (presses the Google+ button) |
// video REWARD (the ad network holds a rewarded video) | facebook ID NAME (a Facebook friend) | fbpick ID (picked in the invite box)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program {

	static readonly Stopwatch clock = Stopwatch.StartNew ();

	public static int Main (string[] args) {
		// Both are set: the default covers the reader thread started below and the current one
		// covers this thread, so float parsing and the "0.0" formats in Show use a dot on any
		// system locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Output = Console.Out;
		Scenes.RegisterAll ();
		Host.Load ("logo");

		BlockingCollection<string> lines = new BlockingCollection<string> ();
		// Runs as a background thread, so a ReadLine still blocking at quit does not keep the
		// process alive; CompleteAdding at end of input lets the loop stop once the queue is
		// drained.
		new Thread (() => {
			string l;
			while ((l = Console.ReadLine ()) != null) lines.Add (l);
			lines.CompleteAdding ();
		}) { IsBackground = true }.Start ();

		double waitUntil = 0;
		while (!Host.QuitRequested) {
			string cmd;
			// While a wait runs, commands stay queued and only frames advance.
			if (Time.time >= waitUntil && lines.TryTake (out cmd)) {
				waitUntil = Command (cmd, waitUntil);
				continue;
			}
			// End of input stops the run only after the last wait has elapsed.
			if (lines.IsCompleted && Time.time >= waitUntil) break;
			Frame ();
		}
		return 0;
	}

	// one frame in real time
	static void Frame () {
		Host.Step ();
		// Sleeps only while simulated time is ahead of the wall clock; e.g. 0.0167 s ahead sleeps
		// 16 ms, truncated.
		double ahead = Time.time - clock.Elapsed.TotalSeconds;
		if (ahead > 0) Thread.Sleep ((int) (ahead * 1000));
	}

	static double Command (string line, double waitUntil) {
		string[] a = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines are skipped without an echo.
		if (a.Length == 0) return waitUntil;
		Console.WriteLine ("> " + line.Trim ());
		// A missing argument, a non-number or "type" without text is reported as a bad command
		// instead of ending the run.
		try {
			switch (a[0]) {
			case "tap": Host.Tap (new Vector2 (F (a[1]), F (a[2]))); break;
			// HOLD defaults to 0; Frame is handed over so the drag can advance frames in real
			// time.
			case "drag": Host.Drag (new Vector2 (F (a[1]), F (a[2])), new Vector2 (F (a[3]), F (a[4])), a.Length > 5 ? F (a[5]) : 0, Frame); break;
			case "key": if (a[1] == "escape") Host.PressKey (KeyCode.Escape); break;
			// Only wait moves waitUntil, counting from the current simulated time.
			case "wait": return Time.time + F (a[1]);
			case "show": Show (); break;
			case "type": foreach (UnityEngine.UI.InputField f in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField> ()) f.text = line.Trim ().Substring (5); break;
			case "quit": Application.Quit (); break;
			default: if (!Scenes.PluginCommand (a)) Console.WriteLine ("commands: tap X Y | drag X1 Y1 X2 Y2 [HOLD] | key escape | wait SECONDS | show | type TEXT | quit | invite NAME | accept NAME | dialog yes|no | plus | video REWARD | facebook ID NAME | fbpick ID"); break;
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is FormatException) {
			Console.WriteLine ("bad command: " + line);
		}
		return waitUntil;
	}

	static float F (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	// what the screen holds: the texts of the active objects, the pieces and the aim arrows
	public static void Show () {
		Console.WriteLine ("--- " + Application.loadedLevelName + " (money " + mt.money + ") ---");
		foreach (string t in Host.ScreenTexts ()) Console.WriteLine ("  " + t);
		foreach (id_stream s in UnityEngine.Object.FindObjectsOfType<id_stream> ())
			Console.WriteLine ("  " + s.id + " at " + s.transform.position.x.ToString ("0.0") + " " + s.transform.position.y.ToString ("0.0"));
		// The arrow's length is the absolute y scale, since that scale may be negative.
		foreach (fishka f in UnityEngine.Object.FindObjectsOfType<fishka> ())
			if (f.arrow.activeInHierarchy) Console.WriteLine ("  " + f.id + " arrow " + Mathf.Abs (f.arrow.transform.localScale.y).ToString ("0.00") + " at " + f.arrow.transform.rotation.eulerAngles.z.ToString ("0") + " degrees");
	}
}
