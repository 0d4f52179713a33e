// Stand-in for the rest of the SimpleJSON library, beside the project's own JSONArray.cs: the node
// types, the lazy creator and a parser of real JSON, written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3 }

	public class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		public virtual string ToString(string aPrefix) { return ToString(); }
		public virtual void Serialize(BinaryWriter aWriter) { }

		public virtual int AsInt
		{
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	/// <summary>
	/// Numeric indexing and both Remove methods fall back to JSONNode here, giving null or leaving
	/// the entries in place; SimpleJSON's JSONClass reads an entry by position and removes it by
	/// index or by node.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { m_Dict[aKey] = value; }
		}
		public override int Count { get { return m_Dict.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_Dict[aKey] = aItem; }
		public override IEnumerable<JSONNode> Childs { get { return m_Dict.Values; } }
		public override string ToString()
		{
			var sb = new StringBuilder("{");
			foreach (var kv in m_Dict)
				sb.Append(sb.Length > 1 ? ", " : "").Append(JSONData.Quote(kv.Key)).Append(':').Append(kv.Value.ToString());
			return sb.Append('}').ToString();
		}
		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			foreach (var kv in m_Dict) { aWriter.Write(kv.Key); kv.Value.Serialize(aWriter); }
		}
	}

	public class JSONData : JSONNode
	{
		private string m_Data;
		private bool m_Quoted;
		public JSONData(string aData) : this(aData, true) { }
		public JSONData(string aData, bool aQuoted) { m_Data = aData; m_Quoted = aQuoted; }
		public override string Value { get { return m_Data; } set { m_Data = value; } }
		/// <summary>
		/// Tokens the parser read bare (numbers, true, false, null) print without quotes;
		/// SimpleJSON's JSONData quotes every value.
		/// </summary>
		public override string ToString() { return m_Quoted ? Quote(m_Data) : m_Data; }
		/// <summary>
		/// This always writes the Value tag and the text; SimpleJSON writes values that read as an
		/// int, float, double or bool in that binary form, under their own tags.
		/// </summary>
		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data);
		}
		internal static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
				}
			}
			return sb.Append('"').ToString();
		}
	}

	/// <summary>
	/// Stands for a missing entry: it reads as empty and equals null; a write through it adds the
	/// entry to the node it came from.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;
		public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; }
		public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { var c = new JSONClass(); c.Add(aKey, value); Set(c); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { var a = new JSONArray(); a.Add(null, value); Set(a); }
		}
		private void Set(JSONNode aVal) { m_Node.Add(m_Key, aVal); }
		public override string ToString() { return ""; }
	}

	public static class JSON
	{
		/// <summary>Parses JSON text; numbers, booleans and null are kept as their text.</summary>
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode n = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i != aJSON.Length) throw new FormatException("JSON: text after the value at " + i);
			return n;
		}

		static void SkipSpace(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				var obj = new JSONClass(); i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == '}') { i++; return obj; }
				while (true)
				{
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					Expect(s, ref i, ':');
					obj.Add(key, ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				var arr = new JSONArray(); i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return arr; }
				while (true)
				{
					arr.Add(null, ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref i));
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			if (i == start) throw new FormatException("JSON: unexpected '" + c + "' at " + i);
			return new JSONData(s.Substring(start, i - start), false);
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c) throw new FormatException("JSON: '" + c + "' expected at " + i);
			i++;
		}

		static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (true)
			{
				if (i >= s.Length) throw new FormatException("JSON: unterminated string");
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
		}
	}
}
