/*
 * Handles server replies and pushes about achievements. Each handler reads a header struct from
 * the packet buffer with CPacketReader, then reads as many trailing records as the header's counts
 * say, in order. Results go into the global achievement, item, booty and currency managers. A UI
 * refresh follows, and SetNewSprite is called on the right-top window when it is active.
 * SynAchieveInfo compares incoming progress against the stored entry to decide on completion
 * notices before it overwrites that entry.
 */
using UnityEngine;
using System.Diagnostics;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;

public class CRecvParser_Achieve
{
	/// <summary>
	/// The Conditional attribute removes calls to this outside editor builds, and the body is
	/// empty.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{
	}

	/// <summary>
	/// Applies a reward-claim reply. Returns true on every path, including server errors and
	/// missing definitions.
	/// </summary>
	public bool AnsRewardAchieve(CBuffer PacketBuff)
	{
		// Releases the ACHIEVE lock before anything else, so the lock is freed even when the reply
		// is an error or the lookups below fail.
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ACHIEVE);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_REWARDACHIEVE ans = reader.Read<ANS_REWARDACHIEVE>();

		// A negative return code shows the error text in a popup and returns without changing any
		// state.
		if (0 > ans.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(ans.Header.Rtn));
			return true;
		}

		SAchieveDEF? achieveDef = Global.DataMgr.GetAchieveDef(ans.AchieveId);
		SAchieveProcess? processDef = Global.DataMgr.GetAchieveProcess(ans.ProcessId);

		// Without both definitions the handler returns early, leaving the achievement record,
		// items, points and booty in the packet unapplied.
		if (false == processDef.HasValue)
		{
			return true;
		}

		if (false == achieveDef.HasValue)
		{
			return true;
		}

		SYN_ACHIEVE_INFO info;
		info = new SYN_ACHIEVE_INFO();

		// The stored entry is read before AddAchieveInfo replaces it, so its progress can be
		// compared and carried over.
		SYN_ACHIEVE_INFO? prevInfo = Global.AchieveMgr.GetAchieve(ans.AchieveId, 0);

		// For kill-monster-grade achievements, a notice is shown when stored progress already
		// exceeds the next step's target, and the name text is formatted with that target. For
		// example, stored 12 against a next target of 10 notifies, while stored 10 does not.
		if (achieveDef.Value.Type == (int)EACHIEVE_TYPE.KILL_MONSTER_GRADE)
		{
			if (0 != processDef.Value.NextProcessId)
			{
				SAchieveProcess? nextProcess = Global.DataMgr.GetAchieveProcess(processDef.Value.NextProcessId);

				if (nextProcess.HasValue && prevInfo.HasValue)
				{
					if (prevInfo.Value.Progress > nextProcess.Value.Progress)
					{
						string text = string.Format(Global.DataMgr.GetGameText(achieveDef.Value.NameId), nextProcess.Value.Progress);

						StringUtil.WikiString.Set(ref text);

						uint noticetype = 0;
						// SPECIAL achievements use notice type 96 and all others use 95, the same
						// split SynAchieveInfo uses.
						switch ((EACHIEVE_ATTRIB)achieveDef.Value.Attrib)
						{
							case EACHIEVE_ATTRIB.SPECIAL : noticetype = 96 ; break ;
							default:                       noticetype = 95 ; break ;
						}

						Global.NoticeMgr.AddNotic(noticetype, text);
					}
				}
			}
		}

		// The new record takes the reply's ids but keeps the previously stored progress, or the
		// struct default when nothing was stored.
		info.AchieveId = ans.AchieveId;
		info.ProcessId = ans.ProcessId;

		if (prevInfo.HasValue)
		{
			info.Progress = prevInfo.Value.Progress;
		}

		Global.AchieveMgr.AddAchieveInfo(info);

		//reward
		for (int i=0; i<ans.ItemNum; ++i)
		{
			// Records must be read as items, then points, then booty, because the reader advances
			// through the buffer sequentially.
			PacketDataDef.ITEM_INFO itemInfo = reader.Read<PacketDataDef.ITEM_INFO>();

			short count = 0;

			// count is the gain shown to the player. For the same item already in that slot it is
			// the new amount minus the old, so 7 minus 4 gives 3. For an empty slot it is the full
			// amount. A different item in the slot leaves count at 0 and the slot untouched.
			CItem prevItem = Global.ItemMgr.FindItem(itemInfo.Pos);
			if (prevItem != null)
			{
				//prev item is the same
				if (prevItem.m_ItemDefID == itemInfo.ItemId)
				{
					count = (short)((short)itemInfo.Amount - (short)prevItem.GetItemCount());
					prevItem.SetItemCount((uint)itemInfo.Amount);
				}
			}
			else
			{
				count = (short)itemInfo.Amount;
				Global.ItemMgr.CreatItem(itemInfo);
			}


			SItemDEF? itemDef = Global.DataMgr.GetItemDef(itemInfo.ItemId);

			if (itemDef.HasValue)
			{
				// Only the last item passes true, so the notice flag is set once per batch.
				bool notice = (i == (ans.ItemNum - 1)) ? true : false;//마지막 정보.
				Global.NoticeMgr.AddMsgNotice_Item(itemDef, (ushort)count, itemInfo.Pos, notice);
			}
		}


		//point
		for (int i=0; i<ans.PointNum; ++i)
		{
			PacketDataDef.POINT_INFO pointInfo = reader.Read<PacketDataDef.POINT_INFO>();

			// Points carry the resulting balance, so the currency is set rather than added to.
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance);
		}

		// booty

		for (int i = 0; i < ans.BootyNum; ++i)
		{
		    PacketDataDef.BOOTY_INFO pBootyInfo = reader.Read<PacketDataDef.BOOTY_INFO>();

		    // The gain is the new amount minus the currently held amount, or 0 if nothing is held;
		    // held 5 and new 8 gives 3. AddBooty stores the record only after the difference is
		    // taken, and a notice appears only for positive gains.
		    short sCount = 0;
		    CBooty booty = Global.BootyMgr.GetBooty(pBootyInfo.BootyId);
		    if (booty != null)
		    {
		        sCount = (short)booty.GetAmount();
		    }
		    sCount = (short)(pBootyInfo.Amount - sCount);

		    // 실제 정보 등록
		    Global.BootyMgr.AddBooty(pBootyInfo);

		    if (0 < sCount)
		    {
		        Global.NoticeMgr.AddMsgNotice_BootyCollect(pBootyInfo.BootyId, (ushort)sCount);
		    }
		}

		// After all rewards are applied, the item UI is reset and the achievement UI is refreshed
		// for this achievement's attribute.
		Global.ItemMgr.UIReset(false);

		Global.AchieveMgr.UpdateUI(achieveDef.Value.Attrib);

		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if (null != window)
		{
			if (window.IsActive())
			{
				window.SetNewSprite();
			}
		}

		return true;
	}

	/// <summary>
	/// Loads the full list by adding each record to the manager, then updates the UI, the right-top
	/// window sprite and the standby-process alarm. The header's return code is not checked.
	/// </summary>
	public bool AnsAchieveList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ACHIEVELIST ans = reader.Read<ANS_ACHIEVELIST>();

		for (int i=0; i<ans.AchieveNum; ++i)
		{
			SYN_ACHIEVE_INFO info = reader.Read<SYN_ACHIEVE_INFO>();
			Global.AchieveMgr.AddAchieveInfo(info);
		}

		Global.AchieveMgr.UpdateUI();

		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if (null != window)
		{
			if (window.IsActive())
			{
				window.SetNewSprite();
			}
		}

		Global.AchieveMgr.UpdateRecvStanbyProcessAlarm();

		return true;
	}

	/// <summary>
	/// Applies a pushed progress update. When ProcessId is 0, the step to compare against is the
	/// achievement's first process. Otherwise it is the next process after ProcessId if one exists,
	/// or else ProcessId's own process.
	/// </summary>
	public bool SynAchieveInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_ACHIEVEINFO syn = reader.Read<SYN_ACHIEVEINFO>();

		SAchieveDEF? achieveDef = Global.DataMgr.GetAchieveDef(syn.AchieveInfo.AchieveId);

		SAchieveProcess? processDef = null;

		if (0 == syn.AchieveInfo.ProcessId)
		{
			if (achieveDef.HasValue)
			{
				processDef = Global.DataMgr.GetAchieveProcess(achieveDef.Value.ProcessId);
			}
		}
		else
		{
			processDef = Global.DataMgr.GetAchieveProcess(syn.AchieveInfo.ProcessId);

			if (processDef.HasValue && 0 != processDef.Value.NextProcessId)
			{
				processDef = Global.DataMgr.GetAchieveProcess(processDef.Value.NextProcessId);
			}
		}

		if (false == achieveDef.HasValue)
		{
			return true;
		}

		if (false == processDef.HasValue)
		{
			return true;
		}

		// Notices fire only when progress crosses the target, so with a stored entry the previous
		// progress must have been below it.
		SYN_ACHIEVE_INFO? prevInfo = Global.AchieveMgr.GetAchieve(syn.AchieveInfo.AchieveId, 0);

		if (prevInfo.HasValue)
		{
			//완료 알림.
			if (achieveDef.Value.Type == 5)
			{
				if (
					(syn.AchieveInfo.Progress >= processDef.Value.Progress) &&
					(prevInfo.Value.Progress < processDef.Value.Progress))
				{
					string text = string.Format(Global.DataMgr.GetGameText(achieveDef.Value.NameId), processDef.Value.Progress);

					StringUtil.WikiString.Set(ref text);

					// SPECIAL adds a cash-achievement mail alarm with group 0 and notice 96. Other
					// attributes add an achievement mail alarm with the definition's group and
					// notice 95.
					switch ((EACHIEVE_ATTRIB)achieveDef.Value.Attrib)
					{
						case EACHIEVE_ATTRIB.SPECIAL:
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_CASHACHIEVE, text, 0);
							Global.NoticeMgr.AddNotic(96, text);
						break;

						default:
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ACHIEVE, text, achieveDef.Value.Group);
							Global.NoticeMgr.AddNotic(95, text);
						break;
					}
				}
			}
			else
			{
				if (syn.AchieveInfo.Progress == processDef.Value.Progress)
				{
					// 진행률 도달 체크.
					if (prevInfo.Value.Progress < processDef.Value.Progress)
					{
						string text = string.Format(Global.DataMgr.GetGameText(achieveDef.Value.NameId), processDef.Value.Progress);

						StringUtil.WikiString.Set(ref text);

						switch ((EACHIEVE_ATTRIB)achieveDef.Value.Attrib)
						{
							case EACHIEVE_ATTRIB.SPECIAL:
								Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_CASHACHIEVE, text, 0);
								Global.NoticeMgr.AddNotic(96, text);
							break;

							default:
								Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ACHIEVE, text, achieveDef.Value.Group);
								Global.NoticeMgr.AddNotic(95, text);
							break;
						}
					}
				}
			}
		}
		else
		{
			// With no stored entry there is no previous progress to compare, so reaching the
			// target alone is enough.
			if (achieveDef.Value.Type == 5)
			{
				if (syn.AchieveInfo.Progress >= processDef.Value.Progress)
				{
					string text = string.Format(Global.DataMgr.GetGameText(achieveDef.Value.NameId), processDef.Value.Progress);

					StringUtil.WikiString.Set(ref text);

					switch ((EACHIEVE_ATTRIB)achieveDef.Value.Attrib)
					{
						case EACHIEVE_ATTRIB.SPECIAL:
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_CASHACHIEVE, text, 0);
							Global.NoticeMgr.AddNotic(96, text);
						break;

						default:
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ACHIEVE, text, achieveDef.Value.Group);
							Global.NoticeMgr.AddNotic(95, text);
						break;
					}
				}
			}
			else
			{
				if (syn.AchieveInfo.Progress == processDef.Value.Progress)
				{
					string text = string.Format(Global.DataMgr.GetGameText(achieveDef.Value.NameId), processDef.Value.Progress);

					StringUtil.WikiString.Set(ref text);

					switch ((EACHIEVE_ATTRIB)achieveDef.Value.Attrib)
					{
						case EACHIEVE_ATTRIB.SPECIAL:
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_CASHACHIEVE, text, 0);
							Global.NoticeMgr.AddNotic(96, text);
						break;

						default:
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ACHIEVE, text, achieveDef.Value.Group);
							Global.NoticeMgr.AddNotic(95, text);
						break;
					}
				}
			}
		}

		// The pushed record replaces the stored one only after the comparison above, which depends
		// on the old value.
		Global.AchieveMgr.AddAchieveInfo(syn.AchieveInfo);

		Global.AchieveMgr.UpdateUI(achieveDef.Value.Attrib);

		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if (null != window)
		{
			if (window.IsActive())
			{
				window.SetNewSprite();
			}
		}

		return true;
	}

	/// <summary>
	/// Clears the daily achievements, then refreshes the achievement UI and the right-top window
	/// sprite.
	/// </summary>
	public bool SynAchieveInit(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_ACHIEVEINIT init = reader.Read<SYN_ACHIEVEINIT>();

		Global.AchieveMgr.ClearDailyAchieve();
		
		Global.AchieveMgr.UpdateUI();

		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if (null != window)
		{
			if (window.IsActive())
			{
				window.SetNewSprite();
			}
		}

		return true;
	}
}
