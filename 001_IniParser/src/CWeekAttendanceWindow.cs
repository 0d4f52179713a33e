/*
 * When the window opens, it looks up the weekly attendance definition. If the player has no
 * attendance info yet, or has already received the reward, it shows the waiting window and
 * requests the reward. Otherwise it fills the reward slots at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CWeekAttendanceWindow : CWindow {
    public CWeekAttendInfo[] m_AttendInfo;
    
    protected override void InitWindow()
    {       
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive) {
            SAttendDef? WeekDef = Global.DataMgr.GetAttendDef((ushort)EATTEND_TYPE.EATTEND_TYPE_WEEK);
            if (WeekDef != null)
            {
                if (!Global.AttendanceMgr.IsAttendInfo(WeekDef.Value.Id) || Global.AttendanceMgr.IsRecv(WeekDef.Value.Id))
                {
                    Global.WindowMgr.WaitingWindow.Play(true, true);
                    Global.NetworkMgr.ReqAttendReward(WeekDef.Value.Id);
                }
                else
                {
                    SetAttendInfo();
                }
            }
        }
    }

    public void SetAttendInfo()
    {
        List<SAttendReward> RewardList = Global.DataMgr.GetAttendRewardList((int)EATTEND_TYPE.EATTEND_TYPE_WEEK);
        for (int i = 0; i < RewardList.Count; ++i)
        {
            // Rewards beyond the slot count are dropped: with 8 rewards and 7 slots, only slots 0
            // to 6 are filled.
            if (i > m_AttendInfo.Length - 1)
            {
                break;
            }
            m_AttendInfo[i].Init(RewardList[i]);
        }
    }
}
