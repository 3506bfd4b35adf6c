// Stand-in for the engine (not the engine itself): rendering state (recorded, nothing is drawn), camera, screen, textures and Animator, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material mat;

		// This renderer's own material (made on first use), as the engine gives.
		public Material material => mat ??= new Material();

		internal override void Cloned() { if (mat != null) mat = new Material(mat); }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { name = "Material"; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	// The host's own constructor: a blank named sprite.
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		internal override void Attached() => go.tf.canvas = true;
	}

	public static class Screen
	{
		public static int width => 640;
		public static int height => 1136;
	}

	// Orthographic, 11.36 units high, centred on its transform.
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();

		internal override void Attached() => all.Add(this);

		// The first active camera.
		public static Camera main {
			get {
				all.RemoveAll(c => c.destroyed);
				foreach (var c in all) if (c.enabled && c.go.activeInHierarchy) return c;
				return null;
			}
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		const float Unit = 11.36f / 1136;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * Unit, c.y + (p.y - pixelHeight / 2f) * Unit, c.z + p.z);
		}
	}

	// Nothing is drawn, so the pixels read are blank (black); EncodeToPNG gives a real PNG of that size.
	public class Texture2D : Object
	{
		int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var head = new byte[13];
			Big(head, 0, width); Big(head, 4, height);
			head[8] = 8; head[9] = 2;   // 8 bits, RGB
			Chunk(png, "IHDR", head);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) {
				var row = new byte[1 + 3 * width];   // filter 0, black pixels
				for (int y = 0; y < height; y++) zs.Write(row);
			}
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			Big(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Big(b, 8 + data.Length, (int)~crc);
			s.Write(b);
		}
	}

	// Records what the scripts set; TriggersSet (the stand-in's own) lists every SetTrigger in order.
	public class Animator : Behaviour
	{
		public float speed = 1;
		public List<string> TriggersSet = new List<string>();
		HashSet<string> pending = new HashSet<string>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetTrigger(string name) { TriggersSet.Add(name); pending.Add(name); }
		public void ResetTrigger(string name) => pending.Remove(name);
		public void SetBool(string name, bool value) => bools[name] = value;
		public void SetInteger(string name, int value) => ints[name] = value;

		internal override void Cloned()
		{
			TriggersSet = new List<string>();
			pending = new HashSet<string>();
			ints = new Dictionary<string, int>(ints);
			bools = new Dictionary<string, bool>(bools);
		}

		// anim{t1,t2; k=v; ...}: the triggers set so far (each once, the latest last), then ints and bools.
		internal string Describe()
		{
			var parts = new List<string>();
			var seen = new List<string>();
			for (int i = TriggersSet.Count - 1; i >= 0; i--) if (!seen.Contains(TriggersSet[i])) seen.Insert(0, TriggersSet[i]);
			if (seen.Count > 0) parts.Add(string.Join(",", seen));
			foreach (var kv in ints) parts.Add(kv.Key + "=" + kv.Value);
			foreach (var kv in bools) parts.Add(kv.Key + "=" + (kv.Value ? "true" : "false"));
			return parts.Count == 0 ? null : "anim{" + string.Join("; ", parts) + "}";
		}
	}
}
