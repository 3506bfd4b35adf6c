// The start's host: registers the scenes, loads the title, and turns typed commands into frames and touches.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host {
	const float Frame = 1f / 60f;
	static TextWriter output = Console.Out;
	static bool listening;

	// Sets the data folder, registers the scenes and loads the title.
	public static void Start(string dataDir) {
		Engine.DataPath = dataDir;
		Engine.RegisterScene("Title", TitleScene.Build);
		Engine.RegisterScene("Game", GameScene.Build);
		Engine.RegisterScene("Store", StoreScene.Build);
		if (!listening) {
			listening = true;
			Engine.UrlOpened += url => output.WriteLine("open " + url);
		}
		Engine.LoadScene("Title");
	}

	// Runs one command line; false on quit.
	public static bool Execute(string line, TextWriter output) {
		Host.output = output;
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		int Id(int i) => w.Length > i ? int.Parse(w[i]) : 0;
		switch (w[0]) {
			case "wait":
				for (int n = (int)Math.Round(F(1) * 60); n > 0; n--) Engine.Step(Frame);
				break;
			case "down": Engine.TouchDown(Id(3), F(1), F(2)); break;
			case "move": Engine.TouchMove(Id(3), F(1), F(2)); break;
			case "up": Engine.TouchUp(Id(1)); break;
			case "tap":
				// Down, one frame, up, and the frame that sees the release.
				Engine.TouchDown(0, F(1), F(2));
				Engine.Step(Frame);
				Engine.TouchUp(0);
				Engine.Step(Frame);
				break;
			case "dump": output.Write(Engine.Dump(w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : null)); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + line.Trim()); break;
		}
		return true;
	}

	// Runs commands until quit or the end of the input.
	public static void Run(TextReader input, TextWriter output) {
		string line;
		while ((line = input.ReadLine()) != null)
			if (!Execute(line, output)) break;
		output.Flush();
	}
}
