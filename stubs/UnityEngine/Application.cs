// A plain stand-in for the Unity engine: the application, the device, the log and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		// The stand-in's own: set by Quit, so that the one running frames can stop.
		public static bool hasQuit;

		// PERSISTENT_DATA_PATH where given, else a folder under the user's home; created when first needed.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Quit]");
			hasQuit = true;
		}
	}

	public static class SystemInfo
	{
		// DEVICE_MODEL where given (a Fire TV's model begins with AFT), else a plain PC.
		public static string deviceModel
		{
			get { return Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "PC"; }
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	// Ints and strings kept in memory; Save, and the application's end, write them to a file in persistentDataPath, read back at the first use of a later run.
	public static class PlayerPrefs
	{
		class Stored
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Stored stored;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Stored Prefs
		{
			get
			{
				if (stored == null)
				{
					stored = File.Exists(FilePath) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)) : new Stored();
					// Unity writes the preferences to disk when the application ends.
					AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
				}
				return stored;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.Ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs.Ints[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Prefs.Strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs.Strings[key] = value;
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		public static void DeleteAll()
		{
			stored = new Stored();
			File.Delete(FilePath);
		}
	}
}
