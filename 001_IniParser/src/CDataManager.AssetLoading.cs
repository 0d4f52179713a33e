/*
 * Loads game data tables from asset bundles and builds sets of the monster, NPC and model ids that
 * regen data spawns. LoadAssetDataBinary fetches one TextAsset from the data bundle and hands it
 * to the loader for that table, using a BinaryReader or a StreamReader depending on where the name
 * sits in the enum. LoadAssetDynamicRegendata fills or extends m_RegenDataList from the dynamic
 * bundle. CalcRegenData turns the regen table into distinct monster and NPC ids, and
 * CalcRegenModelData then maps those ids to model ids, so it only finds anything after
 * CalcRegenData has run. Each Clear method empties one pair of sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.IO;
using Debug = UnityEngine.Debug;


public partial class CDataManager
{
	/// <summary>
	/// The enum member's name, via ToString, is the asset name inside the data bundle, so a member
	/// must be spelled exactly like its asset.
	/// </summary>
	private void LoadAssetDataBinary(EDATA_IN_ASSET_NAME inAssetName, System.Action Complete)
	{
		// The rest of the method runs in the callback passed to LoadSetCache, which receives the
		// loaded object as res.
		Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_DataBundleName, inAssetName.ToString() ,(UnityEngine.Object res) =>
		{
			// The "as" cast yields null both when res is null and when it is not a TextAsset;
			// either case goes to the error branch.
			UnityEngine.TextAsset asset = res as UnityEngine.TextAsset;
			if(null != asset)
			{            
				// The stream and reader are disposed as soon as the chosen loader returns, so each
				// loader must read all it needs during the call and must not keep the reader.
				using (MemoryStream ms = new MemoryStream(asset.bytes))
                {
					// This relies on the enum's declaration order: every member declared before
					// animationdef is a binary table and animationdef and every later member is
					// text. For example, itemdef sorts below animationdef and takes the
					// BinaryReader branch, while gametextlist does not and takes the StreamReader
					// branch, so a new table must be declared on the correct side of animationdef.
					if (inAssetName < EDATA_IN_ASSET_NAME.animationdef)
					{
						using (BinaryReader br = new BinaryReader(ms))
						{
							// A binary name with no case here falls to default, so nothing is
							// loaded, yet Complete is still called below.
							switch (inAssetName)
							{
								case EDATA_IN_ASSET_NAME.influencedef:							LoadInfluenceDef(br); break;
								case EDATA_IN_ASSET_NAME.itemability:							LoadItemAbility(br); break;
								case EDATA_IN_ASSET_NAME.itemdef:							    LoadItemDef(br); break;
								case EDATA_IN_ASSET_NAME.itemenhance:						    LoadItemEnhance(br); break;
                                case EDATA_IN_ASSET_NAME.itemenhancematerial:                   LoadItemEnhanceMaterial(br); break;
                                case EDATA_IN_ASSET_NAME.itemenhanceeffect:                     LoadItemEnhanceEffect(br); break;
                                case EDATA_IN_ASSET_NAME.itemreforge:                           LoadItemReforge(br); break;
								case EDATA_IN_ASSET_NAME.itemreforgeexp:						LoadItemReforgeExp(br); break;
                                case EDATA_IN_ASSET_NAME.itemcraft:                             LoadItemCraft(br); break;
								case EDATA_IN_ASSET_NAME.itempolishing:						    LoadItemPolishing(br); break;
								case EDATA_IN_ASSET_NAME.itempolishingprice:					LoadItemPolishingPrice(br); break;
								case EDATA_IN_ASSET_NAME.itemmaking:							LoadItemMaking(br); break;
								case EDATA_IN_ASSET_NAME.itemmakingrecipe:						LoadItemMakingRecipe(br); break;
								case EDATA_IN_ASSET_NAME.itemmakinggroup:						LoadItemMakingGroup(br); break;
								case EDATA_IN_ASSET_NAME.itemdecompose:							LoadItemDecompose(br); break;
								case EDATA_IN_ASSET_NAME.itemalchemy:							LoadItemAlchemy(br); break;
								case EDATA_IN_ASSET_NAME.itemdescent:							LoadItemRescent(br); break;
								case EDATA_IN_ASSET_NAME.itemlimit:							    LoadItemLimit(br); break;
								case EDATA_IN_ASSET_NAME.pointdef:							    LoadPointDef(br); break;
								case EDATA_IN_ASSET_NAME.pointuse:							    LoadPointUse(br); break;
								case EDATA_IN_ASSET_NAME.bootydef:							    LoadBootyDef(br); break;
								case EDATA_IN_ASSET_NAME.bootyexptable:						    LoadBootyExpTable(br); break;
								case EDATA_IN_ASSET_NAME.bootyexppricetable:					LoadBootyExpPrice(br); break;
								case EDATA_IN_ASSET_NAME.characterdef:							LoadCharacterDef(br); break;
								case EDATA_IN_ASSET_NAME.characterdefault:						LoadCharacterDefault(br); break;
								case EDATA_IN_ASSET_NAME.monsterdef:							LoadMonsterDef(br); break;
								case EDATA_IN_ASSET_NAME.npcdef:								LoadNpcDef(br); break;
								case EDATA_IN_ASSET_NAME.npcfunclist:							LoadNpcFuncList(br); break;
                                case EDATA_IN_ASSET_NAME.npcfriendship:                         LoadNpcFriendship(br); break;
                                case EDATA_IN_ASSET_NAME.npcfriendshipInfo:                     LoadNpcFriendshipInfo(br); break;
                                case EDATA_IN_ASSET_NAME.npcfriendshipgift:                     LoadNpcFriendshipGiftList(br); break;
                                case EDATA_IN_ASSET_NAME.npcfriendshipgiftamount:               LoadNpcFriendshipGiftAmountList(br); break;
                                case EDATA_IN_ASSET_NAME.npcfriendshipreward:                   LoadNpcFriendshipRewardList(br); break;
								case EDATA_IN_ASSET_NAME.npcportal:							    LoadNpcPortalDef(br); break;
								case EDATA_IN_ASSET_NAME.fieldportaldef:						LoadFieldPortalDef(br); break;
                                case EDATA_IN_ASSET_NAME.petdef:                                LoadPetDef(br); break;
								case EDATA_IN_ASSET_NAME.questdef:							    LoadQuestDef(br); break;
								case EDATA_IN_ASSET_NAME.questprocess:							LoadQuestProcess(br); break;
                                case EDATA_IN_ASSET_NAME.questreward:                           LoadQuestRewardList(br); break;
                                case EDATA_IN_ASSET_NAME.achievedef:                            LoadAchieveDef(br); break;
                                case EDATA_IN_ASSET_NAME.achieveprocess:                        LoadAchieveProcess(br); break;
                                case EDATA_IN_ASSET_NAME.achievereward:                         LoadAchieveRewardList(br); break;
                                case EDATA_IN_ASSET_NAME.skilldef:                              LoadSkillDef(br); break;
								case EDATA_IN_ASSET_NAME.skillaction:							LoadSkillAction(br); break;
								case EDATA_IN_ASSET_NAME.skilllearn:							LoadSkillLearn(br); break;
                                case EDATA_IN_ASSET_NAME.linkskilllist:                         LoadLinkSkillList(br); break;
								case EDATA_IN_ASSET_NAME.fielddef:							    LoadFieldDef(br); break;
								case EDATA_IN_ASSET_NAME.regendef:                              LoadRegenDef(br); break;
								case EDATA_IN_ASSET_NAME.indundef:								LoadIndunDef(br); break;
								case EDATA_IN_ASSET_NAME.indunreward:							LoadIndunRewardList(br); break;
								case EDATA_IN_ASSET_NAME.indunrewardprice:						LoadIndunRewardPriceList(br); break;
								case EDATA_IN_ASSET_NAME.indunclearcountreward:					LoadIndunClearCountRewardList(br); break;
								case EDATA_IN_ASSET_NAME.indunlevreward:						LoadIndunLevRewardList(br); break;
								case EDATA_IN_ASSET_NAME.indunregen:							LoadIndunRegenList(br); break;
								case EDATA_IN_ASSET_NAME.indunmission:							LoadIndunMission(br); break;
								case EDATA_IN_ASSET_NAME.transformdef:							LoadTransformDef(br); break;
								case EDATA_IN_ASSET_NAME.transformExdef:						LoadTransformExDef(br); break;
								case EDATA_IN_ASSET_NAME.transformskilldef:						LoadTransformSkillDef(br); break;
								case EDATA_IN_ASSET_NAME.guildlev:								LoadGuildLev(br); break;
								case EDATA_IN_ASSET_NAME.guildpermit:							LoadGuildPermit(br); break;
								case EDATA_IN_ASSET_NAME.createguild:							LoadCreateGuild(br); break;
								case EDATA_IN_ASSET_NAME.guildevent:							LoadGuildEvent(br); break;
								case EDATA_IN_ASSET_NAME.guildcontrib:							LoadGuildContrib(br); break;
								case EDATA_IN_ASSET_NAME.guildcontribreward:					LoadGuildContribReward(br); break;
								case EDATA_IN_ASSET_NAME.guildboss:								LoadGuildBoss(br); break;
								// The three race level tables share one loader; the race argument
								// selects which race's data the rows are loaded for.
								case EDATA_IN_ASSET_NAME.beastlevdef:							LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_BEAST, br); break;
								case EDATA_IN_ASSET_NAME.elflevdef:							    LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_ELF, br); break;
                                case EDATA_IN_ASSET_NAME.humanlevdef:                           LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, br); break;
                                // Likewise the three class level tables share one loader, with the
                                // class argument selecting which class the rows are loaded for.
                                case EDATA_IN_ASSET_NAME.fighterlevdef:                         LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER, br); break;
                                case EDATA_IN_ASSET_NAME.magicianlevdef:                        LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN, br); break;
                                case EDATA_IN_ASSET_NAME.rangerlevdef:                          LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER, br); break;
                                case EDATA_IN_ASSET_NAME.wingdef:                               LoadWingDef(br); break;
                                case EDATA_IN_ASSET_NAME.wingability:                           LoadWingAbilityList(br); break;
                                case EDATA_IN_ASSET_NAME.territoryClientdef:                    LoadTerritoryClientDef(br); break;
                                case EDATA_IN_ASSET_NAME.territorydef:                          LoadTerritoryList(br); break;
                                case EDATA_IN_ASSET_NAME.territorymateriallist:                 LoadTerritoryMaterialList(br); break;
                                case EDATA_IN_ASSET_NAME.territoryrewardlist:                   LoadTerritoryRewardList(br); break;
                                case EDATA_IN_ASSET_NAME.guidedef:								LoadGuideDef(br); break;
								case EDATA_IN_ASSET_NAME.guideobjlist:							LoadGuideObjList(br); break;
                                case EDATA_IN_ASSET_NAME.cutscenedef:                           LoadCutSceneDef(br); break;
                                case EDATA_IN_ASSET_NAME.attenddef:                             LoadAttendDef(br); break;
                                case EDATA_IN_ASSET_NAME.attendrewardlist:                      LoadAttendRewardList(br); break;
								case EDATA_IN_ASSET_NAME.invenexpanddef:						LoadInvenExpandDef(br); break;
								case EDATA_IN_ASSET_NAME.arenaevent:							LoadArenaEventDef(br); break;
                                case EDATA_IN_ASSET_NAME.arenaeventrankingreward:               LoadArenaEventRankingReward(br); break;
                                case EDATA_IN_ASSET_NAME.cashshopdef:                           LoadCashShopList(br); break;
                                case EDATA_IN_ASSET_NAME.cashproduct:                           LoadCashProduct(br); break;
                                case EDATA_IN_ASSET_NAME.cashproductitemlist:					LoadCashProductItemList(br); break;
                                case EDATA_IN_ASSET_NAME.cashadbrixname:                        LoadCashAdbrixName(br); break;
                                case EDATA_IN_ASSET_NAME.contentslimitdef:                      LoadContentsLimitDef(br); break;
                                case EDATA_IN_ASSET_NAME.filterworddef:                         LoadFilterwordDef(br); break;
                                case EDATA_IN_ASSET_NAME.linksystemdef:                         LoadLinkSystemDef(br); break;
                                case EDATA_IN_ASSET_NAME.linkcontenctdef:                       LoadLinkContenctDef(br); break;
                                case EDATA_IN_ASSET_NAME.linkscoredef:                          LoadLinkScoreDef(br); break;
                                case EDATA_IN_ASSET_NAME.linkgradedef:                          LoadLinkGradeDef(br); break;
                                case EDATA_IN_ASSET_NAME.characterevent:                        LoadCharacterEvent(br); break;
							    case EDATA_IN_ASSET_NAME.characterexpprice:                     LoadCharacterExpPrice(br); break;
								default: break;
							}
						}
					}
					else
					{
						// StreamReader(Stream) decodes as UTF-8 unless the bytes start with a byte
						// order mark for another Unicode encoding, so the text tables must be
						// stored that way.
						using (StreamReader sr = new StreamReader(ms))
						{
							switch (inAssetName)
							{
								case EDATA_IN_ASSET_NAME.animationdef:							LoadAnimationDef(sr); break;
								case EDATA_IN_ASSET_NAME.atlasfilelist:							LoadAtlasFileList(sr); break;
								case EDATA_IN_ASSET_NAME.filelist:								LoadFileList(sr); break;
                                case EDATA_IN_ASSET_NAME.modelfilelist:                         LoadModelFileList(sr); break;
								case EDATA_IN_ASSET_NAME.modellist:								LoadModelList(sr); break;
								case EDATA_IN_ASSET_NAME.nametextlist:							LoadNameTextList(sr); break;
								case EDATA_IN_ASSET_NAME.nametextlist_local:					LoadNameTextList_Local(sr); break;
								case EDATA_IN_ASSET_NAME.gametextlist:							LoadGameTextList(sr); break;
								case EDATA_IN_ASSET_NAME.gametextlist_local:					LoadGameTextList_Local(sr); break;
								case EDATA_IN_ASSET_NAME.interfacetextlist:						LoadInterFaceTextList(sr); break;
								case EDATA_IN_ASSET_NAME.interfacetextlist_local:				LoadInterFaceTextList_Local(sr); break;
								case EDATA_IN_ASSET_NAME.errortextlist:							LoadErrorTextList(sr); break;
								case EDATA_IN_ASSET_NAME.errortextlist_local:					LoadErrorTextList_Local(sr); break;
								case EDATA_IN_ASSET_NAME.loadinginfolist:						LoadLoadingInfoList(sr); break;
								// A text name with no case here is skipped silently, the same as
								// in the binary switch.
								default: break;
							}
						}
					}
                }

				// Complete runs only after the streams are disposed, and only when the asset was
				// found; for a missing asset it is never called and only the error below is
				// logged.
				Complete();
			}
			else
			{
				// The enum name is appended so the log shows which table failed to load.
				Debug.LogError("TextAsset == null " + inAssetName);
			}
		});
	}

	/// <summary>
	/// Loads one regen data asset from the dynamic bundle; with Add false the new rows replace
	/// m_RegenDataList, with Add true they are read on top of what is already there.
	/// </summary>
	public void LoadAssetDynamicRegendata(string AssetName, bool Add)
	{
		Global.AssetBundleMgr.LoadSetCache(GlobalValue.g_DynamicDataBundleName, AssetName, (UnityEngine.Object res) =>
		{
			UnityEngine.TextAsset asset = res as UnityEngine.TextAsset;
			if (asset != null)
			{
				using (MemoryStream ms = new MemoryStream(asset.bytes))
				using (BinaryReader sr = new BinaryReader(ms))
				{
					// The clear happens inside the callback and only once the asset exists, so a
					// missing asset leaves the current regen list untouched.
					if (Add == false) m_RegenDataList.Clear();
					LoadRegenDataDef(sr);
				}
				// The bundle set is unloaded right after parsing and only on success; when the
				// asset is null, only a warning without the asset name is logged and nothing is
				// unloaded.
				Global.AssetBundleMgr.UnloadBundleSet(GlobalValue.g_DynamicDataBundleName, AssetName);
			}
			else Debug.LogWarning("TextAsset == null");
		});
	}

	/// <summary>
	/// Needed before recomputing, because CalcRegenData returns early while both sets are non-empty
	/// and would otherwise keep stale ids.
	/// </summary>
	public void ClearCalcRegenData()
	{
		hashSetMon.Clear();
		hashSetNPC.Clear();
	}

	public void CalcRegenData()
	{
		// The early return needs both sets filled; if the regen data holds only monsters,
		// hashSetNPC stays empty and every call scans again, which is harmless because the sets
		// ignore ids they already hold.
		if (hashSetMon.Count > 0 && hashSetNPC.Count > 0)
			return;

		// Each dictionary value is a list of regen entries; all lists are scanned regardless of
		// their key.
		var _regenDataList = Global.DataMgr.GetRegenDataDef().dic;

		// The dictionary must not be changed while this enumerator walks it, or MoveNext throws.
		Dictionary<ushort, System.Collections.Generic.List<SRegenDataDEF>>.Enumerator _Enumerator = _regenDataList.GetEnumerator();
		while (_Enumerator.MoveNext())
		{
			for (int i = 0; i < _Enumerator.Current.Value.Count; ++i)
			{
				// Only monster and NPC entries are collected; any other object type matches no
				// case and is passed over.
				switch ((EOBJECT_TYPE)_Enumerator.Current.Value[i].ObjectType)
				{
					case EOBJECT_TYPE.OBJECT_MONSTER:
						{ 
							// Inside the switch, continue moves on to the next list entry of the
							// for loop; the Contains test keeps each id once, so two regen entries
							// for monster 10 leave a single 10 in hashSetMon.
							if (hashSetMon.Contains(_Enumerator.Current.Value[i].ObjectId))
								continue;
							hashSetMon.Add(_Enumerator.Current.Value[i].ObjectId);
							break;	
						}
						
					case EOBJECT_TYPE.OBJECT_NPC:
						{ 
							if (hashSetNPC.Contains(_Enumerator.Current.Value[i].ObjectId))
								continue;
							hashSetNPC.Add(_Enumerator.Current.Value[i].ObjectId);
							break;
						}
				}
			}
		}
	}

	/// <summary>
	/// Turns the collected monster and NPC ids into the set of model ids they use; the model sets
	/// are not cleared here, so results from earlier calls stay until ClearCalcRegenModelData runs.
	/// </summary>
	public void CalcRegenModelData()
	{
		HashSet<ushort>.Enumerator _Enumerator = hashSetMon.GetEnumerator();
		while (_Enumerator.MoveNext())
		{
			// Distinct monsters may share a model: if ids 10 and 11 both have ModelId 500,
			// hashSetModelMon ends up holding just 500.
			uint _modelID = Global.DataMgr.GetMonsterDef(_Enumerator.Current).Value.ModelId;
			if (hashSetModelMon.Contains(_modelID))
				continue;
			hashSetModelMon.Add(_modelID);
		}

		// The same enumerator variable is reused for the NPC set, since both sets are
		// HashSet<ushort>.
		_Enumerator = hashSetNPC.GetEnumerator();
		while (_Enumerator.MoveNext())
		{
			uint _modelID = Global.DataMgr.GetNpcDef(_Enumerator.Current).Value.ModelId;
			if (hashSetModelNPC.Contains(_modelID))
				continue;
			hashSetModelNPC.Add(_modelID);
		}
	}

	/// <summary>
	/// Empties the model sets so the next CalcRegenModelData starts from nothing instead of adding
	/// to earlier results.
	/// </summary>
	public void ClearCalcRegenModelData()
	{
		hashSetModelMon.Clear();
		hashSetModelNPC.Clear();
	}
}
