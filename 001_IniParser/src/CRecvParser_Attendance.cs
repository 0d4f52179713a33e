/*
 * Handles the attendance list and attendance reward replies by stopping the waiting window,
 * feeding records into the global attendance manager and refreshing its UI.
 */
using UnityEngine;
using System.Diagnostics;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;

public class CRecvParser_Attendance
{
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{
	}

	public bool AnsAttendList(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ATTENDLIST ans = reader.Read<ANS_ATTENDLIST>();

		// An error shows a popup but does not return, so the waiting window still stops and the
		// manager is still reinitialised and refreshed.
		if (0 > ans.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(ans.Header.Rtn));
		}

		Global.WindowMgr.WaitingWindow.Stop();

		// Init runs before any records are applied, so the list replaces earlier state; with a
		// count of 0 the manager is left freshly initialised.
		Global.AttendanceMgr.Init();

		ATTEND_INFO[] infos = null;

		if (ans.AttendInfoNum > 0)
		{
			infos = new ATTEND_INFO[ans.AttendInfoNum];
				
			for (int i=0; i<ans.AttendInfoNum; ++i)
			{
				infos[i] = reader.Read<ATTEND_INFO>();
				Global.AttendanceMgr.SetAttendInfo(infos[i]);
			}
		}

		Global.AttendanceMgr.UpdateUI();

		return true;
	}

	public bool AnsAttendReward(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ATTENDREWARD ans = reader.Read<ANS_ATTENDREWARD>();

		Global.WindowMgr.WaitingWindow.Stop();

		if (0 > ans.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(ans.Header.Rtn));
		}

		// Only return code 1 applies the reward, passing the attendance count plus one, so Attend
		// 3 becomes 4. UpdateUI runs for the id whatever the code.
		if (ans.Header.Rtn == 1)
		{
		    Global.AttendanceMgr.SynAttendInfoAfterReward(ans.Id, ans.Attend + (uint)1);
            Global.AttendanceMgr.SetNewAttendRecvforDirect(ans.Id, true);
		}

		Global.AttendanceMgr.UpdateUI(ans.Id);

		return true;
	}
}
