/*
 * Drives a map window that switches between the small minimap, a local map, a world map and a
 * simplified map, and keeps Global.MiniMap's mode and corner transforms in step with whichever is
 * shown. OnBtnOpenMap picks the path from the dungeon and PvP state. SetActiveMap and the two tab
 * handlers share m_eState to decide what to show. LoadMapData fills the monster and NPC grids, and
 * picking a grid cell calls LoadLocationTracking to mark that object's spawn points. OnBtnMap
 * checks the hero before moving to another field, and EnterMap fades a field name banner in and
 * back out through Co_WaitingMapName.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PacketDataDef;

public class CMapWindow : CWindow
{
    #region 변수.
    public GameObject m_Minimap;        //미니맵.

    public GameObject m_CloseButton;    //닫기 버튼.
    public GameObject m_TabBtn;         //탭 버튼.

    public GameObject m_CurMap;         //지역 지도.
    public GameObject m_WorldMap;       //세계지도.
    public GameObject m_MapBack;        //지도 배경애니.
    public GameObject m_WindowBack;     //창 배경애니.
    /// <summary>
    /// Element 0 is highlighted by OnTabCurMap and element 1 by OnTabWorldMap, so the array needs
    /// at least two entries.
    /// </summary>
    public CButtonControl[] m_Tab;      //1:지역지도, 2:세계지도.

    public UILabel m_PosText;           //지도위의 나의 좌표 텍스트.
    public UILabel m_CurMapName;        //지역 지도의 중앙 지역 이름.
    public UILabel m_MiniMapName;       //미니맵 지역 이름.
    public UILabel m_TopMapName;        //Map Info Text.
    public TweenAlpha m_TopMapNameTweenAlpha;
    public UILabel m_TopMapExplain;
    public TweenAlpha m_TopMapExplainTweenAlpha;

    public GameObject m_MapArea;        //지도 속의 일부 투명 빈공간. 시각효과 Trigger.
    public UIReuseGrid m_GridListNPC;
    public UIReuseGrid m_GridListMonster;

    //미니맵 범위.
    public GameObject m_ShortLeftTop;
    /// <summary>
    /// These corner transforms are handed to Global.MiniMap in InitWindow. SetSimpleMap swaps the
    /// full-map pair for the simple-map pair and back again.
    /// </summary>
    public GameObject m_ShortRightBottom;
    public GameObject m_FullCurMapLeftTop;
    public GameObject m_FullCurMapRightBottom;

    public GameObject m_SimpleMap;
    public GameObject m_SimpleMapLeftTop;
    public GameObject m_SimpleMapRightBottom;

    /// <summary>
    /// OnTabCurMap and OnTabWorldMap read this to choose a branch. Each one only switches layers
    /// when the state is the other map.
    /// </summary>
    private EMAP_STATE m_eState;        //지역지도상태.

    /// <summary>
    /// LoadMapData appends to these lists and uses the current count as each new entry's Index.
    /// Only Close(true) empties them.
    /// </summary>
    private List<CMapInfoData> m_ListMapInfoDataNPC = new List<CMapInfoData>();
    private List<CMapInfoData> m_ListMapInfoDataMonster = new List<CMapInfoData>();

    /// <summary>
    /// Shared by Co_HeroPos and OnBtnMap. Each of them clears it before building a string.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Last hero position written to m_PosText, so the label is only rebuilt when the hero moves.
    /// </summary>
    Vector3 m_OldPos = new Vector3();

    /// <summary>
    /// The cell whose spawn points are being tracked. Close cancels it and sets it to null.
    /// </summary>
    CMapInfoCell m_SelectMapInfoCell;
    static MsgBoxEvent mw;
    #endregion

    /// <summary>
    /// Starts with the tab buttons, tracking area, backgrounds and local map name hidden and no tab
    /// highlighted. If a minimap exists, it gets this window's corner transforms and its viewport
    /// is recalculated from them.
    /// </summary>
    protected override void InitWindow()
    {        
        m_TabBtn.SetActive(false);
        m_MapArea.SetActive(false);
        m_MapBack.SetActive(false);
        m_WindowBack.SetActive(false);        
        m_CurMapName.gameObject.SetActive(false);

        for (int i = 0; i < m_Tab.Length; ++i)
        {
            m_Tab[i].SetHighlight(false);
        }        

        if(Global.MiniMap != null)
        {
            Global.MiniMap.m_ShortLeftTop = m_ShortLeftTop.transform;
            Global.MiniMap.m_ShortRightBottom = m_ShortRightBottom.transform;
            Global.MiniMap.m_FullCurMapLeftTop = m_FullCurMapLeftTop.transform;
            Global.MiniMap.m_FullCurMapRightBottom = m_FullCurMapRightBottom.transform;
            Global.MiniMap.m_MinimapViewPortSet.SetViewPort();
        }      
    }

    /// <summary>
    /// Both map layers start hidden, so the minimap view is what shows after the window starts.
    /// </summary>
    protected override void Start()
    {
        base.Start();  
        
        m_CurMap.SetActive(false);
        m_WorldMap.SetActive(false);
    }

    public EMAP_STATE MapState
    {
        get { return m_eState; }
    }

    /// <summary>
    /// When shown, the window starts in minimap form and the coordinate loop starts. When hidden,
    /// the loop stops, and a banner that is still visible is hidden at once with its pending
    /// fade-out cancelled. The coroutines are started and stopped by name, so these strings must
    /// match the method names exactly.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        if (bActive == true)
        {
            SetActiveMap(false);
            StartCoroutine("Co_HeroPos");
        }
        else
        {
            StopCoroutine("Co_HeroPos");

            if(m_TopMapName != null && m_TopMapName.gameObject.activeSelf)
            {
                StopCoroutine("Co_WaitingMapName");
                m_TopMapName.gameObject.SetActive(false);
                m_TopMapExplain.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator Co_HeroPos()
    {        
        // One instance is reused for every pass of the loop.
        WaitForEndOfFrame wfef = new WaitForEndOfFrame();

        while (true)
        {
            // Positions are compared exactly, so any movement at all refreshes the label.
            if(Global.HERO != null && m_OldPos != Global.HERO.Unit.ModelTransform.position)
            {
                m_OldPos = Global.HERO.Unit.ModelTransform.position;
                SB.Clear();
                // Shows the ground-plane x and z, rounded and padded to three digits. For example,
                // x = 12.6 and z = 305.2 give "013, 305".
                SB.AppendFormat("{0:000}, {1:000}", m_OldPos.x, m_OldPos.z);
                m_PosText.text = SB.ToString();                                                
            }

            yield return wfef;
        }        
    }

    /// <summary>
    /// Despite its name, this is true when either full map layer is visible, not the minimap.
    /// </summary>
    public bool IsActiveMiniMap()
    {
        if (m_WorldMap.activeSelf || m_CurMap.activeSelf)
            return true;

        return false;
    }

    /// <summary>
    /// 미니맵을 활성화 비활성화한다.
    /// </summary>
    /// <param name="bActive">활성화, 비활성화 여부</param>
    public void SetActiveMiniMap(bool bActive)
    {
        // Does the opposite of SetActiveMap: the close and tab buttons only appear while the
        // minimap is hidden.
        m_CloseButton.SetActive(!bActive);
        m_TabBtn.SetActive(!bActive);
        m_Minimap.SetActive(bActive);
    }

    /// <summary>
    /// 지도를 활성화, 비활성화한다.
    /// </summary>
    /// <param name="bActive">활성화, 비활성화 여부</param>
    public void SetActiveMap(bool bActive)
    {        
        m_CloseButton.SetActive(bActive);
        m_TabBtn.SetActive(bActive);
        m_Minimap.SetActive(!bActive);        

        // Setting the state to WorldMap first makes OnTabCurMap take its switching branch. That
        // branch shows the local map and its background and puts the minimap in FullCurMap mode.
        // If the state were left at CurMap, OnTabCurMap would do nothing.
        if (bActive == true)
        {
            m_eState = EMAP_STATE.WorldMap;
            OnTabCurMap();            
            m_WindowBack.SetActive(true);
            m_CurMapName.gameObject.SetActive(true);
        }
        else
        {
            m_CurMap.SetActive(false);
            m_WorldMap.SetActive(false);
            m_MapBack.SetActive(false);
            m_WindowBack.SetActive(false);
            m_CurMapName.gameObject.SetActive(false);

            // Hiding the map also leaves the simplified map and puts the full-map corners back on
            // the minimap.
            SetSimpleMap(false);
        }       
    }

    /// <summary>
    /// Whichever map is shown, the minimap's full-map corners are set to match it, so markers are
    /// placed inside the visible frame.
    /// </summary>
    public void SetSimpleMap(bool bActive)
    {
        m_Minimap.SetActive(!bActive);
        m_SimpleMap.gameObject.SetActive(bActive);

        if(bActive)
        {
            Global.MiniMap.m_FullCurMapLeftTop = m_SimpleMapLeftTop.transform;
            Global.MiniMap.m_FullCurMapRightBottom = m_SimpleMapRightBottom.transform;
        }
        else
        {
            Global.MiniMap.m_FullCurMapLeftTop = m_FullCurMapLeftTop.transform;
            Global.MiniMap.m_FullCurMapRightBottom = m_FullCurMapRightBottom.transform;
        }
    }

    /// <summary>
    /// Returns the minimap to Short mode and removes its tracking markers before dropping the
    /// simplified map.
    /// </summary>
    public void OnCloseSimpleMap()
    {
        Global.MiniMap.ChangeMode(EMinimpMode.Short);
        Global.MiniMap.RemoveLoactionTracking();
        SetSimpleMap(false);
    }

    /// <summary>
    /// 지역지도입니다.
    /// </summary>
    public void OnTabCurMap()
    {
        m_Tab[0].SetHighlight(true);
        m_Tab[1].SetHighlight(false);
        switch(m_eState)
        {            
            // The local map is already showing, so only the tab highlight changes.
            case EMAP_STATE.CurMap:
                break;
            case EMAP_STATE.WorldMap:
                m_eState = EMAP_STATE.CurMap;
                m_WorldMap.SetActive(false);
                m_CurMap.SetActive(true);
                m_MapBack.SetActive(true);                
                Global.MiniMap.ChangeMode(EMinimpMode.FullCurMap);                                
                break;
            // Any state other than the two maps is reported as an error and left unchanged.
            default:
                Debug.LogError("Out of Range");
                break;
        }        
    }

    /// <summary>
    /// 세계지도입니다.
    /// </summary>
    public void OnTabWorldMap()
    {
        m_Tab[0].SetHighlight(false);
        m_Tab[1].SetHighlight(true);
        switch (m_eState)
        {            
            // Hides the local map and its background and puts the minimap in FullWorldMap mode.
            case EMAP_STATE.CurMap:
                m_eState = EMAP_STATE.WorldMap;
                m_WorldMap.SetActive(true);
                m_CurMap.SetActive(false);
                m_MapBack.SetActive(false);                
                Global.MiniMap.ChangeMode(EMinimpMode.FullWorldMap);
                break;
            case EMAP_STATE.WorldMap:                
                break;
            default:
                Debug.LogError("Out of Range");
                break;
        }
    }

    public void OnBtnClose()
    {
        SetActiveWindow(false);
    }

    /// <summary>
    /// Takes one of three paths. Inside a dungeon outside PvP, a stunned hero only gets a notice;
    /// otherwise a yes/no box appears, and yes leaves the dungeon through IndunLogout. In PvP, the
    /// simplified map opens. Everywhere else, the full local map opens.
    /// </summary>
    public void OnBtnOpenMap()
    {
        if (Global.InDungeonMgr.IsInDun && !Global.PvpMgr.IsPvp)
        {
            if (Global.HERO != null && Global.HERO.ObjectState.IsStun)
            {
                string ErrMsg = Global.DataMgr.GetInterFaceText(197);
                Global.NoticeMgr.AddPopUpNotice(ErrMsg);
                return;
            }

            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(165), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
            {
                if (bResult)
                    Global.InDungeonMgr.IndunLogout();

            });
        }
        else
        {
            if (Global.PvpMgr.IsPvp)
            {
                SetSimpleMap(true);
                Global.MiniMap.ChangeMode(EMinimpMode.SimpleCurMap);
                Global.MiniMap.RemoveLoactionTracking();
            }
            else
            {
                // SetActiveMap(true) has already set FullCurMap through OnTabCurMap, and the next
                // line sets it again. The window is then pushed onto the display stack, the grids
                // are filled and the system window is hidden.
                SetActiveMap(true);
                Global.MiniMap.ChangeMode(EMinimpMode.FullCurMap);
                Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.MapWindow, null);
                Global.MiniMap.RemoveLoactionTracking();
                LoadMapData(Global.MiniMap.m_MapIdx);
                Global.WindowMgr.HideSystemWindow(this);
            }
        }
    }

    /// <summary>
    /// Closes without clearing the lists and brings back the guide window if guide data exists.
    /// Unlike OnBtnCloseMap, it does not pop the display stack.
    /// </summary>
    public override void AndroidBackBtn()
    {
        Close(false);
        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, false);
        }   
    }

    public void OnBtnCloseMap()
    {
        Close(false);
        //마지막 윈도우 닫을 때 혹시 퀘스트가이드가 있다면 켜지도록
        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, false);
        }   

        Global.WindowMgr.PopDisplayStack(false); //클릭해서 닫을 때
    }

    /// <summary>
    /// Checks run in this order: dungeon, stun, same field, death, then the field's level range.
    /// Any failed check returns before a message box is made.
    /// </summary>
    public void OnBtnMap(CButtonControl ButtonControl)
    {
        if (Global.InDungeonMgr.IsInDun)
        {
            string msg = Global.DataMgr.GetInterFaceText(167);
            Global.NoticeMgr.AddPopUpNotice(msg);
            return;
        }

        if (Global.HERO != null && Global.HERO.ObjectState.IsStun)
        {
            string ErrMsg = Global.DataMgr.GetInterFaceText(197);
            Global.NoticeMgr.AddPopUpNotice(ErrMsg);
            return;
        }

        // The button stores an offset that becomes a field id by adding 1000. For example, 5 gives
        // field 1005.
        int MapIdx = (int)ButtonControl.m_InspectorTempData;
        MapIdx += 1000;

        //자기가 있는 곳과 동일한 곳은 이동되지 않도록
        if (Global.SceneMgr.CurrentFieldID == MapIdx)
        {
            return;
        }

        //죽은 상태에서는 월드맵 이동 불가능
        if( Global.HERO.ObjectState.IsDie)
        {
            return;
        }

        string FieldName = string.Empty;

        // If the field has no definition, the level checks are skipped and FieldName stays empty.
        SFieldDEF? def = Global.DataMgr.GetFieldDef((ushort)MapIdx);
        if (def != null)
        {
            // A LevMin of 0 means there is no lower bound. For example, with LevMin 30, a level 25
            // hero gets notice 365 filled with 30.
            if (def.Value.LevMin != 0)
            {
                if ( Global.HERO.ObjectInfo.m_Lev < def.Value.LevMin)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format( Global.DataMgr.GetInterFaceText(365),def.Value.LevMin));
                    return;
                }
            }
            // A LevMax of 0 means there is no upper bound. A hero above the bound is also stopped
            // in place.
            if (def.Value.LevMax != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev > def.Value.LevMax)
                {
                    Global.HERO.MoveStop();
                    Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(366), def.Value.LevMax));
                    return;
                }
            }
            FieldName = string.Format(Global.DataMgr.GetInterFaceText(2000), Global.DataMgr.GetNameText(def.Value.NameId));
        }

        // The cost of a map move. With no entry, the code uses money as the currency and 0 as the
        // price.
        SPointUse? PointUseData = Global.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_TYPE_MOVEMAP);
        // VIP heroes get a plain yes/no confirmation and are not charged. Yes stops auto hunting,
        // sends the move request and closes the window.
        if (Global.VipMgr.IsVip())
        {
            SB.Clear();
			SB.Append(Global.DataMgr.GetInterFaceText(450));
			SB.AppendLine();
            // "[-]" is NGUI's colour-reset tag, so the field name does not inherit a colour set in
            // the text before it.
            SB.Append("[-]");
			SB.Append(FieldName);
			Global.WindowMgr.CreateMsgBox(SB.ToString(), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
			{
				if (bResult)
				{
					Global.WindowMgr.WaitingWindow.Play(false, true);
					if (Global.HERO.ObjectState.IsAutoHunting)
					{
						Global.HERO.AutoManager.StopAutoHunting();
					}
					Global.NetworkMgr.ReqMoveWorldMap( (ushort)MapIdx );
					Close(false);
				}

			});
        }
		else
        {
            // Non-VIP heroes get three buttons. LEFT pays to teleport and RIGHT walks there with
            // auto-move. No other result is handled. The price type and amount are passed to the
            // box for display.
            Global.WindowMgr.CreateMsgBox3Btn(FieldName, Global.DataMgr.GetInterFaceText(2002), Global.DataMgr.GetInterFaceText(2001), Global.DataMgr.GetInterFaceText(2003), true, false, true
                , (PointUseData == null) ? EPOINT_TYPE.POINT_TYPE_MONEY : (EPOINT_TYPE)PointUseData.Value.PointType
                , (PointUseData == null) ? 0 : PointUseData.Value.PointBalance
                , this, delegate(CMsgBox3Btn.EResult Result)
            {
                switch (Result)
                {
                    case CMsgBox3Btn.EResult.LEFT:

                        //자동 이동중 이였으면 초기화.
                        if (Global.HERO.ObjectState.IsAutoHunting)
                            Global.HERO.AutoManager.StopAutoHunting();

                        long Money = (PointUseData == null) ? 0 : PointUseData.Value.PointBalance;
                        EPOINT_TYPE PointType = (PointUseData == null) ? EPOINT_TYPE.POINT_TYPE_MONEY : (EPOINT_TYPE)PointUseData.Value.PointType;
                        // The funds check happens before the second confirmation. For example, a
                        // cost of 500 against a balance of 300 shows the not-enough-points error
                        // and stops.
                        if (Money > Global.HERO.Money.GetCurrency(PointType))
                        {
                            string ErrorMsg = Global.DataMgr.GetErrorText((short)EERROR_CODE.NOTENOUGH_POINT);
                            Global.NoticeMgr.AddPopUpNotice(ErrorMsg);
                            return;
                        }

                        // A second box shows the cost. Only its yes sends the move request.
                        Global.WindowMgr.CreateMsgBoxPoint
                            (string.Empty, string.Format(Global.DataMgr.GetInterFaceText(2600), Money), PointType, Money, this, delegate(bool bResult)
                        {
                            if (bResult)
                            {
                                Global.WindowMgr.WaitingWindow.Play(false, true);
                                Global.NetworkMgr.ReqMoveWorldMap((ushort)MapIdx);
                                Close(false);
                                //마지막에 퀘스트가이드가 있다면 켜지도록
                                if (Global.GameMgr.m_GuideData != null)
                                {
                                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, false);
                                }
                            }

                        });

                        break;
                    case CMsgBox3Btn.EResult.RIGHT:
                        {
                            //자동 이동중 이였으면 초기화.
                            if (Global.HERO.ObjectState.IsAutoHunting)
                                Global.HERO.AutoManager.StopAutoHunting();

                            // The walking path sends no move request to the server; the hero's
                            // AutoManager is given the field id instead.
                            Global.HERO.AutoManager.MoveToField((ushort)MapIdx, null);

                            Close(false);
							//마지막에 퀘스트가이드가 있다면 켜지도록
							if( Global.GameMgr.m_GuideData != null)
							{
								Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow,false);
							}							
                        }
                        break;
                }
            });
        }        
    }

    /// <summary>
    /// CloseBox runs first so that no message box outlives the window. If the tracking area is
    /// open, the selection, the area and every grid cell are cancelled and the local map is shown
    /// again. After that the map is hidden and the minimap goes back to Short mode with no markers.
    /// With clearData, both lists and both grids are also emptied.
    /// </summary>
    public void Close(bool clearData)
    {
        CloseBox();

        if(m_MapArea.activeSelf)
        {
            if(m_SelectMapInfoCell)
            {
                m_SelectMapInfoCell.OnBtnCancel();
                m_SelectMapInfoCell = null;
            }

            m_MapArea.SetActive(false);
            if(m_CurMap.activeSelf == false)
                m_CurMap.SetActive(true);

            m_GridListMonster.SendMessageFromCellList("OnBtnCancel");
            m_GridListNPC.SendMessageFromCellList("OnBtnCancel");
        }

        SetActiveMap(false);
        Global.MiniMap.ChangeMode(EMinimpMode.Short);
        Global.MiniMap.RemoveLoactionTracking();

        if (clearData)
        {
            m_ListMapInfoDataMonster.Clear();
            m_ListMapInfoDataNPC.Clear();
            m_GridListNPC.ClearItem(false);
            m_GridListMonster.ClearItem(false);
        }
    }

    #region 지도 관련.
    private Vector3 ConvertMapPos2D(Vector3 mousePos)
    {        
        float DrawCallAdjustment = Global.WindowMgr.Win_Root.m_UiRoot.pixelSizeAdjustment;
        Debug.Log(DrawCallAdjustment);

        float hscreenWidth = Screen.width;
        hscreenWidth *= 0.5f;

        float hscreenHeight = Screen.height;
        hscreenHeight *= 0.5f;

        Vector3 MapPos;
        MapPos.x = mousePos.x - hscreenWidth;
        MapPos.y = mousePos.y - hscreenHeight;
        MapPos.z = 0.0f;

        MapPos.x *= DrawCallAdjustment;
        MapPos.y *= DrawCallAdjustment;

        return MapPos;
    }

    public void OnMapAreaClick()
    {

    }

    /// <summary>
    /// Both grids are cleared and rebuilt with one entry per monster id and NPC id held in
    /// Global.DataMgr. Every cell is then cancelled so that none starts out selected.
    /// </summary>
    public void LoadMapData(int MapIdx)
    {
        m_GridListMonster.ClearItem(false);
        m_GridListNPC.ClearItem(false);

        m_CurMap.SetActive(true);

        // Regen data is only calculated when both sets are empty. ClearCalcRegenData runs after
        // the sets have been read.
        if( Global.DataMgr.hashSetMon.Count == 0
            && Global.DataMgr.hashSetNPC.Count == 0)
        {
            Global.DataMgr.CalcRegenData();
        }

        m_GridListMonster.InitData(null);
        HashSet<ushort>.Enumerator iter_mob = Global.DataMgr.hashSetMon.GetEnumerator();
        while(iter_mob.MoveNext())
        {
            CMapInfoData tmp_MapInfoData = new CMapInfoData();
            // Index is the list count before Add. For example, the first monster added to an empty
            // list gets 0.
            tmp_MapInfoData.Index = m_ListMapInfoDataMonster.Count;
            tmp_MapInfoData.m_ObjectType = (ushort)EOBJECT_TYPE.OBJECT_MONSTER;
            tmp_MapInfoData.m_ObjectId = iter_mob.Current;
            m_ListMapInfoDataMonster.Add(tmp_MapInfoData);

            m_GridListMonster.AddItem(tmp_MapInfoData, false);    
        }
        m_GridListMonster.UpdateAllCellData();

        m_GridListNPC.InitData(null);
        HashSet<ushort>.Enumerator iter_npc = Global.DataMgr.hashSetNPC.GetEnumerator();
        while(iter_npc.MoveNext())
        {
            CMapInfoData tmp_MapInfoData = new CMapInfoData();
            tmp_MapInfoData.Index = m_ListMapInfoDataNPC.Count;
            tmp_MapInfoData.m_ObjectType = (ushort)EOBJECT_TYPE.OBJECT_NPC;
            tmp_MapInfoData.m_ObjectId = iter_npc.Current;
            m_ListMapInfoDataNPC.Add(tmp_MapInfoData);

            m_GridListNPC.AddItem(tmp_MapInfoData, false);
        }
        m_GridListNPC.UpdateAllCellData();

        m_GridListMonster.SendMessageFromCellList("OnBtnCancel");
        m_GridListNPC.SendMessageFromCellList("OnBtnCancel");

        Global.DataMgr.ClearCalcRegenData();
    }

    public CMapInfoCell SelectMapInfoCell
    {
        get { return m_SelectMapInfoCell; }
        // Assigning null also hides the tracking area.
        set
        {
            m_SelectMapInfoCell = value;
            if (m_SelectMapInfoCell == null)
                m_MapArea.SetActive(false);
            
        }
    }

    /// <summary>
    /// Every grid cell is cancelled before the new cell is recorded. The old markers are removed,
    /// mouse updates start and the object is selected on the minimap. Then every regen entry whose
    /// type and id both match is added as a marker. For example, a monster placed at three regen
    /// points gets three markers.
    /// </summary>
    public void LoadLocationTracking(CMapInfoCell cell, ushort ObjectType, ushort ObjectId)
    {
        if (!m_MapArea.activeSelf)
            m_MapArea.SetActive(true);

        m_GridListMonster.SendMessageFromCellList("OnBtnCancel");
        m_GridListNPC.SendMessageFromCellList("OnBtnCancel");

        m_SelectMapInfoCell = cell;

        Global.MiniMap.RemoveLoactionTracking();
        Global.MiniMap.StartUpdateMousePos();
        Global.MiniMap.SetSelectObject(ObjectType, ObjectId);

        // Every key's list is scanned; entries are matched only on object type and id, not on the
        // key.
        foreach (KeyValuePair<ushort, List<SRegenDataDEF>> item in Global.DataMgr.GetRegenDataDef().dic)
        {
            for(int i = 0; i < item.Value.Count; ++i)
            {
                SRegenDataDEF tmp_sRegenDataDEF = item.Value[i];
                if( tmp_sRegenDataDEF.ObjectType == ObjectType
                    && tmp_sRegenDataDEF.ObjectId == ObjectId)
                {
                    Global.MiniMap.AddLoactionTracking(ObjectType, tmp_sRegenDataDEF.RegenId, tmp_sRegenDataDEF.PosX, tmp_sRegenDataDEF.PosZ);
                }
            }
        }        
    }
    #endregion
    #region 자동이동 관련.
    /// <summary>
    /// (스테이지)입장시 호출됩니다.
    /// </summary>
    /// <param name="FieldID">맵ID</param>
    public void EnterMap(ushort FieldID)
    {
        SFieldDEF? def = Global.DataMgr.GetFieldDef(FieldID);
        if (def != null)
        {
            string Name = Global.DataMgr.GetNameText(def.Value.NameId);
            m_CurMapName.text = Name;
            m_TopMapName.text = Name;
            m_MiniMapName.text = Name;

            if( (EFIELD_TYPE)def.Value.Type != EFIELD_TYPE.NO_TGIANGLE)
            {
                m_TopMapName.gameObject.SetActive(true);
                // Clear runs before Add so that the tween calls back only once. Co_WaitingMapName
                // later swaps this callback for EnterMapFadeOut.
                m_TopMapNameTweenAlpha.onFinished.Clear();
                m_TopMapNameTweenAlpha.onFinished.Add(new EventDelegate(this, "EnterMapFadeIn"));
                m_TopMapNameTweenAlpha.PlayForward();

                //Pvp 지역
                if((byte)def.Value.PvpType != 0)
                {
                    m_TopMapExplain.text = Global.DataMgr.GetInterFaceText(367);
                    m_TopMapExplain.gameObject.SetActive(true);
                    m_TopMapExplainTweenAlpha.PlayForward();
                }                
            }
        }        
    }

    //입장시 Fade In 이벤트.
    public void EnterMapFadeIn()
    {
        // Stopping before starting restarts the wait, so a second field entry gets a full two
        // seconds again.
        StopCoroutine("Co_WaitingMapName");
        StartCoroutine("Co_WaitingMapName");
    }

    //입장시 Fade Out 이벤트.
    public void EnterMapFadeOut()
    {
        m_TopMapName.gameObject.SetActive(false);
        m_TopMapExplain.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// After two seconds, the name tween's finish callback becomes EnterMapFadeOut and both tweens
    /// play in reverse. The labels are hidden when the name tween finishes its reverse play.
    /// </summary>
    IEnumerator Co_WaitingMapName()
    {
        yield return new WaitForSeconds(2.0f);//기다렸다가
        m_TopMapNameTweenAlpha.onFinished.Clear();
        m_TopMapNameTweenAlpha.onFinished.Add(new EventDelegate(this, "EnterMapFadeOut"));
        m_TopMapNameTweenAlpha.PlayReverse();
        m_TopMapExplainTweenAlpha.PlayReverse();
    }

    #endregion
}
