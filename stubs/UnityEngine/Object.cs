// Stand-in for the engine (not the engine itself): objects, components, behaviours, coroutines and Instantiate, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;

		public string name {
			get => this is Component c ? c.go.name : objName;
			set { if (this is Component c) c.go.name = value; else objName = value; }
		}

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		// Takes effect at the end of the frame (at once when called outside a frame).
		public static void Destroy(Object o) => Engine.Destroy(o);

		// Keeps the object's root (with its children) across scene loads.
		public static void DontDestroyOnLoad(Object o)
		{
			var g = Owner(o);
			if (g == null) return;
			var t = g.tf;
			while (t.parent != null) t = t.parent;
			t.go.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static Object Instantiate(Object original)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var g = Owner(original);
			if (g != null) return (Object)Copy(g)[original];
			var o = (Object)original.MemberwiseClone();
			o.objName = original.objName + "(Clone)";
			return o;
		}

		static GameObject Owner(Object o) => o as GameObject ?? (o as Component)?.go;

		// Deep copy of a hierarchy: every object and component; every field of every component is
		// copied, references into the original hierarchy point at the copy, arrays and lists are new.
		// Returns the map from each original object and component to its copy.
		static Dictionary<object, object> Copy(GameObject src)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			var st = src.tf;
			root.tf.localPosition = st.position;
			root.tf.localRotation = st.rotation;
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) {
					var d = (Component)kv.Value;
					foreach (var f in Fields(c.GetType())) f.SetValue(d, Remap(f.GetValue(c), map));
					d.Cloned();
				}
			if (root.activeInHierarchy) Engine.Activate(root);
			return map;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var st = src.tf;
			var t = (Transform)Activator.CreateInstance(st.GetType(), true);
			var g = new GameObject(src.name, t, parent);
			t.CopyFrom(st);
			g.self = src.self; g.layer = src.layer; g.tag = src.tag;
			map[src] = g; map[st] = t;
			foreach (var c in src.comps)
				if (c != st) {
					var d = (Component)Activator.CreateInstance(c.GetType(), true);
					map[c] = d;
					g.Attach(d);
				}
			foreach (var ch in st.children) CopyTree(ch.go, t, map);
			return g;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
			if (v is Array a) {
				var n = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		// The fields a copy takes: all of the type and its bases down to Behaviour, without the
		// stand-in's own bookkeeping in Object, Component and MonoBehaviour.
		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			for (var t = type; t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour))
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[type] = list;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.tf;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public Component[] GetComponentsInParent(Type t) => go.GetComponentsInParent(t);

		// Stand-in's own hooks.
		internal virtual void Attached() { }      // added to its object (AddComponent or a copy)
		internal virtual void Cloned() { }        // fields copied by Instantiate: reset run-time state
		internal virtual void Activated() { }     // its object became active in the hierarchy
		internal virtual void Deactivated() { }   // its object became inactive in the hierarchy
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled {
			get => on;
			set { if (on != value) { on = value; EnabledChanged(); } }
		}
		internal virtual void EnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal Action update;   // its Update, bound once

		// Runs the routine at once up to its first yield; none starts on an inactive object (null).
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public sealed class Coroutine
	{
		internal IEnumerator it;
		internal MonoBehaviour owner;
		internal bool done;
		internal object wait;            // what it waits for: WaitForSeconds, WaitForEndOfFrame, else the next frame
		internal double until;           // scaled time a WaitForSeconds ends
		internal int frame, eof;         // frame it last yielded in; frame it last resumed at the end of
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }
}
