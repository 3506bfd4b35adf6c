// The start: `Example [--data DIR] [SCRIPT]` loads the title and runs commands from SCRIPT or standard input.
using System;
using System.IO;

public static class Program {
	public static void Main(string[] args) {
		string data = "./data", script = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else script = args[i];
		}
		Host.Start(data);
		using (var input = script != null ? new StreamReader(script) : Console.In)
			Host.Run(input, Console.Out);
	}
}
