using System.Collections.Generic;
using System.IO;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>Reads a script by name (require and CpLuaSandbox.DoFile).</summary>
	public interface ICpLuaFileLoader
	{
		Stream OpenFile(string file_name);
		bool Readable(string file_name);
	}

	/// <summary>
	/// スクリプトファイルの読み込み: scripts are read through the loaders added here, the first added
	/// first.
	/// </summary>
	public static class CpLuaFileUtility
	{
		private static readonly List<ICpLuaFileLoader> s_loaders = new List<ICpLuaFileLoader>();

		public static void AddLoader(ICpLuaFileLoader loader)
		{
			s_loaders.Add(loader);
		}

		/// <summary>The bytes of the script from the first loader that can read it; null if none can. A loader may
		/// add another while it is asked (LuaScriptManager.Instance adds its own on first use).</summary>
		public static byte[] ReadFile(string file_name)
		{
			foreach (ICpLuaFileLoader loader in s_loaders.ToArray())
			{
				if (!loader.Readable(file_name))
				{
					continue;
				}
				using (Stream stream = loader.OpenFile(file_name))
				using (MemoryStream memory = new MemoryStream())
				{
					stream.CopyTo(memory);
					return memory.ToArray();
				}
			}
			return null;
		}
	}
}
