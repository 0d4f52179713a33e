/*
 * Loads fixed-size binary records for the character, NPC, pet, level, field, instance and skill
 * tables into this class's lookup collections, and Clear empties every table again. Each loader
 * gets its record size from the marshaled layout of the target struct, reads that many bytes at a
 * time into one buffer, converts the bytes with ByteArrToStruct, and files the result either under
 * a unique key or in a per-key list. The loaders only add. If the same data is loaded twice
 * without Clear in between, the uniquely keyed tables hit a repeated key and Dictionary.Add
 * throws, while the list tables simply get duplicate entries. Clear empties inner collections
 * before their outer maps and sets m_bIsLoad to false as its last step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;

public partial class CDataManager
{
	/// <summary>
	/// Resets every table this class fills, including tables whose loaders are not in this file, so
	/// that the loaders can run again without repeated-key exceptions. Nested collections are
	/// emptied from the innermost level outwards, and the load flag is reset only after every table
	/// is empty.
	/// </summary>
	public void Clear()
	{
		// The inner dictionaries are emptied before the outer map is cleared. Any code that still
		// holds a reference to an inner race dictionary therefore sees it empty too, rather than
		// keeping a stale copy of the old data.
		foreach (KeyValuePair<ushort, Dictionary<ushort, SCharacterDEF>> kvpCharacter in m_CharacterDef)
		{
			kvpCharacter.Value.Clear();
		}
		m_CharacterDef.Clear();

		foreach(KeyValuePair<ushort, List<SCharacterDefault>> kvpCharDefault in m_CharacterDefault)
		{
			kvpCharDefault.Value.Clear();
		}
		m_CharacterDefault.Clear();

		m_MonsterDef.Clear();
		m_NpcDef.Clear();

		foreach(KeyValuePair<ushort, List<SNpcFunc>> kvpNpcFunc in m_NpcFuncList)
		{
			kvpNpcFunc.Value.Clear();
		}
		m_NpcFuncList.Clear();

		m_NpcFriendshipList.Clear();
		m_NpcFriendshipInfoList.Clear();

		foreach(KeyValuePair<ushort, List<SNpcFriendshipGift>> kvpNpcFriendshipGift in m_NpcFriendshipGiftList)
		{
			kvpNpcFriendshipGift.Value.Clear();
		}
		m_NpcFriendshipGiftList.Clear();

		foreach(KeyValuePair<ushort, List<SNpcFriendshipGiftAmount>> kvpNpcFriendshipGiftAmount in m_NpcFriendshipGiftAmountList)
		{
			kvpNpcFriendshipGiftAmount.Value.Clear();
		}
		m_NpcFriendshipGiftAmountList.Clear();

		foreach(KeyValuePair<ushort, List<SNpcFriendshipReward>> kvpNpcFRienshipReward in m_NpcFriendshipRewardList)
		{
			kvpNpcFRienshipReward.Value.Clear();
		}
		m_NpcFriendshipRewardList.Clear();

		m_PetDef.Clear();

		// These two maps are keyed by the race and class enums rather than by ushort ids, because
		// LoadCharacterLevDef and LoadCharacterClassLevDef receive the key from their caller
		// instead of reading it from a record.
		foreach(KeyValuePair<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>> kvpCharacterLev in m_CharacterLevDef)
		{
			kvpCharacterLev.Value.Clear();
		}
		m_CharacterLevDef.Clear();

		foreach(KeyValuePair<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>> kvpCharacterClassLev in m_CharacterClassLevDef)
		{
			kvpCharacterClassLev.Value.Clear();
		}
		m_CharacterClassLevDef.Clear();

		m_FieldDef.Clear();
		m_IndunDef.Clear();

		foreach(KeyValuePair<ushort, List<SIndunReward>> kvpIndunReward in m_IndunRewardList)
		{
			kvpIndunReward.Value.Clear();
		}
		m_IndunRewardList.Clear();

		foreach(KeyValuePair<ushort, List<SIndunRewardPrice>> kvpIndunRewardPrice in m_IndunRewardPriceList)
		{
			kvpIndunRewardPrice.Value.Clear();
		}
		m_IndunRewardPriceList.Clear();

		foreach(KeyValuePair<ushort, List<SIndunClearCountReward>> kvpIndunClearCountReward in m_IndunClearCountRewardList)
		{
			kvpIndunClearCountReward.Value.Clear();
		}
		m_IndunClearCountRewardList.Clear();

		foreach(KeyValuePair<ushort, List<SIndunLevReward>> kvpIndunLevReward in m_IndunLevRewardList)
		{
			kvpIndunLevReward.Value.Clear();
		}
		m_IndunLevRewardList.Clear();

		foreach(KeyValuePair<ushort, List<SIndunRegen>> kvpIndunRegen in m_IndunRegenList)
		{
			kvpIndunRegen.Value.Clear();
		}
		m_IndunRegenList.Clear();

		m_IndunMission.Clear();

		m_SkillDef.Clear();

		// The group lists hold nullable skill structs, matching how LoadSkillDef adds them and how
		// CompareSkillDefGroup sorts them.
		foreach(KeyValuePair<ushort,  List<SSkillDEF?>> kvpGroupSkill in m_GroupSkillDefList)
		{
			kvpGroupSkill.Value.Clear();
		}
		m_GroupSkillDefList.Clear();

		m_SkillLearn.Clear();
		m_SkillAction.Clear();

		foreach(KeyValuePair<ushort, List<SLinkSkill>> kvpLinkSkill in m_LinkSkillList)
		{
			kvpLinkSkill.Value.Clear();
		}
		m_LinkSkillList.Clear();

		m_InfluenceDef.Clear();
		m_FileList.Clear();

		m_ItemDef.Clear();
		m_ItemAbility.Clear();
		m_ItemLimit.Clear();

		foreach(KeyValuePair<ushort, List<SItemEnhance>> kvpItemEnchant in m_ItemEnhance)
		{
			kvpItemEnchant.Value.Clear();
		}
		m_ItemEnhance.Clear();

		m_ItemEnhanceEffect.Clear();

		foreach(KeyValuePair<ushort, List<SItemReforge>> kvpItemReforge in m_ItemReforgeList)
		{
			kvpItemReforge.Value.Clear();
		}
		m_ItemReforgeList.Clear();

		foreach(KeyValuePair<ushort, List<SItemReforgeExp>> kvpItemReforgeExp in m_ItemReforgeExpList)
		{
			kvpItemReforgeExp.Value.Clear();
		}
		m_ItemReforgeExpList.Clear();

		foreach(KeyValuePair<ushort, List<SItemCraft>> kvpItemCraft in m_ItemCraft)
		{
			kvpItemCraft.Value.Clear();
		}
		m_ItemCraft.Clear();

		foreach(KeyValuePair<ushort, List<SItemPolishing>> kvpItemPolishing in m_ItemPolishing)
		{
			kvpItemPolishing.Value.Clear();
		}
		m_ItemPolishing.Clear();

		foreach(KeyValuePair<ushort, List<SItemPolishingPrice>> kvpItemPolishingPrice in m_ItemPolishingPrice)
		{
			kvpItemPolishingPrice.Value.Clear();
		}
		m_ItemPolishingPrice.Clear();

		m_ItemMaking.Clear();

		foreach(KeyValuePair<ushort, List<SItemMakingRecipe>> kvpItemMakingRecipe in m_ItemMakingRecipe)
		{
			kvpItemMakingRecipe.Value.Clear();
		}
		m_ItemMakingRecipe.Clear();

		foreach(KeyValuePair<ushort, List<SItemDecompose>> kvpItemDecompose in m_ItemDecompose)
		{
			kvpItemDecompose.Value.Clear();
		}
		m_ItemDecompose.Clear();

		m_ItemAlchemy.Clear();
		m_ItemDescent.Clear();

		// This table has three levels: an outer key, an inner key, and a list. The lists are
		// emptied first, then each inner dictionary, then the outer map.
		foreach(KeyValuePair<ushort, Dictionary<ushort, List<SItemMakingGroup>>> kvpItemMakingGroup in m_ItemMakingGroup)
		{
			foreach(KeyValuePair<ushort, List<SItemMakingGroup>> kvpItemMakingGroup2 in kvpItemMakingGroup.Value)
			{
				kvpItemMakingGroup2.Value.Clear();
			}

			kvpItemMakingGroup.Value.Clear();
		}
		m_ItemMakingGroup.Clear();

		m_PointDef.Clear();
		m_PointUse.Clear();
		m_BootyDef.Clear();

		foreach(KeyValuePair<ushort, List<SBootyExp>> kvpBootyExpTable in m_BootyExpTable)
		{
			kvpBootyExpTable.Value.Clear();
		}
		m_BootyExpTable.Clear();

		foreach(KeyValuePair<ushort, List<SBootyExpPrice>> kvpBootyExpPriceTable in m_BootyExpPrice)
		{
			kvpBootyExpPriceTable.Value.Clear();
		}
		m_BootyExpPrice.Clear();

		m_ModelFileList.Clear();

		foreach(KeyValuePair<uint, List<SModelList>> kvpModelList in m_ModelList)
		{
			kvpModelList.Value.Clear();
		}
		m_ModelList.Clear();
		m_AtlasFileList.Clear();
		m_GameTextList.Clear();
		m_NameTextList.Clear();
		m_InterFaceTextList.Clear();
		m_ErrorTextList.Clear();
		m_AnimationList.Clear();
		m_QuestDef.Clear();
		m_QuestProcess.Clear();

		foreach(KeyValuePair<ushort, List<SQuestReward>> kvpQuestReward in m_QuestRewardList)
		{
			kvpQuestReward.Value.Clear();
		}
		m_QuestRewardList.Clear();

		m_AchieveDef.Clear();
		m_AchieveProcess.Clear();

		foreach(KeyValuePair<ushort, List<SAchieveReward>> kvpAchieveReward in m_AchieveRewardList)
		{
			kvpAchieveReward.Value.Clear();
		}
		m_AchieveRewardList.Clear();

		m_RegenList.Clear();

		foreach(KeyValuePair<ushort, Dictionary<byte, STransformDEF>> kvpTransform in m_TransformDefList)
		{
			kvpTransform.Value.Clear();
		}
		m_TransformDefList.Clear();

		m_GuildLevList.Clear();
		m_GuildPermitList.Clear();
		m_GuildCreateList.Clear();
		m_GuildEventList.Clear();
		m_GuildContribList.Clear();

		foreach(KeyValuePair<ushort, List<SGuildContribReward>> kvpGuildContribReward in m_GuildContribRewardList)
		{
			kvpGuildContribReward.Value.Clear();
		}
		m_GuildContribRewardList.Clear();

		m_GuildBossList.Clear();

		foreach(KeyValuePair<ushort, List<SWingAbility>> kvpWingAbility in m_WingAbilityList)
		{
			kvpWingAbility.Value.Clear();
		}
		m_WingAbilityList.Clear();

		foreach(KeyValuePair<ushort, List<STerritoryDef>> kvpTerritory in m_TerritoryList)
		{
			kvpTerritory.Value.Clear();
		}
		m_TerritoryList.Clear();

		foreach(KeyValuePair<ushort, List<STerritoryMaterialList>> kvpTerritoryMaterial in m_TerritoryMaterialLIst)
		{
			kvpTerritoryMaterial.Value.Clear();
		}
		m_TerritoryMaterialLIst.Clear();

		foreach(KeyValuePair<ushort, List<STerritoryClientDef>> kvpTerritoryClient in m_TerritoryClientDef)
		{
			kvpTerritoryClient.Value.Clear();
		}
		m_TerritoryClientDef.Clear();

		m_TerritoryList.Clear();
		m_TerritoryMaterialLIst.Clear();
		m_TerritoryRewardList.Clear();
		m_TerritoryClientDef.Clear();
		m_WingAbilityList.Clear();
		m_WingList.Clear();
		m_GuideDef.Clear();
		m_GuidObjList.Clear();
		m_CutSceneDef.Clear();
		m_AttendanceList.Clear();

		foreach(KeyValuePair<ushort, List<SAttendReward>> kvpAttendanceReward in m_AttendRewardList)
		{
			kvpAttendanceReward.Value.Clear();
		}
		m_AttendRewardList.Clear();

		foreach(KeyValuePair<ushort, List<SCashShopDef>> kvpCashshop in m_CashShopList)
		{
			kvpCashshop.Value.Clear();
		}
		m_CashShopList.Clear();

		foreach(KeyValuePair< byte, List<SFilterwordDef>> kvpFilterWord in m_FilterwordDef)
		{
			kvpFilterWord.Value.Clear();
		}
		m_FilterwordDef.Clear();

		foreach(KeyValuePair< byte, List<SLinkSystemDef>> kvpLinkMaster in m_LinkSystemDef)
		{
			kvpLinkMaster.Value.Clear();
		}
		m_LinkSystemDef.Clear();

		foreach(KeyValuePair< ushort, List<SLinkContenctDef>> kvpLinkContents in m_LinkContenctDef)
		{
			kvpLinkContents.Value.Clear();
		}
		m_LinkContenctDef.Clear();

		foreach(KeyValuePair< ushort, List<SLinkScoreDef>> kvpLinkScore in m_LinkScoreDef)
		{
			kvpLinkScore.Value.Clear();
		}
		m_LinkScoreDef.Clear();

		foreach(KeyValuePair< ushort, List<SLinkGradeDef>> kvpLinkGrade in m_LinkGradeDef)
		{
			kvpLinkGrade.Value.Clear();
		}
		m_LinkGradeDef.Clear();

		m_CashProduct.Clear();

		foreach(KeyValuePair< ushort, List<SCashProductitemList>> kvpCashProductitemList in m_CashProducItemList)
		{
			kvpCashProductitemList.Value.Clear();
		}
		m_CashProducItemList.Clear();

		m_CashAdbrixNameList.Clear();

		#region contenents_data
		m_ContentsLimitDef.Clear();
		#endregion

		m_CharacterEventList.Clear();

		m_CharacterExpPriceList.Clear();
		m_NpcPortal.Clear();
		m_FieldPortalDef.Clear();
		m_ArenaEventDef.Clear();
		m_ArenaEventRankingReward.Clear();
		m_InvenExpandDefList.Clear();
		m_ItemAbilityDic.Clear();
		m_ItemEnhanceMaterial.Clear();
		m_TransformExDefList.Clear();
		m_TransformSkillList.Clear();
		m_LoadingInfoList.Clear();
		m_NameTextList_Local.Clear();
		m_GameTextList_Local.Clear();
		m_InterFaceTextList_Local.Clear();
		m_ErrorTextList_Local.Clear();

		// The flag goes false only after every table above is empty, so it never reports cleared
		// while data is still present.
		m_bIsLoad = false;
	}

	/// <summary>
	/// Builds a two-level lookup, race to class to definition, from records read back to back. A
	/// race's inner dictionary is created the first time that race appears.
	/// </summary>
	public void LoadCharacterDef(BinaryReader Reader)
	{
		// The record count comes from the length of the whole base stream, not from the reader's
		// current position, so the reader is expected to be at the start of the data.
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SCharacterDEF));
		// One buffer serves every record. Each Read overwrites it before the next conversion.
		byte[] SBytes = new byte[lSizeOfStruct];

		// The loop runs once for every struct-size step that starts inside the stream length. For
		// example, a 120-byte stream with a 40-byte struct gives i = 0, 40 and 80, which is three
		// records.
		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			// ByteArrToStruct maps the raw bytes onto the struct's marshaled layout, so the file's
			// byte order and field order must match that layout.
			SCharacterDEF characterDEF = (SCharacterDEF)ByteArrToStruct(SBytes, typeof(SCharacterDEF));
			if (m_CharacterDef.ContainsKey(characterDEF.Race) == false) {
				m_CharacterDef.Add(characterDEF.Race, new Dictionary<ushort, SCharacterDEF>());
			}
			// Adding a second record with the same race and class throws ArgumentException,
			// because each pair may appear only once.
			m_CharacterDef[characterDEF.Race].Add(characterDEF.Class, characterDEF);
		}
	}

	/// <summary>
	/// Several default records may share a Class. They are kept in a list per class, in the order
	/// they appear in the file.
	/// </summary>
	public void LoadCharacterDefault(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SCharacterDefault));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SCharacterDefault structDefault = (SCharacterDefault)ByteArrToStruct(SBytes, typeof(SCharacterDefault));
			if (m_CharacterDefault.ContainsKey(structDefault.Class) == false)
			{
				m_CharacterDefault.Add(structDefault.Class, new List<SCharacterDefault>());
			}
			m_CharacterDefault[structDefault.Class].Add(structDefault);
		}
	}

	/// <summary>
	/// Monster definitions are keyed by Id, and a repeated Id throws on Add.
	/// </summary>
	public void LoadMonsterDef(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SMonsterDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SMonsterDEF monsterDEF = (SMonsterDEF)ByteArrToStruct(SBytes, typeof(SMonsterDEF));
			m_MonsterDef.Add(monsterDEF.Id, monsterDEF);
		}
	}

	/// <summary>
	/// NPC definitions are keyed by Id, one entry per Id. A duplicate throws ArgumentException.
	/// </summary>
	public void LoadNpcDef(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcDEF npcDef = (SNpcDEF)ByteArrToStruct(SBytes, typeof(SNpcDEF));
			m_NpcDef.Add(npcDef.Id, npcDef);
		}
	}

	/// <summary>
	/// One NPC Id can have several function records. They collect in a list per Id, in file order.
	/// </summary>
	public void LoadNpcFuncList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcFunc));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcFunc npcFunc = (SNpcFunc)ByteArrToStruct(SBytes, typeof(SNpcFunc));
			if (m_NpcFuncList.ContainsKey(npcFunc.Id) == false) {
				m_NpcFuncList.Add(npcFunc.Id, new List<SNpcFunc>());
			}
			m_NpcFuncList[npcFunc.Id].Add(npcFunc);
		}
	}

	/// <summary>
	/// Friendship records are keyed by ListId rather than by an NPC id, and each ListId must be
	/// unique.
	/// </summary>
	public void LoadNpcFriendship(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcFriendship));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcFriendship npcFriendship = (SNpcFriendship)ByteArrToStruct(SBytes, typeof(SNpcFriendship));
			m_NpcFriendshipList.Add(npcFriendship.ListId, npcFriendship);
		}
	}

	/// <summary>
	/// Friendship info is keyed by Id, one record per Id.
	/// </summary>
	public void LoadNpcFriendshipInfo(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcFriendshipInfo));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcFriendshipInfo npcFriendshipInfo = (SNpcFriendshipInfo)ByteArrToStruct(SBytes, typeof(SNpcFriendshipInfo));
			m_NpcFriendshipInfoList.Add(npcFriendshipInfo.Id, npcFriendshipInfo);
		}
	}

	/// <summary>
	/// Gift records are grouped by GiftId, and the list for an id is created when that id first
	/// appears.
	/// </summary>
	public void LoadNpcFriendshipGiftList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcFriendshipGift));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcFriendshipGift npcFriendshipGift = (SNpcFriendshipGift)ByteArrToStruct(SBytes, typeof(SNpcFriendshipGift));
			if (m_NpcFriendshipGiftList.ContainsKey(npcFriendshipGift.GiftId) == false) {
				m_NpcFriendshipGiftList.Add(npcFriendshipGift.GiftId, new List<SNpcFriendshipGift>());
			}
			m_NpcFriendshipGiftList[npcFriendshipGift.GiftId].Add(npcFriendshipGift);
		}
	}

	/// <summary>
	/// Uses the same GiftId key as the gift list, so a gift's entries and its amount entries can
	/// both be looked up with one id.
	/// </summary>
	public void LoadNpcFriendshipGiftAmountList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcFriendshipGiftAmount));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcFriendshipGiftAmount npcFriendshipGiftAmount = (SNpcFriendshipGiftAmount)ByteArrToStruct(SBytes, typeof(SNpcFriendshipGiftAmount));
			if (m_NpcFriendshipGiftAmountList.ContainsKey(npcFriendshipGiftAmount.GiftId) == false) {
				m_NpcFriendshipGiftAmountList.Add(npcFriendshipGiftAmount.GiftId, new List<SNpcFriendshipGiftAmount>());
			}
			m_NpcFriendshipGiftAmountList[npcFriendshipGiftAmount.GiftId].Add(npcFriendshipGiftAmount);
		}
	}

	/// <summary>
	/// Reward records are grouped by RewardId, and each group keeps the order of the file.
	/// </summary>
	public void LoadNpcFriendshipRewardList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SNpcFriendshipReward));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SNpcFriendshipReward npcFriendshipReward = (SNpcFriendshipReward)ByteArrToStruct(SBytes, typeof(SNpcFriendshipReward));
			if (m_NpcFriendshipRewardList.ContainsKey(npcFriendshipReward.RewardId) == false) {
				m_NpcFriendshipRewardList.Add(npcFriendshipReward.RewardId, new List<SNpcFriendshipReward>());
			}
			m_NpcFriendshipRewardList[npcFriendshipReward.RewardId].Add(npcFriendshipReward);
		}
	}

	/// <summary>
	/// Pet definitions are keyed by Race, so only one pet definition is allowed per race value. A
	/// second one throws ArgumentException.
	/// </summary>
	public void LoadPetDef(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SPetDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SPetDEF petDef = (SPetDEF)ByteArrToStruct(SBytes, typeof(SPetDEF));
			m_PetDef.Add(petDef.Race, petDef);
		}
	}

	/// <summary>
	/// The race key comes from the caller, because one stream holds the levels of a single race.
	/// Each record is keyed inside that race by its Lev field.
	/// </summary>
	public void LoadCharacterLevDef(ECHARACTER_RACE Race, BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SCharacterLevDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		// The race's dictionary is created before the loop, so even an empty stream leaves the
		// race present with no levels.
		if (m_CharacterLevDef.ContainsKey(Race) == false) {
			m_CharacterLevDef.Add(Race, new Dictionary<ushort, SCharacterLevDEF>());
		}

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SCharacterLevDEF characterLev = (SCharacterLevDEF)ByteArrToStruct(SBytes, typeof(SCharacterLevDEF));
			// A repeated level within one race throws ArgumentException.
			m_CharacterLevDef[Race].Add(characterLev.Lev, characterLev);
		}
	}

	/// <summary>
	/// Works like LoadCharacterLevDef, but is keyed by a class supplied by the caller and fills a
	/// separate map. It reads the same SCharacterLevDEF record layout.
	/// </summary>
	public void LoadCharacterClassLevDef(ECHARACTER_CLASS Class, BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SCharacterLevDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		// The class entry is created up front, so an empty stream still registers the class with
		// an empty dictionary.
		if (m_CharacterClassLevDef.ContainsKey(Class) == false) {
			m_CharacterClassLevDef.Add(Class, new Dictionary<ushort, SCharacterLevDEF>());
		}

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SCharacterLevDEF classLev = (SCharacterLevDEF)ByteArrToStruct(SBytes, typeof(SCharacterLevDEF));
			m_CharacterClassLevDef[Class].Add(classLev.Lev, classLev);
		}
	}

	/// <summary>
	/// Field definitions are keyed by Id, and each Id must be unique.
	/// </summary>
	public void LoadFieldDef(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SFieldDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SFieldDEF fieldDef = (SFieldDEF)ByteArrToStruct(SBytes, typeof(SFieldDEF));
			m_FieldDef.Add(fieldDef.Id, fieldDef);
		}
	}

	/// <summary>
	/// Instance definitions are keyed by Id, one record per Id.
	/// </summary>
	public void LoadIndunDef(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunDEF indunDef = (SIndunDEF)ByteArrToStruct(SBytes, typeof(SIndunDEF));
			m_IndunDef.Add(indunDef.Id, indunDef);
		}
	}

	/// <summary>
	/// Reward rows for one instance Id collect in a single list, in file order.
	/// </summary>
	public void LoadIndunRewardList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunReward));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunReward indunReward = (SIndunReward)ByteArrToStruct(SBytes, typeof(SIndunReward));
			if (m_IndunRewardList.ContainsKey(indunReward.Id) == false) {
				m_IndunRewardList.Add(indunReward.Id, new List<SIndunReward>());
			}
			m_IndunRewardList[indunReward.Id].Add(indunReward);
		}
	}

	/// <summary>
	/// Price rows are grouped by instance Id, in the same way as the reward list.
	/// </summary>
	public void LoadIndunRewardPriceList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunRewardPrice));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunRewardPrice indunRewardPrice = (SIndunRewardPrice)ByteArrToStruct(SBytes, typeof(SIndunRewardPrice));
			if (m_IndunRewardPriceList.ContainsKey(indunRewardPrice.Id) == false)
			{
				m_IndunRewardPriceList.Add(indunRewardPrice.Id, new List<SIndunRewardPrice>());
			}
			m_IndunRewardPriceList[indunRewardPrice.Id].Add(indunRewardPrice);
		}
	}

	/// <summary>
	/// Clear-count reward rows are grouped by Id and appended in the order they are read.
	/// </summary>
	public void LoadIndunClearCountRewardList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunClearCountReward));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunClearCountReward indunClearCountReward = (SIndunClearCountReward)ByteArrToStruct(SBytes, typeof(SIndunClearCountReward));
			if (m_IndunClearCountRewardList.ContainsKey(indunClearCountReward.Id) == false) {
				m_IndunClearCountRewardList.Add(indunClearCountReward.Id, new List<SIndunClearCountReward>());
			}
			m_IndunClearCountRewardList[indunClearCountReward.Id].Add(indunClearCountReward);
		}
	}

	/// <summary>
	/// Level reward rows are grouped by Id, with no sorting applied.
	/// </summary>
	public void LoadIndunLevRewardList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunLevReward));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunLevReward indunLevReward = (SIndunLevReward)ByteArrToStruct(SBytes, typeof(SIndunLevReward));
			if (m_IndunLevRewardList.ContainsKey(indunLevReward.Id) == false) {
				m_IndunLevRewardList.Add(indunLevReward.Id, new List<SIndunLevReward>());
			}
			m_IndunLevRewardList[indunLevReward.Id].Add(indunLevReward);
		}
	}

	/// <summary>
	/// Unlike the other grouped loaders, this one places each row at the index given by its Step
	/// field instead of appending it.
	/// </summary>
	public void LoadIndunRegenList(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunRegen));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunRegen indunRegen = (SIndunRegen)ByteArrToStruct(SBytes, typeof(SIndunRegen));
			if (m_IndunRegenList.ContainsKey(indunRegen.Id) == false) {
				m_IndunRegenList.Add(indunRegen.Id, new List<SIndunRegen>());
			}
			// List.Insert throws ArgumentOutOfRangeException when Step is greater than the list's
			// current count. For one Id, steps 0, 1, 2 in that order give positions 0, 1, 2, but a
			// first record with step 1 throws on the empty list. Two records with step 0 leave the
			// later one first.
			m_IndunRegenList[indunRegen.Id].Insert((int)indunRegen.Step, indunRegen);
		}
	}

	/// <summary>
	/// Mission definitions are keyed by Id, and a repeated Id throws.
	/// </summary>
	public void LoadIndunMission(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SIndunMissionDef));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SIndunMissionDef indunMission = (SIndunMissionDef)ByteArrToStruct(SBytes, typeof(SIndunMissionDef));
			m_IndunMission.Add(indunMission.Id, indunMission);
		}
	}

	/// <summary>
	/// Every skill goes into m_SkillDef by Id. Skills that have a group are also collected per
	/// group, and each group list is sorted once after the whole stream has been read.
	/// </summary>
	public void LoadSkillDef(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SSkillDEF));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SSkillDEF skillDef = (SSkillDEF)ByteArrToStruct(SBytes, typeof(SSkillDEF));
			m_SkillDef.Add(skillDef.Id, skillDef);

			// A GroupId of 0 means the skill has no group, so it is stored only in m_SkillDef.
			if (skillDef.GroupId > 0) {
				if (m_GroupSkillDefList.ContainsKey(skillDef.GroupId) == false) {
					m_GroupSkillDefList.Add(skillDef.GroupId, new List<SSkillDEF?>());
				}
				m_GroupSkillDefList[skillDef.GroupId].Add(skillDef);
			}
		}

		// Sorting runs after all records are in. This pass covers every group in the map,
		// including groups left from an earlier load if Clear was not called. List.Sort is not
		// stable, so entries that CompareSkillDefGroup ranks as equal may change order.
		foreach (KeyValuePair<ushort, List<SSkillDEF?>> kvp in m_GroupSkillDefList)
		{
			List<SSkillDEF?> skilldefGroupList = kvp.Value;
			skilldefGroupList.Sort(CompareSkillDefGroup);
		}
	}

	/// <summary>
	/// Learn data is keyed by SkillId, so each skill has at most one learn record.
	/// </summary>
	public void LoadSkillLearn(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SSkillLearn));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SSkillLearn skillLearn = (SSkillLearn)ByteArrToStruct(SBytes, typeof(SSkillLearn));
			m_SkillLearn.Add(skillLearn.SkillId, skillLearn);
		}
	}
	/// <summary>
	/// Skill actions are keyed by their own Id, and a duplicate Id throws ArgumentException.
	/// </summary>
	public void LoadSkillAction(BinaryReader Reader)
	{
		long lReadSize = Reader.BaseStream.Length;
		long lSizeOfStruct = Marshal.SizeOf(typeof(SSkillAction));
		byte[] SBytes = new byte[lSizeOfStruct];

		for (long i = 0; i < lReadSize; i += lSizeOfStruct)
		{
			Reader.Read(SBytes, 0, (int)(lSizeOfStruct));
			SSkillAction skillAction = (SSkillAction)ByteArrToStruct(SBytes, typeof(SSkillAction));
			m_SkillAction.Add(skillAction.Id, skillAction);
		}
	}

}
