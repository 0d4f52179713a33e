/*
 * Handles NPC sync packets and the server's replies to NPC talk, friendship, gift, reward and shop
 * requests. Each reply handler first releases the NPC network lock and reads its header; on a
 * negative Rtn it shows a popup and stops. Otherwise it reads any counted or typed records that
 * follow in the buffer and updates Global.HERO, Global.BootyMgr and the NPC, hero-menu and store
 * windows. AnsNpcTalk either starts a map move for an NPC whose only function has FuncId 6 or
 * fills the NPC window, which the friendship handlers then refresh.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;

public class CRecvParser_Npc
{
    /// <summary>
    /// 생성자
    /// </summary>
    public CRecvParser_Npc()
    {
    }

    /// <summary>
    /// Conditional on UNITY_EDITOR, so calls compile only when that symbol is defined; the body is
    /// empty.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    public bool SynNpcIn(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_NPCIN Data = Reader.Read<SYN_NPCIN>();

        Global.ObjectMgr.Net_CreateNpc(Data.NpcInfo);

        return true;
    }

    /// <summary>
    /// Returns true without reading the buffer, so NPC move packets have no effect.
    /// </summary>
    public bool SynMoveNpc(CBuffer PacketBuff)
    {
        return true;
    }

    /// <summary>
    /// Removes the minimap marker and runs the hero's CheckTarget with the Id before the object is
    /// deleted from ObjectMgr.
    /// </summary>
    public bool SynNpcOut(CBuffer PacketBuff)
    {
        CPacketReader Reader    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_NPCOUT Data         = Reader.Read<SYN_NPCOUT>();

        Global.MiniMap.RemoveUnit(EOBJECT_TYPE.OBJECT_NPC, Data.Id);
        Global.HERO.CheckTarget(Data.Id);
        Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_NPC, Data.Id);

        return true;
    }

    /// <summary>
    /// Closes the map window when its minimap is active, hides an active hero menu, and hides the
    /// guide window when guide data exists, all before showing NPC content. Nothing happens if the
    /// NPC Id is not found.
    /// </summary>
    public bool AnsNpcTalk(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

        CPacketReader Reader    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_NPCTALK Data        = Reader.Read<ANS_NPCTALK>();

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        CNpc pObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, Data.NpcId) as CNpc;
        if(null != pObject)
        {
            CMapWindow pMapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
            if (null != pMapWindow && pMapWindow.IsActiveMiniMap()) 
            { 
                pMapWindow.Close(false);
            }

            CHeroMenuWindow pHeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != pHeroMenuWindow && pHeroMenuWindow.IsActive())
            { 
                pHeroMenuWindow.SetActiveWindow(false);
            }

            if (Global.GameMgr.m_GuideData != null)
            {
                Global.WindowMgr.HideWindow(EWINDOW_ID.GuideWindow);
            }

            // FuncList comes from the NPC definition's FuncListId; a null list leaves the UI
            // cleared but opens nothing.
            List<SNpcFunc> FuncList = Global.DataMgr.GetNpcFuncList(pObject.m_NpcDef.Value.FuncListId);
            if (null != FuncList)
            {
                // A single function with FuncId 6 skips the NPC window. Its ListId is looked up
                // with GetNpcPortal, the target field's level range is checked, and a map move is
                // requested.
                if (1 == FuncList.Count && FuncList[0].FuncId == 6)
                {
                    SNpcPortal? stNpcPortal = Global.DataMgr.GetNpcPortal(FuncList[0].ListId);
                    if (null != stNpcPortal)
                    {
                        if (0 != stNpcPortal.Value.FieldId)
                        {
                            SFieldDEF? stField = Global.DataMgr.GetFieldDef(stNpcPortal.Value.FieldId);
                            if (null != stField)
                            {
                                // A bound of 0 means no limit. Example: with LevMin 20 and hero
                                // level 15, the hero stops and text 365 is shown with 20; with
                                // LevMax 30 and level 31, text 366 is shown with 30. A missing
                                // portal, a FieldId of 0 or a missing field skips these checks.
                                if (0 != stField.Value.LevMin)
                                {
                                    if (Global.HERO.ObjectInfo.m_Lev < stField.Value.LevMin)
                                    {
                                        Global.HERO.MoveStop();
                                        Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(365), stField.Value.LevMin));
                                        return true;
                                    }
                                }
                                if (0 != stField.Value.LevMax)
                                {
                                    if (Global.HERO.ObjectInfo.m_Lev > stField.Value.LevMax)
                                    {
                                        Global.HERO.MoveStop();
                                        Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(366), stField.Value.LevMax));
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                    // IsMapchange is set before ReqMoveMap, so a talk reply arriving while a move
                    // is pending sends no second request. Auto hunting is stopped before the
                    // request, which passes the NPC's Id and 0.
                    if (Global.HERO.ObjectState.IsMapchange == false)
                    {
                        Global.HERO.ObjectState.IsMapchange = true;
                        if (Global.HERO.ObjectState.IsAutoHunting)
                        {
                            Global.HERO.AutoManager.StopAutoHunting();
                        }
                        Global.NetworkMgr.ReqMoveMap(pObject.GetId(), 0);
                        return true;
                    }
                    return true;
                }
                                    
                // The window is fetched with GetDynamicWindow, given the NPC and its functions,
                // and activated if needed. It then receives the reply's friendship value, Rtn and
                // NpcId, plus FriendshipInfo.Count through SetCashCount.
                CNpcWindow pNpcWindow = Global.WindowMgr.GetDynamicWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
                if (null != pNpcWindow)
                {
                    pNpcWindow.SetNpc(pObject, FuncList);

                    if (pNpcWindow.IsActive() == false)
                    {
                        pNpcWindow.SetActiveWindow(true);
                    }

                    pNpcWindow.SetFriendShip(Data.FriendshipInfo.Friendship, Data.Header.Rtn, Data.NpcId);
                    pNpcWindow.SetCashCount(Data.FriendshipInfo.Count);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Refreshes an active NPC window with the new friendship value and count. The second
    /// SetFriendShip argument is 1 here, where AnsNpcTalk passes Rtn and the gift reply passes -1.
    /// </summary>
    public bool AnsNpcFriendship(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

        CPacketReader Reader                = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_NPCFRIENDSHIP Data              = Reader.Read<ANS_NPCFRIENDSHIP>();

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        CNpcWindow pNpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (null != pNpcWindow && pNpcWindow.IsActive())
        {
            pNpcWindow.SetFriendShipChange(false, Data.FriendshipInfo.Friendship);
            pNpcWindow.SetFriendShip(Data.FriendshipInfo.Friendship, 1, Data.NpcId);
            pNpcWindow.SetCashCount(Data.FriendshipInfo.Count);
            pNpcWindow.SetCommAnser();
        }

        return true;
    }

    public bool AnsNpcFriendshipGift(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_NPCFRIENDSHIPGIFT Data = Reader.Read<ANS_NPCFRIENDSHIPGIFT>();

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        // GiftType decides which record follows the header. A POINT_INFO sets that currency to its
        // balance, and a BOOTY_INFO is applied only when its BootyId is above zero. Item, equip
        // and any other type read nothing more.
        switch ((EPROPERTY_TYPE)Data.GiftType)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                POINT_INFO pointInfo = Reader.Read<POINT_INFO>();
                {
                    Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0);
                }
            break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                BOOTY_INFO bootyInfo = Reader.Read<BOOTY_INFO>();
                if (0 < bootyInfo.BootyId)
                {
                    Global.BootyMgr.UpdateBooty(bootyInfo);
                }
            break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:     break;
            case EPROPERTY_TYPE.EQUIP:    break;
        }

        CNpcWindow pNpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (null != pNpcWindow && pNpcWindow.IsActive())
        {
            pNpcWindow.SetFriendShipChange(false, Data.FriendshipInfo.Friendship);
            pNpcWindow.SetFriendShip(Data.FriendshipInfo.Friendship, -1, Data.NpcId);
            pNpcWindow.SetCashCount(Data.FriendshipInfo.Count);
            pNpcWindow.SetCommAnser();
        }

        return true;
    }

    public bool AnsNpcFriendshipReward(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_NPCFRIENDSHIPREWARD Data = Reader.Read<ANS_NPCFRIENDSHIPREWARD>();

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        // Reward records follow the header in order: PointNum POINT_INFO entries, then BootyNum
        // BOOTY_INFO entries, and they are read in that same order.
        if (0 < Data.PointNum)
        {
            for (int i = 0; i < Data.PointNum; ++i)
            {
                POINT_INFO point = Reader.Read<POINT_INFO>();
                {
                    Global.HERO.Money.SetCurrency((EPOINT_TYPE)point.Type, point.Balance, 0);
                }
            }
        }

        // The NPC window is refreshed only when at least one booty was rewarded; a points-only
        // reward updates the currencies but not the window.
        if (0 < Data.BootyNum)
        {
            ushort addBootyId = 0;
            short addBootyLevel = 0;
            for (int i = 0; i < Data.BootyNum; ++i)
            {
                BOOTY_INFO bootyInfo = Reader.Read<BOOTY_INFO>();

                // Booties with no definition are skipped, so they are neither added nor counted
                // for levels.
                SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(bootyInfo.BootyId);
                if (null == bootyDef) continue;

                short bootyAddLevel = 0;
                // Gained experience is the new Exp minus the held booty's Exp, plus the table Exp
                // for each level from the held level up to the new one, starting at level 0 for a
                // new booty. Integer division by the definition's Exp gives the levels gained, and
                // missing table rows add nothing. Example: held level 2 with 10 Exp, new level 3
                // with 30 Exp, a level-2 table entry of 50 and definition Exp of 50 give 30 - 10 +
                // 50 = 70, and 70 / 50 = 1 level.
                short bootyExp = (short)bootyInfo.Exp;

                CBooty booty = Global.BootyMgr.GetBooty(bootyInfo.BootyId);
                if (null != booty)
                {
                    bootyExp -= (short)booty.GetExp();

                    for (byte j = booty.GetLevel(); j < bootyInfo.Lev; ++j)
                    {
                        SBootyExp? addExp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, j);
                        if (null != addExp)
                        {
                            bootyExp += (short)addExp.Value.Exp;
                        }
                    }
                }
                else
                {
                    for (byte j = 0; j < bootyInfo.Lev; ++j)
                    {
                        SBootyExp? addExp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, j);
                        if (null != addExp)
                        {
                            bootyExp += (short)addExp.Value.Exp;
                        }
                    }
                }

                bootyAddLevel = (short)(bootyExp / (short)bootyDef.Value.Exp);

                // The booty is added before the notice, and a collect notice is shown only when at
                // least one level was gained.
                Global.BootyMgr.AddBooty(bootyInfo);

                if (0 < bootyAddLevel)
                {
                    Global.NoticeMgr.AddMsgNotice_BootyCollect(bootyInfo.BootyId, (ushort)bootyAddLevel, true);
                }

                // Keeps the first processed booty with a nonzero Id and its level gain; that pair
                // is passed to SetRecvAstraEffect.
                if (addBootyId <= 0)
                {
                    addBootyId = bootyInfo.BootyId;
                    addBootyLevel = bootyAddLevel;
                }
            }

            Global.BootyMgr.UpdateAstraUpgradeAlarm();

            CNpcWindow pNpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
            if (null != pNpcWindow && pNpcWindow.IsActive())
            {
                pNpcWindow.SetFriendShip(Data.Friendship, 1, Data.NpcId);
                pNpcWindow.SetRecvAstraEffect(addBootyId, addBootyLevel);
            }
        }

        return true;
    }

    /// <summary>
    /// Hides the NPC window, opens the hero menu's store, then reads ShopItemNum SHOPITEM_INFO
    /// records. Each record is read even when no active store window exists, keeping the reader in
    /// step, and the grid is refreshed after every added item. Nothing is read if the hero menu
    /// window is missing.
    /// </summary>
    public bool AnsNpcShopItemList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_NPCSHOPITEMLIST Data = Reader.Read<ANS_NPCSHOPITEMLIST>();

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        Global.WindowMgr.HideWindow(EWINDOW_ID.NpcWindow);

        CHeroMenuWindow pHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if(null != pHeroMenuWindow)
        {
            if(false == pHeroMenuWindow.IsActive())
            {
                pHeroMenuWindow.SetActiveWindow(true);
            }

            pHeroMenuWindow.ShowStore();

            for (int i = 0; i < Data.ShopItemNum; ++i)
            {
                SHOPITEM_INFO info = Reader.Read<SHOPITEM_INFO>();

                CNpcStoreWindow pNpcStore = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
                if (pNpcStore != null && pNpcStore.IsActive())
                {
                    pNpcStore.AddBuyItem(Data.NpcId, info, Data.FuncId);
                    pNpcStore.UpdateGridCellData();
                }
            }
        }

        return true;
    }
}
