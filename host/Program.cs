// The start: `Host [--data DIR] [--scene N]` loads the scene, then runs the commands read from
// stdin, one a line, until quit, the end of input or the game's own Application.Quit.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string data = "save";
		int scene = 0;
		for (int i = 0; i < args.Length; i += 2)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
				data = args[i + 1];
			else if (args[i] == "--scene" && i + 1 < args.Length && int.TryParse(args[i + 1], out scene))
				continue;
			else
			{
				Console.Error.WriteLine("usage: Host [--data DIR] [--scene N]   (commands on stdin)");
				return 2;
			}
		}

		Console.Write(GameHost.Start(Path.GetFullPath(data), scene));
		string line;
		while (!GameHost.Stopped && !Headless.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected && line.Trim().Length > 0)
				Console.WriteLine("> " + line);
			Console.Write(GameHost.Run(line));
		}
		return 0;
	}
}
