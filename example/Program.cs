// Starts the game as the Unity player would, the shortest way: the Loading scene, then Home, then the clicks given.
// Usage: dotnet run --project example -- [--server URL] [Component.Method | Component.Method:N] ...
using System;
using System.Collections.Generic;

public static class Program
{
	const double TimeLimit = 15;

	static int Main(string[] args)
	{
		List<string> clicks = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server" && i + 1 < args.Length)
				Scenes.Server = args[++i];
			else
				clicks.Add(args[i]);
		}
		if (!Scenes.Start(TimeLimit))
			Console.WriteLine("No scene was asked for within " + TimeLimit + " seconds.");
		Console.WriteLine("Loading ended in " + GlobalVars.Instance.IsLoading + ", ServerError: " + GlobalVars.Instance.ServerError);
		foreach (string click in clicks)
			Scenes.Click(click);
		return 0;
	}
}
