// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.txt
// (one "key<TAB>type<TAB>value" line each; written by Save and Application.Quit).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split(new char[] { '\t' }, 3);
						if (p.Length < 3) continue;
						string v = p[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
						s_Values[p[0]] = p[1] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return s_Values;
			}
		}
		static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		/// <summary>
		/// In this stub, Save rewrites a text file under persistentDataPath; Unity instead writes
		/// the platform's own store, such as the registry on Windows.
		/// </summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t");
				sb.Append(kv.Key).Append('\t').Append(t).Append('\t').Append(v).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
	}
}
