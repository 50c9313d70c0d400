using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way the example does, against a copy of the data server's files read through file:// URLs.
static class Game
{
	/// <summary>
	/// Each run keeps its files under its own folder, so runs never share saved data or server
	/// copies.
	/// </summary>
	static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
	public static readonly string Data = Path.Combine(Root, "data", "game");
	/// <summary>
	/// Built once with no replacement, since a null file name matches no file and every text file
	/// is copied as it is.
	/// </summary>
	public static readonly string Server = ServerWith(null, null, null);

	[ModuleInitializer]
	internal static void Init()
	{
		// Runs before any test, so the game keeps its saved files under Data.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
		// Lets dates written with "G" in the tests read back the same whatever the machine's
		// culture.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
	}

	// A copy of the server's files with one text replaced in one of them (a null text removes that file); its file:// URL.
	public static string ServerWith(string file, string from, string to)
	{
		// A fresh folder per call, so a changed copy never touches Server's files.
		string dir = Path.Combine(Root, "server" + Guid.NewGuid().ToString("N"));
		string source = Path.Combine(AppContext.BaseDirectory, "server");
		string url = "file://" + dir + "/";
		foreach (string path in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
		{
			string name = Path.GetRelativePath(source, path);
			string target = Path.Combine(dir, name);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			if (!name.EndsWith(".txt"))
				File.Copy(path, target);
			else if (name != file || to != null)
			{
				// The server address inside each text file is pointed at this copy, so the files
				// it names are read from the same folder.
				string text = File.ReadAllText(path).Replace("http://127.0.0.1:8765/", url);
				if (name == file)
				{
					// Fails the test if the text to replace is not there, rather than letting it
					// run on an unchanged file.
					Assert.Contains(from, text);
					text = text.Replace(from, to);
				}
				File.WriteAllText(target, text);
			}
		}
		return url;
	}

	// One start of the game; a first run begins on a device with no saved data. True when it started (see Scenes.Started).
	public static bool Start(string server, bool firstRun = true, Action<GlobalVars> before = null, double seconds = 10)
	{
		// A first run wipes both the saved files and PlayerPrefs.
		if (firstRun)
		{
			if (Directory.Exists(Data))
				Directory.Delete(Data, true);
			PlayerPrefs.DeleteAll();
		}
		Scenes.Server = server;
		Scenes.Load("Loading");
		Scenes.Loading.duration = 0.05f;
		// Runs after the scene loads and before the frames that do the start, so settings such as
		// FIRETV take effect.
		before?.Invoke(GlobalVars.Instance);
		bool started = Scenes.RunUntil(Scenes.Started, seconds);
		Frames();
		return started;
	}

	public static void Frames()
	{
		// The condition is never met, so this always runs the full 0.05 seconds.
		Scenes.RunUntil(() => false, 0.05);
	}

	// What the action and the frames after it print.
	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The console is restored even when the action throws. Frames run inside, so what they
		// print is captured.
		try
		{
			action();
			Frames();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
