/*
 * Computes link grades from the hero's progress and opens the game screen that a link entry points
 * to. LinkGrade picks a scoring rule from the entry's grade type. That rule turns the hero's
 * level, equipment, enhancement, wing experience, astra levels, learned skills, transformation
 * level or socketed jewels into a point total, using the score table for the entry's Id. Grade
 * then maps the total to a grade through the grade table for the same Id. LinkContents checks that
 * the content is unlocked, opens the hero menu window on the matching view, and hands dungeon
 * links to DungeonOpen to choose a tab and an entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public class CLinkSystemManager
{
    public CLinkSystemManager()
    {
    }

	public void Init ()
    {		
	}

    /// <summary>
    /// Returns 0 for a null entry, for the Hud link type and for any grade type the switch does not
    /// handle. Otherwise the result comes from the score and grade tables keyed by Data.Value.Id.
    /// </summary>
    public ushort LinkGrade( ELINK_TYPE eType, SLinkSystemDef? Data )
    {
        if (null == Data)
            return 0;

        if (eType == ELINK_TYPE.Hud)
            return 0;

        ELINK_GRADE_TYPE eGradeType = (ELINK_GRADE_TYPE)Data.Value.GradeType;
        switch (eGradeType)
        {
            case ELINK_GRADE_TYPE.ELINK_GRADE_TYPE_LEVEL:
                return GradeCommon(Data.Value.Id, Global.HERO.ObjectInfo.m_Lev);
            case ELINK_GRADE_TYPE.ELINK_GRADE_TYPE_EQUIPMENT:
                return GradeEquipmentType(Data.Value.Id);
            case ELINK_GRADE_TYPE.ELINK_GRADE_TYPE_ENHANCED:
                return GradeEnhancedType(Data.Value.Id);  
            case ELINK_GRADE_TYPE.ELINK_GRADE_TYPE_WING:
                {
                    if( Global.HERO.Wing == null)
                        return 0;
                    if (Global.HERO.Wing.m_WingDef == null)
                        return 0;

                    // Builds total wing experience: the Exp of every wing grade below the current
                    // one, plus the progress within the current grade. Example: at Grade 3, with
                    // grade 1 Exp 100, grade 2 Exp 200 and CurExp 50, the total is 350.
                    ushort Exp = 0;
                    for (ushort i = 1; i < Global.HERO.Wing.m_WingDef.Value.Grade; i++)
                    {
                        SWingDEF ? Wing = Global.DataMgr.GetWing(i);
                        if( Wing != null )
                            Exp += Wing.Value.Exp;
                    }
                    Exp += Global.HERO.Wing.CurExp;

                    return GradeCommon(Data.Value.Id, Exp);
                }
            case ELINK_GRADE_TYPE.ELINK_GRADE_TYPE_ASTRA:
                {
                    List<CBooty> listAstra = null;
                    Global.BootyMgr.GetBootyList(EBOOTY_TYPE.BOOTY_TYPE_ASTRA, out listAstra);
                    if (null == listAstra)
                        return 0;

                    // Sums the level of every astra in the hero's booty list, so the combined
                    // total is scored rather than any single astra.
                    ushort Grade = 0;
                    for (int i = 0; i < listAstra.Count; i++)
                    {
                        Grade += listAstra[i].GetLevel();
                    }

                    return GradeCommon(Data.Value.Id, Grade);
                }
            case ELINK_GRADE_TYPE.ELINK_GRADE_TYPE_SKILL:
                // The number of learned skills is scored as the check value.
                return GradeCommon(Data.Value.Id, Global.SkillMgr.GetSkillLearnCnt());
            case ELINK_GRADE_TYPE.Transcend:
                {
                    List<CBooty> listTranscend = null;
                    Global.BootyMgr.GetBootyList(EBOOTY_TYPE.BOOTY_TYPE_TRANSFORM, out listTranscend);
                    if (null == listTranscend)
                        return 0;

                    // Only the level of the first entry in the transformation list is scored.
                    return GradeCommon(Data.Value.Id, listTranscend[0].GetLevel());
                }
            case ELINK_GRADE_TYPE.OptionJewelType:
                return GradeJewelType(Data.Value.Id);                
        }

        return 0;
    }

    /// <summary>
    /// Walks check values 1 to CheckValue and adds the Score of the current tier for each step.
    /// When a step passes a tier's LimitValue, the cursor moves to the next tier. Example: tiers
    /// (Limit 10, Score 1) and (Limit 20, Score 2) with CheckValue 25 give 10×1, then 10×2 for
    /// steps 11–20, then 5×2 past the last tier, for 40 points.
    /// </summary>
    private ushort GradeCommon(ushort Id, ushort CheckValue)
    {
        List<SLinkScoreDef> listScoreDef = Global.DataMgr.GetLinkScoreDef( Id );
        if ( null == listScoreDef )
            return 0;        
        if (0 >= listScoreDef.Count)
            return 0;

        ushort cursorIndex = (ushort)0;
        float fPoint = 0.0f;
        for (int check = 1; check <= CheckValue; check++)
        {            
            if (check <= listScoreDef[cursorIndex].LimitValue )
            {
                fPoint += listScoreDef[cursorIndex].Score;
            }
            else
            {
                // Past the last tier's limit, each further step keeps earning the last tier's
                // Score, so values above the table still add points.
                if (cursorIndex == listScoreDef.Count - 1)
                {
                    fPoint += listScoreDef[cursorIndex].Score;
                }
                else
                {
                    // The cursor advances at most one tier per step, so the table is walked in
                    // rising LimitValue order.
                    cursorIndex++;
                    if (check <= listScoreDef[cursorIndex].LimitValue)
                    {
                        fPoint += listScoreDef[cursorIndex].Score;
                    }
                }
            }
        }

        return Grade(Id, fPoint);
    }

    /// <summary>
    /// For each equipped item, adds MinLev × Score from the score entry whose LimitValue equals the
    /// item's grade. Weighting by minimum required level makes higher-level gear count for more.
    /// </summary>
    private ushort GradeEquipmentType(ushort Id)
    {
        List<SLinkScoreDef> listScoreDef = Global.DataMgr.GetLinkScoreDef( Id );
        if ( null == listScoreDef )
            return 0;
        if (0 >= listScoreDef.Count)
            return 0;

        float fPoint = 0.0f;

        List<CItem> userItemList = null;
        Global.ItemMgr.GetEquipItemList( ref userItemList );

        for (int i = 0; i < userItemList.Count; i++)
        {
            for (int j = 0; j < listScoreDef.Count; j++)
            {
                // The last score entry matches every item. For an item whose grade equals an
                // earlier entry, both that entry and the last one are added. Example: entries
                // (Limit 1, 0.5) and (Limit 2, 1), with an item of grade 1 and MinLev 40, give 20
                // + 40 = 60.
                if (userItemList[i].ItemDef.Value.Grade == listScoreDef[j].LimitValue ||
                    j == listScoreDef.Count - 1)
                {
                    fPoint += userItemList[i].ItemLimit.Value.MinLev * listScoreDef[j].Score;
                }
            }
        }

        return Grade(Id, fPoint);
    }

    /// <summary>
    /// For each equipped item, adds the Score of every entry whose LimitValue equals the item's
    /// enhancement level. An item whose level matches no entry adds nothing, and there is no
    /// fallback to the last entry here.
    /// </summary>
    private ushort GradeEnhancedType(ushort Id)
    {
        List<SLinkScoreDef> listScoreDef = Global.DataMgr.GetLinkScoreDef( Id );
        if ( null == listScoreDef )
            return 0;
        if (0 >= listScoreDef.Count)
            return 0;

        float fPoint = 0.0f;

        List<CItem> userItemList = null;
        Global.ItemMgr.GetEquipItemList( ref userItemList );

        for ( int i = 0; i < userItemList.Count; i++ )
        {
            for ( int j = 0; j < listScoreDef.Count; j++ )
            {
                if ( userItemList[ i ].GetEnhanced() == listScoreDef[ j ].LimitValue )
                {
                    fPoint += listScoreDef[ j ].Score;
                }
            }
        }

        return Grade(Id, fPoint);
    }

    /// <summary>
    /// Scores the jewels socketed in the option slots of equipped items. Each jewel of the craft
    /// subtype adds Score by its grade, using the same match-or-last-entry rule as
    /// GradeEquipmentType but without level weighting.
    /// </summary>
    private ushort GradeJewelType(ushort Id)
    {
        List<SLinkScoreDef> listScoreDef = Global.DataMgr.GetLinkScoreDef( Id );
        if ( null == listScoreDef )
            return 0;
        if (0 >= listScoreDef.Count)
            return 0;

        float fPoint = 0.0f;

        List<CItem> userItemList = null;
        Global.ItemMgr.GetEquipItemList( ref userItemList );
        for ( int i = 0; i < userItemList.Count; i++ )
        {
            // Every option index below EQUIPMENT_OPTION.MAX is tried. Empty slots and option items
            // with no item definition are skipped.
            for ( int j = 0; j < (int)EQUIPMENT_OPTION.MAX; j++ )
            {
                CItem.OptionItem? optionItem = userItemList[ i ].GetOptionItem( j );
                if ( null == optionItem )
                    continue;

                SItemDEF? itemDefOption = Global.DataMgr.GetItemDef( optionItem.Value.OptionItemId );
                if ( null == itemDefOption )
                    continue;

                //보석 아이템 타입과 서브타입
                if ( itemDefOption.Value.Type != (ushort)EITEM_TYPE.ITEM_TYPE_JEWEL ||
                    itemDefOption.Value.SubType != (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_CRAFT )
                    continue;

                for ( int k = 0; k < listScoreDef.Count; k++ )
                {
                    if ( itemDefOption.Value.Grade == listScoreDef[ k ].LimitValue ||
                        k == listScoreDef.Count - 1 )
                    {
                        fPoint += listScoreDef[ k ].Score;
                    }
                }
            }
        }

        return Grade(Id, fPoint);
    }

    /// <summary>
    /// Returns the Grade of the first entry whose Score is at least fPoint, so each entry's Score
    /// acts as the upper bound of its grade. Totals above every bound get the last entry's Grade. A
    /// null table gives 0. Example: entries (30, grade 1) and (60, grade 2) map 20 to 1, 40 to 2
    /// and 70 to 2.
    /// </summary>
    private ushort Grade(ushort Id, float fPoint)
    {
        List<SLinkGradeDef> listGradeDef = Global.DataMgr.GetLinkGradeDef( Id );
        if ( null == listGradeDef )
            return 0;
        for (int i = 0; i < listGradeDef.Count; i++)
        {
            if ( fPoint <= listGradeDef[i].Score )
            {
                return listGradeDef[i].Grade;
            }
            else
            {
                if (i == listGradeDef.Count - 1)
                {
                    if ( fPoint > listGradeDef[i].Score )
                        return listGradeDef[i].Grade;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Maps each locked content type to its limit type and asks the contents manager whether it is
    /// open. The call's name suggests it may also show a popup.
    /// </summary>
    bool IsActiveContents(ELINK_CONTENTS_TYPE Type)
    {
        switch(Type)
        {
            // 강화
            case ELINK_CONTENTS_TYPE.ENHANCED:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.ENHANCED);
                                                
            // 제작
            case ELINK_CONTENTS_TYPE.CRAFT:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.CRAFT);
            
            // 아스트라
            case ELINK_CONTENTS_TYPE.ASTRA:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.ASTRA);

            // 윙
            case ELINK_CONTENTS_TYPE.WING:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.WING);

            // 변신(초월)
            case ELINK_CONTENTS_TYPE.Transcend:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.HeroMenu_Transcend);

            // 영지
            case ELINK_CONTENTS_TYPE.TERRITORY:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.TERRITORY);

            // 콜로세움
            case ELINK_CONTENTS_TYPE.ARENA:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.ARENA);

            // 군단
            case ELINK_CONTENTS_TYPE.GUILD:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.HeroMenu_Legion);

            // 어비스
            case ELINK_CONTENTS_TYPE.Abyss:
                return Global.ContentsMgr.IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE.HeroMenu_Abyss);
        }

        // Types without a case, such as skills, achievements, the cash shop, NPC moves, messages
        // and dungeons, are always treated as open.
        return true;
    }

    /// <summary>
    /// Does nothing for a null entry or locked content. Most cases activate the hero menu window
    /// and switch it to the matching view.
    /// </summary>
    public void LinkContents(SLinkContenctDef? Data)
    {
        if (null == Data)
            return;

        if (!IsActiveContents((ELINK_CONTENTS_TYPE)Data.Value.Type))
            return;

        // The window is required even for the MOVENPC and Message cases, which never show it. If
        // it cannot be obtained, nothing happens at all.
        CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow, false);
        if (null == heroMenuWindow)
            return;

        switch ((ELINK_CONTENTS_TYPE)Data.Value.Type)
        {
            // 스킬 배우기
            case ELINK_CONTENTS_TYPE.SKILL:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowSkillLearn();                
                break;
            // 업적
            case ELINK_CONTENTS_TYPE.ACHIEVE:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowAchieve();
                break;
            // 우편
            case ELINK_CONTENTS_TYPE.CASHSHOP:
                // 우편은 현재 따로 없다.
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowCashShopbyCategory(0);
                break;
            // 강화
            case ELINK_CONTENTS_TYPE.ENHANCED:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowEnhanced();
                break;
            // 제작
            case ELINK_CONTENTS_TYPE.CRAFT:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowCraft();              
                break;
            // 아스트라
            case ELINK_CONTENTS_TYPE.ASTRA:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowAstra();
                break;
            // 윙 
            case ELINK_CONTENTS_TYPE.WING:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowWing();
                break;
            // 변신
            case ELINK_CONTENTS_TYPE.Transcend:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowTransform();
                break;
            // 영지
            case ELINK_CONTENTS_TYPE.TERRITORY:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowTerritory();
                break;
            // 콜로세움
            case ELINK_CONTENTS_TYPE.ARENA:
                heroMenuWindow.SetActiveWindow(true);
                heroMenuWindow.OnShowArena();
                break;
            // 군단
            case ELINK_CONTENTS_TYPE.GUILD:
                {
                    // A hero without a guild gets a popup notice from interface text instead, and
                    // no window is opened.
                    if (Global.HERO.ObjectIdentity.m_GuildId == 0)
                    {
                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(3052));                        
                        return;
                    }

                    heroMenuWindow.SetActiveWindow(true);
                    heroMenuWindow.OnShowGuild();
                    // Looked up only after OnShowGuild has run, and Tab01 is called only if the
                    // guild window is active by then.
                    CGuildWindow guildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
                    if (null != guildWindow)
                    {
                        guildWindow.Tab01();
                    }
                }
                break;
            // NPC 이동
            case ELINK_CONTENTS_TYPE.MOVENPC:
                {
                    // DataValue and Amount are passed to the auto-move as given, and MsgId selects
                    // the notice text shown alongside it.
                    Global.HERO.AutoManager.MoveToNPC(Data.Value.DataValue, Data.Value.Amount);
                    Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetInterFaceText( Data.Value.MsgId ) );
                }
                break;
            // 메시지
            case ELINK_CONTENTS_TYPE.Message:
                {
                    // For message links, Amount is used as the interface text id.
                    string szMsg = Global.DataMgr.GetInterFaceText(Data.Value.Amount);

                    Global.NoticeMgr.AddPopUpNotice( szMsg );
                }
                break;
            // 던젼
            case ELINK_CONTENTS_TYPE.DUNGEON:
                {                    
                    heroMenuWindow.SetActiveWindow(true);
                    DungeonOpen(Data);
                }
                break;
        }
    }

    /// <summary>
    /// Resolves which dungeon type, and optionally which dungeon, a link refers to, then opens the
    /// matching tab.
    /// </summary>
    void DungeonOpen(SLinkContenctDef? Data)
    {
        if (null == Data)
            return;

        ushort IndunType = 0;
        ushort IndunId = 0;
        SIndunDEF? indunDef = null;
        // DataValue 0 means the link names only a dungeon type, held in Amount. Otherwise
        // DataValue is a dungeon id, and its definition supplies the type. If that definition is
        // missing, the type stays 0.
        if (Data.Value.DataValue == 0)
        {
             IndunType = Data.Value.Amount;           
        }
        else
        {
            IndunId = Data.Value.DataValue;
            indunDef = Global.DataMgr.GetIndunDef(IndunId);

            if (indunDef != null)
            {
                IndunType = indunDef.Value.Type;                

                if (Global.HERO.ObjectInfo.m_Lev < indunDef.Value.LevMin)
                {
                    // For id links, Amount is reused as the interface text id of the notice shown
                    // when the hero is below the dungeon's minimum level. In that case nothing is
                    // opened.
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(Data.Value.Amount));
                    return;
                }
            }
        }

        CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != heroMenuWindow)
        {
            heroMenuWindow.SetActiveWindow(true);
            switch ((EINDUN_TYPE)IndunType)
            {
                case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                    {
                        heroMenuWindow.OnShowDungeon();
                        // The show call runs before this lookup, so the enter window is fetched
                        // after its view is opened. If it is not active, the tab and the selection
                        // are skipped.
                        CDungeonEnterWindow dungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                        if (null != dungeonEnterWindow)
                        {
                            dungeonEnterWindow.SetNormalTab();
                            // A type-only link leaves indunDef null, so only the tab is switched
                            // and no dungeon is preselected.
                            if (indunDef != null)
                            {
                                dungeonEnterWindow.SelectDungeon(indunDef);
                            }
                        }
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_ELITE:
                    {
                        heroMenuWindow.OnShowDungeon();
                        CDungeonEnterWindow dungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                        if (null != dungeonEnterWindow)
                        {
                            dungeonEnterWindow.SetHardTab();
                            if (indunDef != null)
                            {
                                dungeonEnterWindow.SelectDungeon(indunDef);
                            }
                        }
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_CHAOS:
                    {
                        heroMenuWindow.OnShowDungeon();
                        CDungeonEnterWindow dungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                        if (null != dungeonEnterWindow)
                        {
                            dungeonEnterWindow.SetChaosTab();
                            if (indunDef != null)
                            {
                                dungeonEnterWindow.SelectDungeon(indunDef);
                            }
                        }
                    }
                    break;
                case EINDUN_TYPE.MINOS_RANKING:
                case EINDUN_TYPE.DRAKAN_RANKING:
                case EINDUN_TYPE.FIXIEL_RANKING:
                case EINDUN_TYPE.KRIEMHILD_RANKING:
                case EINDUN_TYPE.INDRA_RANKING:
                case EINDUN_TYPE.FROST_DEAMON:
                case EINDUN_TYPE.VULCAN_FURIE:
                    {
                        // These types open the challenge view. No tab is set, and a dungeon is
                        // selected only when the link gave an id.
                        heroMenuWindow.OnShowChallenge();
                        CDungeonEnterWindow dungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                        if (null != dungeonEnterWindow && indunDef != null)
                        {
                            dungeonEnterWindow.SelectDungeon(indunDef);
                        }
                    }
                    break;              
            }
        }
    }

    /// <summary>
    /// Null or empty messages are ignored. The text is handed to CGameToolTip.Show with true as its
    /// second argument.
    /// </summary>
    public void ShowToolTip(string szMsg)
    {
        if (string.IsNullOrEmpty(szMsg))
            return;

        StringBuilder sb = new StringBuilder();        
        sb.Append(szMsg);

        CGameToolTip.Show(sb.ToString(), true);
    }
}
