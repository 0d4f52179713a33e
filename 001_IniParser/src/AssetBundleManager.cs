/*
 * Keeps a registry of asset bundles by file name and loads them through Unity's WWW, either
 * streamed or from the versioned cache, handing each result to callbacks. Single bundles are
 * registered with AddBundle and loaded with LoadCache or LoadCacheAsync, which keep one loaded
 * object per bundle. Bundle sets are registered with AddBundleSet and loaded with LoadSetCache or
 * LoadSetCacheAsync, which keep the opened AssetBundle plus a per-name cache of assets taken from
 * it. Requests that arrive while a download for the same name is running are collected in callback
 * dictionaries and all answered when its coroutine reports back, and every loader logs an error
 * for a name that was not registered first. Field changes drive model preloading, release of regen
 * models no longer needed, and count- and time-based release of equipment, sound and atlas texture
 * bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// ERESOURCE_PATH, ERESOURCE_LOAD_TYPE and SAssetModelLoadInfo stand here as in ResourceManager.cs, which stays out of the build.
public enum ERESOURCE_PATH
{
    ERESOURCE_PATH_NONE,

    ERESOURCE_PATH_WINDOWS = 10,

    /// <summary>
    /// Members without an explicit value count up from the previous one, so PREFABS_EFFECT is 40,
    /// PREFABS is 41, SOUNDS_BGM is 61 and SOUNDS_SFX is 62.
    /// </summary>
    ERESOURCE_PATH_PREFABS_EFFECT_POOL = 39,
    ERESOURCE_PATH_PREFABS_EFFECT,
    ERESOURCE_PATH_PREFABS,
    ERESOURCE_PATH_SOUNDS = 60,
    ERESOURCE_PATH_SOUNDS_BGM,
    ERESOURCE_PATH_SOUNDS_SFX,
    ERESOURCE_PATH_ALTAS = 70,
    ERESOURCE_PATH_PREFAB_MAPS = 71,
}

public enum ERESOURCE_LOAD_TYPE
{
    AssetBundleStreaming = 0,
    AssetBundleCache,
}

public struct SAssetModelLoadInfo
{
    public uint ModelId;
    public System.Action<UnityEngine.Object> callbackAsyncLoadEnd;
}

/// <summary>
/// Registry entry for a single bundle in m_DicAssetBundles; being a struct it is read as a copy, so
/// each change is written back through the dictionary indexer.
/// </summary>
public struct SAssetBundleRef
{
	/// <summary>
	/// Handed to LoadFromCacheOrDownload when the load type is AssetBundleCache.
	/// </summary>
	public int Version;
	/// <summary>
	/// Directory part of the registered path; the loaders rebuild the download path as URL + "/" +
	/// key.
	/// </summary>
	public string URL;
	/// <summary>
	/// Loaded object; while it is non-null, LoadCache, LoadCacheAsync and LoadCacheType hand it out
	/// at once without downloading. UnloadBundle and the release methods set it back to null.
	/// </summary>
	public UnityEngine.Object Obj;

	/// <summary>
	/// True from the end of Co_LoadAsync's download until its in-bundle load ends or is stopped;
	/// while set, LoadCacheAsync creates no new Task for the name.
	/// </summary>
	public bool isLoadAsync;
}

/// <summary>
/// Pending-request record used by m_DicCallback, m_DicCallbackAsync and m_DicCallbackSetAsync. A
/// copy from TryGetValue shares the callBacks list, task and www objects with the stored value, so
/// adding to the list needs no write-back while setting a field does.
/// </summary>
public struct SAssetBundleTaskCallback
{
	/// <summary>
	/// Null for the synchronous m_DicCallback entries; the async paths run their coroutine through
	/// it.
	/// </summary>
	public Task task;					// added for cancel async task
	/// <summary>
	/// Set by Co_LoadAsync once its download ends, so the stop and release methods can unload and
	/// dispose it in the middle of the in-bundle load.
	/// </summary>
	public WWW www;						// added for cancel async task
	/// <summary>
	/// Every caller waiting on the same key; all of them receive the one result, or null on a
	/// download error or a stop that calls them.
	/// </summary>
	public List<Action<UnityEngine.Object>> callBacks;
}

/// <summary>
/// Registry entry for a bundle set in m_DicAssetBundleSets; unlike SAssetBundleRef the opened
/// AssetBundle is kept, and objects are loaded from it by name on request.
/// </summary>
public struct SAssetBundleSet
{
	public int Version;
	public string URL;
	/// <summary>
	/// Null until Co_LoadSet or Co_LoadSetType succeeds; the set loaders read null as "download the
	/// bundle first".
	/// </summary>
	public AssetBundle assetBundle;
	/// <summary>
	/// Cache of objects already loaded from assetBundle, keyed by inner asset name; AddBundleSet
	/// creates it, so it is non-null for each registered set.
	/// </summary>
	public Dictionary<string, UnityEngine.Object> inAssets;
}

/// <summary>
/// A request made while its set's bundle is still downloading; replayed once the download coroutine
/// reports back.
/// </summary>
public struct SAssetBundleSetAsync
{
	public string inAssetName;
	public Action<UnityEngine.Object> callback;
}

public partial class CAssetBundleManager : MonoBehaviour {

	/// <summary>
	/// Copied to GlobalValue.ResurceLoadType in Awake and read by each bundle coroutine to choose
	/// streaming or the versioned cache.
	/// </summary>
	public ERESOURCE_LOAD_TYPE	m_ResourceLoadType = ERESOURCE_LOAD_TYPE.AssetBundleStreaming;

	/// <summary>
	/// Single-bundle registry keyed by file name with extension, as Path.GetFileName produces it in
	/// AddBundle.
	/// </summary>
	private Dictionary<string, SAssetBundleRef> m_DicAssetBundles = new Dictionary<string, SAssetBundleRef>();
	/// <summary>
	/// Synchronous loads in flight for LoadCache and LoadCacheType; a key here means a coroutine is
	/// already downloading that name, and that coroutine removes the key when it reports back.
	/// </summary>
	private Dictionary<string, SAssetBundleTaskCallback> m_DicCallback = new Dictionary<string, SAssetBundleTaskCallback>();

	/// <summary>
	/// Async single-bundle loads, waiting or running; tasks not yet running are started by
	/// NextAsyncTask and NextLoadCacheAsync, and entries leave through EventLoadCacheAsyncFinished
	/// or the stop and release methods.
	/// </summary>
	private Dictionary<string, SAssetBundleTaskCallback> m_DicCallbackAsync = new Dictionary<string, SAssetBundleTaskCallback>();

	/// <summary>
	/// When true, preloading opens the full set bundles, and the dungeon or field preload and clear
	/// methods return without loading or releasing models.
	/// </summary>
	public bool m_AssetBundleSetMode = false;
	/// <summary>
	/// Picks the effect set the default preload opens: Effect.unity3d when true,
	/// CommonMaterialEffect.unity3d otherwise.
	/// </summary>
	public bool m_EffectAssetBunldeSetMode = false;

	// AssetBundleSet
	private Dictionary<string, SAssetBundleSet> m_DicAssetBundleSets = new Dictionary<string, SAssetBundleSet>();
	/// <summary>
	/// Queued requests per set bundle whose download is under way; a key here means Co_LoadSet or
	/// Co_LoadSetType was already started for it, so later requests only join the list.
	/// </summary>
	private Dictionary<string, List<SAssetBundleSetAsync>> m_DicPreloadAssetBundleSet = new Dictionary<string, List<SAssetBundleSetAsync>>();

	// added for cancel async task
	// Key - InAssetName
	// Value - Callback & Task
	private Dictionary<string, SAssetBundleTaskCallback> m_DicCallbackSetAsync = new Dictionary<string, SAssetBundleTaskCallback>();

	// Equipment REF - Key: Model ID + Gender
	private Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF> m_DicEquipmentREF = new Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>();

	/// <summary>
	/// Keeps a single Co_UpdateEquipmentREF running; set when it starts and cleared when it ends.
	/// </summary>
	private bool	m_bCo_UpdateREF = false;
	/// <summary>
	/// Set by a tick that saw 32 or more entries, so the next tick under 32 checks whether the
	/// coroutine can end.
	/// </summary>
	private bool	m_EndCheck = false;
	/// <summary>
	/// Scratch list of keys to drop; entries cannot be removed while the dictionary is enumerated,
	/// so keys are gathered first, removed afterwards, and the list is cleared.
	/// </summary>
	private List<KeyValuePair<uint, ECHARACTER_GENDER>> RemoveList = new List<KeyValuePair<uint, ECHARACTER_GENDER>>();
	/// <summary>
	/// Seconds between Co_UpdateEquipmentREF ticks; that coroutine and ReleaseAllEquipmentREF
	/// retune this and m_REFLifeTime by entry count, and the coroutine resets them to 0.1 and 120
	/// when it ends.
	/// </summary>
	public  float	m_UpdateREFTime = 0.1f;
	/// <summary>
	/// Seconds an entry must sit at REF 0 before a tick releases its bundle.
	/// </summary>
	public	float	m_REFLifeTime = 120f;

	/// <summary>
	/// Sound ids whose bundles ReleaseAllSoundREF unloads when the field is cleared.
	/// </summary>
	private HashSet<uint> m_HashSoundREF = new HashSet<uint>();
	/// <summary>
	/// Atlas id to a mark flag; an id still false after a mark pass has its bundle's object dropped
	/// and leaves the map.
	/// </summary>
	private Dictionary<uint, bool> m_DicMarkTexture = new Dictionary<uint, bool>();
	/// <summary>
	/// Scratch map filled by Find and emptied by RecoverShader; keyed by material name, so
	/// materials sharing a name are refreshed once.
	/// </summary>
	private Dictionary<string, Material> m_DicView = new Dictionary<string, Material>();

	[System.Reflection.Obfuscation(Exclude = true)]
	private void	Awake()
	{
		// Only the first instance registers itself; any later one returns before touching the
		// globals, leaving Global.AssetBundleMgr on the first.
		if( Global.AssetBundleMgr != null )
		{
			return;	// added for patch
		}

		// Set Global
		GlobalValue.ResurceLoadType = m_ResourceLoadType;

		Global.AssetBundleMgr = this;
		// Keeps the manager, and with it every registry and cached object, alive across scene
		// loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Opens the shared set bundles without naming an inner asset, so each LoadSetCache call
	/// reports once through CallbackEndLoadPreload, and EndPreload runs when the counter reaches
	/// LoadCntMax.
	/// </summary>
	public void PreloadAssetBundleSetDefault( Action EndPreload )
	{
		CLoginWindow LoginWindow = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
		if( LoginWindow != null )
		{
			// The percentage label is shown while preloading; CallbackEndLoadPreload hides it when
			// the preload completes.
			LoginWindow.m_LabelInformation.gameObject.SetActive( true );
		}

		if( m_AssetBundleSetMode )
		{
			// The counter is set before any load starts, because LoadSetCache calls back at once
			// for a bundle already open and that call must already see the new maximum and
			// Complete. The 12 matches the twelve calls below.
			Global.LoadCounter.CurLoadCnt = 0;
			Global.LoadCounter.LoadCntMax = 12;
			Global.LoadCounter.Complete = EndPreload;

			LoadSetCache("Parts_DM.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_DW.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_EM.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_EW.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_HM.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_HW.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Weapon.unity3d", null, (obj)=>CallbackEndLoadPreload(null));

			LoadSetCache("Armor_M.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Armor_W.unity3d", null, (obj)=>CallbackEndLoadPreload(null));

			LoadSetCache(GlobalValue.g_DataBundleName, null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache(GlobalValue.g_DynamicDataBundleName, null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache(GlobalValue.g_EffectName, null, (obj)=>CallbackEndLoadPreload(null));
		}
		else
		{
			Global.LoadCounter.CurLoadCnt = 0;
			// Eight fixed calls follow; whichever effect branch runs adds one to the maximum and
			// one call, so the total is 9 and still equals the number of callbacks.
			Global.LoadCounter.LoadCntMax = 8;
			Global.LoadCounter.Complete = EndPreload;

			if( m_EffectAssetBunldeSetMode )
			{
				Global.LoadCounter.LoadCntMax++;
				LoadSetCache("Effect.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			}
			else
			{
				Global.LoadCounter.LoadCntMax++;
				LoadSetCache("CommonMaterialEffect.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			}

			LoadSetCache("Parts_DM.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_DW.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_EM.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_EW.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_HM.unity3d", null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache("Parts_HW.unity3d", null, (obj)=>CallbackEndLoadPreload(null));

			LoadSetCache(GlobalValue.g_DataBundleName, null, (obj)=>CallbackEndLoadPreload(null));
			LoadSetCache(GlobalValue.g_DynamicDataBundleName, null, (obj)=>CallbackEndLoadPreload(null));
		}
	}

	public void PreloadAssetBundleSetFromDungeonOrField( Action EndPreload )
	{
		// In set mode nothing is fetched here and EndPreload runs at once.
		if( m_AssetBundleSetMode )
		{
			if( EndPreload != null )
			{
				EndPreload();
			}
		}
		else
		{
			// Field에서 몬스터, NPC 등록이 하나라도 존재하지 않는 다면 리소스 로딩 X
			if( (Global.DataMgr.hashSetMon.Count == 0) && (Global.DataMgr.hashSetNPC.Count == 0) )
			{
				if( EndPreload != null )
				{
					EndPreload();
				}
				return;
			}

			// The field definition's Preload value picks what to fetch: 1 every monster model, 2
			// only Class 3 monsters, 3 every NPC model, anything else monsters and NPCs. Value 2
			// and the default fetch only when IsSystemMemory1G is set and otherwise finish at
			// once, as does a missing definition.
			SFieldDEF? V = Global.DataMgr.GetFieldDef( Global.SceneMgr.CurrentFieldID );
			if( V.HasValue )
			{
				switch( V.Value.Preload )
				{
				case 1:
					Global.LoadCounter.CurLoadCnt = 0;
					Global.LoadCounter.Complete = EndPreload;
					// The counter must equal the number of callbacks. A monster whose definition
					// is missing counts one completion at once, and with no monsters a single
					// completion ends the preload.
					Global.LoadCounter.LoadCntMax = Global.DataMgr.hashSetMon.Count;

					foreach( ushort MonDEF_ID in Global.DataMgr.hashSetMon )
					{
						SMonsterDEF? V_Mon = Global.DataMgr.GetMonsterDef( MonDEF_ID );
						if( V_Mon.HasValue )
						{
							// The monster's linked skill is preloaded as well; it does not count
							// toward LoadCntMax.
							Global.EffectMgr.PreloadSkill( V_Mon.Value.LinkSkillId );

							// The returned file name is the key LoadCache looks up in
							// m_DicAssetBundles.
							string Mon = Global.DataMgr.GetModelFileName( V_Mon.Value.ModelId, true );

							// A model already loaded answers inside this call, so the counter can
							// advance during the loop; Complete and LoadCntMax were set above for
							// that reason.
							LoadCache( Mon, CallbackFieldLoadPreload );
						}
						else
						{
							CallbackFieldLoadPreload(null);
						}
					}

					if( Global.DataMgr.hashSetMon.Count == 0 )
					{
						CallbackFieldLoadPreload(null);
					}
					break;
				case 2:
					// Only Class 3 monsters are loaded; each other monster counts a completion at
					// once. Example: five monsters with one of Class 3 give four immediate
					// completions and one after its load, reaching LoadCntMax 5.
					if( Global.GameMgr.m_Option.IsSystemMemory1G )
					{
						// 보스 몬스터만 프리로드
						Global.LoadCounter.CurLoadCnt = 0;
						Global.LoadCounter.Complete = EndPreload;
						Global.LoadCounter.LoadCntMax = Global.DataMgr.hashSetMon.Count;

						foreach( ushort MonDEF_ID in Global.DataMgr.hashSetMon )
						{
							SMonsterDEF? V_Mon = Global.DataMgr.GetMonsterDef( MonDEF_ID );
							if( V_Mon.Value.Class == 3 )
							{
								string Mon = Global.DataMgr.GetModelFileName( V_Mon.Value.ModelId, true );
								LoadCache( Mon, CallbackFieldLoadPreload );
							}
							else
							{
								CallbackFieldLoadPreload(null);
							}
						}

						if( Global.DataMgr.hashSetMon.Count == 0 )
						{
							CallbackFieldLoadPreload(null);
						}
					}
					else if( EndPreload != null )
					{
						EndPreload();
					}
					break;
				// NPC-only preload; the maximum is the NPC count, and an empty NPC set completes
				// through the single call below.
				case 3:
					// NPC 몬스터만 프리로드
					Global.LoadCounter.CurLoadCnt = 0;
					Global.LoadCounter.Complete = EndPreload;
					Global.LoadCounter.LoadCntMax = Global.DataMgr.hashSetNPC.Count;

					foreach( ushort NPC_ID in Global.DataMgr.hashSetNPC )
					{
						SNpcDEF? V_NPC = Global.DataMgr.GetNpcDef( NPC_ID );
						SNpcDEF NPCDEF = V_NPC.Value;
						string NPC = Global.DataMgr.GetModelFileName( NPCDEF.ModelId, true );
						LoadCache( NPC, CallbackFieldLoadPreload );
					}

					if( Global.DataMgr.hashSetNPC.Count == 0 )
					{
						CallbackFieldLoadPreload(null);
					}
					break;
				default:
					if( Global.GameMgr.m_Option.IsSystemMemory1G )
					{
						// NPC 몬스터 리소스 프리로드
						Global.LoadCounter.CurLoadCnt = 0;
						Global.LoadCounter.Complete = EndPreload;
						// The early return above leaves at least one of the two sets non-empty, so
						// the maximum is at least 1 and no extra completion is needed. Example:
						// six monsters and four NPCs give 10, reached after all ten LoadCache
						// callbacks.
						Global.LoadCounter.LoadCntMax = Global.DataMgr.hashSetMon.Count + Global.DataMgr.hashSetNPC.Count;

						foreach( ushort MonDEF_ID in Global.DataMgr.hashSetMon )
						{
							SMonsterDEF? V_Mon = Global.DataMgr.GetMonsterDef( MonDEF_ID );
							string Mon = Global.DataMgr.GetModelFileName( V_Mon.Value.ModelId, true );
							LoadCache( Mon, CallbackFieldLoadPreload );
						}

						foreach( ushort NPC_ID in Global.DataMgr.hashSetNPC )
						{
							SNpcDEF? V_NPC = Global.DataMgr.GetNpcDef( NPC_ID );
							SNpcDEF NPCDEF = V_NPC.Value;
							string NPC = Global.DataMgr.GetModelFileName( NPCDEF.ModelId, true );
							LoadCache( NPC, CallbackFieldLoadPreload );
						}
					}
					else if( EndPreload != null )
					{
						EndPreload();
					}
					break;
				}
			}
			else
			{
				// No definition for the current field: nothing is preloaded.
				if( EndPreload != null )
				{
					EndPreload();
				}
			}
		}
	}

	// Field 리젠 포인트 이외에 맵에 생성되는 몬스터 & NPC 로드하기
	private void LoadFieldRegenData( ushort FieldID )
	{
		// Loads the regen data of FieldID into DataMgr. In set mode this happens only outside
		// dungeons; otherwise the field's own file loads when one is named, and inside a dungeon
		// each file of the field's indun regen list loads too, with true as the second argument
		// instead of false.
		SFieldDEF? V = Global.DataMgr.GetFieldDef( FieldID );
		if( V.HasValue )
		{
			if( Global.AssetBundleMgr.m_AssetBundleSetMode )
			{
				// 던전이 아니라면
				if( Global.InDungeonMgr.IsInDun == false )
				{
					// Dynamic regen data of the previous field is cleared first so the two fields
					// do not mix.
					Global.DataMgr.ClearDyanmicAsset( EDATA_IN_ASSET_NAME.regendata );

					string RegenBytes = V.Value.RegenFileName;
					// Example: "Field01.bytes" becomes "Field01"; Replace removes every occurrence
					// of the text, not only a trailing one.
					RegenBytes = RegenBytes.Replace(".bytes", string.Empty);

					Global.DataMgr.LoadAssetDynamicRegendata( RegenBytes, false );
				}
			}
			else
			{
				Global.DataMgr.ClearDyanmicAsset( EDATA_IN_ASSET_NAME.regendata );

				string RegenBytes = V.Value.RegenFileName;
				// In this mode an empty or null file name skips the field's own load, while the
				// dungeon list below can still add data.
				if( string.IsNullOrEmpty( RegenBytes ) == false )
				{
					RegenBytes = RegenBytes.Replace(".bytes", string.Empty);
					Global.DataMgr.LoadAssetDynamicRegendata( RegenBytes, false );
				}

				if (Global.InDungeonMgr.IsInDun)
				{
					List<SIndunRegen> ListRegen = Global.DataMgr.GetIndunRegenList(FieldID);
					if (ListRegen != null)
					{
						for (int i = 0; i < ListRegen.Count; i++)
						{
							RegenBytes = ListRegen[i].RegenFileName.Replace(".bytes", string.Empty);
							Global.DataMgr.LoadAssetDynamicRegendata( RegenBytes, true );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// On a field change, works out which monster and NPC models the previous field used, loads the
	/// new field's regen data, and releases only the models the new field no longer needs, then
	/// drops sound, texture mark and equipment references. Example: models {1, 2, 3} before and {2,
	/// 4} after release 1 and 3, keep 2, and leave 4 to the next preload.
	/// </summary>
	public void ClearPreloadFromDungeonOrField( ushort FieldID )
	{
		if( m_AssetBundleSetMode )
		{
			return;
		}

		// Recomputes hashSetMon and hashSetNPC from the regen data still loaded, which is the
		// previous field's.
		Global.DataMgr.CalcRegenData();

		// 이전 맵에서 리소스 로드를 하지 않았다면 리젠 데이터만 갱신
		if( Global.DataMgr.hashSetMon.Count == 0 && Global.DataMgr.hashSetNPC.Count == 0 )
		{
			// Nothing was preloaded for the previous field, so nothing is released; only the regen
			// data and its sets are refreshed.
			LoadFieldRegenData(FieldID);
			Global.DataMgr.CalcRegenData();
			return;
		}

		// 이전 로직 리젠 ModelID를 받아오고
		Global.DataMgr.CalcRegenModelData();
		// Copies are taken because ClearCalcRegenData and ClearCalcRegenModelData below reset
		// DataMgr's own sets.
		HashSet<uint> BeforeMon = new HashSet<uint>(Global.DataMgr.hashSetModelMon);
		HashSet<uint> BeforeNPC = new HashSet<uint>(Global.DataMgr.hashSetModelNPC);

		// 이전 로직 리젠 계산에 대한 Data는 Clear해준다
		Global.DataMgr.ClearCalcRegenData();
		Global.DataMgr.ClearCalcRegenModelData();

		LoadFieldRegenData(FieldID);

		// ModelID를 재계산 해준다
		Global.DataMgr.CalcRegenData();
		// Both model sets now describe the new field.
		Global.DataMgr.CalcRegenModelData();

		// 이전 로직의 Resource에서 새로운 로직과 겹치는 Resource를 제외한다
		HashSet<uint>.Enumerator IEMon = Global.DataMgr.hashSetModelMon.GetEnumerator();
		// Removes from the old sets each model the new field still uses; the loop enumerates
		// DataMgr's set and edits the copy, so the enumeration stays valid.
		while( IEMon.MoveNext() )
		{
			if( BeforeMon.Contains( IEMon.Current ) )
			{
				BeforeMon.Remove( IEMon.Current );
			}
		}

		HashSet<uint>.Enumerator IENPC = Global.DataMgr.hashSetModelNPC.GetEnumerator();
		while( IENPC.MoveNext() )
		{
			if( BeforeNPC.Contains( IENPC.Current ) )
			{
				BeforeNPC.Remove( IENPC.Current );
			}
		}

		// Remove
		HashSet<uint>.Enumerator IEMon1 = BeforeMon.GetEnumerator();
		while( IEMon1.MoveNext() )
		{
			string Mon = Global.DataMgr.GetModelFileName( IEMon1.Current, true );
			// ReleaseCallbackAsync stops any async load of the bundle and drops its cached object.
			ReleaseCallbackAsync(Mon);
		}

		HashSet<uint>.Enumerator IENPC1 = BeforeNPC.GetEnumerator();
		while( IENPC1.MoveNext() )
		{
			string NPC = Global.DataMgr.GetModelFileName( IENPC1.Current, true );
			ReleaseCallbackAsync(NPC);
		}

		Global.DataMgr.ClearCalcRegenModelData();

		// Sound REF Remove
		ReleaseAllSoundREF();

		// Overall Texture REF Remove
		StopMarkTexture();

		// Equipment REF Remove
		ReleaseAllEquipmentREF();
	}

	// Preload
	private void CallbackEndLoadPreload( UnityEngine.Object res )
	{
		// Counts one completed preload request and shows the percentage on the login window when
		// it is open.
		Global.LoadCounter.CurLoadCnt++;

		CLoginWindow LoginWindow = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
		if( LoginWindow != null )
		{
			// Example: 3 of 12 gives 25, passed as the argument of the patch text's format string.
			LoginWindow.m_LabelInformation.text = string.Format( Global.DataMgr.GetPatchText(20000), (Global.LoadCounter.CurLoadCnt*100f/Global.LoadCounter.LoadCntMax) );
		}

		// The >= test together with Complete being cleared below means extra or late callbacks
		// past the maximum run Complete no more.
		if( Global.LoadCounter.CurLoadCnt >= Global.LoadCounter.LoadCntMax )
		{
			if( Global.LoadCounter.Complete != null )
			{
				Global.LoadCounter.Complete();
				// Cleared after it runs, so each preload finishes once; the next preload must set
				// it again.
				Global.LoadCounter.Complete = null;

				if( LoginWindow != null )
				{
					LoginWindow.m_LabelInformation.gameObject.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Field preload counterpart of CallbackEndLoadPreload without the login label; with LoadCntMax
	/// 0 the first call already finishes.
	/// </summary>
	private void CallbackFieldLoadPreload( UnityEngine.Object res )
	{
		Global.LoadCounter.CurLoadCnt++;

		if( Global.LoadCounter.CurLoadCnt >= Global.LoadCounter.LoadCntMax )
		{
			if( Global.LoadCounter.Complete != null )
			{
				Global.LoadCounter.Complete();
				Global.LoadCounter.Complete = null;
			}
		}
	}

	/// <summary>
	/// Async single-bundle loads still waiting or running.
	/// </summary>
	public int	GetAssetBundleTaskCallbackAsyncCount
	{
		get { return m_DicCallbackAsync.Count; }
	}

	/// <summary>
	/// Async in-set loads still tracked in m_DicCallbackSetAsync.
	/// </summary>
	public int	GetAssetBundleSetTaskCallbackCount
	{
		get { return m_DicCallbackSetAsync.Count; }
	}

	/// <summary>
	/// Registers a single bundle path: everything before the last slash becomes URL and the file
	/// name becomes the key. Example: "data/mon/Wolf.unity3d" gives URL "data/mon" and key
	/// "Wolf.unity3d". A path with no slash makes Substring(0, -1) throw, and registering the same
	/// file name twice throws in Dictionary.Add.
	/// </summary>
	public void AddBundle( string assetName, int Version )
	{
		// Version, base path, Object
		SAssetBundleRef RefCache;

		RefCache.Version = Version;
		// A new entry holds no object and no async load.
		RefCache.isLoadAsync = false;

		// 마지막 슬래시를 찾아서
		int idx = assetName.LastIndexOf("/");

		// 슬래시 이전 문자열만 잘라 URL 주소로 만들어준다
		RefCache.URL = assetName.Substring(0, idx);

		// Data 처리 안했으니 null
		RefCache.Obj = null;

		// Add for base
		string ext = Path.GetFileName( assetName );

		m_DicAssetBundles.Add(ext, RefCache );
	}

	/// <summary>
	/// Hands the bundle's main asset to the callback: at once when cached, by joining a download
	/// already running for the name, or by storing a waiter list and starting Co_Load. An
	/// unregistered name only logs an error, and the callback is not called.
	/// </summary>
	public void LoadCache( string assetName, Action<UnityEngine.Object> onLoadCacheComplete )
	{
		// Load For Download
		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			// 데이터까지 받은 경우라면 이전에 받아옴
			if( ABR.Obj != null )
			{
				// 데이터를 받아온 Assetbundle을 Callback을 통해 전달
				if( onLoadCacheComplete != null )
					onLoadCacheComplete(ABR.Obj);

				return;
			}
		}
		else
		{
			Debug.LogError("[PatchList.txt] check -> AssetBundle:" + assetName );
			return;
		}

		SAssetBundleTaskCallback TC;

		// 해당 Cache를 받기 시작했더라면
		if( m_DicCallback.TryGetValue( assetName, out TC ) )
		{
			// TC is a copy, but its callBacks list is the stored one, so this Add reaches the
			// waiting coroutine without writing TC back.
			TC.callBacks.Add(onLoadCacheComplete);
		}
		else
		{
			TC.task = null;
			TC.www = null;
			TC.callBacks = new List<Action<UnityEngine.Object>>();

			// 데이터를 받은 이후에 처리할 Callback
			TC.callBacks.Add(onLoadCacheComplete);

			// The entry is stored before the coroutine starts because Co_Load reads
			// m_DicCallback[assetName] when the download ends, and so later requests for the name
			// join this one.
			m_DicCallback.Add(assetName, TC);

			// 코루틴 실행
			StartCoroutine( Co_Load(assetName) );
		}
	}

	/// <summary>
	/// Downloads one single bundle, refreshes its material shaders, caches mainAsset and calls the
	/// waiters with it; on a download error each waiter gets null.
	/// </summary>
	IEnumerator Co_Load( string assetName )
	{
		// caches가 준비되기 까지 기다린다..
		while( !Caching.ready )
			yield return null;

		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			// Download File URL: "baseurl" + "/" + "assetName"
			string Path = string.Format("{0}/{1}", ABR.URL, assetName);

			WWW www;
			if( m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming )
			{
				www = new WWW(Path);
			}
			else
			{
				www = WWW.LoadFromCacheOrDownload( Path, ABR.Version );
			}

			// Polls once per frame until the request ends.
			while( !www.isDone )
			{
				yield return true;
			}

			// WWW에서 오류 체크
			if( www.error != null )
			{
				Debug.LogWarning(www.error);

				// 요청했던 CallBack에 처리
				List<Action<UnityEngine.Object>> callbacks = m_DicCallback[assetName].callBacks;
				for( int i=0; i<callbacks.Count; i++ )
				{
					callbacks[i]( null );
				}

				// Removing the entry lets a later LoadCache start a new download instead of
				// joining this failed one.
				m_DicCallback.Remove(assetName);
			}
			else
			{
				// material 찾아내기
				UnityEngine.Object[] materials = www.assetBundle.LoadAll(typeof(Material));

				// material을 찾았으면
				if (materials != null)
				{
					// material마다 shader refresh
					for (int i = 0; i < materials.Length; i++)
					{
						// Each material's shader is swapped for the one Shader.Find returns under
						// the same name, so the material uses a shader present in the running
						// player; names Shader.Find cannot resolve are logged and left unchanged.
						Material m = materials[i] as Material;

						// Materials의 Shader Name
						string shaderName = m.shader.name;

						Shader newShader = Shader.Find( shaderName );
						if ( newShader != null)
						{
							m.shader = newShader;
						}
						else
						{
							Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + m.name);
						}
					}
				}

				// The object is cached before the callbacks run, so a callback that asks for the
				// same name again is answered from the cache.
				ABR.Obj = www.assetBundle.mainAsset;
				m_DicAssetBundles[assetName] = ABR;

				// 요청했던 CallBack에 처리
				List<Action<UnityEngine.Object>> callbacks = m_DicCallback[assetName].callBacks;
				for( int i=0; i<callbacks.Count; i++ )
				{
					callbacks[i]( www.assetBundle.mainAsset );
				}

				// The entry goes only after the callbacks ran; callbacks added during the loop are
				// called too, since the loop rereads Count.
				m_DicCallback.Remove(assetName);

				// 현재 사용하지 않는 부분 언로드
				www.assetBundle.Unload(false);
			}

			// Unload(false) above released the bundle's data while leaving mainAsset loaded; the
			// WWW is disposed here on both branches.
			www.Dispose();
			www = null;
		}
		else
		{
			// Reached only if the registration was removed while the coroutine waited for the
			// cache, since LoadCache starts it only for a registered name.
			Debug.LogError("search not found:" + assetName );
		}
	}

	/// <summary>
	/// Async counterpart of LoadCache: loads the bundle's GameObject of the same base name through
	/// a Task queued in m_DicCallbackAsync. A cached object answers at once, and an unregistered
	/// name only logs.
	/// </summary>
	public void LoadCacheAsync( string assetName, Action<UnityEngine.Object> onLoadCacheAsyncComplete  )
	{
		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			if( ABR.Obj != null )
			{
				if( onLoadCacheAsyncComplete != null )
					onLoadCacheAsyncComplete(ABR.Obj);

				return;
			}
		}
		else
		{
			Debug.LogError("check AssetBundle:" + assetName );

			return;
		}

		// While a download for this name is finishing its in-bundle load, no Task is created: the
		// callback joins the existing entry, or a new entry with a null task is stored.
		if( ABR.isLoadAsync )
		{
			SAssetBundleTaskCallback TC;

			if( m_DicCallbackAsync.TryGetValue(assetName, out TC) )
			{
				TC.callBacks.Add(onLoadCacheAsyncComplete);
			}
			else
			{
				TC.task = null;
				TC.www = null;
				TC.callBacks = new List<Action<UnityEngine.Object>>();

				// 데이터를 받은 이후에 처리할 Callback
				TC.callBacks.Add(onLoadCacheAsyncComplete);

				m_DicCallbackAsync.Add(assetName, TC);
			}
		}
		else
		{
			SAssetBundleTaskCallback TC;

			if( m_DicCallbackAsync.TryGetValue(assetName, out TC) )
			{
				TC.callBacks.Add(onLoadCacheAsyncComplete);
			}
			else
			{
				bool FirstRun;
				// FirstRun is true only when no other async load is queued and is handed to the
				// Task constructor; tasks that are not running are started later by NextAsyncTask
				// or NextLoadCacheAsync.
				if( m_DicCallbackAsync.Count == 0 )		// 현재 비동기 전부다 종료된 경우
				{
					FirstRun = true;
				}
				else
				{
					FirstRun = false;
				}

				TC.task = new Task(assetName, Co_LoadAsync(assetName), FirstRun);
				// EventLoadCacheAsyncFinished removes the entry and starts the next waiting task;
				// the stop and release methods set Finished to null first so that chain does not
				// run for them.
				TC.task.Finished = EventLoadCacheAsyncFinished;

				TC.callBacks = new List<Action<UnityEngine.Object>>();

				// 데이터를 받은 이후에 처리할 Callback
				TC.callBacks.Add(onLoadCacheAsyncComplete);

				// for Stop... Remove
				TC.www = null;

				m_DicCallbackAsync.Add(assetName, TC);
			}
		}
	}

	/// <summary>
	/// Starts a queued task by hand: with null, the task of the first key in dictionary order;
	/// otherwise the task for assetName, logging the name when it has no entry.
	/// </summary>
	public void NextLoadCacheAsync( string assetName )	// null - All Async... assetName - async index work
	{
		SAssetBundleTaskCallback TC;
		if( assetName == null )
		{
			if( m_DicCallbackAsync.Count != 0 )
			{
				// Keys are copied to a list only to take the first one.
				List<string> List = m_DicCallbackAsync.Keys.ToList<string>();
				if( m_DicCallbackAsync.TryGetValue( List[0], out TC ) )
				{
					TC.task.Start();
				}
			}
		}
		else if( m_DicCallbackAsync.TryGetValue(assetName, out TC) )
		{
			TC.task.Start();
		}
		else
		{
			Debug.LogError("assetName: " + assetName );
		}
	}

	/// <summary>
	/// Finished handler for single-bundle tasks; the entry is removed whether or not the finish was
	/// manual, and then a waiting task is started.
	/// </summary>
	private void EventLoadCacheAsyncFinished(string assetName, bool manual)
	{
		SAssetBundleTaskCallback TC;

		if( m_DicCallbackAsync.TryGetValue( assetName, out TC ) )
		{
			if( manual )
			{
				m_DicCallbackAsync.Remove(assetName);
			}
			else
			{
				m_DicCallbackAsync.Remove(assetName);
			}
		}
		else
		{
			Debug.LogWarning("EventLoadCacheAsyncFinished... Key: " + assetName );
		}

		NextAsyncTask();
	}

	// 대기 중인 다음 Task를 실행한다
	private void NextAsyncTask( )
	{
		if( m_DicCallbackAsync.Count != 0 )
		{
			bool bNextAsyncTask = false;
			// This looks for the first entry whose task is not running and starts it. An entry
			// left with a null task, as LoadCacheAsync adds while isLoadAsync is set, is removed.
			// The loop then breaks before the enumerator moves again, and the search restarts by
			// recursion.
			Dictionary<string, SAssetBundleTaskCallback>.Enumerator IE = m_DicCallbackAsync.GetEnumerator();
			while( true )
			{
				if( IE.MoveNext() )
				{
					if( IE.Current.Value.task != null )
					{
						if( !IE.Current.Value.task.Running )
						{
							// Entries whose task is already running are passed over, so one task
							// not yet running is started per call.
							IE.Current.Value.task.Start();
							break;
						}
					}
					else
					{
						m_DicCallbackAsync.Remove( IE.Current.Key );

						bNextAsyncTask = true;

						break;
					}
				}
				else
				{
					break;
				}
			}

			if( bNextAsyncTask )
			{
				NextAsyncTask();
			}
		}
	}

	/// <summary>
	/// Cancels an async load for all its waiters: each callback is called with null and the list
	/// emptied. A running task is stopped, its WWW unloaded and disposed, isLoadAsync reset, the
	/// entry removed and the next task started; a task not yet running is just removed. An entry
	/// with a null task is left in place.
	/// </summary>
	public void StopCacheAsync( string assetName )
	{
		SAssetBundleTaskCallback TC;

		if( m_DicCallbackAsync.TryGetValue( assetName, out TC ) )
		{
			if( TC.task != null )
			{
				// 대기하는 CallBack에 대한 Call
				for( int i=0; i<TC.callBacks.Count; i++ )
				{
					TC.callBacks[i]( null );
				}
				TC.callBacks.Clear();

				if( TC.task.Running )
				{
					TC.task.Finished = null;
					TC.task.Stop();

					if( TC.www != null )
					{
						TC.www.assetBundle.Unload(false);
						TC.www.Dispose();
						TC.www = null;
					}

					SAssetBundleRef ABR = m_DicAssetBundles[assetName];
					if( ABR.isLoadAsync == true )
					{
						ABR.isLoadAsync = false;
						m_DicAssetBundles[assetName] = ABR;
					}

					// A running task that is stopped is removed at once, and the next waiting
					// task is started.
					TC.task = null;
					TC.callBacks = null;
					m_DicCallbackAsync.Remove( assetName );
					NextAsyncTask();

				}
				else
				{
					m_DicCallbackAsync.Remove( assetName );
				}
			}
		}
		else
		{
			Debug.LogWarning("Key: " + assetName );
		}
	}

	/// <summary>
	/// Withdraws one waiter without calling it; the load goes on while others remain and is
	/// cancelled only when the last callback is removed. Example: three callers, two withdraw, and
	/// the third still gets the object.
	/// </summary>
	public void StopCacheAsync( string assetName, Action<UnityEngine.Object> callback )
	{
		SAssetBundleTaskCallback TC;

		if( m_DicCallbackAsync.TryGetValue( assetName, out TC ) )
		{
			if( TC.task != null )
			{
				TC.callBacks.Remove( callback );

				if( TC.callBacks.Count == 0 )
				{
					SAssetBundleRef ABR = m_DicAssetBundles[assetName];

					// Only stopping a running task starts the next one; a waiting task is dropped
					// with its entry.
					if( TC.task.Running )
					{
						TC.task.Finished = null;
						TC.task.Stop();
						TC.task = null;

						if( TC.www != null )
						{
							TC.www.assetBundle.Unload(false);
							TC.www.Dispose();
							TC.www = null;
						}

						if( ABR.isLoadAsync == true )
						{
							ABR.isLoadAsync = false;
							m_DicAssetBundles[assetName] = ABR;
						}

						m_DicCallbackAsync.Remove( assetName );
						NextAsyncTask();
					}
					else
					{
						TC.task = null;

						if( TC.www != null )
						{
							TC.www.assetBundle.Unload(false);
							TC.www.Dispose();
							TC.www = null;
						}

						if( ABR.isLoadAsync == true )
						{
							ABR.isLoadAsync = false;
							m_DicAssetBundles[assetName] = ABR;
						}

						m_DicCallbackAsync.Remove( assetName );
					}
				}
			}
		}
	}

	/// <summary>
	/// Downloads a single bundle for its Task, then loads the GameObject named after the file from
	/// it asynchronously, refreshes its shaders, calls the waiters and caches the object.
	/// </summary>
	IEnumerator Co_LoadAsync( string assetName  )
	{
		// caches가 준비되기 까지 기다린다..
		while( !Caching.ready )
			yield return null;

		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			// Download File URL: "baseurl" + "/" + "assetName"
			string Path = string.Format("{0}/{1}", ABR.URL, assetName);

			WWW www;
			if( m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming )
			{
				www = new WWW(Path);
			}
			else
			{
				www = WWW.LoadFromCacheOrDownload( Path, ABR.Version );
			}

			while( !www.isDone )
			{
				yield return true;
			}

			// WWW에서 오류 체크
			if( www.error != null )
			{
				Debug.LogWarning(www.error);

				// On a download error each waiter gets null and the entry is removed here.
				List<Action<UnityEngine.Object>> callbacks = m_DicCallbackAsync[assetName].callBacks;
				for( int i=0; i<callbacks.Count; i++ )
				{
					callbacks[i]( null );
				}

				m_DicCallbackAsync.Remove(assetName);
			}
			else
			{
				// From here until the in-bundle load ends, isLoadAsync keeps LoadCacheAsync from
				// creating a second Task for the name.
				ABR.isLoadAsync = true;
				m_DicAssetBundles[assetName] = ABR;

				// Save
				SAssetBundleTaskCallback TC;
				bool bDicAsync = m_DicCallbackAsync.TryGetValue(assetName, out TC);
				if( bDicAsync )
				{
					// Stored in the entry so a stop or release during the in-bundle load can
					// unload and dispose it.
					TC.www = www;
					m_DicCallbackAsync[assetName] = TC;
				}

				// bundleName
				string inAssetName = System.IO.Path.GetFileNameWithoutExtension( assetName );
				// Example: "Wolf.unity3d" loads the GameObject named "Wolf" from the bundle.
				AssetBundleRequest ABRequest = www.assetBundle.LoadAsync( inAssetName, typeof(GameObject) );

				while( !ABRequest.isDone )
				{
					yield return ABRequest;
				}

				RecoverShader(ABRequest.asset as GameObject);

				if( bDicAsync )
				{
					// TC is the copy taken after the download; its callBacks list is the stored
					// one, so callbacks added during the in-bundle load are called too.
					List<Action<UnityEngine.Object>> callbacks = TC.callBacks;
					for( int i=0; i<callbacks.Count; i++ )
					{
						callbacks[i]( ABRequest.asset );
					}
					TC.www = null;
				}

				// The object is cached whether or not an entry was found above; removal of the
				// entry on success is left to EventLoadCacheAsyncFinished, the handler set on the
				// task's Finished.
				ABR.Obj = ABRequest.asset;
				ABR.isLoadAsync = false;
				m_DicAssetBundles[assetName] = ABR;

				// 현재 사용하지 않는 부분 언로드
				www.assetBundle.Unload(false);
			}

			www.Dispose();
			www = null;

		}
		else
		{
			Debug.LogError("search not found:" + assetName );
		}
	}

	// Level Change - ASync
	public void LoadCacheScene( String sceneName, Action<float> onLoadProgress, Action<bool> OnLoadCacheLevel )
	{
		// Progress goes to onLoadProgress each frame of the download and the outcome to
		// OnLoadCacheLevel.
		StartCoroutine( Co_LoadScene(sceneName, onLoadProgress, OnLoadCacheLevel) );
	}

	IEnumerator Co_LoadScene( String assetName, Action<float> onLoadProgress, Action<bool> OnLoadCacheLevel )
	{
		// caches가 준비되기 까지 기다린다..
		while( !Caching.ready )
		{
			Debug.Log("Waiting... Caching.ready");
			yield return null;
		}

		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			// Download File URL: "baseurl" + "/" + "assetName"
			string Path = string.Format("{0}/{1}", ABR.URL, assetName);

			WWW www;
			if( m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming )
			{
				www = new WWW(Path);
			}
			else
			{
				www = WWW.LoadFromCacheOrDownload( Path, ABR.Version );
			}

			while( !www.isDone )
			{
				if( onLoadProgress != null )
				{
					onLoadProgress( www.progress );
				}

				yield return true;
			}

			// WWW에서 오류 체크
			if( www.error != null )
			{
				Debug.Log(www.error);

				// A download error reports false; OnLoadCacheLevel is called without a null check,
				// so a callback must be given.
				OnLoadCacheLevel(false);
			}
			else
			{
				// LoadAll loads every asset of the bundle; OnLoadCacheLevel(true) then runs while
				// the bundle is still open and Unload(false) follows right after, so work that
				// needs the bundle has to happen inside that callback.
				www.assetBundle.LoadAll();

				// 이벤트 전달 - 완료
				OnLoadCacheLevel(true);

				www.assetBundle.Unload(false);
			}

			www.Dispose();
			www = null;
		}
		else
		{
			// An unregistered name reports true, so the caller goes on as if the load had
			// succeeded.
			OnLoadCacheLevel(true);
			Debug.LogError("search not found:" + assetName );
		}
	}

	/// <summary>
	/// Gathers the materials of every Renderer under GO and points each at the shader Shader.Find
	/// returns for the same shader name, so the loaded object renders with shaders of the running
	/// player; unresolved names are logged and kept.
	/// </summary>
	public void RecoverShader(GameObject GO)
	{
		// A null object, such as a loaded asset that is not a GameObject and so fails the as-cast,
		// is logged and skipped.
		if( GO == null )
		{
			Debug.LogError("GO == null");
			return;
		}

		Find<Renderer>(GO.transform);

		Dictionary<string, Material>.Enumerator End = m_DicView.GetEnumerator();
		while( End.MoveNext() )
		{
			// Materials의 Shader Name
			string shaderName = End.Current.Value.shader.name;

			Shader newShader = Shader.Find( shaderName );
			if( newShader != null )
			{
				End.Current.Value.shader = newShader;
			}
			else
			{
				Debug.LogWarning(string.Format("unable to refresh shader: {0} in material {1}", shaderName, End.Current.Value.name) );
			}
		}

		// Emptied so the next call starts with no materials from this object.
		m_DicView.Clear();
	}

	// Gathers the materials of every T renderer under Trans into m_DicView, one per material name.
	void Find<T>(Transform Trans) where T : Renderer
	{
		T Comp = Trans.GetComponent<T>();
		if( Comp != null )
		{
			foreach( Material Mat in Comp.sharedMaterials )
			{
				if( Mat != null )
					m_DicView[Mat.name] = Mat;
			}
		}

		for( int i = 0; i < Trans.childCount; ++i )
			Find<T>(Trans.GetChild(i));
	}

	/// <summary>
	/// Fully releases a single bundle: stops and drops its async task and WWW, discards waiting
	/// callbacks without calling them, removes the entry, and clears the cached object so the next
	/// request downloads again. An unregistered name logs an error.
	/// </summary>
	public void ReleaseCallbackAsync( string assetName )
	{
		// Task, CallBack 제거
		SAssetBundleTaskCallback TC;
		bool bNextAsyncTask = false;
		if( m_DicCallbackAsync.TryGetValue(assetName, out TC) )
		{
			if( TC.task != null )
			{
				// Running is read before Stop; only when the released task was running is the next
				// waiting task started.
				bNextAsyncTask = TC.task.Running;
				TC.task.Finished = null;
				TC.task.Stop();
				TC.task = null;
			}

			if( TC.www != null )
			{
				TC.www.assetBundle.Unload(false);
				TC.www.Dispose();
				TC.www = null;
			}

			if( TC.callBacks != null )
			{
				TC.callBacks.Clear();
				TC.callBacks = null;
			}

			m_DicCallbackAsync.Remove(assetName);

			if( bNextAsyncTask )
			{
				NextAsyncTask();
			}
		}

		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			if( ABR.Obj != null || ABR.isLoadAsync )
			{
				ABR.Obj = null;
				ABR.isLoadAsync = false;
				m_DicAssetBundles[assetName] = ABR;
			}
		}
		else
		{
			Debug.LogError("Unload... Search not Found... Key:" + assetName );
			return;
		}
	}

	/// <summary>
	/// Cancels each async single-bundle load without calling its callbacks, then clears the cached
	/// object and isLoadAsync of every registered bundle.
	/// </summary>
	public void ReleaseCallbackAsyncAll( )
	{
		Dictionary<string, SAssetBundleTaskCallback>.Enumerator IE = m_DicCallbackAsync.GetEnumerator();
		while( IE.MoveNext() )
		{
			// Only the objects inside TC are stopped and disposed; TC is not written back, since
			// the whole dictionary is cleared after the loop, so the dictionary is not changed
			// during enumeration.
			SAssetBundleTaskCallback TC = m_DicCallbackAsync[IE.Current.Key];
			if( TC.task != null )
			{
				TC.task.Finished = null;
				TC.task.Stop();
				TC.task = null;
			}

			if( TC.www != null )
			{
				TC.www.assetBundle.Unload(false);
				TC.www.Dispose();
				TC.www = null;
			}

			if( TC.callBacks != null )
			{
				TC.callBacks.Clear();
				TC.callBacks = null;
			}
		}

		m_DicCallbackAsync.Clear();

		// A copy is enumerated, because writing a value back to an existing key counts as a change
		// of the Dictionary in some runtimes and would throw on the next MoveNext.
		Dictionary<string, SAssetBundleRef>.Enumerator IE0 = new Dictionary<string, SAssetBundleRef>(m_DicAssetBundles).GetEnumerator();
		while( IE0.MoveNext() )
		{
			if( IE0.Current.Value.Obj != null || IE0.Current.Value.isLoadAsync )
			{
				SAssetBundleRef ABR = IE0.Current.Value;
				ABR.Obj = null;
				ABR.isLoadAsync = false;
				m_DicAssetBundles[IE0.Current.Key] = ABR;
			}
		}
	}

	#region _AssetBundleSet_

	/// <summary>
	/// Registers a set bundle with the same path split as AddBundle, so the same slash and
	/// duplicate rules apply; inAssets starts empty here.
	/// </summary>
	public void AddBundleSet( string assetName, int Version )
	{
		// Version, base path, Object
		SAssetBundleSet RefCache;

		RefCache.Version = Version;

		// 마지막 슬래시를 찾아서
		int idx = assetName.LastIndexOf("/");

		// 슬래시 이전 문자열만 잘라 URL 주소로 만들어준다
		RefCache.URL = assetName.Substring(0, idx);

		// Data 처리 안했으니 null
		RefCache.assetBundle = null;

		RefCache.inAssets = new Dictionary<string, UnityEngine.Object>();

		string ext = Path.GetFileName( assetName );
		m_DicAssetBundleSets.Add(ext, RefCache );
	}

	/// <summary>
	/// Serves an asset from a set bundle. If the bundle is not open, a named request is queued and
	/// the first queued one starts Co_LoadSet, while an unnamed request starts Co_LoadSet with the
	/// caller's callback. If the bundle is open, an unnamed request gets null, a cached name is
	/// returned, and other names are loaded synchronously and cached.
	/// </summary>
	public void LoadSetCache( string bundleName, string inAssetName, Action<UnityEngine.Object> onLoadCacheComplete )
	{
		SAssetBundleSet ABS;
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			if( ABS.assetBundle == null )
			{
				// 번들 로딩 중에 들어온 요청은 로딩이 끝난 뒤에 처리한다
				if( String.IsNullOrEmpty(inAssetName) == false )
				{
					if( m_DicPreloadAssetBundleSet.ContainsKey( bundleName ) )
					{
						SAssetBundleSetAsync SetA;
						SetA.inAssetName = inAssetName;
						SetA.callback = onLoadCacheComplete;
						m_DicPreloadAssetBundleSet[bundleName].Add( SetA );
					}
					else
					{
						SAssetBundleSetAsync SetA;
						SetA.inAssetName = inAssetName;
						SetA.callback = onLoadCacheComplete;

						List<SAssetBundleSetAsync> List = new List<SAssetBundleSetAsync>();
						List.Add(SetA);

						m_DicPreloadAssetBundleSet.Add( bundleName, List );

						// Bundle Load Start
						StartCoroutine( Co_LoadSet(bundleName, delegate(UnityEngine.Object obj)
						{
							// The queue is taken and its key removed before the replay. If the
							// download failed the bundle is still null, so the replayed requests
							// queue again and the first of them starts a new Co_LoadSet; on
							// success each replay is served from the open bundle.
							List<SAssetBundleSetAsync> BundleList = m_DicPreloadAssetBundleSet[bundleName];
							m_DicPreloadAssetBundleSet.Remove(bundleName);

							for( int i=0; i<BundleList.Count; i++ )
							{
								LoadSetCache( bundleName, BundleList[i].inAssetName, BundleList[i].callback );
							}
							return;
						}) );
					}
				}
				else
				{
					StartCoroutine( Co_LoadSet(bundleName, onLoadCacheComplete) );
				}

				return;
			}
			else
			{
				if( String.IsNullOrEmpty(inAssetName) )
				{
					if( onLoadCacheComplete != null )
					{
						onLoadCacheComplete(null);
					}
					return;
				}

				UnityEngine.Object res;
				if( ABS.inAssets.TryGetValue(inAssetName, out res) )
				{
					if( onLoadCacheComplete != null )
					{
						onLoadCacheComplete(res);
					}
				}
				else
				{
					// Synchronous load by name, of any type; a missing asset logs a warning and
					// answers null without caching anything.
					res = ABS.assetBundle.Load( inAssetName );
					if( res == null )
					{
						Debug.LogWarning( string.Format("res==null bundleName:{0} inAssetName:{1}", bundleName, inAssetName) );

						if( onLoadCacheComplete != null )
						{
							onLoadCacheComplete(null);
						}
						return;
					}

					// inAssets is a reference held by the struct copy, so adding to it reaches the
					// stored set without writing ABS back.
					ABS.inAssets.Add( inAssetName, res );

					if( onLoadCacheComplete != null )
					{
						onLoadCacheComplete(res);
					}
				}
			}
		}
		else
		{
			Debug.LogError("First... PatchSystem -> AssetBundleManager.AddBundleSet() " + bundleName );
		}
	}

	// Bundle 전체 Cache
	IEnumerator Co_LoadSet( string bundleName, Action<UnityEngine.Object> onLoadCacheAssetBundle )
	{
		// caches가 준비되기 까지 기다린다..
		while( !Caching.ready )
			yield return null;

		// Downloads a set bundle and keeps the AssetBundle open in the registry; the callback gets
		// null on success and on a download error alike, so the outcome must be read from
		// assetBundle rather than from the argument.
		SAssetBundleSet ABS;
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			// Download File URL: "baseurl" + "/" + "assetName"
			string Path = string.Format("{0}/{1}", ABS.URL, bundleName);

			WWW www;

			// DEVELOPMENT - LOCAL RESOURCE
			if( m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming )
			{
				www = new WWW(Path);
			}
			else
			{
				www = WWW.LoadFromCacheOrDownload( Path, ABS.Version );
			}

			while( !www.isDone )
			{
				yield return true;
			}

			// WWW에서 오류 체크
			if( www.error != null )
			{
				Debug.Log(www.error);

				if( onLoadCacheAssetBundle != null )
				{
					onLoadCacheAssetBundle(null);
				}
			}
			else
			{
				// Stored without Unload, so the set loaders can take further assets from it by
				// name until UnloadBundleSet, RemoveBundleSet or UnloadAllBundleSet unloads it.
				ABS.assetBundle = www.assetBundle;
				m_DicAssetBundleSets[bundleName] = ABS;

				if( onLoadCacheAssetBundle != null )
				{
					onLoadCacheAssetBundle(null);
				}
			}

			www.Dispose();
			www = null;
		}
		else
		{
			// An unregistered set only logs; the callback is not called.
			Debug.LogError("search not found:" + bundleName );
		}
	}

	/// <summary>
	/// Async counterpart of LoadSetCache: bundle download and queueing work the same, but once the
	/// bundle is open an uncached asset loads through a Task per inner name in
	/// m_DicCallbackSetAsync, and later requests for that name join its callback list.
	/// </summary>
	public void LoadSetCacheAsync( string bundleName, string inAssetName, Action<UnityEngine.Object> onLoadCacheAsyncComplete )
	{
		SAssetBundleSet ABS;
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			if( ABS.assetBundle == null )
			{
				if( String.IsNullOrEmpty(inAssetName) == false )
				{
					if( m_DicPreloadAssetBundleSet.ContainsKey( bundleName ) )
					{
						SAssetBundleSetAsync SetA;
						SetA.inAssetName = inAssetName;
						SetA.callback = onLoadCacheAsyncComplete;
						m_DicPreloadAssetBundleSet[bundleName].Add( SetA );
					}
					else
					{
						SAssetBundleSetAsync SetA;
						SetA.inAssetName = inAssetName;
						SetA.callback = onLoadCacheAsyncComplete;

						List<SAssetBundleSetAsync> List = new List<SAssetBundleSetAsync>();
						List.Add(SetA);

						m_DicPreloadAssetBundleSet.Add( bundleName, List );

						StartCoroutine( Co_LoadSet(bundleName, delegate(UnityEngine.Object obj)
						{
							List<SAssetBundleSetAsync> BundleList = m_DicPreloadAssetBundleSet[bundleName];
							m_DicPreloadAssetBundleSet.Remove(bundleName);

							for( int i=0; i<BundleList.Count; i++ )
							{
								Debug.Log( string.Format("{0} {1}", bundleName, BundleList[i].inAssetName ) );
								LoadSetCacheAsync( bundleName, BundleList[i].inAssetName, BundleList[i].callback );
							}
						}) );
					}
				}
				else
				{
					StartCoroutine( Co_LoadSet(bundleName, onLoadCacheAsyncComplete) );
				}
			}
			else
			{
				if( String.IsNullOrEmpty(inAssetName) )
				{
					if( onLoadCacheAsyncComplete != null )
					{
						onLoadCacheAsyncComplete(null);
					}
					return;
				}

				UnityEngine.Object res;

				// 캐슁 처리한 오브젝트가 존재하다면
				if( ABS.inAssets.TryGetValue(inAssetName, out res) )
				{
					if( onLoadCacheAsyncComplete != null )
					{
						onLoadCacheAsyncComplete(res);
					}
				}
				else
				{
					SAssetBundleTaskCallback TC;
					// The entry is keyed by inner asset name alone, so requests for the same name
					// join one task whatever bundle they name.
					if( m_DicCallbackSetAsync.TryGetValue(inAssetName, out TC) )
					{
						// Task가 있는데 CallBacks가 없는 경우
						if( TC.callBacks == null )
						{
							// The list can be null when StopCacheSetAsync with a callback emptied
							// it but left the entry.
							TC.callBacks = new List<Action<UnityEngine.Object>>();
						}

						TC.callBacks.Add( onLoadCacheAsyncComplete );
					}
					else
					{
						// Unlike the single-bundle queue, true is passed as the Task's third
						// argument for each in-set load, whatever else is queued.
						TC.task = new Task(inAssetName, Co_LoadSetInAssetAsync(bundleName, inAssetName, ABS.assetBundle), true);
						TC.task.Finished = EventLoadSetCacheAsyncFinished;

						TC.callBacks = new List<Action<UnityEngine.Object>>();

						// 데이터를 받은 이후에 처리할 Callback
						TC.callBacks.Add(onLoadCacheAsyncComplete);

						m_DicCallbackSetAsync.Add(inAssetName, TC);
					}
				}
			}
		}
		else
		{
			Debug.LogError("First... PatchSystem -> AssetBundleManager.AddBundleSet() bundleName:" + bundleName );
		}
	}

	/// <summary>
	/// Loads one GameObject from an open set bundle, refreshes its shaders, calls the waiters and
	/// caches it in the set's inAssets.
	/// </summary>
	IEnumerator Co_LoadSetInAssetAsync( string bundleName, string inAssetName, AssetBundle AB )
	{
		AssetBundleRequest ABRequest = AB.LoadAsync( inAssetName, typeof(GameObject) );
		while( !ABRequest.isDone )
		{
			yield return ABRequest;
		}

		RecoverShader(ABRequest.asset as GameObject);

		// The list is read from the dictionary after the load ends, so waiters that joined
		// meanwhile are included.
		List<Action<UnityEngine.Object>> callbacks = m_DicCallbackSetAsync[inAssetName].callBacks;
		for( int i=0; i<callbacks.Count; i++ )
		{
			callbacks[i]( ABRequest.asset );
		}

		// The indexer returns a struct copy, but its inAssets is the stored dictionary, so this
		// assignment reaches the registry; the indexer also replaces an existing value where Add
		// would throw.
		m_DicAssetBundleSets[bundleName].inAssets[inAssetName] = ABRequest.asset;
	}

	// 비동기 종료에 대한 처리
	private void EventLoadSetCacheAsyncFinished(string inAssetName, bool manual)
	{
		// Finished handler for in-set tasks: a manual finish calls each waiter with null and drops
		// the list; either way the entry is removed.
		SAssetBundleTaskCallback TC;

		if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
		{
			// 수동 처리라면 Task를 종료하면서 null을 Call해줌
			if( manual )
			{
				for( int i=0; i<TC.callBacks.Count; i++ )
				{
					TC.callBacks[i]( null );
				}
				TC.callBacks.Clear();
				TC.callBacks = null;
			}

			TC.task = null;
			m_DicCallbackSetAsync.Remove(inAssetName);
		}
		else
		{
			Debug.LogWarning("Key: " + inAssetName );
		}
	}

	/// <summary>
	/// Cancels an in-set load and drops its waiters without calling them; an entry whose task is
	/// already null is left in place.
	/// </summary>
	public void StopCacheSetAsync( string inAssetName )
	{
		Debug.Log( string.Format("StopCacheSetAsync: bundleName:{0}", inAssetName) );

		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
		{
			if( TC.task != null )
			{
				TC.task.Finished = null;
				TC.task.Stop();
				TC.task = null;
				TC.callBacks.Clear();
				TC.callBacks = null;

				// Remove
				m_DicCallbackSetAsync.Remove( inAssetName );
			}
		}
		else
		{
			Debug.LogWarning("Key: " + inAssetName );
		}
	}

	/// <summary>
	/// Withdraws one waiter; when none remain the task is stopped and the list set to null, while
	/// the entry and its Finished handler stay and a later request for the name rebuilds the list.
	/// </summary>
	public void StopCacheSetAsync( string inAssetName, Action<UnityEngine.Object> callback )
	{
		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue( inAssetName, out TC ) )
		{
			if( TC.task != null )
			{
				TC.callBacks.Remove( callback );

				if( TC.callBacks.Count == 0 )
				{
					TC.task.Stop();
					TC.callBacks = null;
				}
			}
		}
	}

	/// <summary>
	/// Cancels any in-set load of assetName and drops its cached object from bundleName's inAssets;
	/// the bundle itself stays open. A set that is not open or not registered logs an error.
	/// </summary>
	public void ReleaseBundleSet( string bundleName, string assetName )
	{
		// Task, CallBack 제거
		SAssetBundleTaskCallback TC;
		if( m_DicCallbackSetAsync.TryGetValue(assetName, out TC) )
		{
			if( TC.task != null )
			{
				TC.task.Finished = null;
				TC.task.Stop();
				TC.task = null;
			}

			if( TC.callBacks != null )
			{
				TC.callBacks.Clear();
				TC.callBacks = null;
			}

			m_DicCallbackSetAsync.Remove(assetName);
		}

		SAssetBundleSet ABS;
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			if( ABS.assetBundle != null )
			{
				// 캐슁에 존재하는 Obj 제거
				UnityEngine.Object Obj;
				if( ABS.inAssets.TryGetValue(assetName, out Obj) )
				{
					if( Obj != null )
					{
						ABS.inAssets.Remove(assetName);
					}
				}
			}
			else
			{
				Debug.LogError( string.Format("Unload... assetBundle == null bundleName:{0} assetName:{1}", bundleName, assetName ) );

				return;
			}
		}
		else
		{
			Debug.LogError( string.Format("Unload... Search not Found... bundleName:{0} assetName:{1}", bundleName, assetName ) );

			return;
		}
	}

	/// <summary>
	/// Drops only the cached object; registration, pending loads and isLoadAsync are untouched, so
	/// the next LoadCache downloads the bundle again.
	/// </summary>
	public void UnloadBundle( string AssetName )
	{
		SAssetBundleRef ABR;
		if( m_DicAssetBundles.TryGetValue(AssetName, out ABR) )
		{
			if( ABR.Obj != null )
			{
				ABR.Obj = null;
				m_DicAssetBundles[AssetName] = ABR;
			}
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Forgets the registration; afterwards the loaders log an error for this name until it is
	/// added again.
	/// </summary>
	public void RemoveBundle( string AssetName )
	{
		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(AssetName, out ABR) )
		{
			m_DicAssetBundles.Remove(AssetName);
		}
	}

	/// <summary>
	/// Unloads the set's bundle, empties its cache and forgets the registration;
	/// unloadAllLoadedObjects goes to AssetBundle.Unload, where true also destroys objects already
	/// loaded from it.
	/// </summary>
	public void RemoveBundleSet( string bundleName, bool unloadAllLoadedObjects )
	{
		SAssetBundleSet ABS;

		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			if( ABS.assetBundle != null )
			{
				ABS.assetBundle.Unload( unloadAllLoadedObjects );
				ABS.assetBundle = null;
			}

			ABS.inAssets.Clear();

			m_DicAssetBundleSets.Remove(bundleName);
		}
	}

	/// <summary>
	/// Same unload as RemoveBundleSet, but the entry is written back so the set can be downloaded
	/// again on request.
	/// </summary>
	public void UnloadBundleSet( string bundleName, bool unloadAllLoadedObjects )
	{
		SAssetBundleSet ABS;

		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			if( ABS.assetBundle != null)
			{
				ABS.assetBundle.Unload( unloadAllLoadedObjects );

				ABS.assetBundle = null;
			}

			ABS.inAssets.Clear();

			// Saving Data
			m_DicAssetBundleSets[bundleName] = ABS;
		}
	}

	/// <summary>
	/// Drops one cached object from a set; the bundle stays open and the next request loads the
	/// asset again.
	/// </summary>
	public void UnloadBundleSet( string bundleName, string inAssetName )
	{
		SAssetBundleSet ABS;

		// 캐슁에 bundleName이 존재하고 inAssets에 해당 assetName이 존재한다면
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) && (ABS.inAssets != null) )
		{
			UnityEngine.Object Obj;
			if( ABS.inAssets.TryGetValue(inAssetName, out Obj) )
			{
				if( Obj != null )
				{
					ABS.inAssets.Remove(inAssetName);
				}
			}
		}
	}

	/// <summary>
	/// Empties a set's object cache while its bundle stays open.
	/// </summary>
	public void UnloadBundleSetInAsset( string bundleName )
	{
		SAssetBundleSet ABS;

		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) && (ABS.inAssets != null) )
		{
			ABS.inAssets.Clear();
		}
	}

	public void UnloadAllBundleSet()
	{
		// Keys are copied to a list because values are written back inside the loop. Unload(false)
		// keeps objects already handed out alive; sets whose bundle is not open are skipped with
		// their cache unchanged.
		foreach( String key in m_DicAssetBundleSets.Keys.ToList<string>() )
		{
			SAssetBundleSet ABS;
			if( m_DicAssetBundleSets.TryGetValue(key, out ABS) )
				if( ABS.assetBundle != null )
				{
					ABS.assetBundle.Unload(false);
					ABS.assetBundle = null;
					ABS.inAssets.Clear();	// Cache Remove...

					m_DicAssetBundleSets[key] = ABS;
				}
		}
	}

	#endregion

	#region _Test_

	/// <summary>
	/// LoadCache variant that loads the object named after the file with the given type instead of
	/// mainAsset, and answers an unregistered name with null. It shares m_DicCallback with
	/// LoadCache, so a request that joins a download already started by the other method gets that
	/// method's kind of result.
	/// </summary>
	public void LoadCacheType( string assetName, System.Type type, Action<UnityEngine.Object> onLoadCacheComplete )
	{
		// Load For Download
		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			// 데이터까지 받은 경우라면 이전에 받아옴
			if( ABR.Obj != null )
			{
				if( onLoadCacheComplete != null )
					onLoadCacheComplete(ABR.Obj);

				return;
			}
		}
		else
		{
			Debug.LogError("[PatchList.txt] check -> AssetBundle:" + assetName );
			if( onLoadCacheComplete != null )
			{
				onLoadCacheComplete(null);
			}
			return;
		}

		SAssetBundleTaskCallback TC;

		// 해당 Cache를 받기 시작했더라면
		if( m_DicCallback.TryGetValue( assetName, out TC ) )
		{
			TC.callBacks.Add(onLoadCacheComplete);
		}
		else
		{
			TC.task = null;
			TC.www = null;
			TC.callBacks = new List<Action<UnityEngine.Object>>();

			// 데이터를 받은 이후에 처리할 Callback
			TC.callBacks.Add(onLoadCacheComplete);

			m_DicCallback.Add(assetName, TC);

			// 코루틴 실행
			StartCoroutine( Co_LoadType(assetName, type) );
		}
	}

	IEnumerator Co_LoadType( string assetName, System.Type type )
	{
		// caches가 준비되기 까지 기다린다..
		while( !Caching.ready )
			yield return null;

		SAssetBundleRef ABR;

		if( m_DicAssetBundles.TryGetValue(assetName, out ABR) )
		{
			// Download File URL: "baseurl" + "/" + "assetName"
			string Path = string.Format("{0}/{1}", ABR.URL, assetName);

			WWW www;
			if( m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming )
			{
				www = new WWW(Path);
			}
			else
			{
				www = WWW.LoadFromCacheOrDownload( Path, ABR.Version );
			}

			while( !www.isDone )
			{
				yield return true;
			}

			// WWW에서 오류 체크
			if( www.error != null )
			{
				Debug.LogWarning(www.error);

				// 요청했던 CallBack에 처리
				List<Action<UnityEngine.Object>> callbacks = m_DicCallback[assetName].callBacks;
				for( int i=0; i<callbacks.Count; i++ )
				{
					callbacks[i]( null );
				}

				m_DicCallback.Remove(assetName);
			}
			else
			{
				string inAssetName = System.IO.Path.GetFileNameWithoutExtension( assetName );

				// Example: "Wolf.unity3d" with typeof(Texture2D) loads the Texture2D named "Wolf";
				// if there is none, Obj and each callback get null. No shader refresh is done on
				// this path.
				ABR.Obj = www.assetBundle.Load(inAssetName, type);

				// 요청했던 CallBack에 처리
				List<Action<UnityEngine.Object>> callbacks = m_DicCallback[assetName].callBacks;
				for( int i=0; i<callbacks.Count; i++ )
				{
					callbacks[i]( ABR.Obj );
				}

				m_DicCallback.Remove(assetName);

				// Obj is written back only after the callbacks and the removal, so a request for
				// this name made inside a callback finds Obj still null and the entry present,
				// joins the list, and is called in this same pass because the loop rereads Count.
				m_DicAssetBundles[assetName] = ABR;

				// 현재 사용하지 않는 부분 언로드
				www.assetBundle.Unload(false);
			}

			www.Dispose();
			www = null;
		}
		else
		{
			Debug.LogError("search not found:" + assetName );
		}
	}

	/// <summary>
	/// LoadSetCache variant that loads named assets with the given type and downloads through
	/// Co_LoadSetType.
	/// </summary>
	public void LoadSetType( string bundleName, string inAssetName, System.Type type, Action<UnityEngine.Object> onLoadCacheComplete  )
	{
		SAssetBundleSet ABS;
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			if( ABS.assetBundle == null )
			{
				// 번들 로딩 중에 들어온 요청은 로딩이 끝난 뒤에 처리한다
				if( String.IsNullOrEmpty(inAssetName) == false )
				{
					if( m_DicPreloadAssetBundleSet.ContainsKey( bundleName ) )
					{
						SAssetBundleSetAsync SetA;
						SetA.inAssetName = inAssetName;
						SetA.callback = onLoadCacheComplete;
						m_DicPreloadAssetBundleSet[bundleName].Add( SetA );
					}
					else
					{
						SAssetBundleSetAsync SetA;
						SetA.inAssetName = inAssetName;
						SetA.callback = onLoadCacheComplete;

						List<SAssetBundleSetAsync> List = new List<SAssetBundleSetAsync>();
						List.Add(SetA);

						m_DicPreloadAssetBundleSet.Add( bundleName, List );

						// Bundle Load Start
						StartCoroutine( Co_LoadSetType(bundleName, delegate(UnityEngine.Object obj)
						{
							List<SAssetBundleSetAsync> BundleList = m_DicPreloadAssetBundleSet[bundleName];
							m_DicPreloadAssetBundleSet.Remove(bundleName);

							for( int i=0; i<BundleList.Count; i++ )
							{
								// The replay uses the type captured by the request that started
								// the download, so a queued request that asked for another type is
								// served with the first one.
								LoadSetType( bundleName, BundleList[i].inAssetName, type, BundleList[i].callback );
							}
							return;
						}) );
					}
				}
				else
				{
					StartCoroutine( Co_LoadSetType(bundleName, onLoadCacheComplete) );
				}

				return;
			}
			else
			{
				if( String.IsNullOrEmpty(inAssetName) )
				{
					if( onLoadCacheComplete != null )
					{
						onLoadCacheComplete(null);
					}
					return;
				}

				UnityEngine.Object res;
				if( ABS.inAssets.TryGetValue(inAssetName, out res) )
				{
					if( onLoadCacheComplete != null )
					{
						onLoadCacheComplete(res);
					}
				}
				else
				{
					res = ABS.assetBundle.Load( inAssetName, type );
					if( res == null )
					{
						Debug.LogError( string.Format("res==null bundleName:{0} inAssetName:{1}", bundleName, inAssetName) );

						if( onLoadCacheComplete != null )
						{
							onLoadCacheComplete(null);
						}
						return;
					}

					ABS.inAssets.Add( inAssetName, res );

					if( onLoadCacheComplete != null )
					{
						onLoadCacheComplete(res);
					}
				}
			}
		}
		else
		{
			Debug.LogError("First... PatchSystem -> AssetBundleManager.AddBundleSet() " + bundleName );
		}
	}

	// Bundle 전체 Cache
	private IEnumerator Co_LoadSetType( string bundleName, Action<UnityEngine.Object> onLoadCacheAssetBundle )
	{
		// caches가 준비되기 까지 기다린다..
		while( !Caching.ready )
			yield return null;

		SAssetBundleSet ABS;
		if( m_DicAssetBundleSets.TryGetValue(bundleName, out ABS) )
		{
			// Download File URL: "baseurl" + "/" + "assetName"
			string Path = string.Format("{0}/{1}", ABS.URL, bundleName);

			WWW www;
			if( m_ResourceLoadType == ERESOURCE_LOAD_TYPE.AssetBundleStreaming )
			{
				www = new WWW(Path);
			}
			else
			{
				www = WWW.LoadFromCacheOrDownload( Path, ABS.Version );
			}

			while( !www.isDone )
			{
				yield return true;
			}

			// WWW에서 오류 체크
			if( www.error != null )
			{
				Debug.Log(www.error);

				if( onLoadCacheAssetBundle != null )
				{
					onLoadCacheAssetBundle(null);
				}
			}
			else
			{
				ABS.assetBundle = www.assetBundle;
				m_DicAssetBundleSets[bundleName] = ABS;

				if( onLoadCacheAssetBundle != null )
				{
					onLoadCacheAssetBundle(null);
				}
			}

			www.Dispose();
			www = null;
		}
		else
		{
			// Unlike Co_LoadSet, an unregistered set still calls back with null.
			Debug.LogError("search not found:" + bundleName );

			if( onLoadCacheAssetBundle != null )
			{
				onLoadCacheAssetBundle(null);
			}
		}
	}

	// Load For Asset Type Path
	public void	UnloadCacheType( string AssetName )
	{
		UnloadBundle( AssetName );
	}

	/// <summary>
	/// Drops the cached object of an atlas bundle, only for atlas lists of Type 1; the bundle key
	/// is the sprite name plus ".unity3d".
	/// </summary>
	private void	RemoveTextureMark( ushort AtlasFileId )
	{
		SAtlasFileList? AtlasFileList = Global.DataMgr.GetAtlasFileList( AtlasFileId );
		if( AtlasFileList.HasValue == false )
		{
			return;
		}

		// 개별 이미지 파일을 사용하는 이미지 타입에 대해서만 지원한다
		if( AtlasFileList.Value.Type != 1 )
		{
			return;
		}

		string NameExt = AtlasFileList.Value.SpriteName + ".unity3d";
		UnloadBundle(NameExt);
	}

	/// <summary>
	/// Empties the waiter lists of pending synchronous loads while their entries and coroutines
	/// stay; those downloads still finish and cache their object but call no one.
	/// </summary>
	public void ClearLoadType()
	{
		Dictionary<string, SAssetBundleTaskCallback>.Enumerator AssetEnd = m_DicCallback.GetEnumerator();
		while( AssetEnd.MoveNext() )
		{
			if( AssetEnd.Current.Value.callBacks.Count > 0 )
			{
				AssetEnd.Current.Value.callBacks.Clear();
			}
		}
	}

	/// <summary>
	/// Reads a file from the platform's streaming assets folder and hands its bytes, or null on
	/// error, to CallBackComplete.
	/// </summary>
	public void LoadTextAsset( string AssetName, Action<byte[]> CallBackComplete )
	{
		StartCoroutine( Co_LoadTextAsset(AssetName, CallBackComplete) );
	}

	private IEnumerator Co_LoadTextAsset( string assetName, Action<byte[]> CallBackComplete )
	{
		string Path;
		switch(Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
			Path = string.Format("file://{0}/Android/{1}", Application.streamingAssetsPath, assetName );
			break;
		case RuntimePlatform.Android:
			Path = string.Format("{0}/Android/{1}", Application.streamingAssetsPath, assetName );
			break;
		case RuntimePlatform.OSXEditor:
			Path = string.Format("file://{0}/Iphone/{1}", Application.streamingAssetsPath, assetName );
			break;
		case RuntimePlatform.IPhonePlayer:
			Path = string.Format("file://{0}/../Iphone/{1}", Application.dataPath, assetName );
			break;
		default:
			// Other platforms log an error and end the coroutine without calling back.
			Debug.LogError( "Out of Range..." + Application.platform.ToString() );
			yield break;
		}

		WWW www = new WWW(Path);

		while( !www.isDone )
		{
			yield return true;
		}

		// WWW에서 오류 체크
		if( www.error != null )
		{
			Debug.LogWarning(www.error);

			if( CallBackComplete != null )
			{
				CallBackComplete( null );
			}
		}
		else
		{
			if( CallBackComplete != null )
			{
				CallBackComplete( www.bytes );
			}
		}

		www.Dispose();
		www = null;
	}

	#endregion

	#region _equipment_sound_image_

	/// <summary>
	/// Counts live uses of an equipment model per model id and gender. Destroy false adds a use and
	/// clears RefTime; Destroy true leaves an existing entry unchanged, and for a new entry records
	/// REF 0 stamped with the current time, so a running Co_UpdateEquipmentREF can release it once
	/// its lifetime passes.
	/// </summary>
	public void AddEquipmentREF( KeyValuePair<uint, ECHARACTER_GENDER> Key, bool Destroy )
	{
		EquipmentREF ER;

		// 생성 & 파괴
		if( m_DicEquipmentREF.TryGetValue( Key, out ER ) )
		{
			// Destroy X
			if( !Destroy )
			{
				ER.REF++;
				ER.RefTime = 0f;
				m_DicEquipmentREF[Key] = ER;
			}
		}
		else
		{
			if( Destroy )
			{
				ER.REF = 0;
				ER.RefTime = Time.time;
			}
			else
			{
				ER.REF = 1;
				ER.RefTime = 0f;
			}

			m_DicEquipmentREF.Add(Key, ER);
		}
	}

	/// <summary>
	/// Removes a use; at zero the entry is stamped with the current time and Co_UpdateEquipmentREF
	/// is started unless it already runs. An entry already at zero logs a warning and is stamped
	/// again, which restarts its idle time.
	/// </summary>
	public void RemoveEquipmentREF( KeyValuePair<uint, ECHARACTER_GENDER> Key )
	{
		EquipmentREF ER;
		if( m_DicEquipmentREF.TryGetValue(Key, out ER) )
		{
			if( ER.REF == 0 )
			{
				Debug.LogWarning( string.Format("CHECK REF... Key:{0} Gender:{1}", Key, Key.Value.ToString() ) );
			}
			else
			{
				ER.REF--;
			}

			// Release
			if( ER.REF == 0 )
			{
				ER.RefTime = Time.time;

				m_DicEquipmentREF[Key] = ER;

				if( !m_bCo_UpdateREF )
				{
					m_bCo_UpdateREF = true;
					StartCoroutine("Co_UpdateEquipmentREF");
				}
			}
			else
			{
				m_DicEquipmentREF[Key] = ER;
			}
		}
		else
		{
			Debug.LogWarning( string.Format("EQUIPMENT REF...Search Nof Found Key:{0} Gender:{1}", Key, Key.Value.ToString() ) );
		}
	}

	// Field에서 나갈 시점
	private void ReleaseAllEquipmentREF()
	{
		// Called from ClearPreloadFromDungeonOrField and acts only at 32 or more entries:
		// unreferenced entries are released in dictionary order until fewer than 32 remain.
		// Example: 40 entries with 12 unreferenced release 9, leaving 31.
		int DicCount = m_DicEquipmentREF.Count;
		if( DicCount >= 32 )
		{
			m_UpdateREFTime = 30f;
			m_REFLifeTime = 120;
			Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>.Enumerator End = m_DicEquipmentREF.GetEnumerator();
			while( End.MoveNext() )
			{
				if( End.Current.Value.REF == 0 )
				{
					RemoveList.Add( End.Current.Key );
					DicCount--;

					if( DicCount < 32 )
						break;
				}
			}

			// Remove Hash & Resource
			for( int i=0; i<RemoveList.Count; i++ )
			{
				m_DicEquipmentREF.Remove( RemoveList[i] );

				string Bundle = Global.DataMgr.GetModelFileName( RemoveList[i].Key, RemoveList[i].Value, true );
				ReleaseCallbackAsync(Bundle);
			}

			RemoveList.Clear();
		}
	}
	/// <summary>
	/// Ticks every m_UpdateREFTime seconds, starting at 0.1. From 32 entries up a tick releases
	/// entries idle at REF 0 for at least m_REFLifeTime, both values shrinking as the count grows:
	/// 32 to 47 give 20, 48 to 63 give 10, 64 to 79 give 8, 80 or more give 4. Below 32 nothing is
	/// released and ticks come every 30 seconds.
	/// </summary>
	private IEnumerator Co_UpdateEquipmentREF()
	{
		while( true )
		{
			yield return new WaitForSeconds(m_UpdateREFTime);
			if( m_DicEquipmentREF.Count < 32 )
			{
				if( m_EndCheck )
				{
					m_EndCheck = false;

					bool End = true;
					Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>.Enumerator IE = m_DicEquipmentREF.GetEnumerator();
					while( IE.MoveNext() )
					{
						if( IE.Current.Value.REF == 0 )
						{
							End = false;
						}
					}

					// Ends when the map is empty or holds no entry at REF 0, which is checked only
					// on the first tick under 32 after a tick at 32 or more.
					if( m_DicEquipmentREF.Count == 0 || End )
					{
						m_bCo_UpdateREF = false;
						m_UpdateREFTime = 0.1f;
						m_REFLifeTime = 120f;
						break;		// End
					}
				}
				else
				{
					m_UpdateREFTime = 30f;
					m_REFLifeTime = 120;
				}
			}
			else
			{
				m_EndCheck = true;

				if( m_DicEquipmentREF.Count >= 32 && m_DicEquipmentREF.Count < 48 )
				{
					m_UpdateREFTime = 20f;
					m_REFLifeTime = 20;
				}
				else if( m_DicEquipmentREF.Count >= 48 && m_DicEquipmentREF.Count < 64 )
				{
					m_UpdateREFTime = 10f;
					m_REFLifeTime = 10;
				}
				else if( m_DicEquipmentREF.Count >= 64 && m_DicEquipmentREF.Count < 80 )
				{
					m_UpdateREFTime = 8f;
					m_REFLifeTime = 8;
				}
				else
				{
					m_UpdateREFTime = 4f;
					m_REFLifeTime = 4;
				}

				bool End = true;
				Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, EquipmentREF>.Enumerator IE = m_DicEquipmentREF.GetEnumerator();
				while( IE.MoveNext() )
				{
					if( IE.Current.Value.REF == 0 )
					{
						// Example: with 50 entries the lifetime is 10, so an entry at REF 0 for 12
						// seconds is released and one idle for 6 seconds waits.
						if( Time.time - IE.Current.Value.RefTime >= m_REFLifeTime )
						{
							RemoveList.Add( IE.Current.Key );
						}
						End = false;
					}
				}

				for( int i=0; i<RemoveList.Count; i++ )
				{
					m_DicEquipmentREF.Remove( RemoveList[i] );

					string Bundle = Global.DataMgr.GetModelFileName( RemoveList[i].Key, RemoveList[i].Value, true );
					ReleaseCallbackAsync(Bundle);
				}

				RemoveList.Clear();

				// End was computed before the removals, so a tick that released entries does not
				// end the loop; a later tick that finds no entry at REF 0 does.
				if( m_DicEquipmentREF.Count == 0 || End )
				{
					m_bCo_UpdateREF = false;
					m_EndCheck = false;

					m_UpdateREFTime = 0.1f;
					m_REFLifeTime = 120f;

					break;		// End
				}
			}
		}
	}
	#endregion

	// 사운드 ID만 HashSet에 Add, Field 나가기시 Clear
	public void AddSoundREF( UInt32 SoundID )
	{
		// 한번 등록된 리스트는 재등록될 필요가 없습니다
		if( m_HashSoundREF.Contains(SoundID) )
		{
			return;
		}

		// The set only records ids; their bundles are unloaded together by ReleaseAllSoundREF.
		m_HashSoundREF.Add( SoundID );
	}

	public void ReleaseAllSoundREF()
	{
		HashSet<uint>.Enumerator IE = m_HashSoundREF.GetEnumerator();
		while( IE.MoveNext() )
		{
			// 사운드에 대한 Cache Bundle 언로드
			string Sound = Global.DataMgr.GetFileListPath(IE.Current);
			// GetFileListPath gives the registry key of the sound's bundle; only its cached object
			// is dropped.
			UnloadBundle(Sound);
		}
		m_HashSoundREF.Clear();
	}

	// Overall Texture
	public void AddTextureMark( UInt32 AtlasId )
	{
		// New ids start unmarked, so one not marked before the next collection is unloaded.
		if( !m_DicMarkTexture.ContainsKey(AtlasId) )
		{
			m_DicMarkTexture.Add(AtlasId, false);
		}
	}

	public void	RemoveAtlasTexture( uint AtlasId )
	{
		SAtlasFileList? RV = Global.DataMgr.GetAtlasFileList( AtlasId );
		if( RV.HasValue )
		{
			// Unlike RemoveTextureMark, no Type check is made before unloading.
			UnloadBundle( RV.Value.SpriteName + ".unity3d" );
		}
	}

	private void ClearMarkTexture( )
	{
		// Resets each mark to false; keys are gathered first because values cannot be set while
		// the dictionary is enumerated.
		Dictionary<UInt32, bool>.Enumerator End = m_DicMarkTexture.GetEnumerator();
		while( End.MoveNext() )
		{
			if( End.Current.Value == true )
			{
				MarkTextureRemoveList.Add(End.Current.Key);
			}
		}

		for( int i=0; i<MarkTextureRemoveList.Count; i++ )
		{
			m_DicMarkTexture[MarkTextureRemoveList[i]] = false;
		}

		if( MarkTextureRemoveList.Count > 0 )
		{
			MarkTextureRemoveList.Clear();
		}
	}

	/// <summary>
	/// Mark-and-sweep over atlas bundles: marks are reset, Global.WindowMgr.MarkCollect runs, and
	/// ids not set back to true through MarkTexture in between are removed and their bundles'
	/// cached objects dropped. Example: ids {1, 2, 3} with only 2 marked unload 1 and 3 and keep 2.
	/// </summary>
	public void CollectMarkTexture( )
	{
		ClearMarkTexture();

		Global.WindowMgr.MarkCollect();

		Dictionary<UInt32, bool>.Enumerator End = m_DicMarkTexture.GetEnumerator();
		while( End.MoveNext() )
		{
			if( End.Current.Value == false )
			{
				MarkTextureRemoveList.Add(End.Current.Key);
			}
		}

		for( int i=0; i<MarkTextureRemoveList.Count; i++ )
		{
			m_DicMarkTexture.Remove(MarkTextureRemoveList[i]);

			SAtlasFileList? V = Global.DataMgr.GetAtlasFileList( MarkTextureRemoveList[i] );
			UnloadBundle( V.Value.SpriteName + ".unity3d" );
		}

		if( MarkTextureRemoveList.Count > 0 )
		{
			MarkTextureRemoveList.Clear();
		}
	}

	public void	MarkTexture( uint ID )
	{
		// Only ids added by AddTextureMark can be marked; others are ignored.
		if( m_DicMarkTexture.ContainsKey(ID) )
		{
			m_DicMarkTexture[ID] = true;
		}
	}

	public void	StartMarkTexture()
	{
		if( m_StartUpdateTextureMark )
		{
			return;
		}
		m_StartUpdateTextureMark = true;
		// Started by name so StopMarkTexture can stop it by the same name; the flag keeps a single
		// instance.
		StartCoroutine("Co_UpdateTextureMark");
	}

	public void StopMarkTexture()
	{
		if( m_StartUpdateTextureMark == false )
		{
			return;
		}

		m_StartUpdateTextureMark = false;
		StopCoroutine("Co_UpdateTextureMark");

		// A final collection runs only when more than 16 ids are tracked.
		if( m_DicMarkTexture.Count > 16 )
		{
			CollectMarkTexture();
		}
	}

	private bool m_StartUpdateTextureMark = false;
	/// <summary>
	/// Scratch list for ClearMarkTexture and CollectMarkTexture, emptied after each use.
	/// </summary>
	private List<uint> MarkTextureRemoveList = new List<uint>();
	/// <summary>
	/// Collects on each tick; the first wait is 3 minutes, and later waits shorten as more atlases
	/// are tracked: up to 16 ids wait 3 minutes, 17 to 32 wait 2, more than 32 wait 1. Example: 20
	/// tracked ids make the next wait 2 minutes.
	/// </summary>
	private IEnumerator Co_UpdateTextureMark()
	{
		// Time
		WaitForSeconds[] rgWait = new WaitForSeconds[4];
		rgWait[0] = new WaitForSeconds(60 * 3f);				// 3 minutes
		rgWait[1] = new WaitForSeconds(60 * 2f);				// 2 minutes
		rgWait[2] = new WaitForSeconds(60 * 1f);				// 1 minutes
		rgWait[3] = new WaitForSeconds(10);						// 10 Seconds

		// Step
		int WaitIndex = 0;
		while( true )
		{
			yield return rgWait[WaitIndex];

			bool Collect = true;

			if( m_DicMarkTexture.Count <= 16 )
			{
				WaitIndex = 0;
				Collect = true;
			}
			else if( m_DicMarkTexture.Count > 16 && m_DicMarkTexture.Count <= 32 )
			{
				WaitIndex = 1;
			}
			else if( m_DicMarkTexture.Count > 32 )
			{
				WaitIndex = 2;
			}
			else
			{
				WaitIndex = 3;
			}

			if( Collect )
			{
				CollectMarkTexture();
			}
		}
	}
}
