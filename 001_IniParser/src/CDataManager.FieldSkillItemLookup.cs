/*
 * Read-only lookups over game data tables that the partial class holds in dictionaries keyed by
 * id, race, class, type or group, covering levels, fields, instance dungeons, skills, resource
 * files, items, points, booty, models and sprite atlases. Most methods check the key first and
 * return null, 0 or false when it is missing, so callers must handle an absent row. Several tables
 * map an id to an ordered list, and a second argument such as step, level, grade or count is then
 * a position in that list rather than a value matched against a field. A few methods scan a whole
 * table to filter or group rows. The model and atlas methods turn stored paths into names ending
 * in .unity3d, and the atlas methods hand those names to the global asset bundle manager for
 * loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class CDataManager {
	
	// ---------------------------------------------------
	// 캐릭터 레벨 테이블
	public SCharacterLevDEF? GetCharacterLevDEF( ECHARACTER_RACE Race, ushort Level )
	{
		// Two-level table keyed by race, then level. A missing race and a missing level both give
		// null, so a gap in one race's level rows looks the same as an unknown race.
		if( ! m_CharacterLevDef.ContainsKey( Race ) )
			return null;
		
		if( ! m_CharacterLevDef[ Race ].ContainsKey( Level ) )
			return null;
		
		return m_CharacterLevDef[ Race ][ Level ];
	}
	
	/// <summary>
	/// Same two-step lookup as the race table but keyed by class, returning the same row type.
	/// </summary>
	public SCharacterLevDEF? GetCharacterClassLevDEF( ECHARACTER_CLASS Class, ushort Level )
	{
		if( ! m_CharacterClassLevDef.ContainsKey( Class ) )
			return null;
		
		if( ! m_CharacterClassLevDef[ Class ].ContainsKey( Level ) )
			return null;
		
		return m_CharacterClassLevDef[ Class ][ Level ];
	}
	
	// ---------------------------------------------------
	// 필드 테이블 함수
	public SFieldDEF? GetFieldDef( ushort Id )
	{
		// The nullable wraps a copy of the stored struct, so changing the returned value does not
		// change the table.
		if( !m_FieldDef.ContainsKey( Id ) )
			return null;
		return m_FieldDef[ Id ];
	}
	
	/// <summary>
	/// Returns the stored list of portals leaving the given field, not a copy, so adding or
	/// removing entries changes the shared table for every caller; null when the field has no
	/// entry.
	/// </summary>
	public List<SFieldPortalDEF> GetFieldPortalDef( ushort SourceFieldId )
	{
		if( !m_FieldPortalDef.ContainsKey( SourceFieldId ) )
			return null;
		
		return m_FieldPortalDef[ SourceFieldId ];
	}

    /// <summary>
    /// Hands out the whole portal table by reference, keyed by source field id.
    /// </summary>
    public Dictionary<ushort, List<SFieldPortalDEF>> GetFieldPortalDef()
	{
		return m_FieldPortalDef;
	}
	
	

	// ---------------------------------------------------
	// 인던 테이블 함수
	public SIndunDEF? GetIndunDef( ushort Id )
	{
		if( !m_IndunDef.ContainsKey( Id ) )
			return null;
		
		return m_IndunDef[ Id ];
	}

    public Dictionary<ushort, SIndunDEF> GetIndunDef()
    {
        return m_IndunDef;
    }

    /// <summary>
    /// Filters instance dungeons by Type and appends matches to IndunList without clearing it, so
    /// calling twice with the same list adds each match twice; when the table is empty it returns
    /// before anything else, leaving a null list null.
    /// </summary>
    public void GetIndunDef(ushort iType, ref List<SIndunDEF> IndunList)
    {
        if (m_IndunDef.Count <= 0 || m_IndunDef == null)
            return;

        // Because the list is passed by ref, a list created here is the one the caller holds
        // afterwards.
        if (IndunList == null)
            IndunList = new List<SIndunDEF>();

        // Matches are added in dictionary enumeration order, not sorted by id or Type.
        var Indun = m_IndunDef.GetEnumerator();
        while (Indun.MoveNext())
        {
            if (iType == Indun.Current.Value.Type)
                IndunList.Add(Indun.Current.Value);
        }
    }

    public List<SIndunReward> GetIndunRewardList(ushort Id)
    {
        if (!m_IndunRewardList.ContainsKey(Id))
            return null;

        return m_IndunRewardList[Id];
    }
	
	public List<SIndunRewardPrice> GetIndunRewardPriceList(ushort Id)
	{
		if( !m_IndunRewardPriceList.ContainsKey( Id ) )
			return null;
		
		return m_IndunRewardPriceList[ Id ];
	}

    public List<SIndunClearCountReward> GetIndunClearCountRewardList(ushort Id)
    {
        if (!m_IndunClearCountRewardList.ContainsKey(Id))
            return null;

        return m_IndunClearCountRewardList[Id];
    }

    public List<SIndunLevReward> GetIndunLevRewardList(ushort Id)
    {
        if (!m_IndunLevRewardList.ContainsKey(Id))
            return null;

        return m_IndunLevRewardList[Id];
    }
	
	public List<SIndunRegen> GetIndunRegenList( ushort Id )
	{
		if( !m_IndunRegenList.ContainsKey( Id ) )
			return null;
		
		return m_IndunRegenList[ Id ];
	}
	
	/// <summary>
	/// Step is a zero-based position in the regen list, not compared with any field: with three
	/// regen rows, Step 0 to 2 return rows and Step 3 gives null.
	/// </summary>
	public SIndunRegen? GetIndunRegen( ushort Id, ushort Step )
	{
		if( !m_IndunRegenList.ContainsKey( Id ) )
			return null;
		
		List<SIndunRegen> regen = m_IndunRegenList[ Id ];
		if( Step < regen.Count )
			return regen[ Step ];
	
		return null;
	}
	
	public SIndunMissionDef? GetIndunMission( ushort Id )
	{
		if( !m_IndunMission.ContainsKey( Id ) )
			return null;
		
		return m_IndunMission[ Id ];
	}
	
	
	
	// ---------------------------------------------------
	// 스킬 테이블
	public SSkillDEF? GetSkillDef( ushort Id )
	{
		if( ! m_SkillDef.ContainsKey( Id ) )
			return null;
		
		return m_SkillDef[ Id ];
	}
	
	/// <summary>
	/// Returns the stored list of nullable skill definitions for a group in whatever order the
	/// table holds; CompareSkillDefGroup below can order such a list by GroupStep.
	/// </summary>
	public List<SSkillDEF?> GetGroupSkillDefList( ushort GroupId )
	{
		if( ! m_GroupSkillDefList.ContainsKey( GroupId ) )
			return null;
		
		return m_GroupSkillDefList[ GroupId ];
	}
	
	/// <summary>
	/// Comparison for sorting nullable skill definitions by GroupStep ascending, e.g. steps 2 and 5
	/// give -1, so step 2 comes first; both arguments must hold values, since casting an empty
	/// nullable throws.
	/// </summary>
	public int CompareSkillDefGroup( SSkillDEF? Def1, SSkillDEF? Def2 )
	{
		ushort id1 = ( ( SSkillDEF )Def1 ).GroupStep;
		ushort id2 = ( ( SSkillDEF )Def2 ).GroupStep;
		
		if( id1 > id2 )
			return 1;
		else if( id1 == id2 )
			return 0;
		else
			return -1;
	}
	
	public SSkillLearn? GetSkillLearn( ushort Id )
	{
		if( ! m_SkillLearn.ContainsKey( Id ) )
			return null;
		
		return m_SkillLearn[ Id ];
	}
	
	/// <summary>
	/// Linear scan over every learn row, returning the first whose SkillId matches; the argument is
	/// a skill id, not a learn-table key, so duplicate skill ids resolve to whichever row
	/// enumeration reaches first.
	/// </summary>
	public SSkillLearn? GetSkillLearnBySkillId( ushort Id )
	{
		var itr = m_SkillLearn.GetEnumerator();
		while( itr.MoveNext() )
		{
			SSkillLearn? learn = itr.Current.Value;
			if( learn.HasValue )
			{
				if( ( ( SSkillLearn )learn ).SkillId == Id )
					return ( ( SSkillLearn )learn );
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Collects the distinct skill group ids a class can learn by joining each of the class's learn
	/// rows to its skill definition through SkillId; class NONE yields a null list, while a real
	/// class with no rows yields an empty one.
	/// </summary>
	public void FindSkillLearnGroupOfClass( ushort Class, out List<ushort> list )
	{
		if( Class == (ushort)ECHARACTER_CLASS.ECHARACTER_CLASS_NONE )
		{
			list = null;
			return;
		}
		
		list = new List<ushort>();
		
		var itr = m_SkillLearn.GetEnumerator();
		while( itr.MoveNext() )
		{
			SSkillLearn? learn = itr.Current.Value;
		
			if( learn.HasValue )
			{
				if( ( ( SSkillLearn )learn ).Class == Class )
				{
					// Learn rows whose skill id has no definition are skipped without notice.
					SSkillDEF? def = GetSkillDef( ( ( SSkillLearn )learn ).SkillId );
					if( def.HasValue )
					{
						ushort groupid = ( ( SSkillDEF )def ).GroupId;
						// Contains keeps duplicates out, e.g. learn rows for skills in groups 7,
						// 3, 7 give [7, 3] here and [3, 7] after sorting.
						if( ! list.Contains( groupid ) )
							list.Add( ( ( SSkillDEF )def ).GroupId );
					}
				}
			}
		}
		
		
		if( list.Count != 0 )
		{		
			list.Sort( CompareSkillLearnGroupOfClass );
		}
	}
	
	/// <summary>
	/// Plain ascending ushort comparison used to sort the group id list above.
	/// </summary>
	public int CompareSkillLearnGroupOfClass( ushort GroupId1, ushort GroupId2 )
	{
		if( GroupId1 > GroupId2 )
			return 1;
		else if( GroupId1 == GroupId2 )
			return 0;
		else
			return -1;
	}
	
	public SSkillAction? GetSkillAction( ushort Id )
	{
		if( ! m_SkillAction.ContainsKey( Id ) )
			return null;
		
		return m_SkillAction[ Id ];
	}
	
	public List<SLinkSkill> GetLinkSkillList( ushort Id )
	{
		if( ! m_LinkSkillList.ContainsKey( Id ) )
			return null;
		
		return m_LinkSkillList[ Id ];
	}
	

	// ---------------------------------------------------
	// 각성 테이블 함수
	public SInfluenceDEF? GetInfluenceDef( ushort Id )
	{
		if( !m_InfluenceDef.ContainsKey( Id ) )
			return null;
		
		return m_InfluenceDef[ Id ];
	}
	
	
	
	// ---------------------------------------------------
	// 리소스 파일명 테이블 함수
	public SFileList? GetFileList( uint Id )
	{
		if( !m_FileList.ContainsKey( Id ) )
			return null;
		
		return m_FileList[ Id ];
	}

    /// <summary>
    /// Chooses which stored string names the resource: PathType 0 and the effect-pool type use
    /// FilePath; effects use FilePath while the asset bundle manager is in bundle-set mode and
    /// AssetName otherwise; every other type uses AssetName.
    /// </summary>
    public string GetFileListPath(uint Id)
    {
        if (!m_FileList.ContainsKey(Id))
            return null;

        if (m_FileList[Id].PathType == 0)
            return m_FileList[Id].FilePath;

        // The BGM and SFX cases return the same value as default.
        switch ((ERESOURCE_PATH)m_FileList[Id].PathType)
        {
            case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT_POOL:
                return m_FileList[Id].FilePath;

            case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT:
                if (Global.AssetBundleMgr.m_AssetBundleSetMode == true)
                    return m_FileList[Id].FilePath;
                else
                    return m_FileList[Id].AssetName;

            case ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_BGM:
                return m_FileList[Id].AssetName;

            case ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_SFX:
                return m_FileList[Id].AssetName;

            default:
                return m_FileList[Id].AssetName;
        }
    }

    
	// ---------------------------------------------------
	// 아이템 정보 테이블 함수
	public SItemDEF? GetItemDef( ushort Id )
	{
		if( !m_ItemDef.ContainsKey( Id ) )
			return null;
		
		return m_ItemDef[ Id ];
	}

    /// <summary>
    /// Returns the live item table itself, so a caller that modifies it changes the data every
    /// other lookup sees.
    /// </summary>
    public Dictionary<ushort, SItemDEF> GetItemDef()
    {
        return m_ItemDef;
    }
	
	// ---------------------------------------------------
	// 아이템 능력치 테이블
	public SItemAbility? GetItemAbility( ushort Id )
	{
		if( !m_ItemAbility.ContainsKey( Id ) )
			return null;
		
		return m_ItemAbility[ Id ];
	}
	
	/// <summary>
	/// Per-item ability values keyed by ability type; the returned dictionary is the stored one,
	/// not a copy.
	/// </summary>
	public Dictionary< EITEMABILITY_TYPE, float >  GetItemAbilitybyDic( ushort Id )
	{
		if( !m_ItemAbilityDic.ContainsKey( Id ) )
			return null;
		
		return m_ItemAbilityDic[ Id ];
	}
	
	// ---------------------------------------------------
	// 아이템 제한 테이블 함수
	public SItemLimit? GetItemLimit( ushort Id )
	{
		if( !m_ItemLimit.ContainsKey( Id ) )
			return null;
		
		return m_ItemLimit[ Id ];
	}
	
	/// <summary>
	/// Two-step lookup from item id to its definition, then from the definition's LimitId into the
	/// limit table; null if either row is missing.
	/// </summary>
	public SItemLimit? GetItemLimitFromDef( ushort ItemId )
	{
		SItemDEF? def = GetItemDef( ItemId );
		if( def != null )
		{
			return GetItemLimit( def.Value.LimitId );
		}
		
		return null;
	}
	
	// ---------------------------------------------------
	// 아이템 강화 테이블 함수
	public SItemEnhance? GetItemEnhance( ushort Id, byte Enhanced )
	{
		if( ! m_ItemEnhance.ContainsKey( Id ) )
			return null;
		
		List<SItemEnhance> enhances = m_ItemEnhance[ Id ];
		if( Enhanced >= (byte)0 && Enhanced < enhances.Count )
			return enhances[ Enhanced ];
		
		return null;
	}
	
	/// <summary>
	/// The maximum is the Enhance field of the last row, not a value computed over the list, so the
	/// rows are expected in rising order; an unknown id gives 0.
	/// </summary>
	public ushort GetItemEnhanceMax( ushort Id )
	{
		ushort enhanceMax = 0;
		
		if( !m_ItemEnhance.ContainsKey( Id ) )
			return enhanceMax;

		List<SItemEnhance> enhances = m_ItemEnhance[ Id ];		
		enhanceMax = enhances[enhances.Count - 1].Enhance;
		
		return enhanceMax;
	}
	
	// ---------------------------------------------------
	// 아이템 강화 재료 테이블 함수
	public List<SItemEnhanceMaterial> GetItemEnhanceMaterial( ushort Id )
	{
		if( ! m_ItemEnhanceMaterial.ContainsKey( Id ) )
			return null;
		
		return m_ItemEnhanceMaterial[ Id ];
	}
	
	
	// ---------------------------------------------------
	// 아이템 강화 효과 테이블 함수
	public SItemEnhanceEffect? GetItemEnhanceEffect( ushort Enhance )
	{
		if( ! m_ItemEnhanceEffect.ContainsKey( Enhance ) )
			return null;
		
		return m_ItemEnhanceEffect[ Enhance ];
	}
	// ---------------------------------------------------
	// 아이템 재런련 테이블 함수
	public SItemReforge? GetItemReforge( ushort Id, byte Lev )
	{
		if( !m_ItemReforgeList.ContainsKey( Id ) )
			return null;
		
		List<SItemReforge> reforges = m_ItemReforgeList[ Id ];
		if( Lev >= (byte)0 && Lev < reforges.Count )
			return reforges[ Lev ];
		
		return null;
	}
	
	/// <summary>
	/// Treats the last reforge row as the maximum without comparing any values.
	/// </summary>
	public SItemReforge? GetItemMaxReforge( ushort Id  )
	{
		if( !m_ItemReforgeList.ContainsKey( Id ) )
			return null;
		
		List<SItemReforge> reforges = m_ItemReforgeList[ Id ];
		return reforges[reforges.Count - 1];//Max
	}

	// ---------------------------------------------------
	// 장비아이템 숙련도 테이블 함수
	public List<SItemReforgeExp> GetItemReforgeExpList( ushort Id )
	{
		if( ! m_ItemReforgeExpList.ContainsKey( Id ) )
			return null;
		
		return m_ItemReforgeExpList[ Id ];
	}
	
	// ---------------------------------------------------
	// 제작 정련 테이블 함수
	public List< SItemCraft > GetItemCraftList( ushort Id )
	{
		if( ! m_ItemCraft.ContainsKey( Id ) )
			return null;
		
		return m_ItemCraft[ Id ];
	}
	
	/// <summary>
	/// Grade indexes the craft list by position; a grade equal to or above the list length gives
	/// null.
	/// </summary>
	public SItemCraft? GetItemCraft( ushort Id, ushort Grade )
	{
		if( ! m_ItemCraft.ContainsKey( Id ) )
			return null;
		
		List<SItemCraft> crafts = m_ItemCraft[ Id ];
		if( Grade >= (ushort)0 && Grade < crafts.Count )
			return crafts[ Grade ];
		
		return null;
	}
	
	// ---------------------------------------------------
	// 아이템 연마 테이블 함수
	public List< SItemPolishing > GetItemPolishingList( ushort Id )
	{
		if( ! m_ItemPolishing.ContainsKey( Id ) )
			return null;
		
		return m_ItemPolishing[ Id ];
	}
	
	/// <summary>
	/// AbilityId is used as a list position, not matched against a field of the rows.
	/// </summary>
	public SItemPolishing? GetItemPolishing( ushort Id, byte AbilityId )
	{
		if( ! m_ItemPolishing.ContainsKey( Id ) )
			return null;
		
		List<SItemPolishing> polishings = m_ItemPolishing[ Id ];
		if( AbilityId >= (byte)0 && AbilityId < polishings.Count )
			return polishings[ AbilityId ];
		
		return null;
	}
	
	// ---------------------------------------------------
	// 아이템 연마 가격 테이블 함수
	public List< SItemPolishingPrice > GetItemPolishingPriceList( ushort Id )
	{
		if( ! m_ItemPolishingPrice.ContainsKey( Id ) )
			return null;
		
		return m_ItemPolishingPrice[ Id ];
	}
	
	/// <summary>
	/// Count selects the price row by position, e.g. Count 2 returns the third row when there are
	/// at least three.
	/// </summary>
	public SItemPolishingPrice? GetItemPolishingPrice( ushort Id, ushort Count )
	{
		if( ! m_ItemPolishingPrice.ContainsKey( Id ) )
			return null;
		
		List<SItemPolishingPrice> prices = m_ItemPolishingPrice[ Id ];
		if( Count >= (ushort)0 && Count < prices.Count )
			return prices[ Count ];
		
		return null;
	}
	
	// ---------------------------------------------------
	// 아이템 제작 테이블 함수
	public SItemMaking? GetItemMaking( ushort Id )
	{
		if( ! m_ItemMaking.ContainsKey( Id ) )
			return null;
		
		return m_ItemMaking[ Id ];
	}
	
	// ---------------------------------------------------
	// 아이템 레시피 테이블 함수
	public List< SItemMakingRecipe > GetItemMakingRecipeList( ushort Id )
	{
		if( ! m_ItemMakingRecipe.ContainsKey( Id ) )
			return null;
		
		return m_ItemMakingRecipe[ Id ];
	}
	
	// ---------------------------------------------------
	// 아이템 제작  그룹 테이블 함수
	public List< SItemMakingGroup > GetItemMakingByCategory( ushort GroupId, ushort Category )
	{
		if( !m_ItemMakingGroup.ContainsKey( GroupId ) )
			return null;
		
		if( !m_ItemMakingGroup[GroupId].ContainsKey( Category ) )
			return null;
		
		return m_ItemMakingGroup[ GroupId ][ Category ];
	}
	
	/// <summary>
	/// Filters one category's entries by SubGroup into a new list that keeps the stored order; it
	/// returns null rather than an empty list when nothing matches.
	/// </summary>
	public List< SItemMakingGroup > GetItemMakingBySubGroup( ushort GroupId, ushort Category, ushort SubGroupId )
	{
		List< SItemMakingGroup > groups = null;
		
		if( !m_ItemMakingGroup.ContainsKey( GroupId ) )
			return null;
		
		if( !m_ItemMakingGroup[GroupId].ContainsKey( Category ) )
			return null;
		
		for( int i = 0 ; i < m_ItemMakingGroup[ GroupId ][ Category ].Count ; i++ )
		{
			if( m_ItemMakingGroup[ GroupId ][ Category ][ i ].SubGroup == SubGroupId )
			{
				if( groups == null )
					groups = new List<SItemMakingGroup>();
				
				groups.Add( m_ItemMakingGroup[ GroupId ][ Category ][ i ] );
			}
		}
		
		return groups;
	}
	
	/// <summary>
	/// Counts every entry in the category list, not distinct SubGroup values, so two entries that
	/// share a SubGroup count twice.
	/// </summary>
	public int GetItemMakingCategorySubGroupCnt( ushort GroupId, ushort Category )
	{
		if( !m_ItemMakingGroup.ContainsKey( GroupId ) )
			return 0;
		
		if( !m_ItemMakingGroup[GroupId].ContainsKey( Category ) )
			return 0;
		
		return m_ItemMakingGroup[ GroupId ][ Category ].Count;
	}
	
	/// <summary>
	/// Number of categories under a group; 0 when the group is unknown.
	/// </summary>
	public int GetItemMakingCategoryCntbyGroup( ushort GroupId )
	{
		if( !m_ItemMakingGroup.ContainsKey( GroupId ) )
			return 0;
		
		return m_ItemMakingGroup[ GroupId ].Count;
	}
	
	// ---------------------------------------------------
	// 아이템 분해 테이블 함수
	public List< SItemDecompose > GetItemDecomposeList( ushort Id )
	{
		if( !m_ItemDecompose.ContainsKey( Id ) )
			return null;
		
		return m_ItemDecompose[ Id ];
	}
	
	// ---------------------------------------------------
	// 아이템 연금술 테이블 함수
	public SItemAlchemy? GetItemAlchemy( ushort Id )
	{
		if( !m_ItemAlchemy.ContainsKey( Id ) )
			return null;
		
		return m_ItemAlchemy[ Id ];
	}
	
	public Dictionary< ushort, SItemAlchemy > GetItemAlchemy()
	{
		return m_ItemAlchemy;
	}
	
	// ---------------------------------------------------
	// 강림 테이블 함수	
	public SItemDescent? GetItemDescent( ushort Enhance )
	{
		if( !m_ItemDescent.ContainsKey( Enhance ) )
			return null;
		
		return m_ItemDescent[ Enhance ];
	}
	
	
	
	// ---------------------------------------------------
	// 포인트 상품 테이블 함수
	public SPointDEF? GetPointDef( EPOINT_TYPE Type )
	{
		if( !m_PointDef.ContainsKey( ( ushort )Type ) )
			return null;
		
		return m_PointDef[ ( ushort )Type ];
	}
	
	
	
	// ---------------------------------------------------
	// 포인트 사용처 테이블 함수
	public SPointUse? GetPointUse( EPOINTUSE_TYPE Type )
	{
		if( !m_PointUse.ContainsKey( ( ushort )Type ) )
			return null;
		
		return m_PointUse[ ( ushort )Type ];
	}


	
	// ---------------------------------------------------
	// 획득 아이템 테이블 함수
	public SBootyDEF? GetBootyDef( ushort Id )
	{
		if( !m_BootyDef.ContainsKey( Id ) )
			return null;
		
		return m_BootyDef[ Id ];
	}
	
	/// <summary>
	/// Scans all booty rows for the given type; List stays null, not empty, when nothing matches,
	/// so callers must check for null before iterating.
	/// </summary>
	public void GetBootyList( EBOOTY_TYPE Type, out List< SBootyDEF > List )
	{
		List = null;
		
		var itr = m_BootyDef.GetEnumerator();
		while( itr.MoveNext() )
		{
			if( itr.Current.Value.Type == ( ushort )Type )
			{
				if( List == null )
					List = new List<SBootyDEF>();
				
				List.Add( itr.Current.Value );
			}
		}
	}
	
	
	/// <summary>
	/// Same filter as GetBootyList, but keeps each row's original key, so Dic.Add cannot meet a
	/// duplicate key.
	/// </summary>
	public void GetBootyDic( EBOOTY_TYPE Type, out Dictionary<ushort, SBootyDEF> Dic )
	{
		Dic = null;
		
		var itr = m_BootyDef.GetEnumerator();
		while( itr.MoveNext() )
		{
			if( itr.Current.Value.Type == ( ushort )Type )
			{
				if( Dic == null )
					Dic = new Dictionary<ushort, SBootyDEF>();
				
				Dic.Add( itr.Current.Key, itr.Current.Value );
			}
		}	
	}
	
	/// <summary>
	/// Groups astra-type booty rows by GroupId and creates each group's list the first time that
	/// group appears; within a group, rows keep enumeration order.
	/// </summary>
	public void GetBootyAstraDic( out Dictionary< ushort, List< SBootyDEF >> Dic )
	{
		Dic = null;
		
		var itr = m_BootyDef.GetEnumerator();
		while( itr.MoveNext() )
		{
			if( itr.Current.Value.Type == ( ushort )EBOOTY_TYPE.BOOTY_TYPE_ASTRA )
			{
				if( Dic == null )
					Dic = new Dictionary<ushort, List<SBootyDEF>>();
				
				if( ! Dic.ContainsKey( itr.Current.Value.GroupId ) )
					Dic.Add( itr.Current.Value.GroupId, new List<SBootyDEF>() );

				
				Dic[ itr.Current.Value.GroupId].Add( itr.Current.Value );
			}
		}	
	}
	
	/// <summary>
	/// Returns the Id field of the first row found during enumeration with matching type and group,
	/// or 0 when there is none; with several matches the result depends on dictionary order, and a
	/// 0 result cannot be told apart from a real id 0.
	/// </summary>
	public ushort GetBootyFirstByGroup( ushort iType, ushort GroupId )
	{
		var itr = m_BootyDef.GetEnumerator();
		while( itr.MoveNext() )
		{
			if( itr.Current.Value.Type == iType )
			{
				if( itr.Current.Value.GroupId == GroupId )
					return itr.Current.Value.Id;
			}
		}
		
		return 0;
	}
	
	
	public Dictionary<ushort, SBootyDEF> GetBootyDef()
	{
		return m_BootyDef;
	}
	
	/// <summary>
	/// Lev is a list position here, while GetBootyExpMaxLev reads the Lev field of the last row;
	/// the two agree only if rows hold levels 0, 1, 2 and so on in order.
	/// </summary>
	public SBootyExp? GetBootyExpTable( ushort Id, byte Lev )
	{
		if( !m_BootyExpTable.ContainsKey( Id ) )
			return null;
		
		List<SBootyExp> table = m_BootyExpTable[ Id ];
		if( Lev >= (byte)0 && Lev < table.Count )
			return table[ Lev ];
		
		return null;
	}
	
	public List< SBootyExp > GetBootyExpTable( ushort Id )
	{
		if( !m_BootyExpTable.ContainsKey( Id ) )
			return null;
		
		return m_BootyExpTable[ Id ];
	}

	public List< SBootyExpPrice > GetBootyExpPrice( ushort Id )
	{
		if( !m_BootyExpPrice.ContainsKey( Id ) )
			return null;
		
		return m_BootyExpPrice[ Id ];
	}
	
	/// <summary>
	/// An unknown id gives 0, the same value as a table whose last row is level 0.
	/// </summary>
	public byte GetBootyExpMaxLev( ushort Id )
	{
		if( !m_BootyExpTable.ContainsKey( Id ) )
			return 0;
		
		return m_BootyExpTable[ Id ][ m_BootyExpTable[ Id ].Count - 1 ].Lev;
	}
	
	// ---------------------------------------------------
	// 모델 테이블
	public SModelFileList? GetModelFileList( uint Id )
	{
		if( !m_ModelFileList.ContainsKey( Id ) )
			return null;
		
		return m_ModelFileList[ Id ];
	}
	
	public List< SModelList > GetModelList( uint Id )
	{
		if( !m_ModelList.ContainsKey( Id ) )
			return null;
		
		return m_ModelList[ Id ];
	}
	
	/// <summary>
	/// MALE reads BasePartsActive01 and any other gender reads BasePartsActive02; a nonzero flag
	/// means active.
	/// </summary>
	public bool GetModelBasePartsActive( uint Id, ECHARACTER_GENDER Gender )
	{
		if( !m_ModelFileList.ContainsKey( Id ) )
			return false;
		
		if( Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE )
		{
			if( m_ModelFileList[ Id ].BasePartsActive01 != 0 )
				return true;
		}
		else
		{
			if( m_ModelFileList[ Id ].BasePartsActive02 != 0 )
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Builds a bundle file name from the gender's bundle path by dropping the directory and
	/// appending ".unity3d", e.g. "Char/Body01" becomes "Body01.unity3d"; an empty name or an
	/// unknown id gives null.
	/// </summary>
	public string GetModelBundleName( uint Id, ECHARACTER_GENDER Gender )
	{
		SModelFileList list;
		if( m_ModelFileList.TryGetValue( Id, out list ) )
		{
			if( Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE )
			{
				if( string.IsNullOrEmpty( list.BundleName01 ) )
					return null;
				
				return string.Format( "{0}.unity3d", Path.GetFileName( list.BundleName01 ) );
			}
			
			if( string.IsNullOrEmpty( list.BundleName02 ) )
				return null;
				
			return string.Format( "{0}.unity3d", Path.GetFileName( list.BundleName02 ) );
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Fills both outputs for a model. With a bundle name, bundleName is its file name plus
	/// ".unity3d" and inAssetName is the full FilePath. Without one, bundleName is null and
	/// inAssetName is the FilePath's file name plus ".unity3d". An unknown id sets both to null and
	/// logs an error.
	/// </summary>
	public void GetModelFileAssetSetName(uint ModelFileId, ECHARACTER_GENDER Gender,out string bundleName ,out string inAssetName)
	{
		SModelFileList ModelFilelist;
		
		
		if (m_ModelFileList.TryGetValue(ModelFileId, out ModelFilelist))
		{
			if( Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE )
			{
				if (string.IsNullOrEmpty(ModelFilelist.BundleName01))
				{
					bundleName = null;
					inAssetName = string.Format("{0}.unity3d", Path.GetFileName(ModelFilelist.FilePath01));
				}
				else
				{
					bundleName = string.Format("{0}.unity3d", Path.GetFileName(ModelFilelist.BundleName01));					
					inAssetName = ModelFilelist.FilePath01;
				}
			}
			else
			{
				if (string.IsNullOrEmpty(ModelFilelist.BundleName02))
				{
					bundleName = null;
					inAssetName = string.Format("{0}.unity3d", Path.GetFileName(ModelFilelist.FilePath02));
				}
				else
				{
					bundleName = string.Format("{0}.unity3d", Path.GetFileName(ModelFilelist.BundleName02));
					inAssetName = ModelFilelist.FilePath02;
				}
			}
		
			// Returning here skips the null assignments and the error log below.
			return;
		}

		bundleName = null;
		inAssetName = null;

		Debug.LogError("ModelFileList.. Id == null... ModelID:" + ModelFileId.ToString());
	}
	
	/// <summary>
	/// This overload takes no gender and always uses the first bundle name.
	/// </summary>
	public string GetModelBundleName( uint modelId )
	{
		SModelFileList list;
		if( m_ModelFileList.TryGetValue( modelId, out list ) )
		{
			if( string.IsNullOrEmpty( list.BundleName01 ) )
				return null;
			
			return string.Format( "{0}.unity3d", Path.GetFileName( list.BundleName01 ) );
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the stored path unchanged, with no trimming and no extension.
	/// </summary>
	public string GetModelInAssetName( uint modelId, ECHARACTER_GENDER Gender )
	{
		SModelFileList list;
		if( m_ModelFileList.TryGetValue( modelId, out list ) )
		{
			if( Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE )
				return list.FilePath01;
			else
				return list.FilePath02;
		}
		
		return null;
	}
	 
	 
	/// <summary>
	/// Uses only FilePath01; with Extension false it returns the bare file name, e.g. "Char/Body01"
	/// gives "Body01".
	/// </summary>
	public string GetModelFileName(uint modelId, bool Extension = true)
	{
		SModelFileList list;
		if( m_ModelFileList.TryGetValue( modelId, out list ) )
		{
			if( string.IsNullOrEmpty( list.FilePath01 ) )
				return null;
			
			if( Extension )
				return string.Format( "{0}.unity3d", Path.GetFileName( list.FilePath01 ) );
			else
				return Path.GetFileName( list.FilePath01 );
		}
		
		return null;
	}

    /// <summary>
    /// Unlike the overload above, this keeps the full stored path and only appends the extension,
    /// e.g. "Char/Body01" gives "Char/Body01.unity3d", and it does not check for empty paths.
    /// </summary>
    public string GetModelFileName( uint Id, ECHARACTER_GENDER Gender, bool Extension = true )
    {
        SModelFileList list;
        if (m_ModelFileList.TryGetValue(Id, out list))
        {
            if (Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
            {
                if (Extension)
                    return string.Format("{0}.unity3d", list.FilePath01);
                else
                    return list.FilePath01;
            }
            else
            {
                if (Extension)
                    return string.Format("{0}.unity3d", list.FilePath02);
                else
                    return (list.FilePath02);
            }
        }

        return null;
    }
	 
	 
	// ---------------------------------------------------
	// 아틀라스/스프라이트 테이블
	public SAtlasFileList? GetAtlasFileList( uint Id )
	{
		if( !m_AtlasFileList.ContainsKey( Id ) )
			return null;
		
		return m_AtlasFileList[ Id ];
	}
	
	// -------------------------------------------- UI2DSprite ---------------------------
	// UI관련 이미지는 무조건 UI2DSprite를 사용한다 
	public bool SetAtlasSprite2D( uint Id ,UI2DSprite sprite2D ,bool textureMark = true)
	{
		if (sprite2D == null)
		{
			Debug.LogWarning("sprite==null");
			return false;
		}
		
		SAtlasFileList? atlasFileList = GetAtlasFileList( Id );
		if( atlasFileList == null )
			return false;
		
		if (atlasFileList.Value.Type != (byte)EATLAS_TYPE.EATLAS_TYPE_SPRITE)
			return false;

		// The bundle name is SpriteName plus ".unity3d" with no path trimming, unlike the model
		// bundle names.
		string bundleName = atlasFileList.Value.SpriteName + ".unity3d";

		// textureMark lets a caller skip registering the id with AddTextureMark; the other
		// overloads always register it.
		if(textureMark) Global.AssetBundleMgr.AddTextureMark(Id);

		Global.AssetBundleMgr.LoadCacheType( bundleName, typeof( Sprite ), delegate(UnityEngine.Object obj) {
			
			// The sprite component is checked again inside the callback because it may be
			// destroyed before the callback runs; Unity's overloaded null check treats a destroyed
			// object as null.
			if(sprite2D != null && obj != null )
				sprite2D.sprite2D =  obj as Sprite ;
			
		} );
		
		return true;
	}
	
	
	/// <summary>
	/// Same checks as the component overload, but the loaded sprite goes to CallBack, and a failed
	/// load still calls it with null, so the caller gets an answer either way once the loader
	/// invokes the delegate.
	/// </summary>
	public bool SetAtlasSprite2D( uint Id, System.Action< Sprite > CallBack)
	{
		if (CallBack == null)
		{
			Debug.LogWarning("sprite==null");
			return false;
		}
		
		SAtlasFileList? atlasFileList = GetAtlasFileList( Id );
		
		if( atlasFileList == null )
			return false;
		
		if (atlasFileList.Value.Type != (byte)EATLAS_TYPE.EATLAS_TYPE_SPRITE)
			return false;
		
		string bundleName = atlasFileList.Value.SpriteName + ".unity3d";

		Global.AssetBundleMgr.AddTextureMark(Id);

		Global.AssetBundleMgr.LoadCacheType( bundleName, typeof( Sprite ), delegate(UnityEngine.Object obj) {
			
			if (obj != null )
				CallBack(  obj as Sprite ) ;
			else
				CallBack( null ) ;
			
		} );
		
		return true;
	}
	
	/// <summary>
	/// Passes Id back with the sprite, so one callback can serve many requests and tell which id
	/// each result belongs to.
	/// </summary>
	public bool SetAtlasSprite2D( uint Id, System.Action< uint , Sprite > CallBack)
	{
		if (CallBack == null)
		{
			Debug.LogWarning("sprite==null");
			return false;
		}
		
		SAtlasFileList? atlasFileList = GetAtlasFileList( Id );
		
		if( atlasFileList == null )
			return false;
		
		if (atlasFileList.Value.Type != (byte)EATLAS_TYPE.EATLAS_TYPE_SPRITE)
			return false;
		
		string bundleName = atlasFileList.Value.SpriteName + ".unity3d";
		
		Global.AssetBundleMgr.AddTextureMark(Id);
		
		Global.AssetBundleMgr.LoadCacheType( bundleName, typeof( Sprite ), delegate(UnityEngine.Object obj) {
			
			if (obj != null )
				CallBack( Id ,  obj as Sprite ) ;
			else
				CallBack( Id , null ) ;
			
		} );
		
		return true;
	}
}
