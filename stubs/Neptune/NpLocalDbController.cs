// Stand-in for Neptune's NpLocalDbController: the app's own small record store, kept as a JSON file
// (neptune-localdb.json) under GAME_DATA_DIR. createKey gives this install's secret key, made once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

/// <summary>
/// Keeps string records in one JSON file, read and rewritten whole under one lock; createKey stores
/// a random hex key once, then returns the stored one.
/// </summary>
public static class NpLocalDbController
{
	static readonly object gate = new object();

	static string FilePath
	{
		get { return Path.Combine(NpSettings.DataDir, "neptune-localdb.json"); }
	}

	public static string createKey()
	{
		return GetOrCreate("key", () => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant());
	}

	internal static string Get(string name)
	{
		lock (gate)
		{
			string value;
			return Load().TryGetValue(name, out value) ? value : null;
		}
	}

	internal static void Set(string name, string value)
	{
		lock (gate)
		{
			Dictionary<string, string> records = Load();
			records[name] = value;
			Directory.CreateDirectory(NpSettings.DataDir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(records));
		}
	}

	internal static string GetOrCreate(string name, Func<string> make)
	{
		lock (gate)
		{
			string value = Get(name);
			if (value == null)
			{
				value = make();
				Set(name, value);
			}
			return value;
		}
	}

	static Dictionary<string, string> Load()
	{
		if (!File.Exists(FilePath)) return new Dictionary<string, string>();
		try
		{
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
		}
		catch (JsonException)
		{
			return new Dictionary<string, string>();
		}
	}
}
