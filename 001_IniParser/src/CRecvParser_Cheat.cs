/*
 * Handles server replies to cheat commands. Only the map-move and territory-time handlers read the
 * buffer; every other handler returns true without touching it. The map-move reply acts only on
 * failure: it stops the waiting window, shows the error text and resets the hero's map-change
 * flag. The territory-time reply releases the territory network lock. On success it then looks up
 * the territory, its definition and its reward list. It restarts the territory timer and refreshes
 * an open territory window only when all three lookups succeed.
 */
using System;
using System.Diagnostics;
using NetWork.Tcp;
using UnityEngine;
using PacketDef;

public class CRecvParser_Cheat
{
	public CRecvParser_Cheat() { }         

	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value) { }
//=================================================================================================
public bool AnsCheatMoveMap(CBuffer PacketBuff)
{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEAT_MOVEMAP Message   = Reader.Read<ANS_CHEAT_MOVEMAP>();

		if (Message.Header.Rtn < 0) //이동 실패
		{
			Global.WindowMgr.WaitingWindow.Stop(0.0f);
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Message.Header.Rtn));

			// The move did not happen, so the hero's IsMapchange flag is reset.
			Global.HERO.ObjectState.IsMapchange = false;
		}

		return true;
	}
	/// <summary>
	/// Like the stubs that follow, this accepts the reply by returning true and leaves the packet
	/// unread.
	/// </summary>
	public bool AnsCheatAddPoint(CBuffer PacketBuff)
	{


		return true;
	}


	public bool AnsCheatAddItem(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatAddBooty(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatRecallMonster(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatLevelUp(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatAddExp(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatDamageMonsterHp(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatKillMonster(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatEnhanceItem(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatReforgeItem(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatClearInven(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatInitAchieve(CBuffer PacketBuff)
	{


		return true;
	}
	public bool AnsCheatClearQuest(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatResetQuest(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatClearAllQuest(CBuffer PacketBuff)
	{
		return true;
	}

	public bool AnsCheatWingGrowUp(CBuffer PacketBuff)
	{
		return true;
	}

	public bool AnsCheatTerritoryReduceTime(CBuffer PacketBuff)
	{
		// The TERRITORY lock is released before any check, so it is freed whether the reply fails,
		// a lookup comes up empty or the timer starts.
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHEAT_TERRITORYREDUCETIME Message = Reader.Read<ANS_CHEAT_TERRITORYREDUCETIME>();

		// The waiting window is stopped for both success and failure replies.
		Global.WindowMgr.WaitingWindow.Stop(0.0f);
		if (Message.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Message.Header.Rtn));
			return true;
		}
		
		// The territory entry is a nullable struct; its Type and Grade select the territory
		// definition, and that definition's RewardListId selects the reward list.
		PacketDataDef.CHARACTER_TERRITORY? consign = Global.TerritoryMgr.Get(Message.Id);
		if(consign == null)
		{
			UnityEngine.Debug.LogError("consign == null");
			return true;
		}
		
		STerritoryDef? TerritoryData = Global.DataMgr.GetTerritoryList(consign.Value.Type, consign.Value.Grade);
		
		if(TerritoryData == null)
		{
			UnityEngine.Debug.LogError("TerritoryData == null");
			return true;
		}
		
		// RewardData is checked only for presence; if no reward list exists, the timer is not
		// started.
		STerritoryRewardList? RewardData = Global.DataMgr.GetTerritoryRewardList(TerritoryData.Value.RewardListId);
		if(RewardData == null)
		{
			UnityEngine.Debug.LogError("RewardData == null");
			return true;
		}
		
		// The timer restarts from the DurationTime sent in the reply, for the territory with the
		// reply's Id.
		Global.TerritoryMgr.Start(Message.Id, Message.DurationTime);
		
		// When no territory window is returned, only the manager's timer state changes.
		CTerritoryWindow win = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
		if (win != null)
		{
			win.UpdateCollection(Message.Id);
			return true;
		}
		
		return true;
	}
	/// <summary>
	/// These handlers also accept the reply with true and do not read the buffer.
	/// </summary>
	public bool AnsCheatAddInfluece(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatClearInfluece(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatChargeTp(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatTransform(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatInitIndun(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatExpandInven(CBuffer PacketBuff)
	{
		return true;
	}
	public bool AnsCheatBuyCashShop(CBuffer PacketBuff)
	{
		return true;
	}


//=================================================================================================	
} //class CRecvParser_Cheat
