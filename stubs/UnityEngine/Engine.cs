// Stand-in for UnityEngine (Unity 4 engine API): the engine core behind Host (objects, lifecycle, messages, invokes, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static partial class Host {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		internal static int assetDepth, deferDepth;
		static List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		internal static bool inFrame;
		internal static double now, fixedNow;

		internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal double due; internal float repeat; }

		// ---- components ----
		internal static Component AddRaw(GameObject g, Type type, bool wake) {
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: not a component type: " + type);
			if (type == typeof(Transform) && g.transform != null) return g.transform;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); } catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			c.go = g;
			InitSerialized(c);
			g.comps.Add(c);
			if (c is MonoBehaviour b && !g.asset) { behaviours.Add(b); if (wake) Wake(b); }
			return c;
		}

		static readonly Dictionary<Type, FieldInfo[]> serialFields = new Dictionary<Type, FieldInfo[]>(), copyFields = new Dictionary<Type, FieldInfo[]>();
		static bool EngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object) || t == null;
		static FieldInfo[] Fields(Type type, bool serial) {
			var cache = serial ? serialFields : copyFields;
			if (cache.TryGetValue(type, out var fs)) return fs;
			var l = new List<FieldInfo>();
			for (var t = type; !EngineBase(t); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (serial && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					l.Add(f);
				}
			}
			return cache[type] = l.ToArray();
		}
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		// Unity's serializer never leaves a public string, array or List field null.
		static void InitSerialized(Component c) {
			foreach (var f in Fields(c.GetType(), true)) {
				if (f.GetValue(c) != null) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		// Instantiate: copy every field; references into the cloned hierarchy point at the clones.
		internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			// Every instance field declared below the engine base classes is copied, including
			// private ones without SerializeField. Only readonly, NonSerialized and delegate
			// fields are skipped. Unity's Instantiate, by contrast, carries over only serialized
			// fields and leaves the others at their initial values.
			foreach (var f in Fields(src.GetType(), false)) f.SetValue(dst, Remap(f.GetValue(src), map));
			if (src is Behaviour a) ((Behaviour)dst).on = a.on;
		}
		static object Remap(object v, Dictionary<object, object> map) {
			switch (v) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var c = (Array)a.Clone();
					if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
					return c;
				case IList l when IsList(v.GetType()):
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) n.Add(Remap(x, map));
					return n;
				default: return v;
			}
		}

		// During a scene build or an Instantiate, Awake/OnEnable wait until everything exists.
		internal static void Deferred(Action a) {
			var saved = deferred; deferred = new List<MonoBehaviour>(); deferDepth++;
			try { a(); }
			finally {
				deferDepth--; var mine = deferred; deferred = saved;
				if (deferDepth > 0) saved.AddRange(mine); else foreach (var b in mine) Wake(b);
			}
		}

		// ---- lifecycle ----
		internal static void Wake(MonoBehaviour b) {
			if (b.destroyed || b.go.asset) return;
			if (deferDepth > 0) { deferred.Add(b); return; }
			if (!b.go.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); if (b.destroyed || !b.go.activeInHierarchy) return; }
			if (b.on && !b.live) { b.live = true; Call(b, "OnEnable"); }
		}
		static void Sleep(MonoBehaviour b) { if (b.live) { b.live = false; Call(b, "OnDisable"); } }

		internal static void SetActive(GameObject g, bool v) {
			if (g.self == v) return;
			if (g.asset || g.destroyed) { g.self = v; return; }
			if (v) { g.self = true; if (g.activeInHierarchy) Tree(g, true); }
			else { bool was = g.activeInHierarchy; g.self = false; if (was) Tree(g, false); }
		}
		static void Tree(GameObject g, bool wake) {
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) {
				if (wake) Wake(b);
				else { Sleep(b); foreach (var co in coroutines) if (co.owner == (object)b) co.done = true; }
			}
			foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.self) Tree(ch.gameObject, wake);
		}
		internal static void EnabledChanged(Behaviour b) {
			if (b is MonoBehaviour m && m.go != null && !m.go.asset && !m.destroyed) { if (m.on) Wake(m); else Sleep(m); }
		}

		// ---- messages ----
		sealed class Msg { internal MethodInfo m; internal int n; }
		static readonly Dictionary<(Type, string, bool), Msg> msgs = new Dictionary<(Type, string, bool), Msg>();
		static Msg Method(Type type, string name, bool withArg) {
			if (msgs.TryGetValue((type, name, withArg), out var r)) return r;
			MethodInfo zero = null, one = null;
			for (var t = type; t != null && !EngineBase(t); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0) zero ??= m; else if (n == 1) one ??= m;
				}
			var pick = withArg ? one ?? zero : zero;
			return msgs[(type, name, withArg)] = pick == null ? null : new Msg { m = pick, n = pick.GetParameters().Length };
		}
		internal static bool Call(Component c, string name, object arg = null, bool withArg = false) {
			var m = Method(c.GetType(), name, withArg);
			if (m == null) return false;
			try {
				var r = m.m.Invoke(c, m.n == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && c is MonoBehaviour b) StartCoroutine(b, e);
			} catch (TargetInvocationException e) { Error(e.InnerException ?? e); } catch (ArgumentException e) { Error(e); }
			return true;
		}
		static readonly bool trace = Environment.GetEnvironmentVariable("MINIHOCKEY_TRACE") == "1";
		internal static void Error(Exception e) {
			// Only the first line of the stack trace is printed unless MINIHOCKEY_TRACE is 1,
			// whereas Unity logs the whole trace with the exception.
			var st = trace ? e.StackTrace : e.StackTrace?.Split('\n')[0].Trim();
			Output.WriteLine("[error] " + e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(st) ? "" : " (" + st + ")"));
		}
		internal static void Send(GameObject g, string name, object value, bool require) {
			if (g.destroyed || !g.activeInHierarchy) return;
			bool any = false;
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) any |= Call(b, name, value, value != null);
			if (!any && require) Output.WriteLine("[error] SendMessage " + name + " has no receiver! (" + g.name + ")");
		}
		internal static void SendPhys(GameObject g, string name, object arg) {
			if (g.destroyed) return;
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Call(b, name, arg, true);
		}

		// ---- destruction ----
		internal static void DestroyLater(Object o) { if (!pendingDestroy.Exists(x => ReferenceEquals(x, o))) pendingDestroy.Add(o); }
		internal static void Kill(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject g) {
				if (g.asset) { Output.WriteLine("[error] Destroying assets is not permitted to avoid data loss. (" + g.name + ")"); return; }
				KillTrees(new List<GameObject> { g });
			} else if (obj is Transform) {
				Output.WriteLine("[error] Can't destroy Transform component of '" + obj.name + "'.");
			} else if (obj is Component c) {
				if (c is MonoBehaviour b) { Sleep(b); if (b.awoken) Call(b, "OnDestroy"); }
				c.go?.comps.RemoveAll(x => ReferenceEquals(x, c)); c.destroyed = true;
			} else obj.destroyed = true;
		}
		// OnDisable for all, then OnDestroy for all, then all gone (a scene unloads as a whole).
		static void KillTrees(List<GameObject> roots) {
			var tree = new List<GameObject>(); foreach (var r in roots) Gather(r, tree);
			foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b) Sleep(b);
			foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
			foreach (var r in roots) r.transform.parentT?.children.RemoveAll(x => ReferenceEquals(x, r.transform));
			foreach (var x in tree) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
		}
		static void Gather(GameObject g, List<GameObject> l) { l.Add(g); foreach (var ch in g.transform.children) Gather(ch.gameObject, l); }
		static void FlushDestroys() {
			while (pendingDestroy.Count > 0) { var l = pendingDestroy.ToArray(); pendingDestroy.Clear(); foreach (var o in l) Kill(o); }
			objects.RemoveAll(o => o.destroyed); behaviours.RemoveAll(b => b.destroyed);
		}

		// ---- finding ----
		internal static IEnumerable<Object> FindAll(Type type) {
			foreach (var g in objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static bool PathMatches(GameObject g, string path) {
			if (path.IndexOf('/') < 0) return g.name == path;
			var parts = path.Trim('/').Split('/'); var t = g.transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT) if (t == null || t.name != parts[i]) return false;
			return !path.StartsWith("/") || t == null;
		}

		// ---- invokes and coroutines ----
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) => invokes.Add(new Invocation { owner = b, method = method, due = now + Math.Max(0, time), repeat = repeat });
		static void RunInvokes() {
			foreach (var i in invokes.ToArray()) {
				if (!invokes.Contains(i) || i.due > now + 1e-6) continue;
				if (Object.Dead(i.owner)) { invokes.Remove(i); continue; }
				if (i.repeat >= 0) i.due += Math.Max(i.repeat, 1e-5); else invokes.Remove(i);
				if (Method(i.owner.GetType(), i.method, false) == null) Output.WriteLine("[error] Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.owner, i.method);
			}
		}
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine) {
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!b.go.activeInHierarchy) { Output.WriteLine("[error] Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!"); return null; }
			var co = new Coroutine { owner = b, routine = routine };
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		static void Advance(Coroutine co) {
			try { if (!co.routine.MoveNext()) { co.done = true; return; } }
			catch (Exception e) { Error(e); co.done = true; return; }
			var cur = co.routine.Current;
			if (cur is IEnumerator ie) cur = StartCoroutine(co.owner, ie);
			co.wait = cur; co.frame = Time.frameCount;
		}
		static void RunCoroutines() {
			foreach (var co in coroutines.ToArray()) {
				if (co.done) continue;
				if (Object.Dead(co.owner) || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				// A yielded WWW waits until it is done and a yielded Coroutine until it finishes.
				// Any other yielded value, null included, resumes the routine on the next frame.
				// Unity instead holds timed yields such as WaitForSeconds until their time has
				// passed, and WaitForFixedUpdate until the fixed step.
				bool ready = Time.frameCount > co.frame && co.wait switch { WWW w => w.isDone, Coroutine c => c.done, _ => true };
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
