using System.Collections.Generic;

/// <summary>
/// A dictionary whose key holds a list of values: Add appends to the key's list.
/// </summary>
public class MultiDictionary<TKey, TValue>
{
	public Dictionary<TKey, List<TValue>> dic = new Dictionary<TKey, List<TValue>>();

	public void Add(TKey key, TValue value)
	{
		List<TValue> list;
		if (!dic.TryGetValue(key, out list))
		{
			list = new List<TValue>();
			dic.Add(key, list);
		}
		list.Add(value);
	}

	public void Clear()
	{
		dic.Clear();
	}
}
