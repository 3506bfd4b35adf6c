// Stand-in for the engine (not the engine itself): the host API (the stand-in's own, not the engine's) and the frame loop behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	// The stand-in's own host API (see notes/HOSTAPI.md): scenes, frames, touches, prefabs, output.
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();   // scene roots in creation order
		internal static bool inFrame, building, loading;   // in Step; running a scene builder; loading a scene
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLoad;
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Coroutine> running = new List<Coroutine>();

		// ---- scenes ----
		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static string ActiveSceneName { get; private set; }

		// Outside a frame: done at once. During a frame (from a script): done at the end of it.
		public static void LoadScene(string name)
		{
			// An unregistered name throws here, whereas Unity logs an error and loads nothing.
			if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as " + name);
			if (inFrame || loading) { pendingLoad = name; return; }
			foreach (var g in roots.ToArray()) if (!g.keep) DestroyNow(g);
			ActiveSceneName = name;
			loading = building = true;
			try {
				scenes[name]();
				building = false;
				AwakeAll(Behaviours());
			} finally { loading = building = false; }
			DestroyPending();
			LoadPending();
		}

		static void LoadPending()
		{
			if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadScene(n); }
		}

		// ---- frames ----
		public static int FrameCount { get; private set; }

		public static void Step(float seconds = 1f / 60f)
		{
			if (inFrame) throw new InvalidOperationException("Step called inside a frame");
			inFrame = true;
			try {
				FrameCount++;
				Time.Advance(seconds);
				Input.NextFrame(fingers);
				var list = Behaviours();
				AwakeAll(list);
				foreach (var mb in list)
					if (!mb.started && Live(mb) && mb.enabled) { mb.started = true; Call(mb, 1); }
				foreach (var mb in list)
					if (mb.started && Live(mb) && mb.enabled) Call(mb, 2);
				RunCoroutines(false);
				// Physics and its trigger messages come after Update and the frame's coroutines,
				// whereas Unity steps physics before Update.
				Physics2D.Step();
				RunCoroutines(true);
				DestroyPending();
			} finally { inFrame = false; }
			LoadPending();
		}

		static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.go.activeInHierarchy;

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in ActiveObjects())
				foreach (var c in g.comps) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void AwakeAll(List<MonoBehaviour> list)
		{
			foreach (var mb in list) if (!mb.awoken && Live(mb)) Awake(mb);
		}

		// Active scene objects, parents before children, roots in creation order.
		internal static List<GameObject> ActiveObjects()
		{
			var list = new List<GameObject>();
			foreach (var r in roots) if (r.self) Collect(r, list);
			return list;
		}

		static void Collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (var c in g.tf.children) if (c.go.self) Collect(c.go, list);
		}

		// ---- activation and lifecycle ----
		internal static void Activate(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) {
				if (c.destroyed) continue;
				c.Activated();
				if (c is MonoBehaviour mb && !mb.awoken && !building && g.activeInHierarchy) Awake(mb);
			}
			foreach (var ch in g.tf.children.ToArray()) if (ch.go.self && ch.go.activeInHierarchy) Activate(ch.go);
		}

		// After a change that may (de)activate g in the hierarchy (was: active before it).
		internal static void ActiveChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (now && !was) Activate(g);
			else if (was && !now) { DeactivateTree(g); StopDeadCoroutines(); }
		}

		static void DeactivateTree(GameObject g)
		{
			foreach (var c in g.comps) c.Deactivated();
			foreach (var ch in g.tf.children) if (ch.go.self) DeactivateTree(ch.go);
		}

		internal static void Awake(MonoBehaviour mb) { mb.awoken = true; Call(mb, 0); }

		static readonly Dictionary<Type, MethodInfo[]> hooks = new Dictionary<Type, MethodInfo[]>();
		/// <summary>
		/// Only these four hooks are ever called. FixedUpdate, LateUpdate, OnEnable, OnDisable,
		/// OnDestroy and the other trigger and collision messages that Unity sends reach no script
		/// here.
		/// </summary>
		static readonly string[] hookNames = { "Awake", "Start", "Update", "OnTriggerEnter2D" };

		// The most derived Awake/Start/Update/OnTriggerEnter2D of the script, whatever its access.
		static MethodInfo Hook(Type t, int i)
		{
			if (!hooks.TryGetValue(t, out var h)) {
				hooks[t] = h = new MethodInfo[4];
				for (int k = 0; k < 4; k++)
					foreach (var m in Methods(t, hookNames[k]))
						if (m.GetParameters().Length == (k == 3 ? 1 : 0)) { h[k] = m; break; }
			}
			return h[i];
		}

		// The methods of that name of the script's class and its bases (most derived first), whatever their access.
		static IEnumerable<MethodInfo> Methods(Type t, string name)
		{
			for (; t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) yield return m;
		}

		static void Call(MonoBehaviour mb, int hook)
		{
			var m = Hook(mb.GetType(), hook);
			if (m == null) return;
			if (hook != 2) { Invoke(m, mb, null); return; }
			mb.update ??= (Action)Delegate.CreateDelegate(typeof(Action), mb, m);   // Update, bound once
			try { mb.update(); } catch (Exception e) { Report(mb, "Update", e); }
		}

		internal static void SendTrigger(GameObject g, Collider2D other)
		{
			foreach (var c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) {
					var m = Hook(mb.GetType(), 3);
					if (m != null) Invoke(m, mb, new object[] { other });
				}
		}

		// SendMessage's target: a method of that name taking the value (or nothing).
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			MethodInfo none = null;
			foreach (var m in Methods(type, name)) {
				var ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				if (ps.Length == 0) none ??= m;
			}
			return none;
		}

		// Script exceptions are printed and the frame goes on, as in the engine.
		public static int ExceptionCount { get; private set; }

		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); } catch (TargetInvocationException e) { Report(target, m.Name, e.InnerException); }
		}

		static void Report(object target, string where, Exception e)
		{
			ExceptionCount++;
			Console.Error.WriteLine("Exception in " + target.GetType().Name + "." + where + ": " + e);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
		{
			// A coroutine on an inactive object silently gives null, whereas Unity logs an error
			// for it.
			if (it == null || !owner.go.activeInHierarchy) return null;
			var co = new Coroutine { it = it, owner = owner };
			running.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.it.MoveNext(); } catch (Exception e) { Report(co.owner, "coroutine", e); more = false; }
			if (!more) { co.done = true; return; }
			co.frame = FrameCount;
			co.wait = co.it.Current;
			if (co.wait is WaitForSeconds w) co.until = Time.t + w.seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			StopDeadCoroutines();
			foreach (var co in running.ToArray()) {
				if (co.done || (endOfFrame ? co.eof == FrameCount : co.frame >= FrameCount)) continue;
				// Any other yielded value, a started Coroutine included, resumes on the next
				// frame, whereas Unity waits for a yielded coroutine to finish.
				bool ready = endOfFrame ? co.wait is WaitForEndOfFrame
					: co.wait is WaitForSeconds ? Time.t >= co.until - 1e-6 : !(co.wait is WaitForEndOfFrame);
				if (!ready) continue;
				if (endOfFrame) co.eof = FrameCount;
				Advance(co);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in running) if (co.owner == (object)owner) co.done = true;
		}

		static void StopDeadCoroutines()
		{
			foreach (var co in running) if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
		}

		// ---- destroying ----
		internal static void Destroy(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (inFrame || loading) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }
			else DestroyNow(o);
		}

		static void DestroyPending()
		{
			for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i]);
			pendingDestroy.Clear();
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) {
				bool was = g.activeInHierarchy;
				if (g.tf.par != null) g.tf.par.children.Remove(g.tf);
				else roots.Remove(g);
				if (was) DeactivateTree(g);
				Kill(g);
			} else if (o is Component c) {
				// Destroying a Transform is silently ignored, whereas Unity refuses it with an
				// error.
				if (c is Transform) return;
				if (c.go.activeInHierarchy) c.Deactivated();
				c.go.comps.Remove(c);
				c.destroyed = true;
			} else o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.comps) c.destroyed = true;
			foreach (var ch in g.tf.children) Kill(ch.go);
		}

		// ---- touches (screen pixels, origin bottom-left) ----
		internal sealed class Finger { public int id; public Vector2 pos, last; public bool seen, up; }
		static readonly List<Finger> fingers = new List<Finger>();
		static Finger Down(int id) => fingers.Find(f => f.id == id && !f.up);

		public static void TouchDown(int fingerId, float x, float y)
		{
			var f = Down(fingerId);
			if (f == null) fingers.Add(f = new Finger { id = fingerId });
			f.pos = new Vector2(x, y);
		}

		public static void TouchMove(int fingerId, float x, float y)
		{
			var f = Down(fingerId);
			if (f != null) f.pos = new Vector2(x, y);
		}

		public static void TouchUp(int fingerId)
		{
			var f = Down(fingerId);
			if (f != null) f.up = true;
		}

		// ---- prefabs ----
		// Marks a built hierarchy as an asset: out of the scene (no lifecycle, Find, Dump, physics or
		// scene-load destruction); Instantiate makes active scene copies of it.
		public static GameObject MakePrefab(GameObject root)
		{
			if (root.tf.par != null) root.tf.SetParent(null, true);
			if (!root.asset) roots.Remove(root);
			Transform.SetAsset(root, true);
			return root;
		}

		// ---- output to the host ----
		public static event Action<string> UrlOpened;

		internal static void OpenURL(string url)
		{
			if (UrlOpened != null) UrlOpened(url);
			else Console.WriteLine("OpenURL " + url);
		}

		public static string DataPath { get; set; } = "./data";

		// One line per active object, two spaces per depth: name (x.xx, y.yy) [what a player sees/hears].
		public static string Dump(string name = null)
		{
			var sb = new StringBuilder();
			if (name == null) { foreach (var r in roots) if (r.self) DumpObject(sb, r, 0); }
			else { var g = GameObject.Find(name); if (g != null) DumpObject(sb, g, 0); }
			return sb.ToString();
		}

		static string F(float v) => (Math.Abs(v) < 0.005f ? 0f : v).ToString("0.00", CultureInfo.InvariantCulture);

		static void DumpObject(StringBuilder sb, GameObject g, int depth)
		{
			var p = g.tf.position;
			sb.Append(' ', depth * 2).Append(g.name).Append(" (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(')');
			var parts = new List<string>();
			var rend = g.GetComponent<Renderer>();
			foreach (var c in g.comps)
				switch (c) {
					case TextMesh t when rend == null || rend.enabled: parts.Add("text=\"" + t.text?.Replace("\n", "\\n") + "\""); break;
					case UI.Text t when t.enabled: parts.Add("text=\"" + t.text?.Replace("\n", "\\n") + "\""); break;
					case SpriteRenderer s when s.enabled:
						if (s.sprite != null) parts.Add("sprite=" + s.sprite.name);
						if (s.color.a < 1) parts.Add("a=" + F(s.color.a));
						break;
					case Animator a: if (a.Describe() is string d) parts.Add(d); break;
					case AudioSource a: foreach (var clip in a.Sounding()) parts.Add("audio=" + clip.name); break;
				}
			if (parts.Count > 0) sb.Append(" [").Append(string.Join(" ", parts)).Append(']');
			sb.Append('\n');
			foreach (var ch in g.tf.children) if (ch.go.self) DumpObject(sb, ch.go, depth + 1);
		}

		// For tests: destroys every object (kept roots too) and clears touches, pending work and time.
		public static void Reset()
		{
			foreach (var g in roots) Kill(g);
			roots.Clear();
			running.Clear();
			pendingDestroy.Clear();
			pendingLoad = null;
			fingers.Clear();
			Input.NextFrame(fingers);
			Physics2D.pairs.Clear();
			Camera.all.Clear();
			Time.Reset();
			FrameCount = 0;
			ActiveSceneName = null;
			inFrame = building = loading = false;
			ExceptionCount = 0;
		}
	}
}
