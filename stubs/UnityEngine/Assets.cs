// Stand-in for the Unity engine: Resources, AssetBundle and the assets they give. An asset that the project holds
// (a file under GAME_RESOURCES_DIR, or in a bundle: a folder or a zip of files) loads from its file (a prefab from its
// plain text file, see PrefabFile.cs; a ScriptableObject from a JSON file of its fields, see AssetJson.cs; an animator
// controller from its plain text file, see RuntimeAnimatorController in Animation.cs; a legacy animation clip from a
// plain text file of its length, NAME.anim); one that it
// doesn't hold loads as a blank placeholder: an empty text or texture, or a GameObject named as asked which carries the
// MonoBehaviour named by the last part of the path, whose serialized fields hold blank objects of their types.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal override bool KeepWaiting { get { return !isDone; } }
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static AssetFiles Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				return new AssetFiles(dir);
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object found;
			if (s_Loaded.TryGetValue(key, out found) && found != null) return found;
			found = Folder.Load(path, systemTypeInstance) ?? Placeholder.Make(path, systemTypeInstance);
			s_Loaded[key] = found;
			return found;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return Folder.LoadAll(path, systemTypeInstance); }
		public static Object LoadAssetAtPath(string assetPath, Type type) { return null; }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> p in s_Loaded.Where(p => p.Value == assetToUnload).ToArray()) s_Loaded.Remove(p.Key);
		}
		public static AsyncOperation UnloadUnusedAssets()
		{
			s_Loaded.Clear();
			return new AsyncOperation();
		}
	}

	public sealed class AssetBundle : Object
	{
		AssetFiles m_Files;

		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path) && !Directory.Exists(path)) return null;
			return new AssetBundle { m_Files = new AssetFiles(path), name = Path.GetFileNameWithoutExtension(path) };
		}
		internal static AssetBundle FromBytes(string name, byte[] data)
		{
			try { return new AssetBundle { m_Files = new AssetFiles(data), name = name }; }
			catch (InvalidDataException) { return null; }
		}

		public Object mainAsset { get { return m_Files.Names().Select(n => m_Files.Load(n, typeof(Object))).FirstOrDefault(); } }
		public bool Contains(string name) { return m_Files.Find(name) != null; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return m_Files.Load(name, type) ?? Placeholder.Make(name, type); }
		public Object[] LoadAll() { return LoadAll(typeof(Object)); }
		public Object[] LoadAll(Type type) { return m_Files.LoadAll("", type); }
		public void Unload(bool unloadAllLoadedObjects) { m_Files = new AssetFiles(new string[0]); }
	}

	// The files of a resources folder or a bundle, found by their path without extension.
	internal sealed class AssetFiles
	{
		readonly string m_Dir;
		readonly Dictionary<string, byte[]> m_Entries;

		internal AssetFiles(string path)
		{
			if (Directory.Exists(path)) m_Dir = path;
			else if (File.Exists(path)) m_Entries = ReadZip(File.ReadAllBytes(path));
			else m_Entries = new Dictionary<string, byte[]>();
		}
		internal AssetFiles(byte[] zip) { m_Entries = ReadZip(zip); }
		internal AssetFiles(string[] none) { m_Entries = new Dictionary<string, byte[]>(); }

		static Dictionary<string, byte[]> ReadZip(byte[] data)
		{
			Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					if (e.FullName.EndsWith("/")) continue;
					using (Stream s = e.Open())
					using (MemoryStream m = new MemoryStream())
					{
						s.CopyTo(m);
						entries[e.FullName.Replace('\\', '/')] = m.ToArray();
					}
				}
			return entries;
		}

		internal IEnumerable<string> Names()
		{
			if (m_Entries != null) return m_Entries.Keys.ToArray();
			return Directory.EnumerateFiles(m_Dir, "*", SearchOption.AllDirectories)
				.Where(f => !f.EndsWith(".meta"))
				.Select(f => Path.GetRelativePath(m_Dir, f).Replace('\\', '/'));
		}

		// The file whose path without extension is the asked path (or, in a bundle, whose name is the asked name).
		internal string Find(string path)
		{
			path = path.Replace('\\', '/').Trim('/');
			foreach (string n in Names())
			{
				string bare = StripExtension(n);
				if (string.Equals(bare, path, StringComparison.OrdinalIgnoreCase) || string.Equals(n, path, StringComparison.OrdinalIgnoreCase)) return n;
			}
			return null;
		}

		static string StripExtension(string n)
		{
			int slash = n.LastIndexOf('/'), dot = n.LastIndexOf('.');
			return dot > slash ? n.Substring(0, dot) : n;
		}

		byte[] Read(string n) { return m_Entries != null ? m_Entries[n] : File.ReadAllBytes(Path.Combine(m_Dir, n)); }

		internal Object Load(string path, Type type)
		{
			string n = Find(path);
			return n != null ? Make(n, type) : null;
		}

		internal Object[] LoadAll(string folder, Type type)
		{
			string prefix = folder.Replace('\\', '/').Trim('/');
			List<Object> list = new List<Object>();
			foreach (string n in Names())
			{
				if (prefix.Length > 0 && !n.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase)) continue;
				Object o = Make(n, type);
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		// An asset of the asked type from a file: images give textures, other files texts.
		Object Make(string n, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(n);
			string ext = Path.GetExtension(n).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			if (ext == ".prefab" && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject go = PrefabFile.Read(name, Read(n));
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
			}
			if (image && type.IsAssignableFrom(typeof(Texture2D)))
			{
				Texture2D tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(Read(n));
				return tex;
			}
			if (ext == ".controller" && type.IsAssignableFrom(typeof(RuntimeAnimatorController))) return RuntimeAnimatorController.Read(name, Read(n));
			// A legacy animation clip from its plain text file: a line "length SECONDS" ("#" starts a comment line).
			if (ext == ".anim" && type.IsAssignableFrom(typeof(AnimationClip)))
			{
				string length = Encoding.UTF8.GetString(Read(n)).Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("length "));
				return new AnimationClip { name = name, length = float.Parse(length.Substring(7), System.Globalization.CultureInfo.InvariantCulture) };
			}
			if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) return AssetJson.Read(type, name, Read(n));
			if (!image && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, Read(n));
			return null;
		}
	}

	internal static class Placeholder
	{
		const int MaxDepth = 2;

		internal static Object Make(string path, Type type)
		{
			string name = path.Replace('\\', '/').TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true) { m_Blank = true };
				Type script = EngineHost.FindType(name);
				if (script != null) Fill(go.AddComponent(script), 0);
				if (typeof(Component).IsAssignableFrom(type))
				{
					Component c = go.GetComponent(type);
					if (c == null && !type.IsAbstract) Fill(c = go.AddComponent(type), 0);
					MakeBlank(c);
					return c;
				}
				return go;
			}
			return Blank(type, name);
		}

		// An engine component of a placeholder: an animation that has every clip asked of it (of no length), an
		// effect that ends at once, a renderer with a blank material.
		internal static void MakeBlank(Component c)
		{
			if (c is Animation anim) anim.m_Blank = true;
			else if (c is ParticleSystem ps) { ps.duration = 0f; ps.startLifetime = 0f; }
			else if (c is Renderer r && r.sharedMaterial == null) r.sharedMaterial = (Material)Blank(typeof(Material), c.name);
		}

		// A blank asset of a type that isn't a GameObject or component.
		static Object Blank(Type type, string name)
		{
			Object o;
			if (type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(name, new byte[0]);
			else if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material(Shader.Find("Unlit/Transparent Colored"));
			else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) o = ScriptableObject.CreateInstance(type);
			else if (!type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				o = (Object)Activator.CreateInstance(type, true);
			else return null;
			o.name = name;
			return o;
		}

		// Gives the null serialized fields of a placeholder's script what Unity's loading would: blank children
		// for objects and components, blank assets, empty strings, arrays and lists, new serializable classes.
		// The fields that a prefab file names (null among them) are left as the file set them.
		internal static void Fill(Component c, int depth, ICollection<string> named = null)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null || f.FieldType.IsValueType || named != null && named.Contains(f.Name)) continue;
				Type t = f.FieldType;
				object value = null;
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType) value = Activator.CreateInstance(t);
				else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					if (depth >= MaxDepth || t.IsAbstract) continue;
					GameObject child = new GameObject(f.Name, true) { m_Blank = true };
					child.m_Transform.m_Parent = c.transform;
					c.transform.m_Children.Add(child.m_Transform);
					if (t == typeof(GameObject)) value = child;
					else if (t == typeof(Transform)) value = child.m_Transform;
					else
					{
						Component added = child.AddComponent(t);
						Fill(added, depth + 1);
						MakeBlank(added);
						value = added;
					}
				}
				else if (typeof(Object).IsAssignableFrom(t)) value = Blank(t, f.Name);
				else if (!t.IsAbstract && !t.IsInterface)
					value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				if (value != null) f.SetValue(c, value);
			}
		}
	}
}
