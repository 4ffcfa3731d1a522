using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads and writes a table as a CSV file under the project's Resources folder: a header line of
/// column names, then one line per row. Whole numbers come back as ints, anything else as text.
/// </summary>
public static class CSVReadWite
{
	private const char SEPARATOR = ',';

	public static List<Dictionary<string, object>> Read(string fileName)
	{
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
		string path = GetPath(fileName);
		if (!File.Exists(path))
		{
			return rows;
		}
		string[] lines = File.ReadAllLines(path, Encoding.UTF8);
		if (lines.Length == 0)
		{
			return rows;
		}
		string[] header = lines[0].Split(SEPARATOR);
		for (int i = 1; i < lines.Length; i++)
		{
			if (string.IsNullOrEmpty(lines[i]))
			{
				continue;
			}
			string[] values = lines[i].Split(SEPARATOR);
			Dictionary<string, object> row = new Dictionary<string, object>();
			for (int j = 0; j < header.Length && j < values.Length; j++)
			{
				int number;
				row[header[j]] = int.TryParse(values[j], out number) ? (object)number : values[j];
			}
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// Writes the rows; the columns are the first row's keys.
	/// </summary>
	public static void Write(string fileName, List<Dictionary<string, object>> rows)
	{
		StringBuilder sb = new StringBuilder();
		if (rows.Count > 0)
		{
			List<string> header = new List<string>(rows[0].Keys);
			sb.AppendLine(string.Join(SEPARATOR.ToString(), header.ToArray()));
			foreach (Dictionary<string, object> row in rows)
			{
				List<string> values = new List<string>();
				foreach (string key in header)
				{
					values.Add(row.ContainsKey(key) && row[key] != null ? row[key].ToString() : string.Empty);
				}
				sb.AppendLine(string.Join(SEPARATOR.ToString(), values.ToArray()));
			}
		}
		string path = GetPath(fileName);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(Path.Combine(Application.dataPath, "Resources"), fileName + ".csv");
	}
}
