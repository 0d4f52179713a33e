/*
 * Shows revival options while the hero is dead and counts down to an automatic return. IsOpen
 * decides whether the window applies. OnActive starts the countdown coroutine, hides some windows
 * and shows the cost of reviving. The buttons send a revive request by cash, by item or the normal
 * way, or leave the dungeon after confirmation. When the countdown runs out, Co_ShowTime takes the
 * same route as the move button without asking and then closes the window.
 */
using UnityEngine;
using System;
using System.Collections;
using PacketDataDef;

/// <summary>
/// Revival UI
/// </summary>
public class CRevivalWindow : CWindow
{
    /// <summary>
    /// UI 요소
    /// </summary>
    public CButtonControl m_MoveBtn;
    public UI2DSprite m_PointSprite;
    public UILabel m_UsePointCount;

    public UILabel m_Sub;

    /// <summary>
    /// Countdown length in seconds; zero disables both the countdown and its automatic revive.
    /// </summary>
    public float m_ShowTime;

    /// <summary>
    /// member variable
    /// </summary>
    private float m_Time;
    /// <summary>
    /// Seconds left, updated each frame by Co_ShowTime.
    /// </summary>
    private float m_RemainTime;
    private bool m_IsAutoHero = false;

    /// <summary>
    /// Property
    /// </summary>
    public float RemainTime { get { return m_RemainTime; } }

    public bool IsAutoHero { get { return m_IsAutoHero; } set { m_IsAutoHero = value; } }

    /// <summary>
    /// Method
    /// </summary>

    public static bool IsOpen()
    {
        // The window applies only to a dead hero who is outside the arena and not in a dungeon
        // whose definition has type GURKHA; a dungeon with no definition still allows it.
        if (Global.HERO.ObjectState.IsDie == false)
            return false;

        if (Global.ArenaMgr.IsArena == true)
            return false;

        if (Global.InDungeonMgr.IsInDun == true)
        {
            var IndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (IndunDef != null)
            {
                if (IndunDef.Value.Type == (byte)EINDUN_TYPE.GURKHA)
                {
                    return false;
                }
            }
        }
        
        return true;
    }

    protected override void InitWindow()
    {        
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive == true)
        {
            m_Time = 0.0f;
            if (m_ShowTime != 0)
            {
                // Started by name, so that StopCoroutine with the same name can stop it when the
                // window closes; renaming the method would break both calls.
                StartCoroutine("Co_ShowTime");
            }

            //몇몇 SpawnUI는 가려줘야된다.
            EWINDOW_ID[] CloseWindow = {EWINDOW_ID.NpcStoreWindow,
                                           EWINDOW_ID.ItemWorkshopWindow
                                       };
            Global.WindowMgr.HideSystemWindowbyArray(CloseWindow);

            m_Sub.text = Global.DataMgr.GetInterFaceText(133);
            var UsePointInfo = Global.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_TYPE_REVIVE);
            // The cost label and icon are left untouched when no revive point use is defined.
            if (UsePointInfo != null)
            {
                m_UsePointCount.text = string.Format("{0}", UsePointInfo.Value.PointBalance);
                var PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)UsePointInfo.Value.PointType);
                if (PointDef != null)
                {
                    Global.DataMgr.SetAtlasSprite2D(PointDef.Value.IconId, m_PointSprite);
                }
            }
        }
        else
        {
            StopCoroutine("Co_ShowTime");
            // Closing also destroys this dynamic window.
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RevivalWindow);
        }
    }

    /// <summary>
    /// Click Method
    /// </summary>
    public void OnBtnCash()
    {
        var UsePointInfo = Global.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_TYPE_REVIVE);
        // Without a revive cost entry, the balance and the point type both fall back to 0.
        var Balance = (UsePointInfo == null) ? 0 : UsePointInfo.Value.PointBalance;
        EPOINT_TYPE PointType = (UsePointInfo == null) ? 0 : (EPOINT_TYPE)UsePointInfo.Value.PointType;

        if (Global.HERO.Money.GetCurrency(PointType) < Balance)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(409));
            return;
        }

        // The revive request is sent only after the player confirms the message box.
        Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(2601), Balance), EMSG_BOX_STYLE.YES_NO, this, (bResult) =>
        {
            if (bResult == true)
            {
                Global.NetworkMgr.ReqRevive((byte)EREVIVE_TYPE.EREVIVE_TYPE_USECASH);
            }
        });
        return;
    }

    public void OnBtnItem()
    {
        // The item revive is requested at once, with no check or confirmation.
        Global.NetworkMgr.ReqRevive((byte)EREVIVE_TYPE.EREVIVE_TYPE_USEITEM);
    }

    //영지로 이동
    public void OnMove()
    {
        // Outside dungeons, and in PvP, a normal revive is requested at once. Only in other
        // dungeons does the player confirm leaving through IndunLogout.
        if (Global.InDungeonMgr.IsInDun == false)
        {
            Global.NetworkMgr.ReqRevive((byte)EREVIVE_TYPE.EREVIVE_TYPE_NORMAL);
            return;
        }

        if (Global.PvpMgr.IsPvp == true)
        {
            Global.NetworkMgr.ReqRevive((byte)EREVIVE_TYPE.EREVIVE_TYPE_NORMAL);
            return;
        }

        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(165), EMSG_BOX_STYLE.YES_NO, this, (bResult) =>
        {
            if (bResult == true)
            {
                Global.InDungeonMgr.IndunLogout();
            }
        });
        return;
    }


    /// <summary>
    /// Coroutine Method
    /// </summary>
    /// 
    IEnumerator Co_ShowTime()
    {
        while (m_Time <= m_ShowTime)
        {
            // smoothDeltaTime is added each frame until m_Time passes m_ShowTime. For example,
            // with m_ShowTime 10 and m_Time 3.4, the button shows 6, because the int cast
            // truncates 6.6.
            m_Time += Time.smoothDeltaTime;
            m_RemainTime = m_ShowTime - m_Time;
            string str;
            if (Global.InDungeonMgr.IsInDun == true)
            {
                // In a non-PvP dungeon the sub label also shows the seconds left; in the other
                // cases only the button text changes.
                if (Global.PvpMgr.IsPvp == true)
                {
                    str = string.Format("{0} ({1})", Global.DataMgr.GetInterFaceText(137), (int)m_RemainTime);
                }
                else
                {
                    str = string.Format("{0} ({1})", Global.DataMgr.GetInterFaceText(141), (int)m_RemainTime);
                    m_Sub.text = string.Format(Global.DataMgr.GetInterFaceText(140), (int)m_RemainTime);
                }
            }
            else
            {
                str = string.Format("{0} ({1})", Global.DataMgr.GetInterFaceText(137), (int)m_RemainTime);
            }

            m_MoveBtn.SetText(str);
            yield return null;
        }

        // When time runs out, this takes the same action as OnMove but without the confirmation
        // box, and then closes the window.
        if (Global.InDungeonMgr.IsInDun == true)
        {
            if (Global.PvpMgr.IsPvp == true)
            {
                Global.NetworkMgr.ReqRevive((byte)EREVIVE_TYPE.EREVIVE_TYPE_NORMAL);
            }
            else
            {
                Global.InDungeonMgr.IndunLogout();
            }
        }
        else
        {
            Global.NetworkMgr.ReqRevive((byte)EREVIVE_TYPE.EREVIVE_TYPE_NORMAL);
        }
        SetActiveWindow(false);
    }
}
