// Stand-in for UnityEngine (Unity 4 engine API): 2D physics (circle and box colliders, bodies, queries, contacts, triggers).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { for (var t = transform; t != null; t = t.parentT) { var b = t.gameObject.GetComponent<Rigidbody2D>(); if (b != null) return b; } return null; } }
		internal bool Usable => !destroyed && on && go != null && !go.asset && go.activeInHierarchy;
	}
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }

	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public sealed class Rigidbody2D : Component {
		public float mass = 1, drag, angularDrag = 0.05f, angularVelocity;
		public Vector2 velocity;
		public bool isKinematic, fixedAngle;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
		/// <summary>
		/// The velocity changes at once in this stub, whereas Unity applies added forces during the
		/// next physics step, so reading velocity right after this call gives a different value
		/// than in Unity.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode) { if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1); }
		internal bool Usable => !destroyed && go != null && !go.asset && go.activeInHierarchy;
		internal bool Dynamic => Usable && !isKinematic;
	}

	public class Collision2D {
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
	}

	public struct RaycastHit2D {
		internal Collider2D c;
		internal Vector2 p, n;
		internal float d, f;
		public Collider2D collider => c;
		public Rigidbody2D rigidbody => c?.attachedRigidbody;
		public Transform transform => c?.transform;
		public Vector2 point => p;
		public Vector2 normal => n;
		public float distance => d;
		public static implicit operator bool(RaycastHit2D h) => !Object.Dead(h.c);
	}

	public struct LayerMask {
		int mask;
		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
	}

	public static class Physics2D {
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		/// <summary>
		/// Every collision bounces with this fixed restitution, whereas in Unity a contact without
		/// a physics material has a bounciness of 0 and does not bounce.
		/// </summary>
		const float Bounce = 0.8f;

		// ---- world shapes ----
		struct Shape { internal Collider2D c; internal bool circle; internal Vector2 pos, half; internal float r, cos, sin; }
		static Shape ShapeOf(Collider2D c) {
			var t = c.transform; var s = t.lossyScale;
			var sh = new Shape { c = c, pos = t.TransformPoint(c.offset), cos = 1 };
			if (c is CircleCollider2D cc) { sh.circle = true; sh.r = cc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
			else {
				var b = (BoxCollider2D)c;
				sh.half = new Vector2(Math.Abs(b.size.x * s.x) / 2, Math.Abs(b.size.y * s.y) / 2);
				float a = t.eulerAngles.z * Mathf.Deg2Rad; sh.cos = (float)Math.Cos(a); sh.sin = (float)Math.Sin(a);
			}
			return sh;
		}
		static Vector2 ToLocal(in Shape s, Vector2 v) => new Vector2(v.x * s.cos + v.y * s.sin, -v.x * s.sin + v.y * s.cos);
		static Vector2 ToWorld(in Shape s, Vector2 v) => new Vector2(v.x * s.cos - v.y * s.sin, v.x * s.sin + v.y * s.cos);
		static bool Known(Collider2D c) => c is CircleCollider2D || c is BoxCollider2D;

		static List<Collider2D> Colliders(int mask) {
			var l = new List<Collider2D>();
			foreach (var g in Host.objects) {
				if (g.destroyed || !g.activeInHierarchy || (mask & (1 << g.layer)) == 0) continue;
				foreach (var c in g.comps) if (c is Collider2D k && Known(k) && k.Usable) l.Add(k);
			}
			return l;
		}

		// ---- queries (a zero direction is a point / overlap query) ----
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => First(Cast(origin, 0, direction, distance, layerMask));
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Cast(origin, 0, direction, distance, layerMask);
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => First(Cast(origin, radius, direction, distance, layerMask));
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Cast(origin, radius, direction, distance, layerMask);
		static RaycastHit2D First(RaycastHit2D[] a) => a.Length > 0 ? a[0] : default;

		static RaycastHit2D[] Cast(Vector2 o, float r, Vector2 dir, float max, int mask) {
			var hits = new List<(RaycastHit2D h, float z, int id)>();
			bool point = dir.sqrMagnitude < 1e-12f;
			var d = point ? Vector2.zero : dir.normalized;
			foreach (var c in Colliders(mask)) {
				var s = ShapeOf(c);
				if (!Hit(s, o, r, d, point ? 0 : max, out float t, out Vector2 p, out Vector2 n)) continue;
				var h = new RaycastHit2D { c = c, p = p, n = n, d = t, f = float.IsInfinity(max) || max <= 0 ? 0 : t / max };
				hits.Add((h, c.transform.position.z, c.GetInstanceID()));
			}
			// Equal distances (point queries): nearer the camera (lower z) first, then the newest object.
			hits.Sort((a, b) => a.h.d != b.h.d ? a.h.d.CompareTo(b.h.d) : a.z != b.z ? a.z.CompareTo(b.z) : b.id.CompareTo(a.id));
			return hits.ConvertAll(x => x.h).ToArray();
		}

		// Sweep a circle of radius r (0 = a ray) from o along unit d (zero = overlap test) against shape s.
		static bool Hit(in Shape s, Vector2 o, float r, Vector2 d, float max, out float t, out Vector2 p, out Vector2 n) {
			t = 0; p = o; n = -d;
			if (Overlap(s, o, r)) return true;
			if (d == Vector2.zero) return false;
			if (s.circle) {
				if (!RayCircle(o - s.pos, d, s.r + r, out t) || t > max) return false;
				n = (o + d * t - s.pos).normalized; p = s.pos + n * s.r; return true;
			}
			Vector2 lo = ToLocal(s, o - s.pos), ld = ToLocal(s, d), h = new Vector2(s.half.x + r, s.half.y + r);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; Vector2 ln = Vector2.zero;
			for (int i = 0; i < 2; i++) {
				float oi = i == 0 ? lo.x : lo.y, di = i == 0 ? ld.x : ld.y, hi = i == 0 ? h.x : h.y;
				if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) return false; continue; }
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; ln = i == 0 ? new Vector2(-Math.Sign(di), 0) : new Vector2(0, -Math.Sign(di)); }
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmax < 0) return false;
			t = Math.Max(tmin, 0);
			var lp = lo + ld * t;
			if (r > 0 && Math.Abs(lp.x) > s.half.x && Math.Abs(lp.y) > s.half.y) {
				var k = new Vector2(Math.Sign(lp.x) * s.half.x, Math.Sign(lp.y) * s.half.y);
				if (!RayCircle(lo - k, ld, r, out t)) return false;
				ln = (lo + ld * t - k).normalized; lp = k;
			} else lp -= ln * r;
			if (t > max) return false;
			n = ToWorld(s, ln); p = s.pos + ToWorld(s, lp);
			return true;
		}
		static bool RayCircle(Vector2 m, Vector2 d, float R, out float t) {
			t = 0; float b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - R * R;
			if (c <= 0) return true;
			float disc = b * b - c;
			if (b > 0 || disc < 0) return false;
			t = -b - (float)Math.Sqrt(disc); return true;
		}
		static bool Overlap(in Shape s, Vector2 o, float r) {
			if (s.circle) return (o - s.pos).sqrMagnitude <= (s.r + r) * (s.r + r);
			var l = ToLocal(s, o - s.pos);
			var q = new Vector2(Mathf.Clamp(l.x, -s.half.x, s.half.x), Mathf.Clamp(l.y, -s.half.y, s.half.y));
			return (l - q).sqrMagnitude <= r * r;
		}

		// Contact between two shapes: n points from a to b, pen > 0 when they overlap.
		static bool Contact(in Shape a, in Shape b, out Vector2 n, out float pen) {
			n = Vector2.zero; pen = 0;
			if (a.circle && b.circle) {
				var d = b.pos - a.pos; float dist = d.magnitude;
				pen = a.r + b.r - dist; n = dist > 1e-6f ? d / dist : new Vector2(1, 0);
				return pen > 0;
			}
			if (a.circle) return CircleBox(a, b, out n, out pen);
			if (b.circle) { bool r = CircleBox(b, a, out n, out pen); n = -n; return r; }
			var dd = b.pos - a.pos; // boxes: axis-aligned overlap
			// A box's rotation is ignored in box-to-box contact in this stub, unlike Unity, which
			// collides rotated boxes by their true outline.
			float px = a.half.x + b.half.x - Math.Abs(dd.x), py = a.half.y + b.half.y - Math.Abs(dd.y);
			if (px <= 0 || py <= 0) return false;
			if (px < py) { pen = px; n = new Vector2(dd.x < 0 ? -1 : 1, 0); } else { pen = py; n = new Vector2(0, dd.y < 0 ? -1 : 1); }
			return true;
		}
		static bool CircleBox(in Shape c, in Shape b, out Vector2 n, out float pen) {
			var l = ToLocal(b, c.pos - b.pos);
			var q = new Vector2(Mathf.Clamp(l.x, -b.half.x, b.half.x), Mathf.Clamp(l.y, -b.half.y, b.half.y));
			Vector2 ln;
			if (q != l) { var d = q - l; float dist = d.magnitude; pen = c.r - dist; ln = d / dist; }
			else {
				float dx = b.half.x - Math.Abs(l.x), dy = b.half.y - Math.Abs(l.y);
				if (dx < dy) { pen = c.r + dx; ln = new Vector2(l.x > 0 ? -1 : 1, 0); } else { pen = c.r + dy; ln = new Vector2(0, l.y > 0 ? -1 : 1); }
			}
			n = ToWorld(b, ln);
			return pen > 0;
		}

		// ---- the fixed step ----
		static HashSet<long> touching = new HashSet<long>();
		static Dictionary<long, (Collider2D a, Collider2D b)> triggers = new Dictionary<long, (Collider2D, Collider2D)>();
		internal static void Clear() { touching.Clear(); triggers.Clear(); }
		static long Key(Collider2D a, Collider2D b) => ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();

		/// <summary>
		/// No gravity is applied here, whereas in Unity a dynamic body falls under
		/// Physics2D.gravity scaled by its gravityScale.
		/// </summary>
		internal static void Simulate(float dt) {
			var cols = Colliders(AllLayers);
			var body = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
			var bodies = new List<Rigidbody2D>();
			foreach (var g in Host.objects) if (!g.destroyed && g.activeInHierarchy) foreach (var c in g.comps) if (c is Rigidbody2D rb && rb.Usable) bodies.Add(rb);
			foreach (var c in cols) body[c] = c.attachedRigidbody;
			float maxMove = 0;
			foreach (var b in bodies) {
				if (!b.isKinematic) { b.velocity *= 1f / (1f + b.drag * dt); b.angularVelocity *= 1f / (1f + b.angularDrag * dt); }
				maxMove = Math.Max(maxMove, b.velocity.magnitude * dt);
			}
			int steps = Math.Clamp((int)Math.Ceiling(maxMove / 0.1f), 1, 8);
			var now = new HashSet<long>(); var entered = new List<(Collider2D a, Collider2D b)>();
			for (int s = 0; s < steps; s++) {
				foreach (var b in bodies) { var t = b.transform; t.position += (Vector3)(b.velocity * (dt / steps)); }
				for (int i = 0; i < cols.Count; i++) for (int j = i + 1; j < cols.Count; j++) {
					Collider2D a = cols[i], c = cols[j]; Rigidbody2D ba = body[a], bc = body[c];
					if (a.isTrigger || c.isTrigger || (ba != null && ba == bc)) continue;
					bool da = ba != null && ba.Dynamic, dc = bc != null && bc.Dynamic;
					if (!da && !dc) continue;
					Shape sa = ShapeOf(a), sc = ShapeOf(c);
					if (!Contact(sa, sc, out var n, out float pen)) continue;
					long k = Key(a, c);
					Vector2 va = ba != null ? ba.velocity : Vector2.zero, vc = bc != null ? bc.velocity : Vector2.zero;
					if (now.Add(k) && !touching.Contains(k)) entered.Add((a, c));
					float ia = da ? 1 / ba.mass : 0, ic = dc ? 1 / bc.mass : 0, sum = ia + ic;
					if (da) ba.transform.position -= (Vector3)(n * (pen * ia / sum));
					if (dc) bc.transform.position += (Vector3)(n * (pen * ic / sum));
					// Only the velocity along the normal changes here, whereas Unity also applies
					// friction and spin at contacts by default.
					float vn = Vector2.Dot(vc - va, n);
					if (vn < 0) {
						float jm = -(1 + Bounce) * vn / sum;
						if (da) ba.velocity -= n * (jm * ia);
						if (dc) bc.velocity += n * (jm * ic);
					}
				}
			}
			foreach (var b in bodies) if (!b.fixedAngle && b.angularVelocity != 0) b.transform.rotation = b.transform.rotation * Quaternion.Euler(0, 0, b.angularVelocity * dt);
			touching = now;
			// Collisions only send enter messages in this stub, whereas Unity also sends
			// OnCollisionStay2D while bodies touch and OnCollisionExit2D when they part.
			foreach (var (a, b) in entered) {
				Deliver(a, "OnCollisionEnter2D", new Collision2D { collider = b, rigidbody = body[b] });
				Deliver(b, "OnCollisionEnter2D", new Collision2D { collider = a, rigidbody = body[a] });
			}
			// triggers
			var over = new Dictionary<long, (Collider2D, Collider2D)>();
			cols = Colliders(AllLayers);
			foreach (var c in cols) if (!body.ContainsKey(c)) body[c] = c.attachedRigidbody;
			for (int i = 0; i < cols.Count; i++) for (int j = i + 1; j < cols.Count; j++) {
				Collider2D a = cols[i], c = cols[j];
				if (!a.isTrigger && !c.isTrigger || body[a] == null && body[c] == null || body[a] != null && body[a] == body[c]) continue;
				if (!Contact(ShapeOf(a), ShapeOf(c), out _, out _)) continue;
				over[Key(a, c)] = (a, c);
			}
			var old = triggers; triggers = over;
			foreach (var kv in over) { string m = old.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D"; var (a, c) = kv.Value; if (a.Usable && c.Usable) Deliver(a, m, c); if (a.Usable && c.Usable) Deliver(c, m, a); }
			foreach (var kv in old) if (!over.ContainsKey(kv.Key)) { var (a, c) = kv.Value; if (a.Usable && c.Usable) { Deliver(a, "OnTriggerExit2D", c); Deliver(c, "OnTriggerExit2D", a); } }
		}
		static void Deliver(Collider2D c, string message, object arg) {
			Host.SendPhys(c.gameObject, message, arg);
			var b = c.attachedRigidbody;
			if (b != null && b.gameObject != c.gameObject) Host.SendPhys(b.gameObject, message, arg);
		}
	}
}
