// Stand-in for the engine (not the engine itself): 2D colliders, point tests, trigger messages and Rigidbody2D, written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Shapes are placed in world space through the transform (position, rotation, lossy scale).
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal int id = NewId();       // renewed whenever it leaves the physics world, so a return is a new contact
		internal Vector2 c, ax;          // world centre; world x axis (unit)
		internal float hx, hy, r;        // box half sizes or circle radius
		internal float minX, maxX, minY, maxY;

		static int lastId;
		static int NewId() => ++lastId;
		internal override void EnabledChanged() { if (!enabled) id = NewId(); }
		internal override void Deactivated() => id = NewId();
		internal override void Cloned() => id = NewId();

		internal void Place()
		{
			var t = transform;
			t.World(out var p, out var rot, out var s);
			var o = p + rot * Vector3.Scale(s, offset);
			c = new Vector2(o.x, o.y);
			var x = rot * Vector3.right;
			ax = new Vector2(x.x, x.y).normalized;
			if (ax.sqrMagnitude == 0) ax = Vector2.right;
			Shape(Math.Abs(s.x), Math.Abs(s.y));
		}

		internal virtual void Shape(float sx, float sy) { }
		internal virtual bool Contains(Vector2 p) => false;
		internal Vector2 ToLocal(Vector2 p) { var d = p - c; return new Vector2(d.x * ax.x + d.y * ax.y, -d.x * ax.y + d.y * ax.x); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override void Shape(float sx, float sy)
		{
			hx = Math.Abs(size.x) * sx / 2; hy = Math.Abs(size.y) * sy / 2;
			float ex = Math.Abs(ax.x) * hx + Math.Abs(ax.y) * hy, ey = Math.Abs(ax.y) * hx + Math.Abs(ax.x) * hy;
			minX = c.x - ex; maxX = c.x + ex; minY = c.y - ey; maxY = c.y + ey;
		}

		internal override bool Contains(Vector2 p) { var l = ToLocal(p); return Math.Abs(l.x) <= hx && Math.Abs(l.y) <= hy; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override void Shape(float sx, float sy)
		{
			r = Math.Abs(radius) * Math.Max(sx, sy);
			minX = c.x - r; maxX = c.x + r; minY = c.y - r; maxY = c.y + r;
		}

		internal override bool Contains(Vector2 p) => (p - c).sqrMagnitude <= r * r;
	}

	// Moves its object by velocity each frame (no gravity, no forces).
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// A point test at origin (the direction and distance are not used): every enabled collider
		// of an active object on a layer in the mask that contains the point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			foreach (var col in Colliders())
				if ((layerMask & 1 << col.go.layer) != 0 && col.Contains(origin)) hits.Add(new RaycastHit2D { collider = col });
			return hits.ToArray();
		}

		// Every enabled collider of an active object, placed in the world.
		static List<Collider2D> Colliders()
		{
			var cols = new List<Collider2D>();
			foreach (var g in Engine.ActiveObjects())
				foreach (var c in g.comps)
					if (c is Collider2D col && col.enabled) { col.Place(); cols.Add(col); }
			return cols;
		}

		internal static HashSet<long> pairs = new HashSet<long>();   // overlapping pairs seen in the last step

		// Rigidbody2D moves, then OnTriggerEnter2D for pairs that began to overlap (at least one a
		// trigger; not two colliders of one object or of an object and its ancestor). Frozen at timeScale 0.
		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt == 0) return;
			foreach (var g in Engine.ActiveObjects())
				if (g.GetComponent<Rigidbody2D>() is Rigidbody2D rb) rb.transform.position += (Vector3)(rb.velocity * dt);
			var cols = Colliders();
			cols.Sort((a, b) => a.minX != b.minX ? a.minX.CompareTo(b.minX) : a.id.CompareTo(b.id));
			var now = new HashSet<long>();
			var fresh = new List<(long key, Collider2D a, Collider2D b)>();
			for (int i = 0; i < cols.Count; i++) {
				var a = cols[i];
				for (int j = i + 1; j < cols.Count && cols[j].minX <= a.maxX; j++) {
					var b = cols[j];
					if (!a.isTrigger && !b.isTrigger || b.minY > a.maxY || a.minY > b.maxY || !Overlap(a, b) || Related(a.go, b.go)) continue;
					var (lo, hi) = a.id < b.id ? (a, b) : (b, a);
					long key = ((long)lo.id << 32) | (uint)hi.id;
					now.Add(key);
					if (!pairs.Contains(key)) fresh.Add((key, lo, hi));
				}
			}
			pairs = now;
			fresh.Sort((x, y) => x.key.CompareTo(y.key));
			foreach (var (key, a, b) in fresh) {
				if (!Still(a, key >> 32) || !Still(b, (int)key)) continue;
				Engine.SendTrigger(a.go, b);
				if (Still(a, key >> 32) && Still(b, (int)key)) Engine.SendTrigger(b.go, a);
			}
		}

		static bool Still(Collider2D c, long id) => c.id == id && !c.destroyed && c.enabled && c.go.activeInHierarchy;

		static bool Related(GameObject a, GameObject b)
		{
			for (var t = a.tf; t != null; t = t.par) if (t.go == b) return true;
			for (var t = b.tf; t != null; t = t.par) if (t.go == a) return true;
			return false;
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D && b is CircleCollider2D) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
			if (a is CircleCollider2D) (a, b) = (b, a);
			if (b is CircleCollider2D) {
				var l = a.ToLocal(b.c);
				var d = new Vector2(l.x - Math.Clamp(l.x, -a.hx, a.hx), l.y - Math.Clamp(l.y, -a.hy, a.hy));
				return d.sqrMagnitude <= b.r * b.r;
			}
			// Two boxes: separating axes.
			var dc = b.c - a.c;
			foreach (var n in new[] { a.ax, new Vector2(-a.ax.y, a.ax.x), b.ax, new Vector2(-b.ax.y, b.ax.x) })
				if (Math.Abs(Vector2.Dot(dc, n)) > Extent(a, n) + Extent(b, n)) return false;
			return true;
		}

		static float Extent(Collider2D c, Vector2 n) =>
			c.hx * Math.Abs(Vector2.Dot(c.ax, n)) + c.hy * Math.Abs(c.ax.x * n.y - c.ax.y * n.x);
	}
}
