/*
 * Maps ERESOURCE_PATH values to Resources folder prefixes and wraps Resources.Load with logging on
 * failure. Init fills the path table and must run first: LoadUIAtlas and LoadWindow index it
 * directly and throw on a missing key, and a second Init throws on duplicate keys. UI atlases are
 * cached by file name after a successful load; name cards come from the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class CResourceManager 
{
	Dictionary<string, UIAtlas> m_UIAtlas = new Dictionary<string, UIAtlas>();

	Dictionary<ERESOURCE_PATH, string> m_Paths = new Dictionary<ERESOURCE_PATH, string>();

	/// <summary>
	/// Casts the ushort to ERESOURCE_PATH; both indexers and GetResourcePath return null for keys
	/// Init did not add.
	/// </summary>
	public string this[ushort key]
	{
		get {
			if( !m_Paths.ContainsKey((ERESOURCE_PATH)key) )
				return null;

			return m_Paths[(ERESOURCE_PATH)key];
		}
	}
	public string this[ERESOURCE_PATH key]
	{
		get {
			if( !m_Paths.ContainsKey(key) )
				return null;

			return m_Paths[key];
		}
	}

	public void Init()
	{
		m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_PREFABS,		 "Prefabs/");
		m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS,		 "Sounds/");
		m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_BGM,	 "Sounds/BGM/");
		m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_SFX,	 "Sounds/SFX/");
		m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_ALTAS,		 "Altas/");
		m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS,		 "Windows/");
	}

	public string GetResourcePath(ERESOURCE_PATH Type)
	{
		if( !m_Paths.ContainsKey(Type) )
			return null;
		
		return m_Paths[Type];
	}

	public Object Resources_Load(string PrefabPath)
	{
		Object Res = Resources.Load(PrefabPath);
		if ( Res == null )	Global.DebugLog("PrefabPath: " + PrefabPath);
		return Res;
	}

	public AudioClip LoadAudioSource(string FileName)
	{
		AudioClip Res = Resources.Load(FileName) as AudioClip;
		if ( Res == null )	Global.DebugLog("AudioSource: " + FileName);
		return Res;
	}
	
	public UIAtlas LoadUIAtlas(string FileName)
	{
		UIAtlas Res = null;
		// Only successful loads are cached, so a missing atlas is loaded and logged again on every
		// call.
		if( m_UIAtlas.ContainsKey(FileName) )
			Res = m_UIAtlas[FileName];

		if(null == Res)
		{
			Res = Resources.Load(m_Paths[ERESOURCE_PATH.ERESOURCE_PATH_ALTAS] + FileName, typeof(UIAtlas)) as UIAtlas;
			if ( Res == null )	Global.DebugLog("LoadUIAtlas: " + FileName);
			else				m_UIAtlas[FileName] = Res;
		}
		return Res;
	}

	public Object LoadWindow(EWINDOW_ID id, GameObject parent)
	{
		// The path is the windows prefix plus the enum name, for example EWINDOW_ID.ChatWindow
		// loads "Windows/ChatWindow"; NGUITools.AddChild instantiates the prefab under parent.
		GameObject Obj = Resources.Load(m_Paths[ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] + id.ToString()) as GameObject;
		if(Obj != null)
		{
			return NGUITools.AddChild(parent, Obj);
		}

		return null;
	}

	public GameObject LoadNameCard()
	{
		// Returns null until the window manager and its name-card root exist.
		if(Global.WindowMgr == null || Global.WindowMgr.NameCard_Root == null)
			return null;

		// The pooled object is reparented under the name-card root and its local position,
		// rotation and scale reset so earlier placement does not carry over.
		GameObject Obj = Global.PoolMgr.Spawn("NameCard");
		if(Obj != null)
		{
			Transform trans = Obj.transform;
			trans.parent = Global.WindowMgr.NameCard_Root.transform;
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
			trans.localScale = Vector3.one;
		}
		return Obj;
	}
}
