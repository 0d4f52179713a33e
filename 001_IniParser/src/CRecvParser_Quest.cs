/*
 * Handles quest packets by pushing results into QuestMgr, then rechecking content limits, guides
 * and NPC windows. The sync-info, add, reward and progress handlers release the QUEST network lock
 * before parsing, so the lock is freed even on error paths that return early. Errors in add,
 * reward and daily-clear answers show as popups of their error text, and every handler returns
 * true.
 */
using System;
using NetWork.Tcp;
using UnityEngine;

public class CRecvParser_Quest
{
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    public CRecvParser_Quest()
    {
    }

    public bool AnsQuestList(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_QUESTLIST info = Reader.Read<PacketDef.ANS_QUESTLIST>();

        for (int i = 0; i < info.QuestNum; ++i)
        {
            PacketDataDef.SYN_QUEST_INFO Info = Reader.Read<PacketDataDef.SYN_QUEST_INFO>();
            Global.QuestMgr.AnsQuestList(Info);
        }

        // A page shorter than PageSize is taken as the last one, so list finishing, the auto quest
        // request and the guide and territory checks run once. With a PageSize of 20, a page of 7
        // runs them and a page of 20 does not.
        if (info.QuestNum < info.PageSize)
        {
            Global.QuestMgr.ProcessQuestList();
            Global.QuestMgr.AutoQuestReq();

            Global.ContentsMgr.CheckContentsLimit(false);

            if(null != Global.GameMgr.m_GuideData)
            {
                var window = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
                window.CheckEndGuideLevel();
            }

            if(Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.Country, false, null))
            {
                Global.TerritoryMgr.CheckUpgradeNew(true);
            }
        }

        return true;
    }

    public bool SynQuestInfo( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_QUESTINFO info = Reader.Read<PacketDef.SYN_QUESTINFO>();

        // CheckContentsLimit runs with true after the sync, as in AnsAddQuest, while the list
        // handler passes false.
        Global.QuestMgr.SynQuestInfo(info);
        Global.ContentsMgr.CheckContentsLimit(true);

        return true;
    }

    public bool AnsAddQuest( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ADDQUEST info = Reader.Read<PacketDef.ANS_ADDQUEST>();

        if (info.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(info.Header.Rtn));
            return true;
        }

        Global.QuestMgr.AnsAddQuest( info );

        CNpcWindow window = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        // The NPC window's quest list is cleared only if the window is both found and active.
        if (null != window && window.IsActive())
        {
            window.ClearQuest();
        }

        if(null != Global.GameMgr.m_GuideData)
        {
            var guide = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            guide.UpdateState();
            guide.CheckStartGuide(info.QuestInfo.QuestId);
        }

        Global.CashShopMgr.ReqCashShopEvent();
        Global.SoundAction.PlaySFX(9018);

        Global.ContentsMgr.CheckContentsLimit( true );

        return true;
    }

    public bool AnsQuestReward(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_QUESTREWARD info = Reader.Read<PacketDef.ANS_QUESTREWARD>();

        if (info.Header.Rtn < 0)
        {
            // On failure, the open NPC window is closed before the error popup appears.
            CNpcWindow window = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
            if (null != window)
            {
                window.SetActiveWindow(false);
            }

            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(info.Header.Rtn));
            return true;
        }

        // On success, nothing beyond the unlock at the top happens in this handler.
        return true;
    }

    public bool AnsClearDailyQuest(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CLEARDAILYQUEST info = Reader.Read<PacketDef.ANS_CLEARDAILYQUEST>();
        if (info.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(info.Header.Rtn));
            return true;
        }
        // This handler does not touch the quest lock. Only a successful answer clears the daily
        // quests of info.Type.
        Global.QuestMgr.ClearDailyQuest(info.Type);
        return true;
    }

    public bool AnsQuestProcess(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_QUESTPROCESS info = Reader.Read<PacketDef.ANS_QUESTPROCESS>();
        if (info.Header.Rtn < 0)
        {
            // 에러 처리후에는 문제가 발생하면 자동으로 자동 퀘스트가 꺼진다.
            Global.HERO.AutoManager.ClearAutoQuest();

            // 퀘스트 리셋..
            Global.QuestMgr.QuestPosReset(info.QuestId, false);
        }
        // A successful answer needs no client action here.
        return true;
    }
}
