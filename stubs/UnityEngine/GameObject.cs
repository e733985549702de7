// Stand-in for UnityEngine (Unity 4 engine API): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep, asset;
		readonly Transform t;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			asset = Host.assetDepth > 0;
			t = (Transform)Host.AddRaw(this, typeof(Transform), false);
			if (!asset) Host.objects.Add(this);
		}

		public Transform transform => t;
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !destroyed && (t.parentT == null || t.parentT.gameObject.activeInHierarchy);
		public void SetActive(bool value) => Host.SetActive(this, value);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = Host.AddRaw(this, type, true);
			if (c is TextMesh && GetComponent<Renderer>() == null) Host.AddRaw(this, typeof(MeshRenderer), true);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in comps) if (c is T x && !c.destroyed) return x; return default; }
		public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T x && !c.destroyed) l.Add(x); return l.ToArray(); }
		public T GetComponentInChildren<T>() {
			if (activeInHierarchy) { var c = GetComponent<T>(); if (c != null) return c; }
			foreach (var ch in t.children) { var c = ch.gameObject.GetComponentInChildren<T>(); if (c != null) return c; }
			return default;
		}

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public Renderer renderer => GetComponent<Renderer>();

		public void SendMessage(string methodName) => Host.Send(this, methodName, null, true);
		public void SendMessage(string methodName, object value) => Host.Send(this, methodName, value, true);

		public static GameObject Find(string name) {
			foreach (var g in Host.objects) if (!g.destroyed && g.activeInHierarchy && Host.PathMatches(g, name)) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined just finds nothing and gives null in this stub, unlike Unity,
		/// which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { foreach (var g in Host.objects) if (!g.destroyed && g.activeInHierarchy && g.tag == tag) return g; return null; }
	}
}
