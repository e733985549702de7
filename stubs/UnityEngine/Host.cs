// Stand-in for UnityEngine (Unity 4 engine API): Host, the part Unity's player plays (scenes, prefabs, frames, input).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static partial class Host {
		public static TextWriter Output = Console.Out;
		public static bool QuitRequested;
		public static string LastUrl;
		public static float FrameTime = 0.02f;
		public static SystemLanguage Language = SystemLanguage.English;
		public static Dictionary<string, string> HostMap = ParseHosts(Environment.GetEnvironmentVariable("MINIHOCKEY_HOSTS"));
		public static string PrefsPath = Environment.GetEnvironmentVariable("MINIHOCKEY_PREFS") is { Length: > 0 } p ? p : "minihockey.prefs";

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<(string trigger, float delay, string method)> animDefs = new List<(string, float, string)>();
		static readonly List<(GameObject g, double at, string method)> animDue = new List<(GameObject, double, string)>();
		static string pendingLevel;
		internal static string levelName = "";

		static Dictionary<string, string> ParseHosts(string s) {
			var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var part in (s ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)) {
				int i = part.IndexOf('=');
				if (i > 0) d[part.Substring(0, i).Trim()] = part.Substring(i + 1).Trim();
			}
			return d;
		}

		public static void UsePrefs(string path) { PlayerPrefs.Flush(); PrefsPath = path; PlayerPrefs.Reload(); }

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static GameObject Prefab(string name, Action<GameObject> build) {
			GameObject root;
			assetDepth++;
			try { root = new GameObject(name ?? "prefab"); build?.Invoke(root); } finally { assetDepth--; }
			if (name != null) prefabs[name] = root;
			return root;
		}

		public static void AnimationEvent(string trigger, float delay, string method) => animDefs.Add((trigger, delay, method));
		internal static void Triggered(Animator a, string trigger) {
			foreach (var d in animDefs) if (d.trigger == trigger) animDue.Add((a.gameObject, now + d.delay, d.method));
		}

		public static void Load(string scene) => LoadLevel(scene);
		internal static void LoadLevel(string name) {
			if (inFrame) { pendingLevel = name; return; }
			inFrame = true;
			try { DoLoad(name); FlushDestroys(); } finally { inFrame = false; }	// a load asked for by the scene waits for the next frame
		}
		static void DoLoad(string name) {
			if (!scenes.TryGetValue(name, out var build)) { Output.WriteLine("[error] Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			KillTrees(objects.FindAll(g => !g.destroyed && g.transform.parentT == null && !g.keep));
			pendingDestroy.RemoveAll(o => o.destroyed);
			objects.RemoveAll(o => o.destroyed); behaviours.RemoveAll(b => b.destroyed);
			levelName = name;
			Output.WriteLine("[scene] " + name);
			Deferred(build);
		}
		static void EndOfFrame() {
			FlushDestroys();
			if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; DoLoad(l); FlushDestroys(); }	// a level asked for during this load waits for the next frame
		}

		// One frame, in Unity's order.
		public static void Step() {
			if (inFrame) throw new InvalidOperationException("Host.Step called inside a frame");
			inFrame = true;
			try {
				now += FrameTime;
				Time.frameCount++; Time.time = (float)now; Time.deltaTime = FrameTime;
				Input.NextFrame();
				RunStarts();
				while (fixedNow + Time.fixedDeltaTime <= now + 1e-6) {
					fixedNow += Time.fixedDeltaTime; Time.deltaTime = Time.fixedDeltaTime;
					ForEach("FixedUpdate");
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
				Time.deltaTime = FrameTime;
				RunStarts();
				ForEach("Update");
				RunInvokes();
				RunCoroutines();
				ForEach("LateUpdate");
				// OnGUI gets one call per frame here, whereas Unity calls it at least twice a
				// frame (layout and repaint) and again for each input event.
				ForEach("OnGUI");
				foreach (var e in animDue.ToArray()) if (e.at <= now + 1e-6) { animDue.Remove(e); if (!e.g.destroyed) Send(e.g, e.method, null, false); }
				EndOfFrame();
			} finally { inFrame = false; }
			PlayerPrefs.Flush();
		}
		static void RunStarts() {
			for (int pass = 0; pass < 10; pass++) {
				bool any = false;
				foreach (var b in behaviours.ToArray()) if (b.live && !b.started && !b.destroyed) { b.started = true; any = true; Call(b, "Start"); }
				if (!any) break;
			}
		}
		static void ForEach(string message) { foreach (var b in behaviours.ToArray()) if (b.live && b.started && !b.destroyed) Call(b, message); }

		public static void Run(float seconds, Action step = null) {
			double end = now + seconds - 1e-6;
			while (now < end && !QuitRequested) (step ?? Step)();
		}

		public static void Mouse(Vector2 world, bool held) {
			var cam = Camera.main;
			var p = cam != null ? cam.WorldToScreenPoint(new Vector3(world.x, world.y, 0)) : (Vector3)world;
			Input.position = new Vector3(p.x, p.y, 0);
			Input.held = held;
		}
		public static void Tap(Vector2 world) { Mouse(world, true); Step(); Mouse(world, false); Step(); }
		// a finger's drag: about half a second, then held at the end for hold seconds; step runs a frame (Step by default)
		public static void Drag(Vector2 from, Vector2 to, float hold = 0, Action step = null) {
			step = step ?? Step;
			Mouse(from, true); step();
			for (int i = 1; i <= 24; i++) { Mouse(Vector2.Lerp(from, to, i / 24f), true); step(); }
			Run(hold, step);
			Mouse(to, false); step();
		}
		public static void PressKey(KeyCode key) => Input.nextKeys.Add(key);

		public static List<string> ScreenTexts() {
			var l = new List<string>();
			foreach (var g in objects) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				var r = g.GetComponent<Renderer>();
				if (r != null && !r.enabled) continue;
				foreach (var c in g.comps) if (c is TextMesh t && !t.destroyed) l.Add(t.text);
			}
			return l;
		}

		// Back to a fresh process: every object gone (no game code runs), nothing registered, time 0.
		public static void Reset() {
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			foreach (var g in prefabs.Values) KillAsset(g);
			objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			scenes.Clear(); prefabs.Clear(); animDefs.Clear(); animDue.Clear(); deferred.Clear();
			pendingLevel = null; levelName = ""; assetDepth = deferDepth = 0; inFrame = false;
			now = fixedNow = 0; Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0; FrameTime = 0.02f;
			Input.Clear(); Physics2D.Clear(); Resources.Clear();
			QuitRequested = false; LastUrl = null; Language = SystemLanguage.English;
			AudioSource.lastClip = null; AudioListener.volume = 1; Random.seed = 0; Time.fixedDeltaTime = 0.02f;
			PlayerPrefs.Flush();
		}
		static void KillAsset(GameObject g) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; foreach (var ch in g.transform.children) KillAsset(ch.gameObject); }
	}
}
