/*
 * Answers read-only queries against game data tables that the class already holds in dictionaries
 * and lists. The tables cover UI sprite assignment, localized text, quests, achievements,
 * animations, transforms, spawn data, guilds, wings, territories, attendance, guides, arena
 * events, the cash shop, content limits, the word filter and link data. Most getters check the key
 * first and return null, as an empty nullable struct or a null list, when it is absent. Collection
 * getters hand back the stored dictionary or list itself, so a caller that changes the result
 * changes the table for every later caller. Every text getter uses the same precedence rule: the
 * Id must exist in the base table, and a localized entry replaces it only when Global.GameMgr
 * exists, its m_GameTextLocal flag is set and the local table holds that Id.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.Text.RegularExpressions;

public partial class CDataManager
{

    /// <summary> Atlas에 설정되어있는 Sprite를 세팅한다. </summary>
    public bool SetAtlasSprite(uint Id, UISprite sprite)
    {
        // A null sprite is logged and rejected before any table lookup, so the caller gets false
        // instead of an exception.
        if (sprite == null)
        {
            Debug.LogWarning("sprite==null");
            return false;
        }

        // An unknown Id yields an empty value, and the method returns false without touching the
        // sprite.
        SAtlasFileList? AtlasFileList = GetAtlasFileList(Id);

        if (!AtlasFileList.HasValue)
        {
            return false;
        }

        // Only entries whose Type is 0 are applied to a UISprite; any other type returns false and
        // leaves the sprite as it was.
        if (AtlasFileList.Value.Type != 0)
        {
            return false;
        }

        // The atlas prefab and the sprite name both come from the same entry, so the sprite never
        // mixes data from two entries.
        sprite.atlas = Global.ResMgr.LoadUIAtlas(AtlasFileList.Value.AtlasPrefab);
        sprite.spriteName = AtlasFileList.Value.SpriteName;

        return true;
    }

    public bool SetPointSprite2D(EPOINT_TYPE Type, UI2DSprite Sprite)
    {
        // A point type with no definition, or with an IconId of 0, falls through to false. A
        // nonzero IconId is passed to SetAtlasSprite2D with true as the third argument, and that
        // call's result is returned.
        SPointDEF? PointDef = GetPointDef(Type);

        if (PointDef.HasValue == true)
        {
            if (PointDef.Value.IconId != 0)
            {
                return SetAtlasSprite2D(PointDef.Value.IconId, Sprite, true);
            }
        }

        return false;
    }

    public void SetPointSpriteIcon2D(EPOINT_TYPE Type, CIcon2D Icon)
    {
        // Does the same lookup as SetPointSprite2D, but reports nothing; when the definition is
        // missing or IconId is 0, the icon keeps its current sprite.
        SPointDEF? PointDef = GetPointDef(Type);

        if (PointDef.HasValue == true)
        {
            if (PointDef.Value.IconId != 0)
            {
                Icon.SetSprite(PointDef.Value.IconId);
            }
        }
    }

    public bool SetExpSprite2D(UI2DSprite Sprite)
    {
        // Uses the same fixed atlas id as SetExpSpriteIcon2D, so the two display paths stay in
        // step only while both ids are changed together.
        return SetAtlasSprite2D(30, Sprite, true);
    }

    public void SetExpSpriteIcon2D(CIcon2D Icon)
    {
        Icon.SetSprite(30);
    }

    public bool SetPvpSprite2D(UI2DSprite Sprite)
    {
        // Shares its fixed atlas id with SetPvpSpriteIcon2D; changing one id without the other
        // makes the two paths show different images.
        return SetAtlasSprite2D(28, Sprite, true);
    }

    public void SetPvpSpriteIcon2D(CIcon2D Icon)
    {
        Icon.SetSprite(28);
    }

    public STextList? GetGameTextList(uint Id)
    {
        // The base table decides whether the Id exists at all, so an Id found only in
        // m_GameTextList_Local returns null even when localization is on.
        if (m_GameTextList.ContainsKey(Id) == false)
        {
            return null;
        }

        // The localized entry is used only when GameMgr exists, its flag is set and the local
        // table holds the Id; if any of these fails, control falls through to the base table.
        if (Global.GameMgr != null)
        {
            if (Global.GameMgr.m_GameTextLocal == true)
            {
                if (m_GameTextList_Local.ContainsKey(Id) == true)
                {
                    if (Global.HERO == null)
                    {
                        return m_GameTextList_Local[Id];
                    }
                    else
                    {
                        // stTextList is a copy of the stored struct, and Replace returns a new
                        // string, so the table entry keeps its "[HERO]" token for later calls. For
                        // example, "Welcome, [HERO]!" with the name "Aria" returns "Welcome,
                        // Aria!".
                        STextList stTextList = m_GameTextList_Local[Id];
                        stTextList.Text = m_GameTextList_Local[Id].Text.Replace("[HERO]", Global.HERO.ObjectIdentity.m_Name);
                        return stTextList;
                    }
                }
            }
        }

        // Without a hero object the token is left as written; with one, every "[HERO]" occurrence
        // is replaced, as in the local branch.
        if (Global.HERO == null)
        {
            return m_GameTextList[Id];
        }
        else
        {
            STextList stTextList = m_GameTextList[Id];
            stTextList.Text = m_GameTextList[Id].Text.Replace("[HERO]", Global.HERO.ObjectIdentity.m_Name);
            return stTextList;
        }
    }

    /// <summary>
    /// Uses the same precedence and [HERO] substitution as GetGameTextList but returns only the
    /// text, and null for an unknown Id.
    /// </summary>
    public string GetGameText(uint Id)
    {
        if (m_GameTextList.ContainsKey(Id) == false)
        {
            return null;
        }

        string GameText = null;
        if (Global.GameMgr != null)
        {
            if (Global.GameMgr.m_GameTextLocal == true)
            {
                if (m_GameTextList_Local.ContainsKey(Id) == true)
                {
                    if (Global.HERO == null)
                    {
                        return m_GameTextList_Local[Id].Text;
                    }
                    else
                    {
                        GameText = m_GameTextList_Local[Id].Text.Replace("[HERO]", Global.HERO.ObjectIdentity.m_Name);
                        return GameText;
                    }
                }
            }
        }

        if (Global.HERO == null)
        {
            return m_GameTextList[Id].Text;
        }
        else
        {
            GameText = m_GameTextList[Id].Text.Replace("[HERO]", Global.HERO.ObjectIdentity.m_Name);
            return GameText;
        }
    }

    /// <summary>
    /// Name text gets no [HERO] substitution; the local entry wins under the same conditions as the
    /// other text getters.
    /// </summary>
    public string GetNameText(uint Id)
    {
        if (m_NameTextList.ContainsKey(Id) == false)
        {
            return null;
        }

        if (Global.GameMgr != null)
        {
            if (Global.GameMgr.m_GameTextLocal == true)
            {
                if (m_NameTextList_Local.ContainsKey(Id) == true)
                {
                    return m_NameTextList_Local[Id].Text;
                }
            }
        }

        return m_NameTextList[Id].Text;
    }

    /// <summary>
    /// Follows the name-text rule: a base entry is required, the local entry may replace it, and
    /// there is no token substitution.
    /// </summary>
    public string GetInterFaceText(uint Id)
    {
        if (m_InterFaceTextList.ContainsKey(Id) == false)
        {
            return null;
        }

        if (Global.GameMgr != null)
        {
            if (Global.GameMgr.m_GameTextLocal == true)
            {
                if (m_InterFaceTextList_Local.ContainsKey(Id) == true)
                {
                    return m_InterFaceTextList_Local[Id].Text;
                }
            }
        }

        return m_InterFaceTextList[Id].Text;
    }

    public string GetPriceTypeToInterfaceText(EPOINT_TYPE pointType)
    {
        // Each listed point type maps to a fixed interface text id. Unlisted types log an error
        // and return null, and a listed type can still return null if its id is missing from the
        // interface table.
        switch (pointType)
		{
			case EPOINT_TYPE.POINT_TYPE_MONEY:					return GetInterFaceText(211);
			case EPOINT_TYPE.POINT_TYPE_SILVER:					return GetInterFaceText(212);
			case EPOINT_TYPE.POINT_TYPE_COPPER:					return GetInterFaceText(213);
			case EPOINT_TYPE.POINT_TYPE_IAN:					return GetInterFaceText(214);
			case EPOINT_TYPE.POINT_TYPE_GUILD:				return GetInterFaceText(175);
			case EPOINT_TYPE.POINT_TYPE_TERRITORY:				return GetInterFaceText(216);
			default:
				Debug.LogError("Out of Range pointType");
				return null;
        }
    }

    /// <summary>
    /// Error text follows the same base-then-local precedence as the other text getters.
    /// </summary>
    public string GetErrorText(uint Id)
    {
        if (m_ErrorTextList.ContainsKey(Id) == false)
        {
            return null;
        }

        if (Global.GameMgr != null)
        {
            if (Global.GameMgr.m_GameTextLocal == true)
            {
                if (m_ErrorTextList_Local.ContainsKey(Id) == true)
                {
                    return m_ErrorTextList_Local[Id].Text;
                }
            }
        }

        return m_ErrorTextList[Id].Text;
    }

    public string GetErrorText(short ErrorCode)
    {
        // Negative codes map to the same id as positive ones, so -15 and 15 both look up 15.
        // Widening to int before Math.Abs keeps short.MinValue from overflowing, because -32768
        // becomes 32768.
        return GetErrorText((uint)Math.Abs((int)ErrorCode));
    }

    // The client ships no formula table, so no formula adds to a score.
    public float GetFormulaValue(int FormulaId, int Type, int Grade)
    {
        return 0f;
    }

    public SLoadingInfo? GetRandomLoadingInfo()
    {
        // An empty list returns null before Random.Range is called, so no index is drawn from an
        // empty range.
        if (m_LoadingInfoList.Count == 0)
        {
            return null;
        }

        // The integer overload of Random.Range excludes its upper bound, so with Count 3 the index
        // is 0, 1 or 2.
        int RandIndex = UnityEngine.Random.Range(0, m_LoadingInfoList.Count);
        return m_LoadingInfoList[RandIndex];
    }

    /// <summary>
    /// Patch text uses the same base-then-local precedence as the other text getters.
    /// </summary>
    public string GetPatchText(uint Id)
    {
        if (m_PatchTextList.ContainsKey(Id) == false)
        {
            return null;
        }

        if (Global.GameMgr != null)
        {
            if (Global.GameMgr.m_GameTextLocal == true)
            {
                if (m_PatchTextList_Local.ContainsKey(Id) == true)
                {
                    return m_PatchTextList_Local[Id].Text;
                }
            }
        }

        return m_PatchTextList[Id].Text;
    }

	public string StripSymbol(string Text)
	{
		// Scans for tokens of the form "[...#N]" and replaces each with the name text for id N.
		// For example, "Talk to [npc#105]" becomes "Talk to Elder" when GetNameText(105) returns
		// "Elder". A token whose id has no name text stays in the string.
		int	nStartIndex	= 0;
		int	nEndIndex	= 0;
		int	nStartFind	= Text.IndexOf('[');

		while( nStartFind >= 0 )
		{
			nStartIndex = Text.IndexOf('#', nStartFind + 1);

			// The '#' only counts if no '[' or ']' lies between it and this '['. In "[a [b#3]",
			// the first '[' is skipped and the second one handles the token.
			if( nStartIndex >= 0 && Text.IndexOfAny(new char[] { '[', ']' }, nStartFind + 1, nStartIndex - nStartFind - 1) < 0 )
			{
				nEndIndex = Text.IndexOf(']', nStartIndex + 1);

				if( nEndIndex >= 0 )
				{
					// The characters between '#' and ']' must form a decimal integer for
					// Convert.ToInt32. String.Replace then swaps every copy of that exact token,
					// not just the first.
					uint	iTextID = (uint) System.Convert.ToInt32(Text.Substring(nStartIndex + 1, nEndIndex - nStartIndex - 1));
					string	szFindText = Text.Substring(nStartFind, nEndIndex - nStartFind + 1);
					string	szText	= Global.DataMgr.GetNameText(iTextID);
					
					if( szText != null )
						Text	= Text.Replace(szFindText, szText);
				}
			}

			// The scan resumes one character after the current '['. The guard stops it when a
			// replacement has shortened Text past that point, such as an empty name replacing a
			// token at the very end.
			if( nStartFind + 1 < Text.Length )
				nStartFind	= Text.IndexOf('[', nStartFind + 1);
			else
				nStartFind	= -1;
		}

        return Text;
	}

    /// <summary>
    /// Quest definitions are keyed by a ushort id; an unknown id returns an empty value.
    /// </summary>
    public SQuestDEF? GetQuestDef(ushort Id)
    {
        if (m_QuestDef.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_QuestDef[Id];
    }

    /// <summary>
    /// Scans every quest definition, so cost grows with table size. When no quest names the NPC the
    /// result is null, not an empty list, and matches come in dictionary enumeration order.
    /// </summary>
    public List<SQuestDEF> GetQuestDefNPC(ushort NpcId)
    {
        List<SQuestDEF> QuestList = null;

        Dictionary<ushort, SQuestDEF>.Enumerator Iter = m_QuestDef.GetEnumerator();

        while (Iter.MoveNext())
        {
            if (Iter.Current.Value.OrderNpcId == NpcId)
            {
                if (QuestList == null)
                {
                    QuestList = new List<SQuestDEF>();
                }

                QuestList.Add(Iter.Current.Value);
            }
        }
        return QuestList;
    }

    /// <summary>
    /// A quest matching either condition is included, and a quest matching both is added only once.
    /// The result is null when none match.
    /// </summary>
    public List<SQuestDEF> GetQuestDefAuto()
    {

        List<SQuestDEF> QuestList = null;

        Dictionary<ushort, SQuestDEF>.Enumerator Iter = m_QuestDef.GetEnumerator();

        while (Iter.MoveNext())
        {
            if (Iter.Current.Value.AutoGet == 1 || Iter.Current.Value.PrevQuestId == 0)
            {
                if (QuestList == null)
                {
                    QuestList = new List<SQuestDEF>();
                }

                QuestList.Add(Iter.Current.Value);
            }
        }
        return QuestList;
    }

    /// <summary>
    /// Returns the process row for a quest id, or an empty value when there is none.
    /// </summary>
    public SQuestProcess? GetQuestProcess(ushort Id)
    {
        if (m_QuestProcess.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_QuestProcess[Id];
    }

    /// <summary>
    /// Returns the stored list itself, so callers must not add to or remove from it.
    /// </summary>
    public List<SQuestReward> GetQuestRewardList(ushort Id)
    {
        if (m_QuestRewardList.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_QuestRewardList[Id];
    }

    public List<SQuestReward> GetQuestRewardList(ushort Id, ushort Class)
    {
        // Always returns a new list, which is empty when the Id is unknown. The single-argument
        // overload returns null in that case.
        List<SQuestReward> QuestRewardList = new List<SQuestReward>();
        QuestRewardList.Clear();

        if (m_QuestRewardList.ContainsKey(Id) == true)
        {
            for (int i = 0; i < m_QuestRewardList[Id].Count; ++i)
            {
                // A reward with Class 0 is kept for every class, while any other reward is kept
                // only for the matching class. With reward classes 0, 1 and 2 and Class 2, the
                // first and third rewards are returned.
                if (m_QuestRewardList[Id][i].Class != 0)
                {
                    if (Class != m_QuestRewardList[Id][i].Class)
                    {
                        continue;
                    }
                }

                QuestRewardList.Add(m_QuestRewardList[Id][i]);
            }
        }

        return QuestRewardList;
    }

    /// <summary>
    /// Achievement definitions are looked up by id and return an empty value when the id is absent.
    /// </summary>
    public SAchieveDEF? GetAchieveDef(ushort Id)
    {
        if (m_AchieveDef.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_AchieveDef[Id];
    }

    /// <summary>
    /// iAttrib defaults to 0, so a call that passes only Type matches only entries whose Attrib is
    /// 0. The result is null when nothing matches.
    /// </summary>
    public List<SAchieveDEF> GetAchieveData(ushort Type, uint iAttrib = 0)
    {
        List<SAchieveDEF> TempAchieveList = null;
        Dictionary<ushort, SAchieveDEF>.Enumerator Iter = m_AchieveDef.GetEnumerator();

        while ( Iter.MoveNext() )
        {
            if ( Iter.Current.Value.Type == Type )
            {
                if ( Iter.Current.Value.Attrib == iAttrib )
                {
                    if (TempAchieveList == null)
                    {
                        TempAchieveList = new List<SAchieveDEF>();
                    }
                    TempAchieveList.Add( Iter.Current.Value );
                }
            }
        }
        return TempAchieveList;
    }
	public List<SAchieveDEF> GetAchieveDataByCarecory(uint Category, ushort Group, uint iAttrib = 0)
	{
		// An entry is kept only when Category, Group and Attrib all match. As with the other
		// achievement filters, no match yields null.
		List<SAchieveDEF> TempAchieveList = null;
		Dictionary<ushort, SAchieveDEF>.Enumerator Iter = m_AchieveDef.GetEnumerator();
		
		while ( Iter.MoveNext() )
		{
			if (Iter.Current.Value.Category == Category)
			{
				if (Group == Iter.Current.Value.Group )
				{
					if (Iter.Current.Value.Attrib == iAttrib)
					{
						if (TempAchieveList == null)
				        {
				            TempAchieveList = new List<SAchieveDEF>();
				        }
						
						TempAchieveList.Add(Iter.Current.Value);
					}
				}
			}
		}
		return TempAchieveList;
	}

    /// <summary>
    /// Filters on Attrib alone, across every type, category and group.
    /// </summary>
    public List<SAchieveDEF> GetAchieveDataByAttrib(uint iAttrib)
    {
        List<SAchieveDEF> TempAchieveList = null;
        Dictionary<ushort, SAchieveDEF>.Enumerator Iter = m_AchieveDef.GetEnumerator();

        while (Iter.MoveNext())
        {
            if (Iter.Current.Value.Attrib == iAttrib)
            {
                if (TempAchieveList == null)
                {
                    TempAchieveList = new List<SAchieveDEF>();
                }
                TempAchieveList.Add(Iter.Current.Value);
            }

        }
        return TempAchieveList;
    }

    public List<SAchieveDEF> GetAchieveDataByGroup(ushort Group, uint iAttrib = 0)
    {
        // Keeps entries whose Group and Attrib both match, regardless of Type or Category.
        List<SAchieveDEF> TempAchieveList = null;
        Dictionary<ushort, SAchieveDEF>.Enumerator Iter = m_AchieveDef.GetEnumerator();

        while (Iter.MoveNext())
        {
            if (Group == Iter.Current.Value.Group )
            {
                if (Group == Iter.Current.Value.Group )
                {
                    if (Iter.Current.Value.Attrib == iAttrib)
                    {
                        if (TempAchieveList == null)
                        {
                            TempAchieveList = new List<SAchieveDEF>();
                        }
                        TempAchieveList.Add(Iter.Current.Value);
                    }
                }
            }

        }
        return TempAchieveList;
    }

    public SAchieveProcess? GetAchieveProcess(ushort Id)
    {
        if (m_AchieveProcess.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_AchieveProcess[Id];
    }

    /// <summary>
    /// Follows the NextProcessId chain from Id until it reaches 0 or an id missing from the table.
    /// For example, 5 then 8 then 0 yields the processes for 5 and 8. The chain must not loop,
    /// because the walk keeps no record of visited ids.
    /// </summary>
    public List<SAchieveProcess> GetAchieveProcessList(ushort Id)
    {
        List<SAchieveProcess> processList = null;

        if (m_AchieveProcess.ContainsKey(Id) == false)
        {
            return null;
        }

        // The list is created only after the key check, so a known Id always returns at least one
        // element.
        processList = new List<SAchieveProcess>();

        SAchieveProcess? processInfo = m_AchieveProcess[Id];

        while (true)
        {
            if (!processInfo.HasValue)
            {
                break;
            }

            processList.Add(processInfo.Value);

            if (processInfo.Value.NextProcessId == 0)
            {
                break;
            }

            processInfo = GetAchieveProcess(processInfo.Value.NextProcessId);
        }

        return processList;
    }

    public List<SAchieveReward> GetAchieveRewardList(ushort Id)
    {
        if (m_AchieveRewardList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_AchieveRewardList[Id];
    }
	/// <summary>
	/// Does a reverse lookup for the process whose NextProcessId equals Id. A chain head has none,
	/// so it yields 0; passing 0 returns whichever chain end is enumerated first.
	/// </summary>
	public ushort GetBeforeAchieveProcessId(ushort Id)
	{
		Dictionary<ushort, SAchieveProcess>.Enumerator Iter = m_AchieveProcess.GetEnumerator();

        while ( Iter.MoveNext() )
        {
            if (Id == Iter.Current.Value.NextProcessId )
            {
            	return Iter.Current.Value.ProcessId;
            }
        }
		
		return 0;
	}

    public SAnimationDEF? GetAnimationDef(uint Id)
    {
        if (m_AnimationList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_AnimationList[Id];
    }

    /// <summary>
    /// Returns only the animation name, or null when the id is absent, so callers don't need to
    /// unwrap the whole definition.
    /// </summary>
    public string GetAnimationName(uint Id)
    {
        if (m_AnimationList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_AnimationList[Id].AniName;
    }

    /// <summary>
    /// Hands back the live animation dictionary rather than a copy.
    /// </summary>
    public Dictionary< uint, SAnimationDEF > GetAnimationDef()
    {
        return m_AnimationList;
    }

    /// <summary>
    /// Transforms are nested by id and then by level, and a miss at either level returns an empty
    /// value.
    /// </summary>
    public STransformDEF? GetTransformDef(ushort Id, byte Lev)
    {
        if (m_TransformDefList.ContainsKey(Id) == false)
        {
            return null;
        }

        if (m_TransformDefList[Id].ContainsKey(Lev) == false)
        {
            return null;
        }

        return m_TransformDefList[Id][Lev];
    }

    public Dictionary<ushort, Dictionary<byte, STransformDEF>> GetTransformDef()
    {
        return m_TransformDefList;
    }

    /// <summary>
    /// Returns the first entry whose Race and Class both match, in list order.
    /// </summary>
    public STransformExDEF? GetTransformExDef(ushort Id, ushort Race, ushort Class)
    {
        if (m_TransformExDefList.ContainsKey(Id) == false)
        {
            return null;
        }

        for (int i = 0; i < m_TransformExDefList[Id].Count; ++i)
        {
            if (m_TransformExDefList[Id][i].Race == Race)
            {
                if (m_TransformExDefList[Id][i].Class == Class)
                {
                    return m_TransformExDefList[Id][i];
                }
            }
        }

        return null;
    }

    public List<STransformSkillDEF> GetTransformSkillDef(ushort Id)
    {
        if (m_TransformSkillList.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_TransformSkillList[Id];
    }

    public Dictionary<ushort, SRegenDEF> GetRegenDef()
    {
        return m_RegenList;
    }

    /// <summary>
    /// The single-id overload returns an empty value for unknown ids; the parameterless one returns
    /// the whole dictionary.
    /// </summary>
    public SRegenDEF? GetRegenDef(ushort regenID)
    {
        if( m_RegenList.ContainsKey(regenID) == false)
        {
            return null;
        }

        return m_RegenList[regenID];
    }


    public MultiDictionary<ushort, SRegenDataDEF> GetRegenDataDef()
    {
        return m_RegenDataList;
    }

    public SGuildDevDEF? GetGuildLev(ushort Lev)
    {
        if (m_GuildLevList.ContainsKey(Lev) == false)
        {
            return null;
        }

        return m_GuildLevList[Lev];
    }

    public SGuildPermit? GetGuildPermit(ushort position)
    {
        if (m_GuildPermitList.ContainsKey(position) == false)
        {
            return null;
        }

        return m_GuildPermitList[position];
    }

    public SCreateGuildDEF? GetCreateGuild(ushort CreateType)
    {
        if (m_GuildCreateList.ContainsKey(CreateType) == false)
        {
            return null;
        }

        return m_GuildCreateList[CreateType];
    }

    public SGuildEvent? GetGuildEvent( ushort EventType )
    {
        if( m_GuildEventList.ContainsKey( EventType ) == false )
        {
            return null;
        }

        return m_GuildEventList[EventType];
    }

    public Dictionary<ushort, SGuildContrib> GetGuildContrib()
    {
        return m_GuildContribList;
    }

    /// <summary>
    /// Matching rewards are appended after whatever OutList already holds; the list is never
    /// cleared, and it must not be null.
    /// </summary>
    public void GetGuildContribReward(ushort Lev, ushort ContribType, ref List<SGuildContribReward> OutList)
    {
        if (m_GuildContribRewardList.ContainsKey(Lev) == true)
        {
            for (int i = 0; i < m_GuildContribRewardList[Lev].Count; ++i)
            {
                if (m_GuildContribRewardList[Lev][i].ContribType == ContribType)
                {
                    OutList.Add(m_GuildContribRewardList[Lev][i]);
                }
            }
        }
    }

    public Dictionary<ushort, SGuildBoss> GetGuildBoss()
    {
        return m_GuildBossList;
    }

    public SGuildBoss? GetGuildBoss( ushort Id )
    {
		if( m_GuildBossList.ContainsKey( Id ) == false )
		{
			return null;
		}

		return m_GuildBossList[Id];
    }

    /// <summary>
    /// Uses the same scan as GetGuildContribReward but stops at the first reward of the given type.
    /// </summary>
    public bool IsGuildContribType(ushort Lev, ushort ContribType)
    {
        if (m_GuildContribRewardList.ContainsKey(Lev) == true)
        {
            for (int i = 0; i < m_GuildContribRewardList[Lev].Count; ++i)
            {
                if (m_GuildContribRewardList[Lev][i].ContribType == ContribType)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public SWingDEF? GetWing(ushort Grade)
    {
        if (m_WingList.ContainsKey(Grade) == false)
        {
            return null;
        }

        return m_WingList[Grade];
    }

    public int GetWingGradeMax()
    {
        // This is the number of wing entries; it equals the highest grade only when grades run
        // from 1 to Count without gaps.
        return m_WingList.Count;
    }
    /// <summary>
    /// Exp must match an entry exactly; a value between two entries returns an empty value rather
    /// than the nearer one.
    /// </summary>
    public SWingAbility? GetWingAbility(ushort Grade, ushort Exp)
    {
        if (m_WingAbilityList.ContainsKey(Grade) == true)
        {
            for (int i = 0; i < m_WingAbilityList[Grade].Count; ++i)
            {
                if (m_WingAbilityList[Grade][i].Exp == Exp)
                {
                    return m_WingAbilityList[Grade][i];
                }
            }
        }

        return null;
    }

    public List<STerritoryDef> GetTerritoryList(ushort Id)
    {
        if (m_TerritoryList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_TerritoryList[Id];
    }

    /// <summary>
    /// Returns the first entry in the territory's list whose Grade matches.
    /// </summary>
    public STerritoryDef? GetTerritoryList(ushort Id, ushort Grade)
    {
        if (m_TerritoryList.ContainsKey(Id) == false)
        {
            return null;
        }

        for (int i = 0; i < m_TerritoryList[Id].Count; ++i)
        {
            if (m_TerritoryList[Id][i].Grade == Grade)
            {
                return m_TerritoryList[Id][i];
            }
        }

        return null;
    }

    /// <summary>
    /// An unknown territory counts as 0 grades rather than an error.
    /// </summary>
    public int GetTerritoryMax(ushort Id)
    {
        if (m_TerritoryList.ContainsKey(Id) == false)
        {
            return 0;
        }
        return m_TerritoryList[Id].Count;
    }

    public int GetTerritoryMax()
    {
        // Counts territory ids, not the grades inside them.
        return m_TerritoryList.Count;
    }

    public List<STerritoryMaterialList> GetTerritoryMaterialList(ushort Id)
    {
        if (m_TerritoryMaterialLIst.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_TerritoryMaterialLIst[Id];
    }

    public STerritoryRewardList? GetTerritoryRewardList(ushort Id)
    {
        if (m_TerritoryRewardList.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_TerritoryRewardList[Id];
    }

    public List<STerritoryClientDef> GetTerritoryClientDef(ushort Type)
    {
        if (m_TerritoryClientDef.ContainsKey(Type) == false)
        {
            return null;
        }

        return m_TerritoryClientDef[Type];
    }

    public STerritoryClientDef? GetTerritoryClientDef(ushort Type, ushort Grade)
    {
        if (m_TerritoryClientDef.ContainsKey(Type) == false)
        {
            return null;
        }

        for (int i = 0; i < m_TerritoryClientDef[Type].Count; ++i)
        {
            if (m_TerritoryClientDef[Type][i].Grade == Grade)
            {
                return m_TerritoryClientDef[Type][i];
            }
        }

        return null;
    }

    /// <summary>
    /// The key is the slot count itself, so only slot counts defined in the table resolve.
    /// </summary>
    public SInvenExpandDef? GetInvenExpandDef(ushort SlotCnt)
    {
        if (m_InvenExpandDefList.ContainsKey(SlotCnt) == false)
        {
            return null;
        }
        return m_InvenExpandDefList[SlotCnt];
    }

    public SCutSceneDef? GetCutSceneDef(ushort Id)
    {
        if (m_CutSceneDef.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_CutSceneDef[Id];
    }

    public SAttendDef? GetAttendDef(ushort Id)
    {
        if (m_AttendanceList.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_AttendanceList[Id];
    }

    public void GetAttendDef(ref Dictionary<ushort, SAttendDef> AttendList)
    {
        // Replaces the caller's variable with the stored dictionary itself, not a copy of it.
        AttendList = m_AttendanceList;
    }

    public List<SAttendReward> GetAttendRewardList(ushort Id)
    {
        if (m_AttendRewardList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_AttendRewardList[Id];
    }

    /// <summary>
    /// Attend is a zero-based index into the reward list. With 7 rewards, 0 to 6 resolve and 7
    /// returns an empty value.
    /// </summary>
    public SAttendReward? GetAttendReward(ushort Id, ushort Attend)
    {
        if (m_AttendRewardList.ContainsKey(Id) == false)
        {
            return null;
        }

        if (m_AttendRewardList[Id].Count <= Attend)
        {
            return null;
        }

        return m_AttendRewardList[Id][Attend];
    }

    public int GetAttendRewardMax(ushort Id)
    {
        if (m_AttendRewardList.ContainsKey(Id) == false)
        {
            return 0;
        }
        return m_AttendRewardList[Id].Count;
    }

    public SGuideDef? GetGuideDef(ushort Id)
    {
        if (m_GuideDef.ContainsKey(Id) == false)
        {
            return null;
        }

        return m_GuideDef[Id];
    }

    public Dictionary<ushort, SGuideDef> GetGuideDef()
    {
        return m_GuideDef;
    }

    public int GetGuideMax()
    {
        return m_GuideDef.Count;
    }

    public ushort GuideLimitLevelMAX
    {
        get
        {
            // Takes the guide whose id equals the number of guides, which assumes ids run from 1
            // to Count. With 12 guides, entry 12 must be the close-level guide; otherwise an error
            // is logged and 0 returned.
            ushort Id = (ushort)GetGuideMax();
            SGuideDef? guide =  GetGuideDef(Id);

            if (guide.Value.Type != (ushort)EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL)
            {
                Debug.LogError("Type != EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL)");
                return 0;
            }

            return guide.Value.Lev;
        }
    }

    public void GetGuideDef(ref Dictionary<ushort, SGuideDef> GuideList)
    {
        GuideList = m_GuideDef;
    }

    /// <summary>
    /// Appends every guide to the caller's list without clearing it first.
    /// </summary>
    public void GetGuideDef(ref List<SGuideDef> GuideList)
    {
        Dictionary<ushort, SGuideDef>.Enumerator Iter = m_GuideDef.GetEnumerator();

        while ( Iter.MoveNext() )
        {
            GuideList.Add( Iter.Current.Value );
        }

    }

    /// <summary>
    /// Returns the first guide, in enumeration order, whose StartQuestId equals Id.
    /// </summary>
    public SGuideDef? GetNextGuideDef(ushort Id)
    {
        Dictionary<ushort, SGuideDef>.Enumerator Iter = m_GuideDef.GetEnumerator();

        while (Iter.MoveNext())
        {
            if (Id == Iter.Current.Value.StartQuestId)
            {
                return Iter.Current.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the stored object list for a guide, or null when the guide has none.
    /// </summary>
    public List<SGuideObjList> GetGuideObjList(ushort Id)
    {
        if (m_GuidObjList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_GuidObjList[Id];
    }

    public SArenaEventDef? GetArenaEventDef(ushort Id)
    {
        if (m_ArenaEventDef.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_ArenaEventDef[Id];
    }

    public List<SArenaEventRankingReward> GetArenaEventRankingReward(ushort Id)
    {
        if (m_ArenaEventRankingReward.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_ArenaEventRankingReward[Id];
    }



    /// <summary>
    /// The cash shop lookups return stored lists and structs keyed by ushort id, and null when the
    /// id is absent.
    /// </summary>
    public List<SCashShopDef> GetCashShopList(ushort Id)
    {
        if (m_CashShopList.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_CashShopList[Id];
    }

    public SCashProduct? GetCashProduct(ushort Id)
    {
        if (m_CashProduct.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_CashProduct[Id];
    }

    public List<SCashProductitemList> GetCashProductItemList(ushort ProductId)
    {
        if (m_CashProducItemList.ContainsKey(ProductId) == false)
        {
            return null;
        }
        return m_CashProducItemList[ProductId];
    }

    public SCashAdbrixName? GetCashAdbrixName(ushort ProductId)
    {
        if (m_CashAdbrixNameList.ContainsKey(ProductId) == false)
        {
            return null;
        }

        return m_CashAdbrixNameList[ProductId];
    }

    /// <summary>
    /// Content limits are keyed by a byte type, and unknown types return an empty value.
    /// </summary>
    public SContentsLimitDef? GetContentsLimitDef(byte Type)
    {
        if (m_ContentsLimitDef.ContainsKey(Type) == false)
        {
            return null;
        }
        return m_ContentsLimitDef[Type];
    }

    public List<SFilterwordDef> GetFilterwordDef(byte Type)
    {
        if (m_FilterwordDef.ContainsKey(Type) == false)
        {
            return null;
        }

        return m_FilterwordDef[Type];
    }

    public string ChangeFilterword(string szMsg, byte Type = 0)
    {
        // m_FilterSB is one builder shared across calls. Each call overwrites its contents, so
        // calls must not overlap, and the returned string is taken before the next call.
        m_FilterSB.Clear();
        m_FilterSB.Append(szMsg);

        // The list under key 0 is always applied first. A nonzero Type then adds its own list, and
        // Type 0 is never applied twice.
        if (m_FilterwordDef.ContainsKey(0) == true)
        {
            List<SFilterwordDef> List = m_FilterwordDef[0];

            for (int i = 0; i < List.Count; ++i)
            {
                // StringBuilder.Replace does a literal, case-sensitive swap of every occurrence,
                // so with "bad" to "***" the text "bad Bad" becomes "*** Bad".
                m_FilterSB = m_FilterSB.Replace(List[i].Filterword, List[i].Changeword);
            }
        }

        if (Type != 0 && m_FilterwordDef.ContainsKey(Type) == true)
        {
            List<SFilterwordDef> List = m_FilterwordDef[Type];

            for (int i = 0; i < List.Count; ++i)
            {
                m_FilterSB = m_FilterSB.Replace(List[i].Filterword, List[i].Changeword);
            }
        }

        return m_FilterSB.ToString();
    }

    public bool IsFilter(string szCheckMsg)
    {
        // Null or empty text skips every check and counts as passing.
        if (!string.IsNullOrEmpty(szCheckMsg))
        {
            if (m_FilterwordDef.ContainsKey(0) == true)
            {
                List<SFilterwordDef> List = m_FilterwordDef[0];

                for (int i = 0; i < List.Count; ++i )
                {
                    // Unlike ChangeFilterword, each Filterword here is used as a regular
                    // expression with IgnoreCase, so "bad" also hits "BAD". Any change to the text
                    // means a listed word was found.
                    string szResult = Regex.Replace(szCheckMsg, List[i].Filterword, List[i].Changeword, RegexOptions.IgnoreCase);

                    if (szCheckMsg != szResult)
                    {
                        return false;
                    }
                }
            }

            // List 1 is checked on every call, whatever type ChangeFilterword would be given. The
            // method returns false at the first match in either list and true only when neither
            // list changes the text.
            if (m_FilterwordDef.ContainsKey(1) == true)
            {
                List<SFilterwordDef> List = m_FilterwordDef[1];

                for (int i = 0; i < List.Count; ++i)
                {
                    string szResult = Regex.Replace(szCheckMsg, List[i].Filterword, List[i].Changeword, RegexOptions.IgnoreCase);

                    if (szCheckMsg != szResult)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The link tables return their stored lists, keyed by type or id, and null when the key is
    /// absent.
    /// </summary>
    public List<SLinkSystemDef> GetLinkSystemDef(byte Type)
    {
        if (m_LinkSystemDef.ContainsKey(Type) == false)
        {
            return null;
        }
        return m_LinkSystemDef[Type];
    }

    public List<SLinkContenctDef> GetLinkContentDef(ushort Id)
    {
        if (m_LinkContenctDef.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_LinkContenctDef[Id];
    }

    public List<SLinkScoreDef> GetLinkScoreDef(ushort Id)
    {
        if (m_LinkScoreDef.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_LinkScoreDef[Id];
    }

    public List<SLinkGradeDef> GetLinkGradeDef(ushort Id)
    {
        if (m_LinkGradeDef.ContainsKey(Id) == false)
        {
            return null;
        }
        return m_LinkGradeDef[Id];
    }
}
