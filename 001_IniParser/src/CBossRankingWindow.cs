/*
 * Lists boss ranking rows in a reusable grid, shows the hero's own rank line, and can place its
 * panel near a screen point. Callers clear the grid, add rows with AddRanking and then call
 * UpdateUI to refresh the cells. OnDungeon checks a pending PvP request, the level limit and the
 * content limit before opening the hero menu's challenge view for the stored dungeon id.
 * Deactivating the window destroys it through the window manager.
 */
using UnityEngine;

public class CBossRankingWindow : CWindow 
{
	//===========================================================================
    // public Variable
    //===========================================================================
    
    public UISprite m_WindowBack;
    public UIReuseGrid m_Grid;
    public UILabel m_HeroRecord;
    public UIButton m_DungeonButton;

    //===========================================================================
    // private Variable
    //===========================================================================
    
    ushort m_InDunId;

    //===========================================================================
    // Function
    //===========================================================================
    
    protected override void InitWindow()
    {
        // Data Grid Init
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            // Closing destroys the window instance instead of only hiding it.
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.BossRankingWindow);
        }
    }
    
    public void ClearRanking()
    {
        // Data Reset
        m_Grid.ClearItem(true);
    }

    public void HeroRecord(uint Rank, uint Record)
    {
        // Rank 0 clears the line.
        if(Rank == 0)
        {
            m_HeroRecord.text = string.Empty;
            return;
        }

        // Rank Color
        string RankColor = "[FFFFFF]";

        // Ranks 1 to 3 get their own color tag; all other ranks stay white.
        if (Rank == 1)
            RankColor = "[FF0000]";
        else if (Rank == 2)
            RankColor = "[FFFF00]";
        else if (Rank == 3)
            RankColor = "[0000FF]";

        // Rank Label
        string Label = string.Format(Global.DataMgr.GetInterFaceText(872), Rank);

        // The [-] tag ends the rank color. Record is divided by 1000 with integer division and
        // shown with group separators, so 1234567 prints as 1,234.
        m_HeroRecord.text = string.Format("{0}{1}[-] : {2}    {3:n0}",
            RankColor, Label, Global.HERO.ObjectIdentity.m_Name, Record / 1000);
    }

    public void AddRanking(uint Rank, string Name, uint Record)
    {
        // Cell Init
        CBossRankingData BossRankInfo = new CBossRankingData();

        // Put Info 
        BossRankInfo.m_Rank = Rank;
        BossRankInfo.m_RankName = Name;
        BossRankInfo.m_Record = Record;

        m_Grid.AddItem(BossRankInfo, false);
    }

    public void UpdateUI()
    {
        m_Grid.UpdateAllCellData();
    }

    public void SetPosition(Vector2 Pos)
    {
        Camera cameraUI = UICamera.currentCamera;

        if (cameraUI != null)
        {
            // Screen pixels are turned into viewport fractions clamped to 0..1.
            Pos.x = Mathf.Clamp01(Pos.x / Screen.width);
            Pos.y = Mathf.Clamp01(Pos.y / Screen.height);

            // Converts the window's pixel size into a viewport fraction through the UI camera's
            // size and the parent's scale.
            float pixelSizeAdjustment = cameraUI.orthographicSize / m_WindowBack.transform.parent.lossyScale.y;

            float resolutionHeight = Screen.height * 0.5f / pixelSizeAdjustment;
            Vector2 winBackSizeY = new Vector2(resolutionHeight * m_WindowBack.width / Screen.width, resolutionHeight * m_WindowBack.height / Screen.height);

            // Keeps x at most 1 minus the window's width fraction and y at least its height
            // fraction, which pulls the panel back from the right and bottom edges.
            Pos.x = Mathf.Min(Pos.x, 1.0f-winBackSizeY.x);
            Pos.y = Mathf.Max(Pos.y, winBackSizeY.y);

            m_WindowBack.transform.position = cameraUI.ViewportToWorldPoint(Pos);
            // After placing the window in world space, its local position is rounded to whole
            // units.
            Pos = m_WindowBack.transform.localPosition;

            Pos.x = Mathf.Round(Pos.x);
            Pos.y = Mathf.Round(Pos.y);

            m_WindowBack.transform.localPosition = Pos;
        }
    }

    public void SetDungeonButton(bool bEnable)
    {
        m_DungeonButton.isEnabled = bEnable;
    }

    public void SetIndunId(ushort IndunId)
    {
        m_InDunId = IndunId;
    }

    public void OnDungeon()
    {
        // A pending PvP request blocks entry and shows a message box.
        if(Global.PvpMgr.IsPvpRequest == true)
        {
            // Main Client Msg
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(434),
                EMSG_BOX_STYLE.OK, this, null);
            return;
        }

        var IndunDef = Global.DataMgr.GetIndunDef(m_InDunId);

        if(IndunDef != null)
        {
            // LevMin 0 means no level limit; a hero below LevMin is stopped here even when no
            // field definition is found for the message.
            if(IndunDef.Value.LevMin != 0)
            {
                if(IndunDef.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                {
                    // The dungeon id is also used to look up the field definition whose name
                    // appears in the message.
                    var FieldDef = Global.DataMgr.GetFieldDef(m_InDunId);

                    if(FieldDef != null)
                    {
                        string Msg = string.Format(Global.DataMgr.GetInterFaceText(274),
                            Global.DataMgr.GetNameText(FieldDef.Value.NameId), IndunDef.Value.LevMin);

                        Global.WindowMgr.CreateMsgBox(Msg, EMSG_BOX_STYLE.OK, this, null);
                    }
                    return;
                }
            }
        }

        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DUNGEON,
                                    true, this) == false)
        {
            return;
        }

        // The switch to the challenge view and the closing of this window happen only when the
        // hero menu window exists.
        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (null != HeroMenuWindow)
        {
            HeroMenuWindow.SetActiveWindow(true);
            HeroMenuWindow.OnShowChallenge();

            CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            // Presses the fourth challenge button of the dungeon enter window, if that window is
            // active.
            if (DungeonEnterWindow != null)
                DungeonEnterWindow.OnClickDungeonBtn(DungeonEnterWindow.m_ChallengeBtn[3]);


            SetActiveWindow(false);
        }
    }

    public void OnClose()
    {
        SetActiveWindow(false);
    }
}
