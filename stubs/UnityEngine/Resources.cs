// Stand-in for the Unity engine: Resources, AssetBundle, AssetBundleRequest, WWW and Caching, over the project's files.
// Resources.Load(path) reads Assets/Resources/<path>.<ext>; an asset bundle is a folder named as the bundle whose files
// are its assets (its main asset is the one named as the bundle, else the first by name; a scene bundle's <name>.unity
// is the scene that LoadScene then loads); WWW reads file:// URLs and
// finishes in the next frame. A file is loaded by its extension: .prefab is a prefab (format in Prefab.cs), .mat a blank
// Material, anything else a TextAsset of its bytes. Loaded assets are shared, one object per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			return Directory.Exists(dir) ? LoadFrom(dir, Path.GetFileName(path), type) : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null); }

		// The first file in dir named name (with or without its extension) whose asset is of the type.
		internal static Object LoadFrom(string dir, string name, Type type)
		{
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase))
				{
					Object o = As(LoadFile(f), type);
					if (o != null) return o;
				}
			return null;
		}
		internal static Object As(Object o, Type type)
		{
			if (type.IsInstanceOfType(o)) return o;
			return o is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)o).GetComponent(type) : null;
		}
		internal static Object LoadFile(string file)
		{
			Object o;
			file = Path.GetFullPath(file);
			if (s_Cache.TryGetValue(file, out o) && o != null) return o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": o = Prefab.Load(file); break;
				case ".mat": o = new Material(null); break;
				default: o = new TextAsset(File.ReadAllBytes(file)); break;
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			return s_Cache[file] = o;
		}
		internal static string Text(byte[] bytes) { return bytes == null ? null : new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); }
	}

	public class AssetBundle : Object
	{
		string m_Dir;
		internal AssetBundle(string dir)
		{
			m_Dir = dir; name = Path.GetFileName(dir.TrimEnd('/'));
			foreach (string f in Directory.GetFiles(dir, "*.unity")) SceneManagement.SceneManager.s_Files[Path.GetFileNameWithoutExtension(f)] = f;
		}
		public Object mainAsset
		{
			get
			{
				Object o = Resources.LoadFrom(m_Dir, Path.GetFileNameWithoutExtension(name), typeof(Object));
				if (o != null) return o;
				string[] files = Directory.GetFiles(m_Dir);
				Array.Sort(files, StringComparer.Ordinal);
				return files.Length > 0 ? Resources.LoadFile(files[0]) : null;
			}
		}
		public Object Load(string name) { return Resources.LoadFrom(m_Dir, name, typeof(Object)); }
		public Object Load(string name, Type type) { return Resources.LoadFrom(m_Dir, name, type); }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }
		public Object[] LoadAll() { return LoadAll(typeof(Object)); }
		public Object[] LoadAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (string f in Directory.GetFiles(m_Dir)) { Object o = Resources.As(Resources.LoadFile(f), type); if (o != null) l.Add(o); }
			return l.ToArray();
		}
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
		internal AssetBundleRequest(Object asset) : base(null) { this.asset = asset; }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_Bundle;
		AsyncOperation m_Op;

		public WWW(string url)
		{
			this.url = url;
			m_Op = new AsyncOperation(Read);
		}
		void Read()
		{
			if (!url.StartsWith("file://")) { m_Error = "Unsupported URL: " + url; return; }
			string path = Path.GetFullPath(Uri.UnescapeDataString(url.Substring(7)));
			if (Directory.Exists(path)) { m_Bytes = new byte[0]; m_Bundle = new AssetBundle(path); }
			else if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
			else m_Error = "Couldn't open file " + path;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW w = new WWW(url);
			w.m_Op.m_Work += () => { if (w.m_Error == null) Caching.s_Cached.Add(url + "#" + version); };
			return w;
		}
		public bool isDone { get { return m_Op.isDone; } }
		public float progress { get { return m_Op.progress; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Resources.Text(m_Bytes) ?? ""; } }
		public AssetBundle assetBundle { get { return m_Bundle; } }
		public void Dispose() { }
	}

	// The cache of downloaded bundles, by URL and version, for this run.
	public static class Caching
	{
		internal static HashSet<string> s_Cached = new HashSet<string>();
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return s_Cached.Contains(url + "#" + version); }
		public static bool MarkAsUsed(string url, int version) { return IsVersionCached(url, version); }
	}
}
