// Small helpers the scene builders share: objects, blank art, silent clips, colliders, prefabs, canvases.
using System.Collections.Generic;
using UnityEngine;

public static class Build {
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	// A new active object; with a parent it sits at local (x, y), else at world (x, y).
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0) {
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
		} else go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	public static SpriteRenderer Spr(GameObject go, string spriteName) {
		var r = go.AddComponent<SpriteRenderer>();
		r.sprite = Sprite(spriteName);
		return r;
	}

	public static Sprite Sprite(string name) {
		if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite(name);
		return s;
	}

	public static AudioClip Clip(string name, float length = 1f) {
		if (!clips.TryGetValue(name, out var c)) clips[name] = c = new AudioClip(name, length);
		return c;
	}

	public static AudioSource Audio(GameObject go, string clipName = null, float length = 1f) {
		var a = go.AddComponent<AudioSource>();
		if (clipName != null) a.clip = Clip(clipName, length);
		return a;
	}

	public static Animator Anim(GameObject go) => go.AddComponent<Animator>();

	public static TextMesh Text3(GameObject go, string text = "") {
		var t = go.AddComponent<TextMesh>();
		go.AddComponent<MeshRenderer>();
		t.text = text;
		return t;
	}

	// A trigger box; layer -1 leaves the object's layer as it is.
	public static BoxCollider2D Box(GameObject go, float w, float h, int layer = -1) {
		var c = go.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.isTrigger = true;
		if (layer >= 0) go.layer = layer;
		return c;
	}

	public static CircleCollider2D Circle(GameObject go, float r, bool trigger = true) {
		var c = go.AddComponent<CircleCollider2D>();
		c.radius = r;
		c.isTrigger = trigger;
		return c;
	}

	// A prefab: an object holding a ParticleSystem.
	public static ParticleSystem Particle(string name) {
		var go = new GameObject(name);
		var p = go.AddComponent<ParticleSystem>();
		Engine.MakePrefab(go);
		return p;
	}

	public static GameObject Prefab(GameObject root) => Engine.MakePrefab(root);

	// A screen-space canvas (640 x 1136 pixels) bound to the main camera.
	public static GameObject Canvas(string name, Transform parent = null) {
		var go = new GameObject(name);
		go.AddComponent<RectTransform>().SetParent(parent, false);
		go.AddComponent<Canvas>();
		go.AddComponent<CanvasCamera>();
		return go;
	}

	// A RectTransform child anchored at (anchorX, anchorY) of its parent, placed (x, y) pixels from there.
	public static GameObject Ui(string name, Transform parent, float anchorX, float anchorY, float x, float y,
			float w = 0, float h = 0) {
		var go = new GameObject(name);
		var rt = go.AddComponent<RectTransform>();
		rt.SetParent(parent, false);
		rt.anchorMin = rt.anchorMax = new Vector2(anchorX, anchorY);
		rt.sizeDelta = new Vector2(w, h);
		rt.anchoredPosition = new Vector2(x, y);
		return go;
	}

	// One flip digit (FlipNumber + SpriteRenderer) with the faces "0".."9" and ".".
	public static FlipNumber Flip(string name, Transform parent, float x, float y) {
		var go = Obj(name, parent, x, y);
		Spr(go, "0");
		var f = go.AddComponent<FlipNumber>();
		f.faces = new Sprite[11];
		for (int i = 0; i < 10; i++) f.faces[i] = Sprite(i.ToString());
		f.faces[10] = Sprite(".");
		return f;
	}

	// A counter's n flip digits, 0.3 apart and centred on the parent (ones on the right), each
	// filling the counter's field of its own name: prefix1, prefix10, ... (by place) or prefix1, prefix2, ...
	public static void Digits(object counter, string prefix, int n, Transform parent, bool byPlace = true) {
		for (int i = n - 1, p = (int)System.Math.Pow(10, i); i >= 0; i--, p /= 10) {
			string name = prefix + (byPlace ? p : i + 1);
			counter.GetType().GetField(name).SetValue(counter, Flip(name, parent, 0.15f * (n - 1) - 0.3f * i, 0).gameObject);
		}
	}
}
