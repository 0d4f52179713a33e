/*
 * Turns server packets about characters into changes to the client's global state. Each public
 * handler wraps the incoming CBuffer in a CPacketReader and reads a fixed header struct. It then
 * reads any counted sub-records in the order the header's counts describe, and updates the
 * managers under Global and whichever windows are open. Response handlers mostly check Header.Rtn
 * first, and a negative value shows an error text and stops. Notice handlers mostly look up the
 * affected object by id and do nothing when it is not found. Every handler returns true on every
 * path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using NetWork;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using Navigation;

# region 클래스 설명
/////////////////////////////////////////////////////////////////////////////////
//
// 캐릭터 RecvParser
//
///////////////////////////////////////////////////////////////////////////////// 
# endregion
public class CRecvParser_Character 
{
	/// <summary>
	/// Because of the Conditional attribute, calls to this method only take place in builds where
	/// UNITY_EDITOR is defined, and the body returns at once in either case.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	void DisplayPacket(string MethodName, string Value)
	{
		return;
	}

    #region 캐릭터 생성 응답
    /// <summary>
    /// Handles the reply to a create-character request. The create window's net lock is lifted
    /// before the result is checked, so the window is usable again on failure as well as on
    /// success.
    /// </summary>
    public bool AnsCreateCharacter(CBuffer PacketBuff)
    {
		// The reader reads structs one after another from the buffer, so each handler's Read calls
		// must follow the packet's record order.
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_INSERTCHARACTER RePacket = Reader.Read<PacketDef.ANS_INSERTCHARACTER>();

		// GetActiveWindow can return null when the create window is not open, which is why the
		// lock release below is guarded.
		CCreateWindow wnd = Global.WindowMgr.GetActiveWindow<CCreateWindow>(EWINDOW_ID.CreateWindow);

        if (wnd != null)
        {
            wnd.SetNetLock(false);
        }

        if (RePacket.Header.Rtn < 0)
        {
			// The message joins interface text 101 with the raw return code, so a code of -3 is
			// shown as the text followed by " (-3)".
			string str = string.Format("{0} ({1})",Global.DataMgr.GetInterFaceText(101), RePacket.Header.Rtn);
            Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.OK, null);
            // Returning here keeps the create window open, so the player stays on the creation
            // screen after a failed attempt.
            return true;
        }
        // On success the create window is destroyed before the list is requested, so the list
        // reply can open the select window in its place.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CreateWindow);
        // The reply to this request is handled by AnsCharacterList, which rebuilds the selection
        // preview from the new list.
        Global.NetworkMgr.ReqCharacterList(1);

        // Only a reply whose bFirst field equals 1 reaches the CharacterComplete call; any other
        // value skips it.
        if(RePacket.bFirst == 1)
        {
            Global.IgawMgr.CharacterComplete();
        }			
		
		return true;
    }
    #endregion

    #region 캐릭터 삭제 응답
    /// <summary>
    /// Handles the reply to a delete-character request. On failure the previous character is
    /// reselected. On success, the select window, preview model and hero object are dropped, the
    /// list is requested again, and many managers are reset so no per-character state carries over.
    /// </summary>
    public bool AnsDeleteCharacter(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_DELETECHARACTER RePacket = Reader.Read<PacketDef.ANS_DELETECHARACTER>();

		if(RePacket.Header.Rtn < 0)
		{
			// Unlike the create handler, the failure text here uses GetErrorText to turn the
			// return code into readable text instead of printing the raw number.
			string str = string.Format("{0} ({1})",Global.DataMgr.GetInterFaceText(102), Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.OK, null);
			// SelectCharacter is called with no id here, while AnsCharacterList calls it with each
			// character's id.
			Global.SelectMgr.SelectCharacter();
			
			return true;
		}

		CSelectWindow wnd = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
		
		// The window is only hidden when it both exists and is currently active.
		if(wnd != null && wnd.IsActive() == true)
            wnd.SetActiveWindow(false);

        // The preview model is removed before the new list arrives, and AnsCharacterList builds a
        // fresh one through CreateModel.
        Global.SelectMgr.DeleteModel();

		// 캐릭터가 삭제 되었기 떄문에 기존 캐릭터 오브젝트 삭제
		if(Global.HERO != null)
		{
			// The hero object is deleted through ObjectMgr by its own type and id, guarded by the
			// null check, since no hero may exist on the select screen.
			Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());	
		}
		
		// The list is requested before the resets below run, but the reply is handled later by
		// AnsCharacterList.
		Global.NetworkMgr.ReqCharacterList(1);
		Global.QuestMgr.Init();
		Global.FriendMgr.Init();
		Global.FriendMgr.DeleteBlockList();
		// The resets from here down clear quest, friend, block list, slot, attendance,
		// achievement, territory, contents and party state held by the global managers.
		Global.SlotMgr.Init();
		Global.AttendanceMgr.Init();

		Global.GameMgr.GuideReset();
        Global.GameMgr.AdviceReset();
        Global.GameMgr.CashEventReset();

        // Server options may be missing, so they are only reset when present; SetDefault runs
        // before SaveData so the saved values are the defaults.
        if (Global.GameMgr.m_ServerOption != null)
        {
            Global.GameMgr.m_ServerOption.SetDefault();
            Global.GameMgr.m_ServerOption.SaveData();
        }

		//케릭터 삭제시 마지막 팝업 메시지 날아감
        Global.GameMgr.AdviceReset();

        Global.AchieveMgr.Init();
        Global.TerritoryMgr.Init();
        // This flag is also cleared in AnsCharacterList just before the preview model is built.
        Global.InDungeonMgr.IsReqIndunInfo = false;
        Global.ContentsMgr.Clear();

        Global.PartyMgr.ClearParty();
        Global.PartyMgr.UIReset();
		
		// Alarm notices are removed last, after the party UI has been reset.
		Global.NoticeMgr.AlarmDelete();
		return true;
    }
    #endregion

    #region 캐릭터 선택 목록 응답
    /// <summary>
    /// Handles the character list reply, which fills the select screen. The waiting window is
    /// stopped first so it closes on every path, including the error return. The reader then walks
    /// character, item, pet and optional wing records. A preview model is built for the last
    /// character in the list, or the create window opens when the list is empty.
    /// </summary>
    public bool AnsCharacterList(CBuffer PacketBuff)
    {
		Global.WindowMgr.WaitingWindow.Stop();
		
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_SELECTCHARACTERLIST RePacket = Reader.Read<PacketDef.ANS_SELECTCHARACTERLIST>();
		
		if(RePacket.Header.Rtn < 0)
		{
			string str = string.Format("{0} ({1})",Global.DataMgr.GetInterFaceText(102), Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.OK, null);
			
			return true;
		}

		// Recv Character Info.
		ulong PlayCharacterId = 0;
		// Info stays null when no character records follow; otherwise it ends up holding the last
		// record read.
		PacketDataDef.CHARACTERLIST_INFO? Info = null;
		// PlayCharacterId and Info are overwritten on each pass, so after the loop they describe
		// the last record; for example, with ids 11 and 12 in that order, 12 is the one previewed.
		// SelectCharacter is still called for every id.
		for (int i = 0; i < RePacket.CharacterNum; i++)
		{
			PacketDataDef.CHARACTERLIST_INFO CharacterInfo = Reader.Read<PacketDataDef.CHARACTERLIST_INFO>();
			
			Info = CharacterInfo;
			PlayCharacterId = Info.Value.Idx;			
			
			Global.SelectMgr.SelectCharacter(PlayCharacterId);
		}
		
		List<PacketDataDef.CHARACTERITEMLIST_INFO> ItemList = new List<PacketDataDef.CHARACTERITEMLIST_INFO>();
		// Every item record is read to move the reader forward, but only records whose Idx matches
		// the previewed character's id are kept.
		for (int i = 0; i < RePacket.CharacterItemNum; i++)
		{
			PacketDataDef.CHARACTERITEMLIST_INFO ItemInfo = Reader.Read<PacketDataDef.CHARACTERITEMLIST_INFO>();
			
			if(PlayCharacterId == ItemInfo.Idx)
				ItemList.Add(ItemInfo);
		}

        List<PacketDataDef.CHARACTERPETLIST_INFO> PetList = new List<PacketDataDef.CHARACTERPETLIST_INFO>();
        // Pet records follow the item records in the buffer and are read in full the same way,
        // keeping only the previewed character's pets.
        for (int i = 0; i < RePacket.CharacterPetNum; ++i)
        {
            PacketDataDef.CHARACTERPETLIST_INFO PetInfo = Reader.Read<PacketDataDef.CHARACTERPETLIST_INFO>();

            if (PlayCharacterId == PetInfo.Idx)
            {
                PetList.Add(PetInfo);
            }
        }

		// PlayCharacterId stays 0 when the list is empty, so no preview is built in that case.
		if(PlayCharacterId > 0)
        {
            // While in a dungeon or a loading session, the handler asks for the full character
            // info straight away and returns. This skips the preview model, the create or select
            // window and the territory reset below.
            if (Global.InDungeonMgr.IsInDun || Global.InDungeonMgr.LodingSession)
            {
                Global.NetworkMgr.ReqCharacterInfo(PlayCharacterId);
                return true;
            }

            Global.InDungeonMgr.IsReqIndunInfo = false;
            if(Info != null)
            {
                // The comparison ranks items whose Pos is 16 through 21 ahead of all others; for
                // example, Pos 18 against Pos 3 gives keys 1 and 0 and returns -1, so Pos 18 sorts
                // first. List.Sort is not stable, so order within each group is not kept.
                ItemList.Sort(delegate(PacketDataDef.CHARACTERITEMLIST_INFO s1, PacketDataDef.CHARACTERITEMLIST_INFO s2)
                {
                    int i1 = 0;
                    if (s1.Pos >= 16 && s1.Pos < 22)
                    {
                        i1 = 1;
                    }
                    int i2 = 0;
                    if (s2.Pos >= 16 && s2.Pos < 22)
                    {
                        i2 = 1;
                    }

                    if (i1 > i2)
                    {
                        return -1;
                    }
                    else if (i1 < i2)
                    {
                        return 1;
                    }

                    return 0;
                });
                // Vieweritems counts the distinct slot groups that have an item, treating each
                // normal slot and its costume slot as one group across six groups. For example,
                // items at HEAD, COSTUME_HEAD and BODY give 2.
                Int16 Vieweritems = 0;
                bool[] Checked = new bool[6];
                // When Options is 1 the head group is marked as already counted, so head items add
                // nothing; in the example above the count drops to 1.
                if (Info.Value.Options == 1)
                {
                    Checked[0] = true;
                }

                for (int viewi = 0; viewi < ItemList.Count; viewi++)
                {
                    switch ((EITEM_EQUIP)ItemList[viewi].Pos)
                    {
                        case EITEM_EQUIP.ITEM_EQUIP_HEAD:
                        case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                            if (!Checked[0])
                            {
                                Checked[0] = true;
                                ++Vieweritems;
                            }
                            break;
                        case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
                        case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON:
                            if (!Checked[1])
                            {
                                Checked[1] = true;
                                ++Vieweritems;
                            }
                            break;
                        case EITEM_EQUIP.ITEM_EQUIP_BODY:
                        case EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY:
                            if (!Checked[2])
                            {
                                Checked[2] = true;
                                ++Vieweritems;
                            }
                            break;
                        case EITEM_EQUIP.ITEM_EQUIP_HAND:
                        case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND:
                            if (!Checked[3])
                            {
                                Checked[3] = true;
                                ++Vieweritems;
                            }
                            break;
                        case EITEM_EQUIP.ITEM_EQUIP_FOOT:
                        case EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT:
                            if (!Checked[4])
                            {
                                Checked[4] = true;
                                ++Vieweritems;
                            }
                            break;
                        case EITEM_EQUIP.ITEM_EQUIP_LWEAPON:
                        case EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON:
                            if (!Checked[5])
                            {
                                Checked[5] = true;
                                ++Vieweritems;
                            }
                            break;
                    }
                }

                // The model is created with the computed count, its meshes are hidden when the
                // count is nonzero, and the same count is stored as LoadModelCnt on the unit.
                Global.SelectMgr.CreateModel((ECHARACTER_GENDER)Info.Value.Gender, (ECHARACTER_RACE)Info.Value.Race, (ECHARACTER_CLASS)Info.Value.Class, Info.Value.szName, Vieweritems, Info.Value.Hair);
                if (Vieweritems != 0)
                {
                    Global.SelectMgr.Character.Unit.SetVisibleMeshRenderer(false, false);
                }
                Global.SelectMgr.Character.Unit.LoadModelCnt = Vieweritems;

                // With Options 0 every kept item is equipped on the preview. Otherwise head and
                // costume head items are skipped, which matches the head group being left out of
                // the count above. Because of the sort, positions 16 to 21 are added first.
                if (Info.Value.Options == 0)
                {
                    for (int vieweri = 0; vieweri < ItemList.Count; vieweri++)
                    {
                        Global.SelectMgr.AddEquipment(ItemList[vieweri].ItemId, ItemList[vieweri].Enhanced);
                    }
                }
                else
                {
                    for (int vieweri = 0; vieweri < ItemList.Count; vieweri++)
                    {
                        switch ((EITEM_EQUIP)ItemList[vieweri].Pos)
                        {
                            case EITEM_EQUIP.ITEM_EQUIP_HEAD:
                            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                                continue;
                        }
                        Global.SelectMgr.AddEquipment(ItemList[vieweri].ItemId, ItemList[vieweri].Enhanced);
                    }
                }

                // Only one wing record is read, whatever positive value CharacterWingInfo holds,
                // and it is read after all pet records.
                if (RePacket.CharacterWingInfo > 0)
                {
                    PacketDataDef.CHARACTERWING_INFO WingInfo = Reader.Read<PacketDataDef.CHARACTERWING_INFO>();
                    Global.SelectMgr.AddWing(WingInfo.Grade, WingInfo.CostumeId);
                }
            }
        }
		
		// An empty list opens the create window and returns before the select window is touched.
		if(RePacket.CharacterNum == 0)
		{
			Global.WindowMgr.GetDynamicWindow<CCreateWindow>(EWINDOW_ID.CreateWindow, true);
			return true;
		}
		
		// From here on CharacterNum is nonzero, so the loop above has set Info from the last
		// record and its race, class, name and level fill the select window.
		CSelectWindow Selectwnd = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
		
		if(Selectwnd != null)
		{
			if(Selectwnd.IsActive() == false)
				Selectwnd.SetActiveWindow(true);
			
			Selectwnd.SetHeorInFo(Info.Value.Race, Info.Value.Class, Info.Value.szName, Info.Value.Lev);
		}


        // Territory state is reset whenever the list is non-empty and no dungeon or session is in
        // progress.
        Global.TerritoryMgr.Init();
        return true;
    }
    #endregion

    #region 캐릭터 정보 응답
    /// <summary>
    /// Handles the full character info reply that creates the hero. The select window's start
    /// button is re-enabled first so it can be pressed again after a failure. The sub-record arrays
    /// are read in a fixed order and passed to Net_CreateHero. Pets are read and created only when
    /// hero creation succeeds.
    /// </summary>
    public bool AnsCharacterInfo(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_CHARACTERINFO RePacket = Reader.Read<PacketDef.ANS_CHARACTERINFO>();

        CSelectWindow wndSelect = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
        if (wndSelect != null)
        {
            wndSelect.m_StartBtn.SetEnabled(true);
        }

		// On failure the handler shows the error and returns before anything else, including the
		// StageStart call at the end.
		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}

		// Each array stays null when its count is zero, so Net_CreateHero receives null rather
		// than an empty array for missing sections.
		PacketDataDef.SKILL_INFO[] SkillList = null;
		if(RePacket.SkillNum > 0)
		{
			SkillList = new PacketDataDef.SKILL_INFO[RePacket.SkillNum];

			for (int i = 0; i < RePacket.SkillNum; i++)
			{
				SkillList[i] = Reader.Read<PacketDataDef.SKILL_INFO>();
			}
		}
		
		// The read order here and below (skills, influences, items, item cool times, points, point
		// charges, booty, quick slots, events, wings, guild) must match the packet layout, because
		// each Read moves the reader forward.
		PacketDataDef.INFLUENCE_INFO[] InfluenceList = null;
		if(RePacket.InfluenceNum > 0)
		{
			InfluenceList = new PacketDataDef.INFLUENCE_INFO[RePacket.InfluenceNum];
			for (int i = 0; i < RePacket.InfluenceNum; i++)
			{
				InfluenceList[i] = Reader.Read<PacketDataDef.INFLUENCE_INFO>();
			}
		}

		PacketDataDef.ITEM_INFO[] ItemList = null;
		if(RePacket.ItemNum > 0)
		{
			ItemList = new PacketDataDef.ITEM_INFO[RePacket.ItemNum];

			for (int i = 0; i < RePacket.ItemNum; i++)
			{
				ItemList[i] = Reader.Read<PacketDataDef.ITEM_INFO>();
			}
		}
		
		PacketDataDef.ITEM_COOLTIME_INFO[] CoolTimeList = null;
		if(RePacket.ItemCoolTimeNum > 0)
		{
			CoolTimeList = new PacketDataDef.ITEM_COOLTIME_INFO[RePacket.ItemCoolTimeNum];

			for (int i = 0; i < RePacket.ItemCoolTimeNum; i++)
			{
				CoolTimeList[i] = Reader.Read<PacketDataDef.ITEM_COOLTIME_INFO>();
			}
		}
		
		PacketDataDef.POINT_INFO[] PointList = null;
		if(RePacket.PointNum > 0)
		{
			PointList = new PacketDataDef.POINT_INFO[RePacket.PointNum];

			for (int i = 0; i < RePacket.PointNum; i++)
			{
				PointList[i] = Reader.Read<PacketDataDef.POINT_INFO>();
			}
		}

        PacketDataDef.POINT_CHARGE_INFO[] PointChargeList = null;
        if (RePacket.PointChargeNum > 0)
        {
            PointChargeList = new PacketDataDef.POINT_CHARGE_INFO[RePacket.PointChargeNum];
            for (int i = 0; i < RePacket.PointChargeNum; i++)
            {
                PointChargeList[i] = Reader.Read<PacketDataDef.POINT_CHARGE_INFO>();
            }
        }

		PacketDataDef.BOOTY_INFO[] BootyList = null;
		if(RePacket.BootyNum > 0)
		{
			BootyList = new PacketDataDef.BOOTY_INFO[RePacket.BootyNum];

			for (int i = 0; i < RePacket.BootyNum; i++)
			{
				BootyList[i] = Reader.Read<PacketDataDef.BOOTY_INFO>();
			}
		}
		
		PacketDataDef.QUICKSLOT_INFO[] QuickSlotList = null;
		if(RePacket.QuickSlotNum > 0)
		{
			QuickSlotList = new PacketDataDef.QUICKSLOT_INFO[RePacket.QuickSlotNum];

			for (int i = 0; i < RePacket.QuickSlotNum; i++)
			{
				QuickSlotList[i] = Reader.Read<PacketDataDef.QUICKSLOT_INFO>();
			}
		}

		PacketDataDef.CHARACTEREVENT_INFO[] EventList = null;
		if(RePacket.EventNum > 0)
		{
			EventList = new PacketDataDef.CHARACTEREVENT_INFO[RePacket.EventNum];
			
			for (int i = 0; i < RePacket.EventNum; i++)
			{
				EventList[i] = Reader.Read<PacketDataDef.CHARACTEREVENT_INFO>();
			}
		}

        // bWingInfo and bGuildInfo are used as record counts here, so any positive value reads
        // that many records.
        PacketDataDef.WING_INFO[] WingInfo = null;
        if (RePacket.bWingInfo > 0)
        {
            WingInfo = new PacketDataDef.WING_INFO[RePacket.bWingInfo];

            for (int i = 0; i < RePacket.bWingInfo; i++)
            {
                WingInfo[i] = Reader.Read<PacketDataDef.WING_INFO>();
            }
        }

        PacketDataDef.CHARACTER_GUILDINFO[] GuildInfo = null;
        if (RePacket.bGuildInfo > 0)
        {
            GuildInfo = new PacketDataDef.CHARACTER_GUILDINFO[RePacket.bGuildInfo];

            for (int i = 0; i < RePacket.bGuildInfo; i++)
            {
                GuildInfo[i] = Reader.Read<PacketDataDef.CHARACTER_GUILDINFO>();
            }
        }

        // Pet records come after the guild records in the buffer and are only read inside this
        // branch, so when hero creation fails they are left unread.
        if (Global.ObjectMgr.Net_CreateHero(RePacket.CharacterInfo, SkillList, InfluenceList, ItemList, CoolTimeList, PointList, PointChargeList, BootyList, QuickSlotList, WingInfo, GuildInfo))
        {
            PacketDataDef.PET_INFO[] PetInfo = null;
            if (RePacket.PetNum > 0)
            {
                PetInfo = new PacketDataDef.PET_INFO[RePacket.PetNum];
                for (int i = 0; i < RePacket.PetNum; i++)
                {
                    PetInfo[i] = Reader.Read<PacketDataDef.PET_INFO>();
                    // petId is declared inside the loop, so each callback captures its own id.
                    // When Net_CreatePet finishes, the callback looks the pet up by that id and
                    // attaches it to the hero.
                    uint petId = PetInfo[i].Id;
                    Global.ObjectMgr.Net_CreatePet(PetInfo[i], delegate()
                        {
                            CPet pet = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_PET, petId) as CPet;
                            Global.HERO.AddPet(pet);
                        });
                }
            }

            // The inventory size from the reply is applied after pet creation has been started and
            // before the dungeon or session branches can return.
            Global.ItemMgr.InvenMaxSize = RePacket.InvenMaxSize;

            // 부활 창 끄기
            CRevivalWindow revivalwnd = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
            // A revival window left open, for example after dying before a reload, is closed once
            // the hero exists.
            if (revivalwnd && revivalwnd.IsActive())
            {
                revivalwnd.SetActiveWindow(false);
            }

            // A dungeon load or a session load takes over here and returns early. This skips the
            // select-window map step, the contents init, the skill alarm, rest exp and the
            // StageStart call at the end.
            if (Global.InDungeonMgr.IsInDun)
            {
                Global.InDungeonMgr.LoadInDun();
                return true;
            }
            if (Global.InDungeonMgr.LodingSession)
            {
                Global.InDungeonMgr.LoadSession();
                return true;
            }

            // On the select screen, the next map comes from the character's FieldId, and
            // CheckSelectInfo runs after it is set.
            if (wndSelect != null)
            {
                UInt16 fieldId = RePacket.CharacterInfo.FieldId;
                wndSelect.SetNextMap(fieldId);
                wndSelect.CheckSelectInfo();
            }

            Global.ContentsMgr.Init();
            Global.SkillMgr.UpdateSkillNoticeAlarm();
            Global.RestExpMgr.SetRestExp(RePacket.RestExp);
        }
        // StageStart runs when hero creation fails as well as when it succeeds on the normal path,
        // but not on the error or the dungeon or session returns.
        Global.IgawMgr.StageStart();
        return true;
    }
    #endregion

    #region 맵 입장 응답
    /// <summary>
    /// Handles the reply to entering a map. Net lock, display stack, waiting window and loading
    /// window are cleared before the result check, so a failure does not leave the screen blocked.
    /// On success the hero is placed at the server position, map-dependent state is refreshed, and
    /// the dungeon manager is told loading has ended.
    /// </summary>
    public bool AnsEnterMap(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_ENTERMAP RePacket = Reader.Read<PacketDef.ANS_ENTERMAP>();

        Global.NetworkMgr.ClearNetLock(false);
        Global.WindowMgr.ClearDisplayStack();
        Global.WindowMgr.WaitingWindow.Stop();

        // 로딩창을 가림(이거 안가리면 캐릭터생성창 로딩창이 텅비어있음)
        Global.WindowMgr.OpenLoadingWindow(false);
        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            // A failed map entry sends the player back to login after the error notice.
            Global.GameMgr.BackToLogin(false);

            return true;
        }

        Global.WindowMgr.AnsEnterMap();
        //<< 저사양 고사양 테스트 처리 >>
        if (Global.GameMgr.m_Option.autoQuality)
        {
            // Automatic quality adjustment starts on each successful map entry when the option is
            // on.
            Global.autoQuality.SetStart();
        }

        // Server coordinates are 2D: PosX becomes Unity x and PosY becomes z, with y fixed at 0,
        // so a position of (10, 25) places the hero at (10, 0, 25). The direction pair is mapped
        // the same way.
        if (Global.HERO != null)
        {
            Global.HERO.CheckChangeScene();
            Global.HERO.SetPathFinder();
            Global.HERO.Unit.SetPosition(new Vector3(RePacket.PosX, 0f, RePacket.PosY));
            Global.HERO.Unit.LookAt(new Vector3(RePacket.DirX, 0f, RePacket.DirY));
            Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
            // IsMapchange is cleared once the hero is placed; AnsMoveMap also clears it when a map
            // move fails.
            Global.HERO.ObjectState.IsMapchange = false;
            Global.MiniMap.m_Target = Global.HERO.Unit.ModelTransform;

            // Auto-play data is refreshed and auto item use is run again only when the hero has an
            // AutoManager.
            if(Global.HERO.AutoManager != null)
            {
                Global.HERO.AutoManager.AutoUpdateData();
                Global.HERO.AutoManager.AutoUseItem();
            }
            Global.HERO.DelTeleportEff();
        }

        // Minimap units from the previous map are removed after the minimap target has been set to
        // the hero.
        Global.MiniMap.RemoveAllUnit();

        Global.QuestMgr.CheckQuestPos();

        Global.ItemMgr.ClearDropItem();

        // Inside a dungeon, input is stopped and the hero's movement halted once the map has been
        // entered.
        if (Global.InDungeonMgr.IsInDun)
        {
            Global.InputMgr.SetInputStop(true);
            if (Global.HERO != null)
            {
                Global.HERO.MoveStop();
            }
        }
		
		// A finished guide is dropped. An unfinished one only reopens its window when the hero is
		// neither moving to a quest map nor auto-moving.
		if(Global.GameMgr.m_GuideData != null && Global.HERO != null)
        {
            if(Global.GameMgr.m_GuideData.CheckEndActiveGuide() == true)
            {
                Global.GameMgr.m_GuideData = null;
            }
            else
            {
                if(Global.HERO.AutoManager.QuestMapMove == false
                    && Global.HERO.ObjectState.IsAutoMove == false)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow);
                }
            }
        }

        // EndLoad runs only on the success path, after all placement and UI work.
        Global.InDungeonMgr.EndLoad();
        return true;
    }
    #endregion

    #region 맵 나가기 응답
    /// <summary>
    /// Handles the reply to leaving the map. The net lock is cleared and the exit is passed to
    /// SelectMgr only on success; a failure only shows the error.
    /// </summary>
    public bool AnsExitMap(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_EXITMAP RePacket = Reader.Read<PacketDef.ANS_EXITMAP>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }

		Global.NetworkMgr.ClearNetLock(false);
		Global.SelectMgr.AnsExitSelect();
		
		return true;
    }
    #endregion

    #region 캐릭터 진입 통보
    /// <summary>
    /// Handles a notice that another character has entered view. Guild, equipment, influence and
    /// wing records are read in that order, and equipment is sorted before ObjectMgr creates the
    /// character.
    /// </summary>
    public bool SynCharacterIn(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERIN RePacket = Reader.Read<PacketDef.SYN_CHARACTERIN>();

        PacketDataDef.CHARACTER_GUILDINFO[] GuildInfo = null;
        if (RePacket.bGuildInfo > 0)
        {
            GuildInfo = new PacketDataDef.CHARACTER_GUILDINFO[RePacket.bGuildInfo];

            for (int i = 0; i < RePacket.bGuildInfo; ++i)
            {
                GuildInfo[i] = Reader.Read<PacketDataDef.CHARACTER_GUILDINFO>();
            }
        }

		PacketDataDef.EQUIPITEM_INFO[] ItemList = null;
		if(RePacket.EquipItemNum > 0)
		{
			ItemList = new PacketDataDef.EQUIPITEM_INFO[RePacket.EquipItemNum];
			
			for (int i = 0; i < RePacket.EquipItemNum; i++)
			{
				ItemList[i] = Reader.Read<PacketDataDef.EQUIPITEM_INFO>();
			}
		}
		
		PacketDataDef.INFLUENCE_INFO[] InfluenceList = null;
		if(RePacket.InfluenceNum > 0)
		{
			InfluenceList =  new PacketDataDef.INFLUENCE_INFO[RePacket.InfluenceNum];
			
			for (int i = 0; i < RePacket.InfluenceNum; i++)
			{
				InfluenceList[i] = Reader.Read<PacketDataDef.INFLUENCE_INFO>();
			}
		}

        PacketDataDef.WING_INFO[] WingInfo = null;
        if (RePacket.bWingInfo > 0)
        {
            WingInfo = new PacketDataDef.WING_INFO[RePacket.bWingInfo];

            for (int i = 0; i < RePacket.bWingInfo; i++)
            {
                WingInfo[i] = Reader.Read<PacketDataDef.WING_INFO>();
            }
        }

        // The sort is guarded by the count because ItemList stays null when there is no equipment,
        // and Array.Sort throws on a null array.
        if (RePacket.EquipItemNum > 0)
        {
            // Items are ranked by their definition's Equip slot rather than the packet's position.
            // Slots 16 through 21 sort first, and items whose definition is not found get key 0
            // and sort with the rest. Array.Sort is not stable, so order within each group is not
            // kept.
            Array.Sort(ItemList, delegate(PacketDataDef.EQUIPITEM_INFO s1, PacketDataDef.EQUIPITEM_INFO s2)
            {
                Nullable<SItemLimit> d1 = Global.DataMgr.GetItemLimitFromDef(s1.ItemId);
                int i1 = 0;

                if (d1 != null)
                {
                    if (d1.Value.Equip >= 16 && d1.Value.Equip < 22)
                    {
                        i1 = 1;
                    }
                }

                Nullable<SItemLimit> d2 = Global.DataMgr.GetItemLimitFromDef(s2.ItemId);
                int i2 = 0;
                if (d2 != null)
                {
                    if (d2.Value.Equip >= 16 && d2.Value.Equip < 22)
                    {
                        i2 = 1;
                    }
                }
                if (i1 > i2)
                {
                    return -1;
                }
                else if (i1 < i2)
                {
                    return 1;
                }
                return 0;
            });
        }
        Global.ObjectMgr.Net_CreateCharacter(RePacket.CharacterInfo, GuildInfo, ItemList, InfluenceList, WingInfo);
		
		return true;
    }
    #endregion

    #region 캐릭터 퇴장 통보
    /// <summary>
    /// Handles a notice that another character has left view. The minimap entry is only removed
    /// during PvP, and the hero's target check runs before the object is deleted.
    /// </summary>
    public bool SynCharacterOut(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTEROUT RePacket = Reader.Read<PacketDef.SYN_CHARACTEROUT>();
		
		if(Global.PvpMgr.IsPvp == true)
			Global.MiniMap.RemoveUnit(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);

        Global.HERO.CheckTarget(RePacket.Id);

		Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);		
		
		return true;
    }
    #endregion

    #region 이동 응답
    /// <summary>
    /// Handles the reply to a move request. Nothing is done on success. On failure the hero is only
    /// snapped back to the server's position and set to idle when dead.
    /// </summary>
    public bool AnsMoveCharacter(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_MOVECHARACTER RePacket = Reader.Read<PacketDef.ANS_MOVECHARACTER>();

        if(RePacket.Header.Rtn < 0)
        {
			if(Global.HERO.ObjectState.IsDie == true)
			{
                Global.HERO.Unit.SetPosition(new Vector3(RePacket.PosX, 0f, RePacket.PosY));
                Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
			}
			return true;
        }

		return true;
    }
    #endregion

    #region 이동 통보
    /// <summary>
    /// Handles another character's movement notice. Start and destination are mapped from 2D server
    /// coordinates onto the ground plane at y = 0, and the destination navigation cell is looked up
    /// by index.
    /// </summary>
    public bool SynMoveCharacter(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_MOVECHARACTER RePacket = Reader.Read<PacketDef.SYN_MOVECHARACTER>();

		CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id) as CCharacter;
        if(Character != null && Character.Unit != null)
		{
			Vector3 Position;
			Position.x = RePacket.PosX;
			Position.y = 0;
			Position.z = RePacket.PosY;
			
			Vector3 DestPosition;
			DestPosition.x = RePacket.DestPosX;
			DestPosition.y = 0;
			DestPosition.z = RePacket.DestPosY;

			CNaviCell DestCell = Character.Unit.GetCell(RePacket.CellIdx);

			// When the cell index does not resolve to a cell on this unit, the move is dropped and
			// the character keeps its current state.
			if(DestCell != null)
                Character.Unit.MoveToPosition(Position, DestPosition, DestCell, null);
        }	
		
		return true;
    }
    #endregion

    #region 맵 이동 응답
    /// <summary>
    /// Handles the reply to a map move. The waiting window is stopped first. On success the hero's
    /// dead and attacking flags are reset, path finding is resumed and the idle animation plays. A
    /// new scene loads only when the field id changes.
    /// </summary>
    public bool AnsMoveMap(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
		
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_MOVEMAP RePacket = Reader.Read<PacketDef.ANS_MOVEMAP>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));

            // A failed move clears IsMapchange and cancels any auto quest, so the hero is not left
            // waiting for a scene change.
            Global.HERO.ObjectState.IsMapchange = false;

			if(Global.HERO.AutoManager.IsAutoQuest() == true)
			{
				Global.HERO.AutoManager.ClearAutoQuest();
			}
            return true;
        }
				
		Global.HERO.ObjectState.IsDie = false;
		Global.HERO.ObjectState.IsAttack = false;

		if(Global.HERO.Unit != null)
            Global.HERO.Unit.PathFinderUpdatePause(false);

        Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

		// When the reply names the current field, no scene is loaded and the hero stays where it
		// is.
		if(Global.HERO.ObjectInfo.m_FieldId != RePacket.FieldId)
		{
			CMapWindow wnd = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
			if(wnd != null && wnd.IsActive() == true)
				wnd.Close(true);
			
			// The new field id is stored before LoadLevel_Scene is called, so the hero's field id
			// already names the new field while the scene loads.
			Global.HERO.ObjectInfo.m_FieldId = RePacket.FieldId;
		
			Global.SceneMgr.LoadLevel_Scene(RePacket.FieldId);
		}
		return true;
    }
    #endregion

    #region 맵 이동 통보
    /// <summary>
    /// Handles another character's map-move notice. When bMoving is positive the character is
    /// reset, placed at the packet position and its teleport effect removed. Otherwise it is
    /// stopped in place and the teleport effect is played.
    /// </summary>
    public bool SynMoveMap(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_MOVEMAP RePacket = Reader.Read<PacketDef.SYN_MOVEMAP>();

		CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id) as CCharacter;
        if(Character != null && Character.Unit != null)
		{
			if(RePacket.bMoving > 0)
			{
				// 무브중 맵 이동 ( 피격상황 포함 )
				Character.ObjectState.IsDie = false;
				Character.ObjectState.IsAttack = false;
				
				Character.Unit.PathFinderUpdatePause(false);
				Character.Unit.m_AniContorl.CrossFade(Character.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
                Character.Unit.SetPosition(new Vector3(RePacket.PosX, 0f, RePacket.PosY));
				Character.DelTeleportEff();
			}
			else
			{
				Character.ObjectState.IsAttack = false;
				Character.Unit.PathFinderUpdatePause(false);
				Character.Unit.m_AniContorl.CrossFade(Character.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
				Character.Unit.MoveStop();
				Character.TeleportEff();
			}
		}
		
		return true;
    }
    #endregion

    #region 캐릭터 스텟 통보
    /// <summary>
    /// Handles a stat notice. Only a packet whose id matches the hero is applied, and then all
    /// sixteen status values are copied into ObjectStatusEx before the status window is refreshed.
    /// </summary>
    public bool SynCharacterstat(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CHARACTERSTAT RePacket = Reader.Read<PacketDef.SYN_CHARACTERSTAT>();

		// A missing hero or another character's id makes the packet a no-op.
		if(Global.HERO == null || Global.HERO.GetId() != RePacket.Id)
							return true;
		
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_PHY_ATT		, RePacket.PhyAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_PHY_DEF		, RePacket.PhyDefense);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_MAG_ATT		, RePacket.MagAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_MAG_DEF		, RePacket.MagDefense);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_CRI		, RePacket.Critical);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_CRI_ATT , RePacket.CriticalAttack);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_CRI_BLOCK , RePacket.CriticalBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_PHY_ATTBLOCK		, RePacket.PhyAttackBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_MAG_ATTBLOCK		, RePacket.MagAttackBlock);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_HIT			 	, RePacket.Hit);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_DODGE			, RePacket.Dodge);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_ABSORBHP		, RePacket.AbsorbHp);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_ABSORBMP		, RePacket.AbsorbMp);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_PENETRATERATE		, RePacket.PenetrateRate);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_NEGLECTRATE		, RePacket.NeglectRate);
		Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_SKILL_COOLTIME		, RePacket.SkillCoolTime);
				
		CHeroStatusWindow wnd = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
		// The status window is only refreshed when it exists and is active.
		if(wnd != null && wnd.IsActive() == true)
			wnd.SetStatus();		
		
		return true;
    }
    #endregion
	#region 캐릭터 장비 점수
    /// <summary>
    /// Handles a gear score notice for the hero. Six score parts are copied from the packet. The
    /// state window is refreshed whenever it exists, while the hero menu is refreshed only when it
    /// is also active.
    /// </summary>
    public bool SynCharacterGearscore(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CHARACTERGEARSCORE RePacket = Reader.Read<PacketDef.SYN_CHARACTERGEARSCORE>();

		if(Global.HERO == null || Global.HERO.GetId() != RePacket.Id)
			return true;
		
		Global.HERO.ObjectStatus.LevScore =	 RePacket.LevScore;
		Global.HERO.ObjectStatus.SkillScore = RePacket.SkillScore; 
		Global.HERO.ObjectStatus.AstraScore = RePacket.AstraScore;	
		Global.HERO.ObjectStatus.TaroScore =  RePacket.TaroScore  ;
		Global.HERO.ObjectStatus.ItemScore =  RePacket.ItemScore  ;
		Global.HERO.ObjectStatus.WingScore =  RePacket.WingScore  ;
		
		CHeroStateWindow state = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
		if(state != null)
			state.UpdateGearScore();
		
		CHeroMenuWindow Menu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if(Menu != null && Menu.IsActive() == true)
			Menu.UpdateGearScore();
		return true;	
		
    }
    #endregion
    #region 캐릭터 옵션 설정 요청
    /// <summary>
    /// Handles the reply to changing the helmet option. The waiting window is stopped first. On
    /// success IsHideHelmet is set from Options, and the equipment and menu windows are refreshed
    /// to match.
    /// </summary>
    public bool AnsUpdateCharacterOption(CBuffer PacketBuff)
    {
		Global.WindowMgr.WaitingWindow.Stop();
		
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_UPDATECHARACTEROPTION RePacket = Reader.Read<PacketDef.ANS_UPDATECHARACTEROPTION>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}		
		
		
                // Only an Options value of 1 hides the helmet; any other value, including 0, shows
                // it.
                Global.HERO.ObjectState.IsHideHelmet =(RePacket.Options == 1)? true : false;
		
		
		CEquipmentWindow EquipWindow = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
		if(EquipWindow != null && EquipWindow.IsActive() == true)		
			EquipWindow.UpdateVisibleHelmet();
		
		CHeroMenuWindow MenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if(MenuWindow != null)
		{
            // The menu model is told to show equipment when the helmet is visible and to hide it
            // when the helmet is hidden, so the argument is the inverse of IsHideHelmet.
            if (Global.HERO.ObjectState.IsHideHelmet)
            {
                MenuWindow.UpdateEquipmentModel(false);
            }
            else
            {
                MenuWindow.UpdateEquipmentModel(true);
            }
			
		}

		return true;
    }
    #endregion

    #region 캐릭터 옵션 설정 통보
    /// <summary>
    /// Handles another character's helmet option notice and reloads or removes the visible head
    /// model. The costume head slot takes priority, and the plain head slot is only used when no
    /// costume head item is equipped.
    /// </summary>
    public bool SynUpdateCharacterOption(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_UPDATECHARACTEROPTION RePacket = Reader.Read<PacketDef.SYN_UPDATECHARACTEROPTION>();

		CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER , RePacket.Id) as CCharacter;
        if(Character != null)
		{
			Character.ObjectState.IsHideHelmet =(RePacket.Options == 1)? true : false;
			
			// When showing the helmet, a slot whose model is already loaded (PartsInfo not null)
			// is removed and loaded again, and an unloaded one is just loaded. For example, with a
			// costume head item present, the head slot is not touched.
			if(Character.ObjectState.IsHideHelmet == false)
			{
                if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD] != null)
                {
                    if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD].PartsInfo != null)
                    {
                        Character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                        Character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                    }
                    else
                    {
                        Character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                    }
                }
                else if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_HEAD] != null)
                {
                    if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_HEAD].PartsInfo != null)
                    {
                        Character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);
                        Character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    }
                    else
                    {
                        Character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    }
                }
			}
			else
			{
                // When hiding the helmet, only a loaded model is removed, again preferring the
                // costume head slot over the head slot.
                if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD] != null)
                {
                    if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD].PartsInfo != null)
                    {
                        Character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                    }
                }
                else if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_HEAD] != null)
                {
                    if (Character.EquipItemInfo.ItemInfo[(byte)EITEM_EQUIP.ITEM_EQUIP_HEAD].PartsInfo != null)
                    {
                        Character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    }
                }
			};
		}		
		return true;
    }
    #endregion

    #region 캐릭터 HP 통보
    /// <summary>
    /// Passes the whole HP notice to SkillMgr, which applies it.
    /// </summary>
    public bool SynCharacterHp(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_CHARACTERHP RePacket = Reader.Read<PacketDef.SYN_CHARACTERHP>();

		Global.SkillMgr.Net_SynCharacterHp(RePacket);
		return true;
    }
    #endregion

    #region 캐릭터 MP 통보
    /// <summary>
    /// Passes the whole MP notice to SkillMgr, which applies it.
    /// </summary>
    public bool SynCharacterMp(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CHARACTERMP RePacket = Reader.Read<PacketDef.SYN_CHARACTERMP>();

		Global.SkillMgr.Net_SynCharacterMp(RePacket);
		return true;
    }
    #endregion

    #region 캐릭터 TP 통보
    /// <summary>
    /// Handles a TP notice by copying current and maximum TP into the character's status when the
    /// character is known.
    /// </summary>
    public bool SynCharacterTp(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERTP RePacket = Reader.Read<PacketDef.SYN_CHARACTERTP>();

        CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if (Object != null)
        {
            Object.ObjectStatus.m_TP = RePacket.CurTp;
            Object.ObjectStatus.m_MaxTP = RePacket.MaxTp;
        }
        return true;
    }
    #endregion

    #region 캐릭터 넉/풀 통보
    /// <summary>
    /// Handles a knock-back or pull notice. A dash influence moves the unit with SetDash, and every
    /// other influence type uses PushPull, both toward the packet position on the ground plane.
    /// </summary>
    public bool SynCharacterPushPull(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CHARACTERPUSHPULL RePacket = Reader.Read<PacketDef.SYN_CHARACTERPUSHPULL>();

		CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if(Object != null && Object.Unit != null)
		{
            Vector3 Pos = new Vector3(RePacket.PosX, 0f, RePacket.PosY);

			if(RePacket.InfluenceType == (Byte)EINFLUENCE_TYPE.INFLUENCE_TYPE_DASH)
				Object.Unit.SetDash(Pos);
			else
				Object.Unit.PushPull(Pos);
        }		
		
		return true;
    }
    #endregion

    #region 캐릭터 이동 속도 통보
    /// <summary>
    /// Handles a move speed notice for a known character.
    /// </summary>
    public bool SynCharacterMoveSpeed(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERSPEED RePacket = Reader.Read<PacketDef.SYN_CHARACTERSPEED>();

        CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if (Object != null)
        {
			Object.SetMoveSpeed(RePacket.Speed);
        }

        return true;
    }
    #endregion

    #region 캐릭터 공격속도 통보
    /// <summary>
    /// Attack speed notices use the same SYN_CHARACTERSPEED layout as move speed and differ only in
    /// the setter called.
    /// </summary>
    public bool SynCharacterAttackSpeed(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERSPEED RePacket = Reader.Read<PacketDef.SYN_CHARACTERSPEED>();

        CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if (Object != null)
        {
			Object.SetAttackSpeed(RePacket.Speed);
        }

        return true;
    }
    #endregion

    #region 캐릭터 크기 통보
    /// <summary>
    /// Handles a size notice, which is applied as the object's radius.
    /// </summary>
    public bool SynCharacterSize(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERSIZE RePacket = Reader.Read<PacketDef.SYN_CHARACTERSIZE>();

        CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if (Object != null)
        {
			Object.SetObjectRadius(RePacket.Size);
        }

        return true;
    }
    #endregion

    #region 캐릭터 행동 고치 통보
    /// <summary>
    /// Handles a movement restriction notice. The stun state is taken before SetRestric runs so the
    /// animation choice can compare old and new state.
    /// </summary>
    public bool SynCharacterRestrict(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERRESTRIC RePacket = Reader.Read<PacketDef.SYN_CHARACTERRESTRIC>();

        CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id) as CCharacter;
        if(Character != null)
		{
			bool Stun = false;
			if(Character.ObjectState.IsStun == true)
				Stun = true;	
			
			Character.SetRestric(RePacket.Restrict);
            if (Character.Unit != null)
            {
				// If the character was stunned and is now restricted, the animation is updated
				// with false. Otherwise, if it is stunned after the update, it is updated with
				// true. A character that was never stunned and is not stunned now gets no
				// animation change.
				if(Stun == true && Character.ObjectState.IsRestrict == true)
				Character.UpdateAniAccordingToRestrictStun(false);
				else if (Character.ObjectState.IsStun == true)
				Character.UpdateAniAccordingToRestrictStun(true);

				// Item UI follows restrictions only for the hero, found by comparing identity ids.
				if(Global.HERO != null && Character.ObjectIdentity.m_Id == Global.HERO.ObjectIdentity.m_Id)
				{
					Global.ItemMgr.UpdateUIAccordingToRestric();
				}

				Character.SynRestricEff();
            }
        }		
		
		return true;
    }
    #endregion

    #region 캐릭터 데미지 통보
    /// <summary>
    /// Passes the damage notice to SkillMgr, which applies it.
    /// </summary>
    public bool SynCharacterDamage(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CHARACTERDAMAGE RePacket = Reader.Read<PacketDef.SYN_CHARACTERDAMAGE>();

		Global.SkillMgr.Net_SynCharacterDamage(RePacket);
		return true;
    }
    #endregion

    #region 캐릭터 Exp 통보
    /// <summary>
    /// Handles an experience notice for the hero. The stored experience comes from CurExp. The gain
    /// shown to the player is Exp plus BonusExp, so 100 and 20 show a notice of 120. A total of 0
    /// updates the value without a notice.
    /// </summary>
    public bool SynCharacterExp(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTEREXP RePacket = Reader.Read<PacketDef.SYN_CHARACTEREXP>();

		if(Global.HERO.GetId() == RePacket.Id)
		{
            uint Exp = (uint)(RePacket.Exp + RePacket.BonusExp);

            // 실제 경험치 설정
            Global.HERO.ObjectInfo.m_Exp = (UInt32)RePacket.CurExp;
			
			CHeroStatusWindow wnd = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if(wnd != null && wnd.IsActive() == true)
				wnd.SetStatus();
			
			if(Exp > 0)
				Global.NoticeMgr.AddMsgNotice_Exp(Exp);
		}
		return true;
    }
    #endregion

    #region 캐릭터 Level up 통보
    /// <summary>
    /// Handles a level-up notice. Level, experience and maximum experience are updated on any known
    /// character. For the hero the handler also plays the effect and sound when effects are on, and
    /// refreshes the status, territory, quest and menu windows. Contents limits, guide level
    /// checks, auto quest requests, skill alarms and territory checks run after that.
    /// </summary>
    public bool SynCharacterLevelUp(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHARACTERLEVELUP RePacket = Reader.Read<PacketDef.SYN_CHARACTERLEVELUP>();
		
		CBaseObject Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if (Character != null)
		{
			Character.ObjectInfo.m_Lev = RePacket.Lev;
			Character.ObjectInfo.m_Exp = (UInt32)RePacket.Exp;
			Character.ObjectInfo.m_MaxExp = (UInt32)RePacket.MaxExp;

			if(RePacket.Id == Global.HERO.GetId())
			{
                if (Global.GameMgr.m_Option.Effect)
                {
                    // The attached effect and sound play only when the Effect option is enabled;
                    // the remaining level-up work runs either way.
                    Global.HERO.SetAttachEffect(52);
                    Global.SoundAction.PlaySFX(9012, true);
                }

				CHeroStatusWindow wnd = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
				if(wnd != null && wnd.IsActive() == true)
					wnd.SetStatus();

                // 새 영지 완성품 체크
                CTerritoryWindow territoryw = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
                if (territoryw != null && territoryw.IsActive() == true)
                {
                    territoryw.UpdateLevelUp();
                }

                CLeftQuestWindow questw = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
                if (null != questw)
                {
                    if (questw.IsActive())
                    {
                        questw.UpdateLeftQuest();
                    }
                }

                //! 컨텐츠 잠금 체크 
				Global.ContentsMgr.CheckContentsLimit(true);

                CHeroMenuWindow herowindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (herowindow != null)
                {
                    if (herowindow.IsActive())
                    {
                        herowindow.UpdateContentsLimit();
                    }
                }

				if(Global.GameMgr.m_GuideData != null)
				{
					// The guide window may not be loaded; the level cap is then checked at the next quest
					// end (CheckEndGuide).
					CGuideWindow guidewindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
					if (guidewindow != null)
						guidewindow.CheckEndGuideLevel();
				}
				
				//! 레벨업시 자동퀘스트 진행중이면 ( 전투 ) 처음에 깔리는 놈들이라 강하게 풀 배틀하게끔 한다.
				Global.QuestMgr.AutoQuestReq();

				// 습득 가능한 스킬 갱신
				Global.SkillMgr.UpdateSkillNoticeAlarm();

                // 새 영지 체크
                Global.TerritoryMgr.CheckNew();
                Global.TerritoryMgr.CheckUpgradeNew();
			}
		}
				
		return true;
    }
    #endregion

    #region 응답 : 휴식 경험치
    /// <summary>
    /// Handles the rest experience reply. The waiting window is stopped first. Failure hides the
    /// rest exp UI. Success shows the granted experience and sets the spent currency to the
    /// server's new balance.
    /// </summary>
    public bool AnsCharacterRestExp(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_CHARACTERRESTEXP RePacket = Reader.Read<PacketDef.ANS_CHARACTERRESTEXP>();

        Global.WindowMgr.WaitingWindow.Stop();

        if (RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            Global.RestExpMgr.HideRestExpUI();
            return true;
        }

        Global.RestExpMgr.ShowRestExpUI(CRestExpWindow.ERESTEXP_UI_STATE.ERESTEXP_UI_STATE_ANS, RePacket.Exp);

        // 소비 성장의 여신 감소
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.PointType, RePacket.PointBalance);
        return true;
    }
    #endregion

    #region 캐릭터 포인트 갱신
    /// <summary>
    /// Handles a point balance notice. The gain is the new balance minus the current one, taken
    /// before SetCurrency overwrites it, so the order of these two steps matters. For example, 500
    /// going to 650 gives a notice of 150, while a drop to 400 gives -100 and no notice.
    /// </summary>
    public bool SynUpdatePoint(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_UPDATEPOINT RePacket = Reader.Read<PacketDef.SYN_UPDATEPOINT>();
		
		//! 현재 금액과 비교해 증가시만
		Int64 NumPoint = RePacket.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)RePacket.Type);
		
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.Type, RePacket.Balance);

		//! 포인트 늘어나면
		if(NumPoint > 0)
		{
			Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)RePacket.Type, NumPoint);
		}

        // The item box entry carries the same difference, including a negative one, and is only
        // shown for quest and achievement reward logs.
        SMsgItemBoxData[] ItemIconCount = new SMsgItemBoxData[1];
        ItemIconCount[0].Type = EMSGITEMBOX_TYPE.POINT;
        ItemIconCount[0].Id = RePacket.Type;
        ItemIconCount[0].Count = NumPoint;

        if (RePacket.Log == (byte)PacketDef.eitemPointLog.POINT_QUEST_REWARD ||
            RePacket.Log == (byte)PacketDef.eitemPointLog.POINT_ACHIEVE_REWARD)
        {
            // The box is attached to the hero menu window by default. For the two fragment point
            // types it moves to the territory window when that window is active.
            CWindow active = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);

            // 핵심 악몽 조각, 지혜의 타로 조각일경우
            if (RePacket.Type == (byte)EPOINT_TYPE.POINT_TYPE_NIGHTMARE_FRAGMENT || RePacket.Type == (byte)EPOINT_TYPE.POINT_TYPE_TARO_PIECE)
            {
                // 영지메인에서 퀘스트 리워드일 경우
                CTerritoryWindow territoryMain = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
                if (null != territoryMain)
                {
                    if (territoryMain.IsActive())
                    {
                        active = territoryMain;

                    }
                }
            }

            Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(468), active, ItemIconCount);
        }

        return true;
    }
    #endregion

    #region 캐릭터 포인트 충전 정보 갱신
    /// <summary>
    /// Handles a point charge notice. It works like SynUpdatePoint but also passes InitTime to
    /// SetCurrency. The hero menu's init time display is only refreshed for points whose definition
    /// has a nonzero InitTime, and only while the menu is active.
    /// </summary>
    public bool SynUpdatePointCharge(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_UPDATEPOINTCHARGE RePacket = Reader.Read<PacketDef.SYN_UPDATEPOINTCHARGE>();

        //! 현재 금액과 비교해 증가시만
        Int64 NumPoint = RePacket.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)RePacket.Type);

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.Type, RePacket.Balance, RePacket.InitTime);
		
        //! 포인트 늘어나면
        if (NumPoint > 0)
        {
            Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)RePacket.Type, NumPoint);
        }

        SPointDEF? ptDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)RePacket.Type);
        if (ptDef.HasValue == true)
        {
            CHeroMenuWindow window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != window)
            {
                if (window.IsActive())
                {
                    // 포인트가 충전 되는 타입일 경우 UI 갱신
                    if (ptDef.Value.InitTime != 0)
                    {
                        window.SetPointInitTime((EPOINT_TYPE)RePacket.Type);
                    }
                }
            }
        }
        return true;
    }
    #endregion
	
    #region 즉시 포인트 충전 응답
    /// <summary>
    /// Handles the reply to an instant point charge. On success both the price currency and the
    /// charged currency are set to the balances the server sent.
    /// </summary>
    public bool AnsChargePoint(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_CHARGEPOINT RePacket = Reader.Read<PacketDef.ANS_CHARGEPOINT>();
		
		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}
		
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.PriceType, RePacket.PriceBalance);
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.PointType, RePacket.PointBalance);		
		
		return true;
    }
    #endregion

    #region 포인트 교환 응답
    /// <summary>
    /// Handles the reply to a point exchange. The exchange lock is released before the result check
    /// so it is freed on failure too. On success both balances are set, and the achievement window
    /// refreshes when the exchanged type is the EXP ticket.
    /// </summary>
    public bool AnsExchangePoint(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.EXCHANGE);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_EXCHANGEPOINT RePacket = Reader.Read<PacketDef.ANS_EXCHANGEPOINT>();
		
		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}
		
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.Type, RePacket.Balance);
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.ExchangeType, RePacket.ExchangeBalance);		

        // 무안의 속삭임 교환
        if (RePacket.Type == (Byte)EPOINT_TYPE.POINT_TYPE_EXP_TICKET)
        {
            CAchieveWindow Windowactive = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
            if (null != Windowactive)
            {
                if (Windowactive.IsActive())
                {
                    Windowactive.UpdateWindow();
                }
            }
        }
		
		return true;
    }
    #endregion

    #region 캐릭터 부활 응답
    /// <summary>
    /// Handles the hero's revive reply. On success the dead and attacking flags are reset, path
    /// finding is resumed, the idle animation plays, HP and MP are restored and the revival window
    /// is closed. The hero is then placed in the same field, or a new scene is loaded when the
    /// field differs.
    /// </summary>
    public bool AnsRevive(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_REVIVE RePacket = Reader.Read<PacketDef.ANS_REVIVE>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }

        // The exit-dungeon prompt is offered after reviving inside a dungeon, but not during PvP.
        if (Global.InDungeonMgr.IsInDun == true && Global.PvpMgr.IsPvp == false)
        {
            CDungeonWindow tmpWnd = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
            if(tmpWnd != null) {tmpWnd.ShowExitDungeon();}
        }

		Global.HERO.ObjectState.IsDie = false;
		Global.HERO.ObjectState.IsAttack = false;
		
		if(Global.HERO.Unit != null)
            Global.HERO.Unit.PathFinderUpdatePause(false);

        Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

        Global.HERO.ObjectStatus.m_HP = RePacket.CurHp;
		Global.HERO.ObjectStatus.m_MP = RePacket.CurMp;

        // The window reference is kept after it is hidden, because its IsAutoHero flag is checked
        // below to resume auto hunting.
        CRevivalWindow wnd = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
        if(wnd != null && wnd.IsActive() == true)
			wnd.SetActiveWindow(false);


	
		if(Global.HERO.ObjectInfo.m_FieldId == RePacket.FieldId)
		{
            Global.HERO.Unit.SetPosition(new Vector3(RePacket.PosX, 0f, RePacket.PosY));

			if(wnd != null)
			{
				// IsAutoHero is cleared before AutoHunting starts, so a later revive does not
				// resume hunting again unless the flag is set anew.
				if(wnd.IsAutoHero == true)
				{
					wnd.IsAutoHero = false;
					Global.HERO.AutoManager.AutoHunting();
				}
			}

			//! PvP 면 레이더 재전송
			if(Global.PvpMgr.IsPvp == true)
			{
				CMapWindow wndMap = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
				if(wndMap)
					wndMap.OnBtnOpenMap();
			}
		}
		else { 
			// The field id is stored before the scene load, as in AnsMoveMap.
			Global.HERO.ObjectInfo.m_FieldId = RePacket.FieldId;
			Global.SceneMgr.LoadLevel_Scene(RePacket.FieldId);
		}
		
		return true;
    }
    #endregion

    #region 캐릭터 부활 통보
    /// <summary>
    /// Handles another character's revive notice. The character's flags, animation, HP, MP and
    /// position are reset the same way as the hero's in AnsRevive, with no window or scene
    /// handling.
    /// </summary>
    public bool SynRevive(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_REVIVE RePacket = Reader.Read<PacketDef.SYN_REVIVE>();
		
		CBaseObject Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if(Character != null && Character.Unit != null)
		{
			Character.ObjectState.IsDie = false;
			Character.ObjectState.IsAttack = false;

            Character.Unit.PathFinderUpdatePause(false);

            Character.Unit.m_AniContorl.CrossFade(Character.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

			Character.ObjectStatus.m_HP = RePacket.CurHp;
			Character.ObjectStatus.m_MP = RePacket.CurMp;
            Character.Unit.SetPosition(new Vector3(RePacket.PosX, 0f, RePacket.PosY));	

		}
		
		return true;
    }
    #endregion

    #region 캐릭터 변신 응답
    /// <summary>
    /// Handles the hero's transform reply. The transform lock is released first. A TransformId of 0
    /// means untransform. Otherwise the definition for the id and level is applied when found, and
    /// Transform runs with the server's duration either way. TP is updated in all success cases.
    /// </summary>
    public bool AnsTransform(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);
		
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_TRANSFORM RePacket = Reader.Read<PacketDef.ANS_TRANSFORM>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }

		if(RePacket.TransformId != 0)
		{
            Nullable<STransformDEF> TransformDef = Global.DataMgr.GetTransformDef(RePacket.TransformId, (byte)RePacket.TransformLev);
            if (TransformDef != null)
			{
				Global.HERO.TransformMgr.SetTransform(TransformDef);
			}
			
			Global.HERO.TransformMgr.Transform(true,RePacket.TransformTime);
		}
		else
		{
			Global.HERO.TransformMgr.UnTransform();
		}

		Global.HERO.ObjectStatus.m_TP = RePacket.CurTp;
		Global.HERO.ObjectStatus.m_MaxTP = RePacket.MaxTp;
		return true;
    }
    #endregion

    #region 캐릭터 변신 변신 통보
    /// <summary>
    /// Handles another character's transform notice. Unlike AnsTransform, Transform only runs when
    /// the definition is found, and it is given a time of 0.
    /// </summary>
    public bool SynTransform(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_TRANSFORM RePacket = Reader.Read<PacketDef.SYN_TRANSFORM>();
		
		CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id) as CCharacter;
		if(Character != null)
		{
			if(RePacket.TransformId != 0)
			{
                Nullable<STransformDEF> TransformDef = Global.DataMgr.GetTransformDef(RePacket.TransformId, (byte)RePacket.TransformLev);
                if (TransformDef != null)
				{
					Character.TransformMgr.SetTransform(TransformDef);
					Character.TransformMgr.Transform(true, 0);
				}
			}
			else
			{
				Character.TransformMgr.UnTransform();
			}
		}
		
		return true;
    }
    #endregion

    #region 캐릭터 변신 등록 응답
    /// <summary>
    /// Handles the reply to registering a transform. A failure shows interface text 931 rather than
    /// the server's error text. On success the booty named by TransformId gives the hero's
    /// transform id and level, the definition is applied and a notice with the booty's name is
    /// shown.
    /// </summary>
    public bool AnsRegisterTransform(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_REGISTERTRANSFORM RePacket = Reader.Read<PacketDef.ANS_REGISTERTRANSFORM>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(931));
            return true;
        }

		CBooty booty = Global.BootyMgr.GetBooty(RePacket.TransformId);
		
		if(booty != null)
		{
            Nullable<STransformDEF> TransformDef = Global.DataMgr.GetTransformDef(booty.Def.Value.Id, booty.GetLevel());
			if(TransformDef != null)
			{	
				Global.HERO.ObjectInfo.m_TransformId = booty.Def.Value.Id;
				Global.HERO.ObjectInfo.m_TransformLev = booty.GetLevel();
                Global.HERO.TransformMgr.SetTransform(TransformDef);
				
				string str = string.Format(Global.DataMgr.GetInterFaceText(905), Global.DataMgr.GetNameText(booty.Def.Value.NameId));
				Global.NoticeMgr.AddPopUpNotice(str);				
			}
		}

		// The transform window is reset whether or not the booty or its definition was found.
		CTransformWindow wnd = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        if (wnd != null && wnd.IsActive()) {wnd.UIReset();}
		return true;
    }
    #endregion

    #region 캐릭터 변신 성장 결과
    /// <summary>
    /// Handles the result of growing a transform. The point balance is updated whenever the server
    /// reports success of the request. The new booty is added only when bSuccess is nonzero, and
    /// the open transform window shows the outcome.
    /// </summary>
    public bool AnsGrowingupTransform(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GROWINGUP_TRANSFORM RePacket = Reader.Read<PacketDef.ANS_GROWINGUP_TRANSFORM>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }
		
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)RePacket.PointType, RePacket.PointBalance);
		
		if(RePacket.bSuccess != 0)
		{
			Global.BootyMgr.AddBooty(RePacket.BootyInfo);
		}

		CTransformWindow wnd = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
		if(wnd != null && wnd.IsActive())
		{
			if(RePacket.bSuccess != 0)
			{
				wnd.UpdateResult(true);
			}
			else
				wnd.UpdateResult(false);
		}
        return true;
    }
    #endregion

    #region 캐릭터 Pvp상태 변경 응답
    /// <summary>
    /// Handles the reply to changing the hero's PvP state. The lock is released first. On success
    /// the new state is stored, the state window's PK mode display is refreshed, and ObjectMgr
    /// resets character names.
    /// </summary>
    public bool AnsChangePvpState(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.PKMODE);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_CHANGEPVPSTATE RePacket = Reader.Read<PacketDef.ANS_CHANGEPVPSTATE>();

        if(RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }

        Global.HERO.ObjectState.PVPState = (EOBJECT_PVPSTATE)RePacket.PvpState;
		
		CHeroStateWindow wnd = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
		if(wnd != null)
			wnd.UpdatePkMode();
		
		Global.ObjectMgr.ResetCharacterName();
		return true;
    }
    #endregion

    #region 캐릭터 Pvp 상태 변경 통보
    /// <summary>
    /// Handles another character's PvP state notice. The name is set again with its current value
    /// so its display can follow the new state.
    /// </summary>
    public bool SynChangePvpState(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CHANGEPVPSTATE RePacket = Reader.Read<PacketDef.SYN_CHANGEPVPSTATE>();
		
		CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, RePacket.Id);
        if(Object != null && Object.Unit != null)
		{
            Object.ObjectState.PVPState = (EOBJECT_PVPSTATE)RePacket.PvpState;
			Object.SetName(Object.ObjectIdentity.m_Name,true);
        }		
		
		return true;
    }
    #endregion

    #region 캐릭터 퀵슬롯 등록 응답
    /// <summary>
    /// Only a failure is acted on here, by showing the error text; success needs no further work in
    /// this handler.
    /// </summary>
    public bool AnsRegisterQuickSlot(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_REGISTERQUICKSLOT RePacket = Reader.Read<PacketDef.ANS_REGISTERQUICKSLOT>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}			

		return true;
    }
    #endregion

    #region 캐릭터 퀵슬롯 리스트 등록 응답
    public bool AnsRegisterQuickSlotList(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_REGISTERQUICKSLOTLIST RePacket = Reader.Read<PacketDef.ANS_REGISTERQUICKSLOTLIST>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}			

		return true;
    }
    #endregion

    #region 캐릭터 퀵슬롯 리스트 등록 통보
    /// <summary>
    /// The quick slot update is applied to SlotMgr before the skill UI is redrawn from it.
    /// </summary>
    public bool AnsUpdateQuickSlot(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_UPDATEQUICKSLOT RePacket = Reader.Read<PacketDef.ANS_UPDATEQUICKSLOT>();
		
		Global.SlotMgr.UpdateQuickSlot(RePacket.QuickSlotInfo);
		Global.SlotMgr.UpdateSkillUI();
		return true;
    }
    #endregion

    #region 다른 캐릭터의 보기 응답
    /// <summary>
    /// Handles the reply to viewing a character. It serves two callers. When the option window is
    /// active and waiting on a withdrawal check, the result goes to SetWithdrawErrMsg. Otherwise
    /// the character info window is filled from the view, equipment and wing records.
    /// </summary>
    public bool AnsViewCharacterInfo(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.VIEW);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_VIEWCHARACTERINFO RePacket = Reader.Read<PacketDef.ANS_VIEWCHARACTERINFO>();

        CGameOptionWindow winOption = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if(RePacket.Header.Rtn < 0)
        {
			if(null != winOption)
			{
				// During a withdrawal check, a failure with no character is passed to the option
				// window instead of a popup; other failures show the error text.
				if(winOption.IsActive() && winOption.bReqWithdrawState && (RePacket.bCharacter == 0))
				{
					winOption.SetWithdrawErrMsg(RePacket.bCharacter);
					return true;
				}
			}
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }

		if(null != winOption)
		{
			if(winOption.IsActive() && winOption.bReqWithdrawState)
			{
				// The withdrawal message gets the character's name when one is returned, and the
				// count of 0 otherwise, and the handler returns before the info window is touched.
				if(RePacket.bCharacter > 0)
				{
					PacketDataDef.VIEWCHARACTER_INFO ViewInfo = Reader.Read<PacketDataDef.VIEWCHARACTER_INFO>();
					winOption.SetWithdrawErrMsg(ViewInfo.szName);
				}
				else
				{
					winOption.SetWithdrawErrMsg(RePacket.bCharacter);
				}
				return true;
			}
		}

		// The info window is fetched with false and the handler stops when it is null, leaving the
		// remaining records unread.
		CCharacterInfoWindow wnd = Global.WindowMgr.GetDynamicWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow, false);
		if(wnd == null) return true;

		// Records follow in the order view info, equipment items, then one wing record, and must
		// be read in that order.
		if(RePacket.bCharacter > 0)
		{
			PacketDataDef.VIEWCHARACTER_INFO ViewInfo = Reader.Read<PacketDataDef.VIEWCHARACTER_INFO>();
            wnd.AddViewInfo(ViewInfo);
		}
		
		for(int i = 0; i < RePacket.EquipItemNum; i++)
		{
			PacketDataDef.ITEM_INFO ItemInfo = Reader.Read<PacketDataDef.ITEM_INFO>();
			wnd.AddItem(ItemInfo);
		}

        if (RePacket.bWingInfo > 0)
        {
            PacketDataDef.WING_INFO WingInfo = Reader.Read<PacketDataDef.WING_INFO>();
            wnd.AddWing(WingInfo);
        }
		wnd.SetActiveWindow(true);
		
		return true;
    }
    #endregion

    #region 친구 정보 리스트 응답
    /// <summary>
    /// Handles the friend list reply. Each friend record is inserted into FriendMgr, and the
    /// messenger list reloads only when that window is active.
    /// </summary>
    public bool AnsFriendList(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_FRIENDLIST RePacket = Reader.Read<PacketDef.ANS_FRIENDLIST>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}
		
		for(int i = 0; i < RePacket.FriendInfoNum; i++)
		{
			PacketDataDef.FRIEND_INFO FriendInfo = Reader.Read<PacketDataDef.FRIEND_INFO>();
            Global.FriendMgr.InsertFriend(FriendInfo);
		}

        CMessengerWindow messenger_wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != messenger_wnd)
        {
            if (messenger_wnd.IsActive())
            {               
                messenger_wnd.LoadList();
            }
        }

        return true;
    }
    #endregion

    #region 친구 정보 갱신 통보
    /// <summary>
    /// The friend update is applied to FriendMgr before the messenger list reloads, so the reload
    /// shows the new data.
    /// </summary>
    public bool SynFriendInfo(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_FRIENDINFO RePacket = Reader.Read<PacketDef.SYN_FRIENDINFO>();

        Global.FriendMgr.SynFriendInfo(RePacket);

        CMessengerWindow messenger_wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != messenger_wnd)
        {
            if (messenger_wnd.IsActive())
            {               
                messenger_wnd.LoadList();
            }
        }
        return true;
    }
    #endregion

    #region 친구 등록 요청
    /// <summary>
    /// Handles an incoming friend request by raising a community notice alarm. The alarm text
    /// formats interface text 3032 with the sender's name, and the alarm carries the whole packet.
    /// </summary>
    public bool ReqInsertFriend(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.REQ_INSERTFRIEND RePacket = Reader.Read<PacketDef.REQ_INSERTFRIEND>();

        string textInvite = string.Format(Global.DataMgr.GetInterFaceText(3032), RePacket.FriendInfo.szName);
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.COMMUNITY, ENoticeAlarmSubType.COMMUNITY_FRIEND_INVITE, textInvite, RePacket);

		return true;
    }
    #endregion

    #region 친구 등록 응답
    /// <summary>
    /// Handles the reply to the hero's own friend request. On success the friend is inserted, a
    /// notice with the friend's name is shown, and the messenger reloads when active.
    /// </summary>
    public bool AnsInsertFriend(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_INSERTFRIEND RePacket = Reader.Read<PacketDef.ANS_INSERTFRIEND>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}
		
		Global.FriendMgr.InsertFriend(RePacket.FriendInfo);
		Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(687),RePacket.FriendInfo.szName));

        CMessengerWindow messenger_wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != messenger_wnd)
        {
            if (messenger_wnd.IsActive())
            {               
                messenger_wnd.LoadList();
            }
        }
        return true;
    }
    #endregion

    #region 친구 삭제 요청
    /// <summary>
    /// Handles the reply to deleting a friend. On success the friend is removed by index and the
    /// messenger reloads when active.
    /// </summary>
    public bool AnsDeleteFriend(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_DELETEFRIEND RePacket = Reader.Read<PacketDef.ANS_DELETEFRIEND>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}
		
		Global.FriendMgr.DeleteFriend(RePacket.FriendIdx);

        CMessengerWindow messenger_wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != messenger_wnd)
        {
            if (messenger_wnd.IsActive())
            {               
                messenger_wnd.LoadList();
            }
        }
        return true;
    }
    #endregion

    # region 캐릭터 상태 정보 갱신 응답
    /// <summary>
    /// Handles the character event reply by passing the whole packet to EventMgr on success.
    /// </summary>
    public bool AnsCharacterEvent(CBuffer PacketBuff)
    {
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_CHARACTEREVENT RePacket = Reader.Read<PacketDef.ANS_CHARACTEREVENT>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}		
		
		Global.EventMgr.AddEvent(RePacket);
		
		return true;
    }
    #endregion

    #region 캐릭터 순위 정보 응답
    /// <summary>
    /// Handles a ranking page reply. The waiting window is stopped first. Page 0 also carries the
    /// player's own rank. Ranking records are read even when the rank window is closed, and an
    /// empty page marks the window as at its end.
    /// </summary>
    public bool AnsCharacterRankingList(CBuffer PacketBuff)
    {
		Global.WindowMgr.WaitingWindow.Stop();
		
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.ANS_CHARACTERRANKINGLIST RePacket = Reader.Read<PacketDef.ANS_CHARACTERRANKINGLIST>();

		if(RePacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
			return true;
		}

		CRankWindow RankWindow = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);

		if(RankWindow != null)
		{
			// The page number and size are stored on the window before the records are added.
			RankWindow.CurPage = RePacket.Page;
			RankWindow.PageSize = RePacket.PageSize;

			if(RePacket.Page == 0)
			{
				RankWindow.SetMyRank(RePacket.Rank);
			}
		}

		if(RePacket.RankingNum != 0)
		{
			for(int i = 0; i < RePacket.RankingNum; i++)
			{
				PacketDataDef.CHARACTERRANKING Info = Reader.Read<PacketDataDef.CHARACTERRANKING>();

                if (null != RankWindow)
                {
                    RankWindow.AddRank(Info);
                }
			}
			
			// The rank UI is redrawn once after all records of the page are added, not after each
			// one.
			if(RankWindow)
				RankWindow.UpdateRankUI();
		}
		else
		{
            if(null != RankWindow)
            {
                RankWindow.IsEndPage = true;
            }
		}
		
		return true;
    }
    #endregion

    #region 캐릭터 인던 순위 정보 응답
    /// <summary>
    /// Handles the dungeon ranking page reply. It follows the same page, own-rank and end-of-list
    /// steps as AnsCharacterRankingList, but reads dungeon ranking records and adds them with
    /// AddRankByIndun.
    /// </summary>
    public bool AnsCharacterIndunRankingList(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_CHARACTERINDUNRANKINGLIST RePacket = Reader.Read<PacketDef.ANS_CHARACTERINDUNRANKINGLIST>();

        if (RePacket.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(RePacket.Header.Rtn));
            return true;
        }

        CRankWindow RankWindow = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);

        if (RankWindow != null)
        {
            RankWindow.CurPage = RePacket.Page;
            RankWindow.PageSize = RePacket.PageSize;

            if (RePacket.Page == 0)
            {
                RankWindow.SetMyRank(RePacket.Rank);
            }
        }

        if (RePacket.RankingNum != 0)
        {
            for (int i = 0; i < RePacket.RankingNum; i++)
            {
                PacketDataDef.CHARACTERINDUNRANKING Info = Reader.Read<PacketDataDef.CHARACTERINDUNRANKING>();

                if (null != RankWindow)
                {
                    RankWindow.AddRankByIndun(Info);
                }
            }

            if (RankWindow)
                RankWindow.UpdateRankUI();
        }
        else
        {
            if (null != RankWindow)
            {
                RankWindow.IsEndPage = true;
            }
        }

        return true;
    }
    #endregion

    #region 캐릭터 순위 정보 초기화 통보
    /// <summary>
    /// Accepts the ranking reset notice without reading the buffer or changing any state.
    /// </summary>
    public bool SynResetCharacterRanking(CBuffer PacketBuff)
    {
		return true;
    }
    #endregion


}
