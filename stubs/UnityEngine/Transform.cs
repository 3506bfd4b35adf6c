// Stand-in for the engine (not the engine itself): Transform and RectTransform, written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal bool canvas;   // holds a Canvas

		internal Transform() { }

		// A canvas with no canvas above it is a screen canvas: one unit = one screen pixel
		// (0.01 world units), centred on the main camera, whatever its parents.
		internal bool ScreenCanvas {
			get {
				if (!canvas) return false;
				for (var p = parent; p != null; p = p.parent) if (p.canvas) return false;
				return true;
			}
		}

		internal void World(out Vector3 p, out Quaternion r, out Vector3 s)
		{
			if (ScreenCanvas) {
				var cam = Camera.main;
				var c = cam != null ? cam.transform.position : Vector3.zero;
				p = new Vector3(c.x, c.y, 0); r = Quaternion.identity; s = new Vector3(0.01f, 0.01f, 0.01f);
				return;
			}
			var l = localPosition;
			if (parent == null) { p = l; r = lr; s = ls; return; }
			parent.World(out var pp, out var pr, out var ps);
			p = pp + pr * Vector3.Scale(ps, l);
			r = pr * lr;
			s = Vector3.Scale(ps, ls);
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform parent {
			get => par;
			set => SetParent(value, true);
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parent) return;
			bool was = go.activeInHierarchy;
			World(out var wp, out var wr, out var ws);
			if (parent != null) parent.children.Remove(this);
			else if (!go.asset) Engine.roots.Remove(go);
			par = p;
			if (p != null) {
				p.children.Add(this);
				if (p.go.asset != go.asset) SetAsset(go, p.go.asset);
			} else if (!go.asset) Engine.roots.Add(go);
			if (worldPositionStays) {
				rotation = wr;
				if (p != null) {
					p.World(out _, out _, out var ps);
					ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				} else ls = ws;
				position = wp;
			}
			Engine.ActiveChanged(go, was);
		}

		internal static void SetAsset(GameObject g, bool asset)
		{
			g.asset = asset;
			foreach (var c in g.tf.children) SetAsset(c.go, asset);
		}

		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];

		public virtual Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }

		public Vector3 position {
			get { World(out var p, out _, out _); return p; }
			set {
				if (parent == null) { localPosition = value; return; }
				parent.World(out var pp, out var pr, out var ps);
				var d = Quaternion.Inverse(pr) * (value - pp);
				localPosition = new Vector3(Div(d.x, ps.x), Div(d.y, ps.y), Div(d.z, ps.z));
			}
		}

		public Quaternion rotation {
			get { World(out _, out var r, out _); return r; }
			set => lr = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 up => rotation * Vector3.up;

		// In the object's own axes (Self space).
		public void Translate(Vector3 v) => position += rotation * v;
		public void Rotate(Vector3 eulers) => lr *= Quaternion.Euler(eulers);

		// Size of this transform's rect for its RectTransform children (pixels for a screen canvas).
		internal virtual Vector2 RectSize => ScreenCanvas ? new Vector2(Screen.width, Screen.height) : Vector2.zero;

		internal virtual void CopyFrom(Transform t)
		{
			lp = t.lp; lr = t.lr; ls = t.ls; canvas = t.canvas;
		}

		// Puts another Transform (a RectTransform) in this one's place on its object and in the hierarchy.
		internal void ReplaceBy(Transform t)
		{
			t.canvas = canvas; t.lr = lr; t.ls = ls;
			t.par = par;
			if (parent != null) parent.children[parent.children.IndexOf(this)] = t;
			foreach (var c in children) { c.par = t; t.children.Add(c); }
			children.Clear();
			t.go = go;
			go.comps[go.comps.IndexOf(this)] = t;
			go.tf = t;
			t.localPosition = localPosition;
			destroyed = true;
		}
	}

	// anchoredPosition is the offset from the anchor point (anchorMin/anchorMax as fractions of the
	// parent's rect, measured from its centre); the local position follows from it.
	public class RectTransform : Transform
	{
		Vector2 ap;
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), sizeDelta;

		internal RectTransform() { }

		public Vector2 anchoredPosition { get => ap; set => ap = value; }

		Vector2 ParentSize => parent?.RectSize ?? Vector2.zero;

		Vector2 AnchorOffset()
		{
			var ps = ParentSize;
			return new Vector2(((anchorMin.x + anchorMax.x) / 2 - 0.5f) * ps.x, ((anchorMin.y + anchorMax.y) / 2 - 0.5f) * ps.y);
		}

		public override Vector3 localPosition {
			get { var o = AnchorOffset(); return new Vector3(o.x + ap.x, o.y + ap.y, lp.z); }
			set { var o = AnchorOffset(); ap = new Vector2(value.x - o.x, value.y - o.y); lp.z = value.z; }
		}

		internal override Vector2 RectSize {
			get {
				if (ScreenCanvas) return base.RectSize;
				var ps = ParentSize;
				return new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
			}
		}

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r) { ap = r.ap; anchorMin = r.anchorMin; anchorMax = r.anchorMax; sizeDelta = r.sizeDelta; }
		}
	}
}
