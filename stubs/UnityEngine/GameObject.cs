// Stand-in for the engine (not the engine itself): GameObject, written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tf;
		internal bool self = true, asset, keep;    // activeSelf, part of a prefab, kept across scene loads
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, new Transform(), null) { }

		internal GameObject(string name, Transform t, Transform parent)
		{
			this.name = name;
			tf = t;
			Attach(t);
			if (parent == null) Engine.roots.Add(this);
			else { t.par = parent; parent.children.Add(t); asset = parent.go.asset; }
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			c.Attached();
		}

		public Transform transform => tf;
		public bool activeSelf => self;

		public bool activeInHierarchy {
			get {
				for (var g = this; ; g = g.tf.parent.go) {
					if (!g.self || g.destroyed) return false;
					if (g.tf.parent == null) return !g.asset;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			Engine.ActiveChanged(this, was);
		}

		public bool CompareTag(string t) => tag == t;

		// AddComponent<RectTransform>() replaces the object's Transform (keeping its place and values).
		// A behaviour added by a script in a frame to an active object is awoken at once; one added
		// by the host is awoken at the end of the scene load or at the next frame.
		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			if (c is RectTransform rt) { tf.ReplaceBy(rt); return c; }
			Attach(c);
			if (c is MonoBehaviour mb && Engine.inFrame && !Engine.building && activeInHierarchy) Engine.Awake(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (var c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		// Active objects first, as the engine does; then inactive ones too (prefabs, pooled objects).
		public T GetComponentInChildren<T>()
		{
			var r = activeInHierarchy ? Search<T>(this, true) : default;
			if (r == null) r = Search<T>(this, false);
			return r;
		}

		static T Search<T>(GameObject g, bool activeOnly)
		{
			foreach (var c in g.comps) if (c is T t) return t;
			foreach (var ch in g.tf.children)
				if (!activeOnly || ch.go.self) {
					var r = Search<T>(ch.go, activeOnly);
					if (r != null) return r;
				}
			return default;
		}

		public Component[] GetComponentsInParent(Type type)
		{
			var l = new List<Component>();
			for (var t = tf; t != null; t = t.parent)
				foreach (var c in t.go.comps) if (type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}

		// Calls the named method (any access, also inherited or overridden) on every behaviour of an active object.
		public void SendMessage(string method, object value = null)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) {
					var m = Engine.FindMessage(mb.GetType(), method, value);
					if (m == null) continue;
					found = true;
					Engine.Invoke(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			if (!found) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// The first active object with that name.
		public static GameObject Find(string name)
		{
			foreach (var g in Engine.ActiveObjects()) if (g.name == name) return g;
			return null;
		}
	}
}
