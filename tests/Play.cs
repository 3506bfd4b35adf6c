// Shared test helper: runs the program in-process, one test at a time, as a player would.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable {
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected Play() => Start();

	// A (re)start of the program with the same saves: fresh outside services, fresh engine, the title loaded.
	protected void Start() {
		foreach (var t in typeof(GoogleIAB).Assembly.GetTypes()) ResetStatics(t);
		GameScreen.scrollSpeed = default;
		GameController.isDebugMode = false;
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		Host.Start(Data);
	}

	// Sets the type's static fields back to a new program's values: plain fields to default, readonly
	// collections emptied in place (they cannot be reassigned, and compiled code may hold the old object);
	// a type without readonly fields then runs its static initializer again.
	static void ResetStatics(Type t) {
		bool hasReadonly = false;
		foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
			if (f.IsLiteral) continue;
			if (!f.IsInitOnly) { f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null); continue; }
			hasReadonly = true;
			if (f.GetValue(null) is IList l) l.Clear();
			else if (f.GetValue(null) is IDictionary d) d.Clear();
			else f.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(f.GetValue(null), null);
		}
		if (!hasReadonly) t.TypeInitializer?.Invoke(null, null);
	}

	protected string Do(string script) {
		var w = new StringWriter();
		foreach (var line in script.Split('\n')) Host.Execute(line, w);
		return w.ToString();
	}

	protected string Dump(string name = null) => Engine.Dump(name);

	// A value of a save file (the game's own SaveContainer format).
	protected string Saved(string name, string file = "treadsDataFile.dat") {
		using var f = File.OpenRead(Path.Combine(Data, file));
		return ((SaveContainer)new BinaryFormatter().Deserialize(f)).saveData.Find(s => s.Name == name).Value;
	}

	// After the first frame, so the saves loaded in GameController.Start do not set it back.
	protected void SkipTutorial() {
		if (Engine.FrameCount == 0) Engine.Step(1f / 60f);
		GameController.Instance.isGameTutorialNeeded = false;
	}

	// From the title: Start, the game scene, a touch that starts the round, until the controls take input.
	protected void ToRound() => Do("wait 1.2\ntap 320 418\nwait 5\ntap 320 700\nwait 2.5");

	// From the title (tutorial skipped) with that much supply: Start, the game scene, the garage, until the store's monitors take input.
	protected void ToStore(int supply) {
		SkipTutorial();
		GameController.Instance.SupplyChange(supply, true);
		Do("wait 1.2\ntap 320 418\nwait 5\ntap 570 246\nwait 4");
	}

	// Drags the store's item list up by that many items, then waits for it to settle.
	protected void Scroll(int items) => Do($"down 320 628\nwait 0.05\nmove 320 660\nwait 0.05\nmove 320 {660 + 240 * items}\nwait 0.3\nup\nwait 1");

	// An enemy hit that takes all the tank's health (what the enemies' weapons call).
	protected void Die() => PlayerTank.Instance.Damage(PlayerTank.Instance.healthCurrent);

	public void Dispose() {
		try { Assert.Equal(0, Engine.ExceptionCount); }
		finally {
			Engine.Reset();
			try { Directory.Delete(Data, true); } catch (IOException) { }
		}
	}
}
