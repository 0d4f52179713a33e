/*
 * Stores JSON array elements in a list and implements the node indexers, removal, text output and
 * binary serialization for arrays. Out-of-range reads return a new JSONLazyCreator tied to this
 * array instead of throwing, while out-of-range writes append.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();
		public override JSONNode this[int aIndex] 
		{ 
			get 
			{
				if (aIndex<0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex]; 
			}
			set 
			{ 
				// Writes outside the range append rather than placing the value at the index. For
				// example, with two elements, setting [5] or [-1] stores the value at index 2.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add(value); 
				else m_List[aIndex] = value; 
			}
		}
		public override JSONNode this[string aKey] 
		{ 
			// String keys have no meaning for an array: reads return a new JSONLazyCreator, while
			// writes and Add append and ignore the key.
			get { return new JSONLazyCreator(this); } 
			set { m_List.Add(value); }
		}
		public override int Count 
		{ 
			get { return m_List.Count; } 
		}
		
		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}		
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count) 
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}
		public override JSONNode Remove(JSONNode aNode)
		{
			m_List.Remove(aNode);
			return aNode;
		}
		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach(JSONNode N in m_List)
					yield return N;
			}
		}
		public IEnumerator GetEnumerator()
		{
			foreach(JSONNode N in m_List)
				yield return N;
		}
		public override string ToString()
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				// "[ " is 2 characters long, so the separator is added only once an element has
				// been written.
				if (result.Length > 2)
					result += ", ";
				result += N.ToString();
			}
			result += " ]";
			return result;
		}
		public override string ToString (string aPrefix)
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (result.Length > 3)
					result += ", ";
				result += "\n" + aPrefix + "   ";
				result += N.ToString(aPrefix+"   ");
			}
			result += "\n" + aPrefix + "]";
			return result;
		}
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			// The layout is the tag byte, then the element count as a 4-byte int from
			// BinaryWriter, then each element in list order.
			aWriter.Write(m_List.Count);
			for(int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}
	}
}
