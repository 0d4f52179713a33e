/*
 * Turns raw bytes into marshalled structures and drives the loading of a fixed batch of 111 data
 * assets into the lookup tables declared here. LoadAsset first calls Clear when m_bIsLoad is set.
 * It then resets the shared Global.LoadCounter, stores the caller's completion delegate there and
 * requests each asset with LoadAssetCallBackCompelte as its callback. That callback adds one to
 * the shared count. When the count reaches 111, it runs the stored delegate, sets m_bIsLoad and
 * unloads the data bundle set. The tables are keyed mostly by ushort identifiers, with uint keys
 * for file, model, atlas, animation and text tables and byte keys for a few system tables.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

public partial class CDataManager
{
    /// <summary>
    /// Returns a boxed instance of type built from arr, or null when the sizes disagree. The
    /// unmanaged block is freed right after PtrToStructure has copied its contents into the managed
    /// object, so the returned value does not depend on the freed memory.
    /// </summary>
    public static object ByteArrToStruct(byte[] arr, Type type)
    {
        if (Marshal.SizeOf(type) != arr.Length)
            return null;
        IntPtr ptr = Marshal.AllocHGlobal(arr.Length);
        Marshal.Copy(arr, 0, ptr, arr.Length);
        object obj = Marshal.PtrToStructure(ptr, type);
        Marshal.FreeHGlobal(ptr);
        // A byte array whose length differs from the marshalled size of the type gives null rather
        // than a partly filled structure; a 40-byte record read as a 44-byte type is rejected. The
        // size is also checked before the copy, so PtrToStructure never reads past the unmanaged
        // block that holds arr.Length bytes.
        if (Marshal.SizeOf(obj) != arr.Length)
            return null;
        return obj;
    }

    /// <summary>
    /// This is the per-asset callback that LoadAsset passes to LoadAssetDataBinary. It counts
    /// finished assets in the shared Global.LoadCounter and treats the 111th as the end of the
    /// batch, the same count the loop in LoadAsset requests.
    /// </summary>
    private void LoadAssetCallBackCompelte()
    {
        CLoadCounter counter = Global.LoadCounter;
        // The count is read, incremented into a local and written back, so the test below uses the
        // value just stored. After LoadAsset resets the counter to 0, the first callback leaves
        // CurLoadCnt at 1 and the 111th leaves it at 111.
        int curLoadCnt = counter.CurLoadCnt + 1;
        counter.CurLoadCnt = curLoadCnt;

        // This runs once every requested asset has reported. It runs the delegate LoadAsset
        // stored, then sets m_bIsLoad so that a later LoadAsset call goes through Clear first.
        if (curLoadCnt >= 111)
        {
            Global.LoadCounter.Complete();
            m_bIsLoad = true;

            // The bundle set is unloaded only after the completion delegate has run, so the
            // delegate is called while the data bundle set is still loaded.
            Global.AssetBundleMgr.UnloadBundleSet(GlobalValue.g_DataBundleName, true);
        }
    }


    /// <summary>
    /// Starts a full load of all 111 data assets. Complete is not called in this method; it runs
    /// from LoadAssetCallBackCompelte once the count of callbacks reaches 111.
    /// </summary>
    public void LoadAsset(Action Complete)
    {
        // A repeat call after a finished load goes through Clear and resets the loaded flag before
        // anything new is requested. The warning logs that this path was taken.
        if (m_bIsLoad)
        {
            Clear();
            m_bIsLoad = false;
            UnityEngine.Debug.LogWarning("Check System");
        }

        // The counter and delegate are set before the first request, so any callback that fires
        // during the loop counts from zero and finds the right delegate. Resetting them after the
        // loop could lose such completions or run an earlier caller's delegate.
        Global.LoadCounter.CurLoadCnt = 0;
        Global.LoadCounter.Complete = Complete;

        // Each index from 0 to 110 is cast to EDATA_IN_ASSET_NAME and requested once. The bound
        // must stay equal to the threshold of 111 in LoadAssetCallBackCompelte: a higher threshold
        // means Complete never fires, and a lower one means it fires early.
        for (int i = 0; i < 111; ++i)
        {
            LoadAssetDataBinary((EDATA_IN_ASSET_NAME)i, LoadAssetCallBackCompelte);
        }
    }

    

    #region Charcater Define
    /// <summary>
    /// This is a two-level table. An outer ushort key selects an inner dictionary of SCharacterDEF
    /// keyed by a second ushort, so a lookup needs both keys.
    /// </summary>
    Dictionary<ushort,
            Dictionary<ushort, SCharacterDEF>> m_CharacterDef = new Dictionary<ushort,
                Dictionary<ushort, SCharacterDEF>>();

    Dictionary<ushort, List<SCharacterDefault>> m_CharacterDefault = new Dictionary<ushort, List<SCharacterDefault>>();

    Dictionary<ushort, SMonsterDEF> m_MonsterDef = new Dictionary<ushort, SMonsterDEF>();

    Dictionary<ushort, SNpcDEF> m_NpcDef = new Dictionary<ushort, SNpcDEF>();

    Dictionary<ushort, List<SNpcFunc>> m_NpcFuncList = new Dictionary<ushort, List<SNpcFunc>>();

    Dictionary<ushort, SNpcFriendship> m_NpcFriendshipList = new Dictionary<ushort, SNpcFriendship>();

    Dictionary<ushort, SNpcFriendshipInfo> m_NpcFriendshipInfoList = new Dictionary<ushort, SNpcFriendshipInfo>();

    Dictionary<ushort, List<SNpcFriendshipGift>> m_NpcFriendshipGiftList = new Dictionary<ushort, List<SNpcFriendshipGift>>();

    Dictionary<ushort, List<SNpcFriendshipGiftAmount>> m_NpcFriendshipGiftAmountList = new Dictionary<ushort, List<SNpcFriendshipGiftAmount>>();

    Dictionary<ushort, List<SNpcFriendshipReward>> m_NpcFriendshipRewardList = new Dictionary<ushort, List<SNpcFriendshipReward>>();

    Dictionary<ushort, SPetDEF> m_PetDef = new Dictionary<ushort, SPetDEF>();

    /// <summary>
    /// Level tables are keyed first by the ECHARACTER_RACE enum here, and by ECHARACTER_CLASS in
    /// m_CharacterClassLevDef. Both hold SCharacterLevDEF entries under a ushort key.
    /// </summary>
    Dictionary<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>> m_CharacterLevDef = new Dictionary<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>>();

    Dictionary<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>> m_CharacterClassLevDef = new Dictionary<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>>();

    Dictionary<ushort, SFieldDEF> m_FieldDef = new Dictionary<ushort, SFieldDEF>();

    Dictionary<ushort, SIndunDEF> m_IndunDef = new Dictionary<ushort, SIndunDEF>();

    Dictionary<ushort, List<SIndunReward>> m_IndunRewardList = new Dictionary<ushort, List<SIndunReward>>();

    Dictionary<ushort, List<SIndunRewardPrice>> m_IndunRewardPriceList = new Dictionary<ushort, List<SIndunRewardPrice>>();

    Dictionary<ushort, List<SIndunClearCountReward>> m_IndunClearCountRewardList = new Dictionary<ushort, List<SIndunClearCountReward>>();

    Dictionary<ushort, List<SIndunLevReward>> m_IndunLevRewardList = new Dictionary<ushort, List<SIndunLevReward>>();

    Dictionary<ushort, List<SIndunRegen>> m_IndunRegenList = new Dictionary<ushort, List<SIndunRegen>>();

    Dictionary<ushort, SIndunMissionDef> m_IndunMission = new Dictionary<ushort, SIndunMissionDef>();

    Dictionary<ushort, SSkillDEF> m_SkillDef = new Dictionary<ushort, SSkillDEF>();

    /// <summary>
    /// The lists hold nullable SSkillDEF entries, so an item may be null and readers need HasValue
    /// before reading Value.
    /// </summary>
    Dictionary<ushort, List<SSkillDEF?>> m_GroupSkillDefList = new Dictionary<ushort, List<SSkillDEF?>>();

    Dictionary<ushort, SSkillLearn> m_SkillLearn = new Dictionary<ushort, SSkillLearn>();

    Dictionary<ushort, SSkillAction> m_SkillAction = new Dictionary<ushort, SSkillAction>();

    Dictionary<ushort, List<SLinkSkill>> m_LinkSkillList = new Dictionary<ushort, List<SLinkSkill>>();

    Dictionary<ushort, SInfluenceDEF> m_InfluenceDef = new Dictionary<ushort, SInfluenceDEF>();

    Dictionary<ushort, SItemDEF> m_ItemDef = new Dictionary<ushort, SItemDEF>();

    Dictionary<ushort, SItemAbility> m_ItemAbility = new Dictionary<ushort, SItemAbility>();

    /// <summary>
    /// For each ushort key, this maps each EITEMABILITY_TYPE to a float. It sits beside
    /// m_ItemAbility, which stores whole SItemAbility structs under the same kind of key.
    /// </summary>
    Dictionary<ushort, Dictionary<EITEMABILITY_TYPE, float>> m_ItemAbilityDic = new Dictionary<ushort, Dictionary<EITEMABILITY_TYPE, float>>();

    Dictionary<ushort, SItemLimit> m_ItemLimit = new Dictionary<ushort, SItemLimit>();

    Dictionary<ushort, List<SItemEnhance> > m_ItemEnhance = new Dictionary<ushort, List<SItemEnhance>>();

    Dictionary<ushort, List<SItemEnhanceMaterial>> m_ItemEnhanceMaterial = new Dictionary<ushort, List<SItemEnhanceMaterial>>();

    Dictionary<ushort, SItemEnhanceEffect> m_ItemEnhanceEffect = new Dictionary<ushort, SItemEnhanceEffect>();

    Dictionary<ushort, List<SItemReforge>> m_ItemReforgeList = new Dictionary<ushort, List<SItemReforge>>();

    Dictionary<ushort, List<SItemReforgeExp>> m_ItemReforgeExpList = new Dictionary<ushort, List<SItemReforgeExp>>();

    Dictionary<ushort, List<SItemCraft>> m_ItemCraft = new Dictionary<ushort, List<SItemCraft>>();

    Dictionary<ushort, List<SItemPolishing>> m_ItemPolishing = new Dictionary<ushort, List<SItemPolishing>>();

    Dictionary<ushort, List<SItemPolishingPrice>> m_ItemPolishingPrice = new Dictionary<ushort, List<SItemPolishingPrice>>();

    Dictionary<ushort, SItemMaking> m_ItemMaking = new Dictionary<ushort, SItemMaking>();

    Dictionary<ushort, List<SItemMakingRecipe>> m_ItemMakingRecipe = new Dictionary<ushort, List<SItemMakingRecipe>>();

    /// <summary>
    /// This table has three levels: a ushort key, a second ushort key, then a list of
    /// SItemMakingGroup. One pair of keys can therefore hold several entries.
    /// </summary>
    Dictionary<ushort, Dictionary <ushort, List<SItemMakingGroup>>> m_ItemMakingGroup = new Dictionary<ushort, Dictionary<ushort, List<SItemMakingGroup>>>();

    Dictionary<ushort, List<SItemDecompose>> m_ItemDecompose = new Dictionary<ushort, List<SItemDecompose>>();

    Dictionary<ushort, SItemAlchemy> m_ItemAlchemy = new Dictionary<ushort, SItemAlchemy>();

    Dictionary<ushort, SItemDescent> m_ItemDescent = new Dictionary<ushort, SItemDescent>();

    Dictionary<ushort, SPointDEF> m_PointDef = new Dictionary<ushort, SPointDEF>();

    Dictionary<ushort, SPointUse> m_PointUse = new Dictionary<ushort, SPointUse>();

    Dictionary<ushort, SBootyDEF> m_BootyDef = new Dictionary<ushort, SBootyDEF>();

    Dictionary<ushort, List<SBootyExp>> m_BootyExpTable = new Dictionary<ushort, List<SBootyExp>>();

    Dictionary<ushort, List<SBootyExpPrice>> m_BootyExpPrice = new Dictionary<ushort, List<SBootyExpPrice>>();

    Dictionary<ushort, SQuestDEF> m_QuestDef = new Dictionary<ushort, SQuestDEF>();

    Dictionary<ushort, SQuestProcess> m_QuestProcess = new Dictionary<ushort, SQuestProcess>();

    Dictionary<ushort, List<SQuestReward>> m_QuestRewardList = new Dictionary<ushort, List<SQuestReward>>();

    Dictionary<ushort, SAchieveDEF> m_AchieveDef = new Dictionary<ushort, SAchieveDEF>();

    Dictionary<ushort, SAchieveProcess> m_AchieveProcess = new Dictionary<ushort, SAchieveProcess>();

    Dictionary<ushort, List<SAchieveReward>> m_AchieveRewardList = new Dictionary<ushort, List<SAchieveReward>>();

    Dictionary<uint, SFileList> m_FileList = new Dictionary<uint, SFileList>();

    Dictionary<uint, SModelFileList> m_ModelFileList = new Dictionary<uint, SModelFileList>();

    Dictionary<uint, List<SModelList>> m_ModelList = new Dictionary<uint, List<SModelList>>();

    Dictionary<uint, SAtlasFileList> m_AtlasFileList = new Dictionary<uint, SAtlasFileList>();

    /// <summary>
    /// This field has no initializer, unlike m_GameTextList beside it, so it is null until
    /// assigned. The same holds for m_PatchTextList_Local.
    /// </summary>
    Dictionary<uint, SText> m_PatchTextList;
    Dictionary<uint, STextList> m_GameTextList = new Dictionary<uint, STextList>();

    Dictionary<uint, SText> m_PatchTextList_Local;
    /// <summary>
    /// Each text table here comes in a pair: the plain one and a _Local one with identical key and
    /// value types.
    /// </summary>
    Dictionary<uint, STextList> m_GameTextList_Local = new Dictionary<uint, STextList>();

    Dictionary<uint, SText> m_NameTextList = new Dictionary<uint, SText>();
    
    Dictionary<uint, SText> m_NameTextList_Local = new Dictionary<uint, SText>();

    Dictionary<uint, SText> m_InterFaceTextList = new Dictionary<uint, SText>();
    Dictionary<uint, SText> m_InterFaceTextList_Local = new Dictionary<uint, SText>();

    Dictionary<uint, SText> m_ErrorTextList = new Dictionary<uint, SText>();
    Dictionary<uint, SText> m_ErrorTextList_Local = new Dictionary<uint, SText>();

    /// <summary>
    /// The loading info is a plain list with no key, so entries are reached by position or by
    /// search.
    /// </summary>
    List<SLoadingInfo> m_LoadingInfoList = new List<SLoadingInfo>();

    Dictionary<uint, SAnimationDEF> m_AnimationList = new Dictionary<uint, SAnimationDEF>();

    Dictionary<ushort, SRegenDEF> m_RegenList = new Dictionary<ushort, SRegenDEF>();

    MultiDictionary<ushort, SRegenDataDEF> m_RegenDataList = new MultiDictionary<ushort, SRegenDataDEF>();

    /// <summary>
    /// Transform definitions are indexed by a ushort key and then a byte key, giving at most 256
    /// entries per outer key.
    /// </summary>
    Dictionary<ushort, Dictionary<byte, STransformDEF>> m_TransformDefList = new Dictionary<ushort, Dictionary<byte, STransformDEF>>();

    Dictionary<ushort, List<STransformExDEF>> m_TransformExDefList = new Dictionary<ushort, List<STransformExDEF>>();

    Dictionary<ushort, List<STransformSkillDEF>> m_TransformSkillList = new Dictionary<ushort, List<STransformSkillDEF>>();

    /// <summary>
    /// This public flag is set to true in LoadAssetCallBackCompelte once all assets have reported.
    /// LoadAsset resets it to false before a reload.
    /// </summary>
    public bool m_bIsLoad = false;

    Dictionary<ushort, SGuildDevDEF> m_GuildLevList = new Dictionary<ushort, SGuildDevDEF>();

    Dictionary<ushort, SGuildPermit> m_GuildPermitList = new Dictionary<ushort, SGuildPermit>();

    Dictionary<ushort, SCreateGuildDEF> m_GuildCreateList = new Dictionary<ushort, SCreateGuildDEF>();

    Dictionary<ushort, SGuildEvent> m_GuildEventList = new Dictionary<ushort, SGuildEvent>();

    Dictionary<ushort, SGuildContrib> m_GuildContribList = new Dictionary<ushort, SGuildContrib>();

    Dictionary<ushort, List<SGuildContribReward>> m_GuildContribRewardList = new Dictionary<ushort, List<SGuildContribReward>>();

    Dictionary<ushort, SGuildBoss> m_GuildBossList = new Dictionary<ushort, SGuildBoss>();

    Dictionary<ushort, SWingDEF> m_WingList = new Dictionary<ushort, SWingDEF>(); // 날개

    Dictionary<ushort, List<SWingAbility>> m_WingAbilityList = new Dictionary<ushort, List<SWingAbility>>();

    Dictionary<ushort, List<STerritoryDef>> m_TerritoryList = new Dictionary<ushort, List<STerritoryDef>>();

    Dictionary<ushort, List<STerritoryMaterialList>> m_TerritoryMaterialLIst = new Dictionary<ushort, List<STerritoryMaterialList>>();

    Dictionary<ushort, STerritoryRewardList> m_TerritoryRewardList = new Dictionary<ushort, STerritoryRewardList>();

    Dictionary<ushort, List<STerritoryClientDef>> m_TerritoryClientDef = new Dictionary<ushort, List<STerritoryClientDef>>();

    Dictionary<ushort, SGuideDef> m_GuideDef = new Dictionary<ushort, SGuideDef>();

    Dictionary<ushort, List<SGuideObjList>> m_GuidObjList = new Dictionary<ushort, List<SGuideObjList>>();

    Dictionary<ushort, SInvenExpandDef> m_InvenExpandDefList = new Dictionary<ushort, SInvenExpandDef>();

    Dictionary<ushort, SCutSceneDef> m_CutSceneDef = new Dictionary<ushort, SCutSceneDef>();
    Dictionary<ushort, SAttendDef> m_AttendanceList = new Dictionary<ushort, SAttendDef>();

    Dictionary<ushort, List<SAttendReward>> m_AttendRewardList = new Dictionary<ushort, List<SAttendReward>>();
    
    Dictionary<ushort, SNpcPortal> m_NpcPortal = new Dictionary<ushort, SNpcPortal>();

    Dictionary<ushort, List<SFieldPortalDEF>> m_FieldPortalDef = new Dictionary<ushort, List<SFieldPortalDEF>>();

    Dictionary<ushort, SArenaEventDef> m_ArenaEventDef = new Dictionary<ushort, SArenaEventDef>();

    Dictionary<ushort, List<SArenaEventRankingReward>> m_ArenaEventRankingReward = new Dictionary<ushort, List<SArenaEventRankingReward>>();

    Dictionary<ushort, List<SCashShopDef>> m_CashShopList = new Dictionary<ushort, List<SCashShopDef>>();

    Dictionary<ushort, SCashProduct> m_CashProduct = new Dictionary<ushort, SCashProduct>();

    Dictionary<ushort, List<SCashProductitemList>> m_CashProducItemList = new Dictionary<ushort, List<SCashProductitemList>>();

    Dictionary<ushort, SCashAdbrixName> m_CashAdbrixNameList = new Dictionary<ushort, SCashAdbrixName>();

    /// <summary>
    /// Byte keys limit the ContentsLimit, Filterword and LinkSystem tables to 256 distinct keys
    /// each.
    /// </summary>
    Dictionary<byte, SContentsLimitDef> m_ContentsLimitDef = new Dictionary<byte, SContentsLimitDef>();

    Dictionary<byte, List<SFilterwordDef>> m_FilterwordDef = new Dictionary<byte, List<SFilterwordDef>>();

    Dictionary<byte, List<SLinkSystemDef>> m_LinkSystemDef = new Dictionary<byte, List<SLinkSystemDef>>();

    Dictionary<ushort, List<SLinkContenctDef>> m_LinkContenctDef = new Dictionary<ushort, List<SLinkContenctDef>>();

    Dictionary<ushort, List<SLinkScoreDef>> m_LinkScoreDef = new Dictionary<ushort, List<SLinkScoreDef>>();

    Dictionary<ushort, List<SLinkGradeDef>> m_LinkGradeDef = new Dictionary<ushort, List<SLinkGradeDef>>();

    Dictionary<ushort, SCharacterEvent> m_CharacterEventList = new Dictionary<ushort, SCharacterEvent>();

    Dictionary<ushort, SCharacterExpPrice> m_CharacterExpPriceList = new Dictionary<ushort, SCharacterExpPrice>();
    /// <summary>
    /// The builder starts with a capacity of 128 characters and grows past that on demand.
    /// </summary>
    StringBuilder m_FilterSB = new StringBuilder(128);

    /// <summary>
    /// These are public sets of ushort identifiers, so adding the same id twice keeps a single
    /// entry.
    /// </summary>
    public HashSet<ushort> hashSetMon = new HashSet<ushort>();
    public HashSet<ushort> hashSetNPC = new HashSet<ushort>();

    /// <summary>
    /// The model sets use uint values, like the model tables m_ModelFileList and m_ModelList. The
    /// two sets above use the ushort keys of the definition tables.
    /// </summary>
    public HashSet<uint> hashSetModelMon = new HashSet<uint>();
    public HashSet<uint> hashSetModelNPC = new HashSet<uint>();

    #endregion
}
