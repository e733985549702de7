// Stand-in for UnityEngine (Unity 4 engine API): Object (lifetime, ==null after Destroy, find, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string _name = "";
		static int lastId;
		int id = ++lastId;

		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => id;
		internal static bool Dead(Object o) => o is null || o.destroyed;

		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Destroy takes effect at the end of the frame.
		public static void Destroy(Object obj) { if (!Dead(obj)) Host.DestroyLater(obj); }
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DontDestroyOnLoad(Object target) {
			var g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) { foreach (var o in Host.FindAll(type)) return o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in Host.FindAll(typeof(T))) l.Add((T)o); return l.ToArray(); }
		public static Object[] FindObjectsOfType(Type type) => new List<Object>(Host.FindAll(type)).ToArray();

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

		static Object Clone(Object original, Vector3? pos, Quaternion? rot) {
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// Objects that are neither GameObject nor Component are copied field by field, so any
			// arrays and lists stay shared with the original, whereas Unity's Instantiate copies
			// their serialized contents.
			if (src == null) { var c = (Object)original.MemberwiseClone(); c.id = ++lastId; c.name = original.name + "(Clone)"; return c; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject root = null;
			Host.Deferred(() => {
				root = CloneTree(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				foreach (var (a, b) in pairs) Host.CopyFields(a, b, map);
				if (pos.HasValue) { root.transform.localPosition = pos.Value; root.transform.localRotation = rot.Value; }
			});
			return original is Component oc ? (Object)map[oc] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs) {
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, self = src.self };
			map[src] = g; map[src.transform] = g.transform;
			var t = g.transform; t.parentT = parent; parent?.children.Add(t);
			t.lp = src.transform.lp; t.lr = src.transform.lr; t.ls = src.transform.ls;
			foreach (var c in src.comps.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				var n = Host.AddRaw(g, c.GetType(), true);
				map[c] = n; pairs.Add((c, n));
			}
			foreach (var ch in src.transform.children.ToArray()) if (!ch.destroyed) CloneTree(ch.gameObject, t, map, pairs);
			return g;
		}
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
