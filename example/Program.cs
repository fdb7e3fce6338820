// Runs the game on the stand-in engine: dotnet run --project example [-- script.txt] [--prefs FILE]
// The input script (a file, or standard input) holds one command a line: frames N, press KEY,
// release KEY, tap KEY, click Class.method [arg], toggle Class.field.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "platformcrasher.prefs";
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs") {
				prefs = args[++i];
			} else {
				input = File.OpenText(args[i]);
			}
		}
		Host host = new Host(Console.Out, prefs);
		string line;
		while (!host.quit && (line = input.ReadLine()) != null) {
			host.execute(line);
		}
		return 0;
	}
}
