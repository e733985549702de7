// Stand-in for UnityEngine (Unity 4 engine API): Transform (hierarchy and TRS).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value.Safe(); }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position {
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = parentT == null ? value.Safe() : (Quaternion.Inverse(parentT.rotation) * value.Safe()).Safe();
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// Parent scales multiply axis by axis here and ignore rotation, whereas Unity's lossyScale
		/// takes rotated parents into account, which can skew it.
		/// </summary>
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

		public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Vector3.Scale(ls, p); return parentT == null ? v : parentT.TransformPoint(v); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			var v = (parentT == null ? p : parentT.InverseTransformPoint(p)) - lp;
			v = Quaternion.Inverse(lr) * v;
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		// Setting the parent keeps the world position, rotation and scale (Unity's default).
		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays = true) {
			if (p == parentT) return;
			for (var a = p; a != null; a = a.parentT) if (a == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			parentT?.children.RemoveAll(x => ReferenceEquals(x, this));
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				var s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(s.x == 0 ? ws.x : ws.x / s.x, s.y == 0 ? ws.y : ws.y / s.y, s.z == 0 ? ws.z : ws.z / s.z);
			}
		}
		public Transform root { get { var r = this; while (r.parentT != null) r = r.parentT; return r; } }
		public Transform Find(string name) {
			Transform cur = this;
			foreach (var part in name.Split('/')) { cur = cur.children.Find(c => !c.destroyed && c.name == part); if (cur == null) return null; }
			return cur;
		}
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
