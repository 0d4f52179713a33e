/*
 * Loads each character part prefab once per model and gender, keeps an inactive instance under the
 * game manager, and stores it in a dictionary for later lookup. LoadAllParts walks class and race
 * definitions. For each gender it handles the hair and face model lists and the body, hand and
 * foot models, and starts one asynchronous bundle load for each new (model, gender) key. Each
 * finished load, and each key already present, calls EndCallBack, which advances the shared
 * Global.LoadCounter. At the maximum count the part bundles are removed and the completion action
 * runs once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//!<Asset안에 들어있는 리소스들을 번들과 오브젝트의 형한 쌍으로 보관하는 클래스
public class CObjectParts
{
	/// <summary>
	/// Key is (ModelFileId, gender 0 or 1). A null value means the load for that key has started
	/// but its callback has not stored the instance yet.
	/// </summary>
	public Dictionary < KeyValuePair <uint,int>,GameObject > m_DicParts = new Dictionary<KeyValuePair<uint, int>, GameObject>();//!<꼭 넣으려면 이렇게 해야함. 

    //생성자
	public CObjectParts()
	{
	}

	//!<모든 파츠를 로드하는 함수
	public void LoadAllParts(System.Action endCallBack)
	{
		// The counter and completion action are global state that EndCallBack compares against, so
		// they must be set before any load starts. Max is 3 × 3 × 15 × 2 = 270, so Complete fires
		// on the 270th EndCallBack call.
		Global.LoadCounter.CurLoadCnt = 0;
		int classMax = 3;
		int raceMax = 3;
		Global.LoadCounter.LoadCntMax = classMax * raceMax * 15 * 2;
        Global.LoadCounter.Complete = endCallBack;
		//!<f아래 코드는 전부 프리팹을 로드하기 위한 경로를 얻어오는 로직이라고 생각하면됨
		for (ushort iClass = 1; iClass < 4; iClass++)
		{
			// Class and race ids run from 1 to 3, and gender runs over 0 and 1.
			for (ushort iRace = 1; iRace < 4; iRace++)
			{
                SCharacterDEF? def = Global.DataMgr.GetCharacterDef(iClass, iRace);

				// A missing definition ends the whole walk; loads already started keep running,
				// but later class and race pairs are not reached.
				if (def == null)
				{
					Debug.LogError("Def == null");//!<Def가 null임 failed
					return;
				}

				for (int iGender = 0; iGender < 2; iGender++)
				{
					string bundleName;
					string assetName;
                    List<SModelList> _list;

					//Hair
                    _list = Global.DataMgr.GetModelList(def.Value.HairModelListId);
                    // A null list only logs, so this definition's hair entries add no count.
                    if (_list == null)
                    {
                        Debug.LogError("Unsupport HairList");
                    }
                    else
                    {
                        for (int i = 0; i < _list.Count; ++i)
                        {
                            bundleName = Global.DataMgr.GetModelBundleName(_list[i].ModelFileId, (ECHARACTER_GENDER)iGender);
                            // An empty bundle name only logs and makes no EndCallBack call for
                            // this entry.
                            if (string.IsNullOrEmpty(bundleName))
                            {
                                Debug.LogError("Unsupport Hair");
                            }
                            else
                            {
								// The same model id can appear under several definitions, so each
								// (model, gender) key is loaded only once.
								if (!m_DicParts.ContainsKey(new KeyValuePair<uint, int>(_list[i].ModelFileId, iGender)))
                                {
									KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(_list[i].ModelFileId, iGender);
									// The null placeholder goes in before the asynchronous load,
									// so a later repeat of the key takes the else branch instead
									// of starting a second load. Pair is declared inside the loop,
									// so each callback captures its own key.
									m_DicParts.Add(Pair, null);
									assetName = Global.DataMgr.GetModelInAssetName(_list[i].ModelFileId, (ECHARACTER_GENDER)iGender);

									//번들과 어셋의 정확한 경로를 완료해서 로드를 한뒤 오브젝트만을 저장하고 있는것 Dictionary에 보관
                                    Global.AssetBundleMgr.LoadSetCache(bundleName, assetName, (UnityEngine.Object res) =>
                                    {
                                        // Runs when the bundle load finishes, possibly after
                                        // LoadAllParts has returned, and replaces the placeholder
                                        // with an inactive instance.
                                        GameObject Obj = MonoBehaviour.Instantiate(res) as GameObject;
										Obj.transform.parent = Global.GameMgr.transform;
										Obj.SetActive(false);
										m_DicParts[Pair] = Obj;
										EndCallBack();
                                    });
                                }
                                else
                                {
									// A key already present still counts toward LoadCntMax, just
									// like a new load.
									EndCallBack();
									continue;
                                }
                            }
                        }
                    }

					//Face
                    _list = Global.DataMgr.GetModelList(def.Value.FaceModelListId);
                    if (_list == null)
                    {
                        Debug.LogError("Unsupport FaceList");
                    }
                    else
                    {
                        for (int i = 0; i < _list.Count; ++i)
                        {
                            bundleName = Global.DataMgr.GetModelBundleName(_list[i].ModelFileId, (ECHARACTER_GENDER)iGender);
                            if (string.IsNullOrEmpty(bundleName))
                            {
                                Debug.LogError("Unsupport Face");
                            }
                            else
                            {
								if (!m_DicParts.ContainsKey(new KeyValuePair<uint, int>(_list[i].ModelFileId, iGender)))
                                {
									KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(_list[i].ModelFileId, iGender);
									m_DicParts.Add(Pair, null);
									assetName = Global.DataMgr.GetModelInAssetName(_list[i].ModelFileId, (ECHARACTER_GENDER)iGender);
                                    Global.AssetBundleMgr.LoadSetCache(bundleName, assetName, (UnityEngine.Object res) =>
                                    {
                                        GameObject Obj = MonoBehaviour.Instantiate(res) as GameObject;
                                        Obj.transform.parent = Global.GameMgr.transform;
                                        Obj.SetActive(false);
										m_DicParts[Pair] = Obj;
										EndCallBack();
                                    });
                                }
								else
                                {
									EndCallBack();
									continue;
                                }
                            }
                        }
                    }

					//Body
					bundleName = Global.DataMgr.GetModelBundleName(def.Value.BodyModelId, (ECHARACTER_GENDER)iGender);
					if (string.IsNullOrEmpty(bundleName))
					{
						Debug.LogError("Unsupport");
					}
					else
					{
						if (!m_DicParts.ContainsKey(new KeyValuePair<uint, int>(def.Value.BodyModelId, iGender)))
						{
							KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(def.Value.BodyModelId, iGender);
							m_DicParts.Add(Pair, null);
							assetName = Global.DataMgr.GetModelInAssetName(def.Value.BodyModelId, (ECHARACTER_GENDER)iGender);
							Global.AssetBundleMgr.LoadSetCache(bundleName, assetName, (UnityEngine.Object res) =>
							{
								GameObject Obj = MonoBehaviour.Instantiate(res) as GameObject;
								Obj.transform.parent = Global.GameMgr.transform;
								Obj.SetActive(false);
								m_DicParts[Pair] = Obj;
								EndCallBack();
							});
						}
						else
						{
							EndCallBack();
						}
					}

					//Hand
					bundleName = Global.DataMgr.GetModelBundleName(def.Value.HandModelId, (ECHARACTER_GENDER)iGender);
					if (string.IsNullOrEmpty(bundleName))
					{
						Debug.LogError("Unsupport");
					}
					else
					{
						if (!m_DicParts.ContainsKey(new KeyValuePair<uint, int>(def.Value.HandModelId, iGender)))
						{
							KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(def.Value.HandModelId, iGender);
							m_DicParts.Add(Pair, null);
							assetName = Global.DataMgr.GetModelInAssetName(def.Value.HandModelId, (ECHARACTER_GENDER)iGender);
							Global.AssetBundleMgr.LoadSetCache(bundleName, assetName, (UnityEngine.Object res) =>
							{
								GameObject Obj = MonoBehaviour.Instantiate(res) as GameObject;
								Obj.transform.parent = Global.GameMgr.transform;
								Obj.SetActive(false);
								m_DicParts[Pair] = Obj;
								EndCallBack();
							});
						}
						else
						{
							EndCallBack();
						}
					}

					//Foot
					bundleName = Global.DataMgr.GetModelBundleName(def.Value.FootModelId, (ECHARACTER_GENDER)iGender);
					if (string.IsNullOrEmpty(bundleName))
					{
						Debug.LogError("Unsupport");
					}
					else
					{
						if (!m_DicParts.ContainsKey(new KeyValuePair<uint, int>(def.Value.FootModelId, iGender)))
						{
							KeyValuePair<uint, int> Pair = new KeyValuePair<uint, int>(def.Value.FootModelId, iGender);
							m_DicParts.Add(Pair, null);
							assetName = Global.DataMgr.GetModelInAssetName(def.Value.FootModelId, (ECHARACTER_GENDER)iGender);
							Global.AssetBundleMgr.LoadSetCache(bundleName, assetName, (UnityEngine.Object res) =>
							{
								GameObject Obj = MonoBehaviour.Instantiate(res) as GameObject;
								Obj.transform.parent = Global.GameMgr.transform;
								Obj.SetActive(false);
								m_DicParts[Pair] = Obj;
								EndCallBack();
							});
						}
						else
						{
							EndCallBack();
						}
					}
				}
			}
		}
	}
	

	public void EndCallBack()
	{
		// Pre-increment counts this call before the comparison. Calls past the max enter the block
		// again, but Complete is null by then.
		if( ++Global.LoadCounter.CurLoadCnt >= Global.LoadCounter.LoadCntMax )
		{
			string[] assetName = { "Parts_HM.unity3d","Parts_HW.unity3d",
									 "Parts_EM.unity3d","Parts_EW.unity3d",
                                     "Parts_DM.unity3d","Parts_DW.unity3d",};
			for( int i = 0 ; i<assetName.Length; ++i)
				Global.AssetBundleMgr.RemoveBundleSet(assetName[i],false);

            // Clearing Complete after it runs makes it fire once per LoadAllParts call.
            if (Global.LoadCounter.Complete != null)
            {
                Global.LoadCounter.Complete(); 
                Global.LoadCounter.Complete = null;
            }
		}
	}


	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an unknown key and returns null while
	/// a load is pending.
	/// </summary>
	public GameObject GetParts(uint Id, int gender)
    {
		return m_DicParts[new KeyValuePair<uint, int>(Id, gender)];
    }
}
