/*
 * Groups shared-material UV animators by material name so each material is advanced once per call.
 * Add and Remove keep one set per name and drop a set once it empties. Update calls CustomUpdate
 * only on the first member each set's enumerator yields, since every member writes the same
 * sharedMaterial. Update is a plain method on a non-MonoBehaviour class, so Unity never calls it
 * by itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSharedManager
{
    /// <summary>
    /// Key is the material name, so different components whose materials share a name fall into one
    /// set and only one of them is advanced.
    /// </summary>
    Dictionary<string, HashSet<CSharedUvTilingAni>> m_Dic = new Dictionary<string, HashSet<CSharedUvTilingAni>>();
    Dictionary<string, HashSet<CSharedUvAni>> m_Dic2 = new Dictionary<string, HashSet<CSharedUvAni>>();

    public void Add(string name, CSharedUvTilingAni uv)
    {
        HashSet<CSharedUvTilingAni> hash;
        if (m_Dic.TryGetValue(name, out hash))
        {
            if (!hash.Contains(uv))
                hash.Add(uv);
        }
        else
        {
            hash = new HashSet<CSharedUvTilingAni>();
            hash.Add(uv);
            m_Dic.Add(name, hash);
        }
    }

    public void Remove(string name, CSharedUvTilingAni uv)
    {
        HashSet<CSharedUvTilingAni> hash;
        if (m_Dic.TryGetValue(name, out hash))
        {
            hash.Remove(uv);
            if (hash.Count == 0)
                m_Dic.Remove(name);
        }
    }

    public void Add(string name, CSharedUvAni uv)
    {
        HashSet<CSharedUvAni> hash;
        if (m_Dic2.TryGetValue(name, out hash))
        {
            if (!hash.Contains(uv))
                hash.Add(uv);
        }
        else
        {
            hash = new HashSet<CSharedUvAni>();
            hash.Add(uv);
            m_Dic2.Add(name, hash);
        }
    }

    public void Remove(string name, CSharedUvAni uv)
    {
        HashSet<CSharedUvAni> hash;
        if (m_Dic2.TryGetValue(name, out hash))
        {
            hash.Remove(uv);
            if (hash.Count == 0)
                m_Dic2.Remove(name);
        }
    }

    public void Update()
    {
        if (m_Dic.Count != 0)
        {
            Dictionary<string, HashSet<CSharedUvTilingAni>>.Enumerator iter = m_Dic.GetEnumerator();
            while (iter.MoveNext())
            {
                HashSet<CSharedUvTilingAni> hash = iter.Current.Value;
                if (hash != null && hash.Count != 0)
                {
                    HashSet<CSharedUvTilingAni>.Enumerator iter2 = hash.GetEnumerator();
                    // Only the first element is touched; advancing every member would move the
                    // shared offset or frame several times per call.
                    if (iter2.MoveNext())
                    {
                        iter2.Current.CustomUpdate();
                    }
                }
            }
        }

        if (m_Dic2.Count != 0)
        {
            Dictionary<string, HashSet<CSharedUvAni>>.Enumerator iter = m_Dic2.GetEnumerator();
            while (iter.MoveNext())
            {
                HashSet<CSharedUvAni> hash = iter.Current.Value;
                if (hash != null && hash.Count != 0)
                {
                    HashSet<CSharedUvAni>.Enumerator iter2 = hash.GetEnumerator();
                    if (iter2.MoveNext())
                    {
                        iter2.Current.CustomUpdate();
                    }
                }
            }
        }
    }
}
