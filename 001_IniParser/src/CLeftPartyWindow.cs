/*
 * Shows the other party members, or the PvP members, in a side panel that slides in and out with a
 * tween. UIReset clears the grid and refills it from the party or PvP manager, and sets the button
 * label to match. Opening the panel first tells the quest and skirmish side windows to move out.
 * OnTweenFinshed then swaps the background sprites, and hides the tween object once the reverse
 * tween ends back at its start. The quit button asks for confirmation before requesting to leave
 * the party.
 */
using PacketDataDef;
using UnityEngine;

public class CLeftPartyWindow : CWindow
{
    /// <summary>
    /// Records the requested state. It is set as soon as a tween starts, not when the tween
    /// finishes.
    /// </summary>
    bool m_bOnOff = false;
    public bool OnOff { get { return m_bOnOff; } }

    public TweenPosition m_WindowBack = null;
    public UISprite m_Background1 = null;
    public UISprite m_Background2 = null;

    public UIReuseGrid m_Grid = null;
    public UILabel m_BtnLabel = null;

    protected override void InitWindow()
    {
        m_Grid.InitData();

        m_Background1.gameObject.SetActive(true);
        m_Background2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty override, so the base activation handling is not run for this window.
    /// </summary>
    public override void OnActive(bool bActive)
    {
    }

    public void Clear()
    {
        m_Grid.ClearItem();
    }

    public void SetParty()
    {
        var temp = Global.PartyMgr.GetParty();
        if (temp == null)
            return;
        var Party = temp;

        var em = Party.GetEnumerator();
        while (em.MoveNext())
        {
            // Excludes the hero by key. The PvP list below has no such exclusion.
            if (em.Current.Key == Global.HERO.ObjectIdentity.m_Idx)
                continue;

            CLeftPartyData Data = new CLeftPartyData();
            Data.m_PartyData = em.Current.Value;

            m_Grid.AddItem(Data);
        }

        m_Grid.UpdateAllCellData();

        // Label text comes from the interface text table; party and PvP use different entries.
        m_BtnLabel.text = Global.DataMgr.GetInterFaceText(186u);
    }

    public void SetPvp()
    {
        var temp = Global.PvpMgr.GetPvpMember();
        if (temp == null)
            return;
        var Party = temp;

        var em = Party.GetEnumerator();
        while (em.MoveNext())
        {
            CLeftPartyData Data = new CLeftPartyData();
            // PvP members are copied field by field into the party-member structure so that one
            // cell type can display both lists.
            Data.m_PartyData.UserIdx = em.Current.Value.UserIdx;
            Data.m_PartyData.Idx = em.Current.Value.Idx;
            Data.m_PartyData.szName = em.Current.Value.szName;
            Data.m_PartyData.Race = em.Current.Value.Race;
            Data.m_PartyData.Class = em.Current.Value.Class;
            Data.m_PartyData.Gender = em.Current.Value.Gender;
            Data.m_PartyData.Lev = em.Current.Value.Lev;
            Data.m_PartyData.GearScore = em.Current.Value.GearScore;
            Data.m_PartyData.bConnect = em.Current.Value.bConnect;

            m_Grid.AddItem(Data);
        }

        m_Grid.UpdateAllCellData();

        m_BtnLabel.text = Global.DataMgr.GetInterFaceText(332u);
    }

    public void UIReset(bool IsPvp = false)
    {
        Clear();
        if (!IsPvp)
        {
            SetParty();
        }
        else
        {
            SetPvp();
        }
    }

    public void MoveWindow()
    {
        // The toggle is ignored while the window object is inactive. The bool overload has no such
        // check.
        if (gameObject.activeSelf == false)
            return;

        if (m_bOnOff)
        {
            CloseWIndow();
        }
        else
        {
            CLeftQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
            if (QuestWindow != null)
                QuestWindow.MoveWindow(false);

            CSkirmishStateWindow SkirmishWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
            if (SkirmishWindow != null)
                SkirmishWindow.MoveWindow(false);

            // The tween object is hidden when a close finishes, so it must be activated again
            // before playing forward.
            m_WindowBack.gameObject.SetActive(true);
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
    }

    /// <summary>
    /// Like the toggle, this overload activates the tween object before opening.
    /// </summary>
    public void MoveWindow(bool bState)
    {
        if (bState)
        {
            CLeftQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
            if (QuestWindow != null)
                QuestWindow.MoveWindow(false);

            CSkirmishStateWindow SkirmishWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
            if (SkirmishWindow != null)
                SkirmishWindow.MoveWindow(false);

            m_WindowBack.gameObject.SetActive(true);
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
        else
        {
            CloseWIndow();
        }
    }

    public void CloseWIndow()
    {
        m_bOnOff = false;
        m_WindowBack.PlayReverse();
    }

    public void OnTweenFinshed()
    {
        // The value is back at `from` only after the reverse, closing tween. In that case the
        // tween object is hidden and Background1 restored; otherwise the panel has opened and
        // Background2 is shown.
        if (m_WindowBack.value == m_WindowBack.from)
        {
            m_WindowBack.gameObject.SetActive(false);

            m_Background1.gameObject.SetActive(true);
            m_Background2.gameObject.SetActive(false);
        }
        else
        {
            m_Background1.gameObject.SetActive(false);
            m_Background2.gameObject.SetActive(true);
        }
    }

    public void OnBtnOnOff()
    {
        MoveWindow();
    }

    public void OnQuitBtn()
    {
        // Leaving is blocked during PvP. It also stops if no party entry is returned for the hero.
        if (Global.PvpMgr.IsPvp)
            return;

        var temp = Global.PartyMgr.GetParty(Global.HERO.ObjectIdentity.m_Idx);
        if (temp == null)
            return;

        var Info = temp;

        string Str = Global.DataMgr.GetInterFaceText(676u);
        Global.WindowMgr.CreateMsgBox(Str, EMSG_BOX_STYLE.YES_NO, this, (bool bResult) =>
        {
            if (bResult == false)
                return;

            // Runs only on Yes, using the index from the hero's party entry captured when the
            // message box was created.
            Global.NetworkMgr.ReqQuitParty(Info.Value.Idx);
        });
    }
}
