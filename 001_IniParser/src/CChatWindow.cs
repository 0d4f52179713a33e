using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CChatWindow : CWindow
{
    /// <summary>
    /// OnChatBtn cycles through these by incrementing the value, so SMALL, MIDDLE and BIG must stay
    /// consecutive in that order. MIDDLE_WHISPER is only a layout variant of MIDDLE, used when the
    /// whisper name field is visible.
    /// </summary>
    public enum EWIN_TYPE
    {
        SMALL = 0,
        MIDDLE,
        BIG,
        MIDDLE_WHISPER,
    }
    EWIN_TYPE m_Type = EWIN_TYPE.SMALL;
    public EWIN_TYPE WinType { get { return m_Type; } }

    [HideInInspector] public Font m_ChatCutFont;                                      //채팅 내용 자를때 필요한 폰트

    public GameObject m_Small;                                                                  //작은 채팅 창
    
    public UIPanel m_SmallChat;                                                                 //작은 채팅 창의 뎁스를 제어하기 위해 넣음
    public GameObject m_SmallScroll;                                                            //작은 채팅 창의 슬라이드 바
    public UIPanel m_SmallScrollView;                                                           //작은 채팅 창의 슬라이드 바에 딸린 클립 핸들
    public UIReuseGrid m_SmallChatGrid;                                                         //작은 채팅 창의 채팅 내용을 표시
    public UIReuseScrollView m_SmallReuseScrollView;                                            //작은 채팅 창의 슬라이드 바
    public TweenHeight m_SmallBackTween;                                                        //작은 채팅 창의 크기를 ChatBtn이 클릭 됐을때 변경하는 Tween
    public GameObject m_SmallInputObject;                                                       //작은 채팅 창의 InputObject
    public UIInput m_SmallChatInput;                                                            //작은 채팅 창의 Non-Whisper Input
    public UILabel m_SmallInputModeLabel;                                                       //작은 채팅 창의 InputModeLabel
    public UIInput m_SmallWhisperInput;                                                         //작은 채팅 창의 Whisper Input
    public GameObject m_SmallBtn;                                                               //작은 채팅 창의 버튼 (커지면 보이고 작아지면 뺀다)

    int m_DefultDepth;

    public GameObject m_Big;                                                                    //큰 채팅 창
    public UIInput m_BigChatInput;                                                              //큰 채팅 창의 Non-Whisper Input
    public UIReuseGrid m_BigChatGrid;                                                           //큰 채팅 창의 채팅 내용을 표시
    public UIReuseScrollView m_BigReuseScrollView;                                              //큰 채팅 창의 슬라이드 바 
    public UIToggle[] m_Toggle;                                                                 //큰 채팅 창의 Tab들
    public UILabel m_BigInputModeLabel;                                                         //큰 채팅 창의 InputModeLabel
    public UIInput m_BigWhisperInput;                                                           //큰 채팅 창의 Whisper Input

    public GameObject m_DefultPos;                                                              //작은 채팅 창 기본 좌표
    public GameObject m_HeroMenuPos;                                                            //메뉴 열었을때 채팅 좌표

    public GameObject m_SmallNew;                                                               //작은 채팅창 새로운 채팅이 있을때 보여주는 오브젝트
    public GameObject m_BigNew;                                                                 //큰 채팅창 새로운 채팅이 있을때 보여주는 오브젝트

    /// <summary>
    /// This cap counts grid cells, not messages. A message wrapped into three lines uses three of
    /// the 100 slots.
    /// </summary>
    private int m_ChatCount = 100;                                                              //최대 채팅 수
    /// <summary>
    /// When true, new lines snap the scroll bar to the bottom. When false, the reader has scrolled
    /// up, so new lines raise the "new" marker instead.
    /// </summary>
    private bool m_bScroll = true;                                                              //스크롤 여부
    /// <summary>
    /// When true, system lines are shown in the small window. When false, AddText leaves them out
    /// of the small grid only.
    /// </summary>
    private bool m_SmallFilter = true;                                                          //시스템 메세지 필터링 여부

    /// <summary>
    /// This is the line count from which the small grid is treated as full enough to scroll.
    /// SetSmall and SetMiddle reset it from EScrollCount.
    /// </summary>
    private int m_SmallScrollCount = 3;                                                         //작은 채팅창 스크롤 천이 숫자
    private int m_BigScrollCount = 7;                                                           //큰 채팅창 스크롤 천이 숫자

    /// <summary>
    /// This builder is shared by SetChatText, which clears it on every call, so its result must be
    /// copied out with ToString before the next call.
    /// </summary>
    protected System.Text.StringBuilder SB = new System.Text.StringBuilder();

    private bool m_bTeamMode = false;                                                           //팀 채팅 모드 사용 유무

    private CChatMsgData m_SelectData;                                                          //선택된 채팅 카드

    private bool m_WinInit = false;                                                             //채팅 창의 초기 위치 설정을 해주기 위해 사용

    /// <summary>
    /// Each value is used as an index into m_Toggle, so the tab toggles must be ordered in the
    /// inspector exactly like this enum. NONE has no toggle.
    /// </summary>
    public enum ETab
    {
        ALL = 0,
        WORLD,
        GUILD,
        PARTY,
        WHISPER,
        SYSTEM,
        TEAM,

        NONE,
    }
    /// <summary>
    /// NONE until a tab is picked, and IsMode returns false for NONE, so the big grid takes no live
    /// lines until then.
    /// </summary>
    ETab m_BigTab = ETab.NONE;
    public enum EINPUT
    {
        WORLD = 0,
        GUILD = 1,
        PARTY = 2,
        TEAM = 3,
        WHISPER,
    }
    /// <summary>
    /// Starts as WORLD, the zero value.
    /// </summary>
    EINPUT m_InputMode;

    /// <summary>
    /// These are the line counts from which each layout's grid scrolls. SMALL and BIG match the
    /// initial values of m_SmallScrollCount and m_BigScrollCount.
    /// </summary>
    private enum EScrollCount
    {
        SMALL = 3,
        MIDDLE = 13,
        BIG = 7,
    }
    
    //초기화
    protected override void InitWindow()
    {
        // Starts in the small layout with both grids empty. Whisper fields show the placeholder
        // text 3050, which ReqChat treats as "no target".
        m_Small.SetActive(true);
        m_Big.SetActive(false);
        
        m_BigChatGrid.InitData(null);
        m_SmallChatGrid.InitData(null);
        if (m_SmallChat != null)
        {
            // The inspector depth is saved so SetSmallChatDefultDepth can restore it after a
            // temporary change.
            m_DefultDepth = m_SmallChat.depth;
        }

        m_BigWhisperInput.gameObject.SetActive(false);
        m_BigWhisperInput.value = Global.DataMgr.GetInterFaceText(3050);           //귓속말 받을사람
        m_SmallWhisperInput.value = Global.DataMgr.GetInterFaceText(3050);         //귓속말 받을사람
        m_BigInputModeLabel.text = Global.DataMgr.GetInterFaceText(3001);          //전체 채팅
        m_SmallNew.SetActive(false);
        m_BigNew.SetActive(false);

        // The team tab stays hidden until SetTeamMode(true).
        if(m_Toggle[(int)ETab.TEAM] != null)
        {
            m_Toggle[(int)ETab.TEAM].gameObject.SetActive(false);
        }

        // Lets the first activation after init run Coroutine_Init once to place the small window.
        m_WinInit = true;
    }

    //선택된 채팅 카드는 지우는 함수
    private void SelectClear()
    {
        m_SelectData = null;
    }

    //작은 채팅 창의 채팅 내용을 모두 지우는 함수
    public void SmallGridClear()
    {
        m_SmallChatGrid.ClearItem(true);
    }

    //입력칸 선택해제
    public void InputClear()
    {
        if (m_SmallChatInput.isSelected)
        {
            // Deselecting every input closes any text entry left open before the window is shown
            // again.
            m_SmallChatInput.OnSelect(false);
        }
        if (m_SmallWhisperInput.isSelected)
        {
            m_SmallWhisperInput.OnSelect(false);
        }
        if (m_BigChatInput.isSelected)
        {
            m_BigChatInput.OnSelect(false);
        }
        if (m_BigWhisperInput.isSelected)
        {
            m_BigWhisperInput.OnSelect(false);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        //Keyboard 우선 종료
        AndroidKeyboardManager.Close();

        //활성될때 들어갈부분
        if (bActive == true)
        {
            //입력칸에 입력 제거
            InputClear();
            //입력칸 변경
            SetInputMode(m_InputMode);
            //채팅 창이 활성화될때만 작동해야한다.
            if (m_WinInit)
            {
                StartCoroutine("Coroutine_Init");
            }

            if (Global.GameMgr.m_GuideData != null)
            {
                // While guide data exists, the big layout is not left showing on activation.
                if (m_Type == CChatWindow.EWIN_TYPE.BIG)
                {
                    Global.WindowMgr.HideWindow(EWINDOW_ID.ChatWindow);
                }
            }
        }
        else if (bActive == false)
        {
            // The big grid is rebuilt from ChatMgr lists by SetBigMode, so it is emptied on hide.
            // The small grid keeps its lines.
            m_BigChatGrid.ClearItem(false);
        }
    }
    
    //채팅 초기화
    IEnumerator Coroutine_Init()
    {
        // The half second wait lets the layout settle before the default position is applied. The
        // flag is cleared afterwards, so this runs only once.
        yield return new WaitForSeconds(0.5f);
        m_Small.transform.position = m_DefultPos.transform.position;
        m_WinInit = false;
    }

    //귓속말 앞의 단어는 잘라내는 함수
    private string CutWhisper(string Text, out string Name)
    {
        int size = Text.IndexOf(' ');
        Name = Text.Substring(0, size);
        Text = Text.Remove(0, size);
        return Text;
    }

    //채팅 카드의 이름을 만드는 함수
    private string SetChatText(string Name, ulong Idx, string Text, ECHAT_TYPE ChatType)
    {
        SB.Clear();

        //ECHAT_TYPE에 따른 기본 이름 추가 (전체, 공지의 경우 handler에서 처리한다.)
        uint MsgID = 0;
        switch (ChatType)
        {
            case ECHAT_TYPE.ECHAT_TYPE_SYSTEM:
                MsgID = 3005;
                break;
            case ECHAT_TYPE.ECHAT_TYPE_WORLD:
                MsgID = 3001;
                break;
            case ECHAT_TYPE.CHAT_WORLD_PARTY_RECRUIT:
                MsgID = 3006;
                break;
            case ECHAT_TYPE.ECHAT_TYPE_GUILD:
                MsgID = 3002;
                break;
            case ECHAT_TYPE.ECHAT_TYPE_PARTY:
                MsgID = 3003;
                break;
            case ECHAT_TYPE.ECHAT_TYPE_TEAM:
                MsgID = 3009;
                break;
            case ECHAT_TYPE.ECHAT_TYPE_WHISPER:
                MsgID = 3004;
                break;
        }

        if (string.IsNullOrEmpty(Name) == false)
        {
            if (ChatType == ECHAT_TYPE.ECHAT_TYPE_WHISPER)
            {
                //귓속말의 경우 해당 idx가 자신의 idx이면 받은 메세지로 처리한다.
                //어차피 자신의 Name으로는 귓속말을 보낼수 없기때문이다.
                if (Idx == Global.HERO.ObjectIdentity.m_Idx)
                {
                    //귓속말 앞의 단어는 잘라낸다.
                    string WhisperName;
                    string WhisperMsg = CutWhisper(Text, out WhisperName);
                    SB.AppendFormat("[{0}] [{1}] {2}", Global.DataMgr.GetInterFaceText(3010), WhisperName, WhisperMsg);
                }
                else
                {
                    SB.AppendFormat("[{0}] [{1}] {2}", Global.DataMgr.GetInterFaceText(3011), Name, Text);
                }
            }
            else
            {
                SB.AppendFormat("[{0}] [{1}] {2}", Global.DataMgr.GetInterFaceText(MsgID), Name, Text);
            }
        }
        else
        {
            SB.AppendFormat("[{0}] {1}", Global.DataMgr.GetInterFaceText(MsgID), Text);
        }

        return SB.ToString();
    }

    //채팅 문장을 폰트 설정에 맞춰 자르고 배열에 담아줌
    private CChatMsgData[] CutChatText(SChatData ChatData, int CutWidth)
    {
        string Text = SetChatText(ChatData.SendInfo.szName, ChatData.SendInfo.Idx, ChatData.ChatMsg, ChatData.ChatType);
        string Munch = null;
        bool bSpecial = false;
        // System lines use the CutStringRevisebyWidth overload with an extra out string. That
        // string is put at the front of the next cell before the next cut.
        if (ChatData.ChatType == ECHAT_TYPE.ECHAT_TYPE_SYSTEM)
        {
            bSpecial = true;
        }

        int CutCount = 0;
        List<string> CellTextList = new List<string>();
        while (string.IsNullOrEmpty(Text) == false)
        {
            System.Text.StringBuilder CellText = new System.Text.StringBuilder();
            if (string.IsNullOrEmpty(Munch) == false)
            {
                CellText.Append(Munch);
                Munch = null;
            }
            
            if (bSpecial == false)
            {
                CutCount = GlobalUtill.CutStringRevisebyWidth(Text, CutWidth, m_ChatCutFont, 22);
            }
            else
            {
                CutCount = GlobalUtill.CutStringRevisebyWidth(Text, CutWidth, out Munch, m_ChatCutFont, 22);
            }
            CellText.Append(Text.Substring(0, CutCount));
            CellTextList.Add(CellText.ToString());
            // The loop ends only when Text is empty, so each cut must consume at least one
            // character.
            Text = Text.Substring(CutCount, Text.Length - CutCount);
        }

        //잘라낸 카드를 정해진 배열에 정리
        if (CellTextList.Count != 0)
        {
            CChatMsgData[] CellData = new CChatMsgData[CellTextList.Count];

            for (int i = 0; i < CellTextList.Count; ++i)
			{
                CChatMsgData NewData = new CChatMsgData();
                NewData.m_ChatData = ChatData;
                NewData.m_bSelectCell = false;
                NewData.m_CellText = CellTextList[i];
                // Counts the cells left after this one. For a message in 3 cells this gives 2, 1,
                // 0, so index + m_CellEndNo is always the message's last cell, which OnCellClick
                // relies on.
                NewData.m_CellEndNo = CellTextList.Count - 1 - i;
                if (i == 0)
                {
                    NewData.m_bCellStart = true;
                }
                else
                {
                    NewData.m_bCellStart = false;
                }
                CellData[i] = NewData;
            }

            return CellData;
        }
        return null;
    }

    //현재 활성화된 채팅 모드에 해당 카드가 들어가는지 판단하는 함수
    private bool IsMode(ECHAT_TYPE Type)
    {
        switch(m_BigTab)
        {
            case ETab.ALL:
                return true;
            case ETab.WORLD:
                if(Type == ECHAT_TYPE.ECHAT_TYPE_WORLD)
                {
                    return true;
                }
                return false;
            case ETab.GUILD:
                if (Type == ECHAT_TYPE.ECHAT_TYPE_GUILD)
                {
                    return true;
                }
                return false;
            case ETab.PARTY:
                if (Type == ECHAT_TYPE.ECHAT_TYPE_PARTY)
                {
                    return true;
                }
                return false;
            case ETab.WHISPER:
                if (Type == ECHAT_TYPE.ECHAT_TYPE_WHISPER)
                {
                    return true;
                }
                return false;
            case ETab.SYSTEM:
                if (Type == ECHAT_TYPE.ECHAT_TYPE_SYSTEM || Type == ECHAT_TYPE.ECHAT_TYPE_NOTICE)
                {
                    return true;
                }
                return false;
            case ETab.TEAM:
                if (Type == ECHAT_TYPE.ECHAT_TYPE_TEAM)
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    //채팅 카드 추가
    public void AddText(ref SChatData ChatData)
    {
        //작은 창에 카드 추가
        CChatMsgData[] CellText = CutChatText(ChatData, 420);
        if (CellText != null)
        {
            for (int i = 0; i < CellText.Length; ++i)
            {
                //작은 창에서 채팅 필터가 설정되어 있을때 시스템 메세지은 빼고보여준다.
                if (m_SmallFilter == false && CellText[i].m_ChatData.ChatType == ECHAT_TYPE.ECHAT_TYPE_SYSTEM)
                {
                    continue;
                }
                AddChatGrid(CellText[i], m_SmallChatGrid, m_SmallReuseScrollView, m_SmallScrollCount);
            }
            // Scroll and "new" marker state is updated once per message, after all of its cells
            // are added.
            SetUpdateDragAmount(m_SmallChatGrid, m_SmallReuseScrollView, m_SmallScrollCount);
        }

        //큰 창에 카드 추가
        if (IsMode(ChatData.ChatType))
        {
            CChatMsgData[] BigCellText = CutChatText(ChatData, 840);
            if (BigCellText != null)
            {
                for (int i = 0; i < BigCellText.Length; ++i)
                {
                    AddChatGrid(BigCellText[i], m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
                }
                SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
            }
        }
    }

    //카드 추가시 최대치를 확인하고 넘으면 가장 오래된 채팅 카드를 지우고 추가
    private void AddChatGrid(CChatMsgData Data, UIReuseGrid Grid, UIReuseScrollView ReuseScrollView, int ScrollCount)
    {
        if (Grid.MaxCellData >= m_ChatCount)
        {
            CChatMsgData OldCell = Grid.GetCellData(0) as CChatMsgData;
            Grid.RemoveItem(OldCell, false);
        }
        Grid.AddItem(Data, false);
    }

    //채팅 창이 꽉찼을때 NewMsg 표시가 나온다.
    private void SetUpdateDragAmount(UIReuseGrid Grid, UIReuseScrollView ReuseScrollView, int ScrollCount)
    {
        Grid.UpdateAllCellData();
        if (ScrollCount <= Grid.MaxCellData)
        {
            if (m_bScroll == true)
            {
                ReuseScrollView.verticalScrollBar.value = 1.0f;
            }
            else
            {
                //활성화된게 큰 채팅 창
                if (m_Type == EWIN_TYPE.BIG)
                {
                    if (m_SmallNew.gameObject.activeSelf == true)
                    {
                        m_SmallNew.SetActive(false);
                    }
                    if (m_BigNew.gameObject.activeSelf == false)
                    {
                        m_BigNew.SetActive(true);
                    }
                }
                else if (m_Type == EWIN_TYPE.SMALL)
                {
                    if (m_SmallNew.gameObject.activeSelf == true)
                    {
                        m_SmallNew.SetActive(false);
                    }
                    if (m_BigNew.gameObject.activeSelf == true)
                    {
                        m_BigNew.SetActive(false);
                    }
                }
                else
                {
                    if (m_SmallNew.gameObject.activeSelf == false)
                    {
                        m_SmallNew.SetActive(true);
                    }
                    if (m_BigNew.gameObject.activeSelf == true)
                    {
                        m_BigNew.SetActive(false);
                    }
                }
            }
        }
        else
        {
            ReuseScrollView.verticalScrollBar.value = 0.0f;
        }
    }

    //채팅 창의 스크롤을 위치시킨다. (PressState)
    public void SetScroll()
    {
        if (m_Type == EWIN_TYPE.BIG)
        {
            if (m_BigReuseScrollView.verticalScrollBar.value >= 1.0f)
            {
                if (m_SmallNew.gameObject.activeSelf == true)
                {
                    m_SmallNew.SetActive(false);
                }
                if (m_BigNew.gameObject.activeSelf == true)
                {
                    m_BigNew.SetActive(false);
                }
                m_bScroll = true;
            }
            else
            {
                m_bScroll = false;
            }
        }
        else if (m_Type == EWIN_TYPE.SMALL)
        {
            m_bScroll = true;
            if (m_SmallNew.gameObject.activeSelf == true)
            {
                m_SmallNew.SetActive(false);
            }
            if (m_BigNew.gameObject.activeSelf == true)
            {
                m_BigNew.SetActive(false);
            }
        }
        else
        {
            if (m_SmallReuseScrollView.verticalScrollBar.value >= 1.0f)
            {
                if (m_SmallNew.gameObject.activeSelf == true)
                {
                    m_SmallNew.SetActive(false);
                }
                if (m_BigNew.gameObject.activeSelf == true)
                {
                    m_BigNew.SetActive(false);
                }
                m_bScroll = true;
            }
            else
            {
                m_bScroll = false;
            }
        }
    }

    //채팅 리스트를 큰 창에 Set
    private void SetList(List<SChatData> DataList)
    {
        //초기화
        m_BigChatGrid.ClearItem(false);

        //채팅 카드 추가
        for (int i=0; i<DataList.Count; ++i)
        {
            // This assumes every list entry produces text. CutChatText returns null only for an
            // empty built line.
            CChatMsgData[] CellText = CutChatText(DataList[i], 840);
            for (int j = 0; j < CellText.Length; ++j)
		    {
                AddChatGrid(CellText[j], m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
		    }
        }
        // Scroll state is set once after the whole list is loaded, not per message.
        SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
    }

    //큰 창 Tab Toggle을 Reset
    private void ResetToggle()
    {
        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].value = false;
        }
    }

    //Tab Toggle 설정
    private void SetToggle(int Idx)
    {
        for (int i=0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].Set(false);
        }
        m_Toggle[Idx].Set(true);
    }

    //큰 창 채팅 모드 설정
    public void SetBigMode(ETab Tab, bool bSetToggle = false)
    {
        // Each tab reloads the big grid from its ChatMgr list and resets auto-follow. Channel tabs
        // also switch the input mode to match, while ALL and SYSTEM keep the current one.
        m_BigTab = Tab;

        if(bSetToggle)
        {
            SetToggle((int)m_BigTab);
        }

        // An ETab value outside this switch, such as NONE, stores the tab but leaves the grid as
        // it is.
        switch (m_BigTab)
        {
            case ETab.ALL:
                SetBigMode_All();
                break;
            case ETab.WORLD:
                SetBigMode_World();
                break;
            case ETab.GUILD:
                SetBigMode_Guild();
                break;
            case ETab.PARTY:
                SetBigMode_Party();
                break;
            case ETab.TEAM:
                SetBigMode_Team();
                break;
            case ETab.WHISPER:
                SetBigMode_Whisper();
                break;
            case ETab.SYSTEM:
                SetBigMode_System();
                break;
        }
    }

    //전체 채팅 모드
    private void SetBigMode_All()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetAllList();
        SetChatList(DataList);
        
    }
    //월드 채팅 모드
    private void SetBigMode_World()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetWorldChatList();
        SetChatList(DataList);

        SetInputMode(EINPUT.WORLD);
    }
    //길드 채팅 모드
    private void SetBigMode_Guild()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetGuildChatList();
        SetChatList(DataList);

        SetInputMode(EINPUT.GUILD);

    }
    //파티 채팅 모드
    private void SetBigMode_Party()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetPartyChatList();
        SetChatList(DataList);

        SetInputMode(EINPUT.PARTY);
    }
    //팀 채팅 모드
    private void SetBigMode_Team()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetTeamChatList();
        SetChatList(DataList);

        SetInputMode(EINPUT.TEAM);
    }
    //귓속말 채팅 모드
    private void SetBigMode_Whisper()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetWhisperChatList();
        SetChatList(DataList);

        SetInputMode(EINPUT.WHISPER);
    }
    //시스템 메세지
    private void SetBigMode_System()
    {
        m_bScroll = true;
        List<SChatData> DataList = null;

        DataList = Global.ChatMgr.GetNoticeList();
        SetChatList(DataList);
    }

    //list를 큰 창에 set하는 함수
    private void SetChatList(List<SChatData> DataList)
    {
        //list가 null이면 아무것도 안함
        if (DataList == null)
        {
            return;
        }

        // The expanded selection card is a grid item, so the reference is dropped before the grid
        // is rebuilt.
        SelectClear();

        SetList(DataList);
    }

    //해당 정보의 Cell Idx 가져오기
    public int GetCellDataID(CChatMsgData Data)
    {
        List<IReuseCellData> List = m_BigChatGrid.DataList;
        for (int i = 0; i < List.Count; ++i)
        {
            // This compares references, so it finds only the exact cell object held by the grid.
            if (List[i] == Data)
            {
                return i;
            }
        }

        return -1;
    }

    //작은 채팅 창의 Depth를 변경시 Scroll창의 depth도 같이 변경할수 있게 한다.
    public void SetSmallChatDepth(int Depth)
    {
        m_SmallChat.depth = Depth;
        // The scroll panel is kept one depth above the chat panel, so the lines draw on top of the
        // background.
        m_SmallChatGrid.m_ReuseScrollView.panel.depth = Depth + 1;
    }

    //작은 채팅 창의 Depth를 원래대로 돌릴때 Scroll창의 depth도 같이 변경할수 있게 한다.
    public void SetSmallChatDefultDepth()
    {
        m_SmallChat.depth = m_DefultDepth;
        m_SmallChatGrid.m_ReuseScrollView.panel.depth = m_DefultDepth + 1;
    }

    //작은 채팅 창으로 띄우기 (공지 채팅 창으로 이동)
    public void Close()
    {
        m_Type = EWIN_TYPE.SMALL;
        SetSmall();

        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }

        if(m_Type == EWIN_TYPE.SMALL)
        {
            SetLayer(true);
        }
    }

    //작은 채팅 창 초기화
    public void SetSmall()
    {
        if(m_Small.activeSelf == false)
        {
            m_Small.SetActive(true);
        }
        if(m_Big.activeSelf == true)
        {
            m_Big.SetActive(false);
        }

        m_SmallInputObject.SetActive(false);
        m_SmallBtn.SetActive(false);

        // The sign of amountPerDelta shows which way the height tween last ran. It is played only
        // when it is not already heading the right way. The scroll view is hidden while it runs,
        // and OnTweenHeight shows it again through SmallScrollResize.
        if (m_SmallBackTween.amountPerDelta <= 0.0f)
        {
            m_SmallScroll.SetActive(false);
            m_SmallBackTween.PlayForward();
        }
        m_SmallScrollCount = (int)EScrollCount.SMALL;
    }

    //작은 채팅 창에서 입력하는 형태로 변환
    public void SetMiddle()
    {
        if(m_Small.activeSelf == false)
        {
            m_Small.SetActive(true);
        }
        if(m_Big.activeSelf == true)
        {
            m_Big.SetActive(false);
        }

        m_SmallInputObject.SetActive(true);

        if (m_SmallBackTween.amountPerDelta > 0.0f)
        {
            m_SmallScroll.SetActive(false);
            m_SmallBackTween.PlayReverse();
        }

        m_SmallScrollCount = (int)EScrollCount.MIDDLE;
    }

    //큰 채팅 창의 초기화
    public void SetBig()
    {
        if (m_Small.activeSelf == true)
        {
            m_Small.SetActive(false);
        }
        if (m_Big.activeSelf == false)
        {
            m_Big.SetActive(true);
        }
        SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
        SetBigMode(m_BigTab);
        if (Global.GameMgr.m_GuideData != null)
            Global.WindowMgr.HideWindow(EWINDOW_ID.ChatWindow);
    }

    //귓속말 상대 입력
    public void SetWhisperInput(string WhisperName)
    {
        m_BigWhisperInput.value = WhisperName;
        m_SmallWhisperInput.value = WhisperName;
    }

    //모드에 따른 채팅창의 이름 표시 변환
    private void SetInputMode(EINPUT Type)
    {
        switch (Type)
        {
            case EINPUT.WORLD:
                m_BigInputModeLabel.text = Global.DataMgr.GetInterFaceText(3001);
                m_SmallInputModeLabel.text = Global.DataMgr.GetInterFaceText(3001);
                m_InputMode = EINPUT.WORLD;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case EINPUT.GUILD:
                m_BigInputModeLabel.text = Global.DataMgr.GetInterFaceText(3002);
                m_SmallInputModeLabel.text = Global.DataMgr.GetInterFaceText(3002);
                m_InputMode = EINPUT.GUILD;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case EINPUT.PARTY:
                m_BigInputModeLabel.text = Global.DataMgr.GetInterFaceText(3003);
                m_SmallInputModeLabel.text = Global.DataMgr.GetInterFaceText(3003);
                m_InputMode = EINPUT.PARTY;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case EINPUT.TEAM:
                m_BigInputModeLabel.text = Global.DataMgr.GetInterFaceText(3009);
                m_SmallInputModeLabel.text = Global.DataMgr.GetInterFaceText(3009);
                m_InputMode = EINPUT.TEAM;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case EINPUT.WHISPER:
                m_BigInputModeLabel.text = Global.DataMgr.GetInterFaceText(3004);
                m_SmallInputModeLabel.text = Global.DataMgr.GetInterFaceText(3004);
                m_InputMode = EINPUT.WHISPER;
                m_BigWhisperInput.gameObject.SetActive(true);
                m_SmallWhisperInput.gameObject.SetActive(true);
                break;
        }

        if(m_Type == EWIN_TYPE.MIDDLE)
        {
            if(m_InputMode == EINPUT.WHISPER)
            {
                SmallScrollResize(EWIN_TYPE.MIDDLE_WHISPER);
            }
            else
            {
                SmallScrollResize(EWIN_TYPE.MIDDLE);
            }
        }
    }

    /// <summary>
    /// These values are the scroll view's local y, its clip height (the w of baseClipRegion), and
    /// the grid's local y for each layout. Any other type keeps the middle values.
    /// </summary>
    private void SmallScrollResize(EWIN_TYPE Type)
    {
        float ScrollView_y = 140.0f;      //SmallScrollView + 좌표
        float ScrollView_w = 240.0f;      //SmallScrollView + 크기
        float GridContents_y = 120.0f;    //SmallGridContents + 좌표	
        
        if(Type == EWIN_TYPE.MIDDLE)
        {
            ScrollView_y = 140.0f;
            ScrollView_w = 240.0f;
            GridContents_y = 120.0f;
            m_SmallBtn.SetActive(true);
        }
        else if (Type == EWIN_TYPE.MIDDLE_WHISPER)
        {
            //귓속말 입력칸이 생긴 중간 크기 채팅 갱신
            ScrollView_y = 160.0f;
            ScrollView_w = 200.0f;
            GridContents_y = 100.0f;
            m_SmallBtn.SetActive(true);
        }
        else if (Type == EWIN_TYPE.SMALL)
        {
            ScrollView_y = -4.0f;
            ScrollView_w = 60.0f;
            GridContents_y = 30.0f;
        }

        Vector3 vPos = m_SmallScroll.transform.localPosition;
        vPos.y = ScrollView_y;
        m_SmallScroll.transform.localPosition = vPos;
        Vector4 vCilpSize = m_SmallScrollView.baseClipRegion;
        vCilpSize.w = ScrollView_w;
        m_SmallScrollView.baseClipRegion = vCilpSize;
        vPos = m_SmallChatGrid.transform.localPosition;
        vPos.y = GridContents_y;
        m_SmallChatGrid.transform.localPosition = vPos;
        m_SmallScroll.SetActive(true);
        // An empty grid is not refreshed.
        if(m_SmallChatGrid.MaxCellData != 0)
        {
            m_SmallChatGrid.UpdateAllCellData();    
        }
        if(m_SmallScrollCount <= m_SmallChatGrid.MaxCellData)
        {
            m_SmallReuseScrollView.verticalScrollBar.value = 1.0f;
        }
        else
        {
            m_SmallReuseScrollView.verticalScrollBar.value = 0.0f;
        }

        vPos = m_SmallScrollView.transform.localPosition;
        // Moving the panel by the negative of its clip offset puts the clipped content back at the
        // panel's origin after the clip height changes.
        vPos.y = m_SmallScrollView.clipOffset.y * -1.0f;
        m_SmallScrollView.transform.localPosition = vPos;
    }

    //요청 보내기
    private void ReqChat(ECHAT_TYPE ChatType, string Text, string ToUser)
    {
        if (string.IsNullOrEmpty(Text))
        {
            return;
        }

        //ECHAT_TYPE에 따른 갱신이 안되었을때 처리하는 곳
        //길드에 가입하지 않았을때 길드로 보내려 하는 경우 채팅 창에 출력해줌
        if (ChatType == ECHAT_TYPE.ECHAT_TYPE_GUILD && Global.GuildMgr.IsGuild == false)
        {
            Global.ChatMgr.AnsChattingMsg(null, Global.DataMgr.GetInterFaceText(3052), ChatType);
            return;
        }
        if(ChatType == ECHAT_TYPE.ECHAT_TYPE_PARTY && Global.PartyMgr.IsParty == false)
        {
            Global.ChatMgr.AnsChattingMsg(null, Global.DataMgr.GetInterFaceText(3051), ChatType);
            return;
        }

        if (ChatType == ECHAT_TYPE.ECHAT_TYPE_TEAM && Global.PvpMgr.IsPvp == false)
        {
            Global.ChatMgr.AnsChattingMsg(null, Global.DataMgr.GetInterFaceText(3055), ChatType);
            return;
        }

        //귓속말의 경우 하나의 InputValue에 처리하므로 따로한다.
        if(ChatType == ECHAT_TYPE.ECHAT_TYPE_WHISPER)
        {
            // These typed commands are handled only in whisper mode. They are still sent on to the
            // target when a target is filled in.
#if UNITY_EDITOR || DEVELOPMENT_BUILD
            if (Text.Equals("/fps"))
            {
                if (Global.GameMgr.m_FPS)
                {
                    Global.GameMgr.m_FPS = false;
                }
                else
                {
                    Global.GameMgr.m_FPS = true;
                }
            }
            if (Text.Equals("/con"))
            {
                Global.ContentsMgr.CheckContentsLimit_Cheat();
            }
#endif
            //privateMsg 보내기
            if (string.IsNullOrEmpty(ToUser))
            {
                return;
            }

            // Sending is skipped when there is no target, when the target is the placeholder text
            // 3050, or when it is the hero's own name. SetChatText's echo handling depends on the
            // last of these.
            if (ToUser.Equals(Global.DataMgr.GetInterFaceText(3050)))
            {
                return;
            }

            if (Global.HERO.ObjectIdentity.m_Name.Equals(ToUser))
            {
                return;
            }

            SetWhisperInput(ToUser);
            m_bScroll = true;
            // The target name and the message are sent as one string joined by a space. This is
            // the form CutWhisper splits on the echo.
            Global.NetworkMgr.ReqChattingMsg(ChatType, String.Format("{0} {1}", ToUser, Text));
            return;
        }

        m_bScroll = true;
        Global.NetworkMgr.ReqChattingMsg(ChatType, Text);
    }

    //입력칸에 Enter를 입력했을 때 호출되는 함수
    public void OnSubmitChatMsg()
    {
        ECHAT_TYPE ChatType = ECHAT_TYPE.ECHAT_TYPE_WORLD;
        switch(m_InputMode)
        {
            case EINPUT.WORLD:
                ChatType = ECHAT_TYPE.ECHAT_TYPE_WORLD;
                break;
            case EINPUT.GUILD:
                ChatType = ECHAT_TYPE.ECHAT_TYPE_GUILD;
                break;
            case EINPUT.PARTY:
                ChatType = ECHAT_TYPE.ECHAT_TYPE_PARTY;
                break;
            case EINPUT.TEAM:
                ChatType = ECHAT_TYPE.ECHAT_TYPE_TEAM;
                break;
            case EINPUT.WHISPER:
                ChatType = ECHAT_TYPE.ECHAT_TYPE_WHISPER;
                break;
        }

        // Reads from the inputs of the layout being shown. Both message inputs are then cleared,
        // but the whisper target stays for the next message.
        if(m_Type == EWIN_TYPE.BIG)
        {
            ReqChat(ChatType, m_BigChatInput.value, m_BigWhisperInput.value);
        }
        else
        {
            ReqChat(ChatType, m_SmallChatInput.value, m_SmallWhisperInput.value);
        }

        //입력칸 초기화
        m_BigChatInput.value = string.Empty;
        m_SmallChatInput.value = string.Empty;
    }

    /// <summary>
    /// NGUI calls tab handlers both when a toggle turns off and when one turns on. Only the toggle
    /// that just turned on is acted on, so each switch loads the list once.
    /// </summary>
    public void OnTab0()
    {
        if(UIToggle.current == null)
        {
            return;
        }

        if(UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.ALL);
    }

    public void OnTab1()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.WORLD);
    }

    public void OnTab2()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.GUILD);
    }

    public void OnTab3()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.PARTY);
    }

    public void OnTab4()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.WHISPER);
    }

    public void OnTab5()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.SYSTEM);
    }

    public void OnTab6()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        SetBigMode(ETab.TEAM);
    }

    /// <summary>
    /// The HeroMenu button is updated and, while guide data exists, this window is deactivated. The
    /// check of m_Type against BIG never matches here, because Close has just set SMALL.
    /// </summary>
    public void OnCloseBtn()
    {
        Close();

        //큰 창일 시 채팅 창과 연결된 버튼이 안 보이므로 HeroMenu Active여부에 따른 버튼 변경
        CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWin != null)
        {
            if (m_Type == EWIN_TYPE.BIG)
            {
                HeroMenuWin.UpdateChatWin(false);
            }
            else
            {
                HeroMenuWin.UpdateChatWin(true);
            }
            if (HeroMenuWin.IsActive() == false)
            {
                if (Global.GameMgr.m_GuideData != null)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.ChatWindow, false);
                }
            }
        }
        else 
        {
            if (Global.GameMgr.m_GuideData != null)
            {
                Global.WindowMgr.ActiveWindow(EWINDOW_ID.ChatWindow, false);
            }
        }
    }

    /// <summary>
    /// The big and small whisper target fields mirror each other, so switching layout keeps the
    /// same target.
    /// </summary>
    public void OnBigWhisperInput()
    {
        m_SmallWhisperInput.value = m_BigWhisperInput.value;
    }

    public void OnSmallWhisperInput()
    {
        m_BigWhisperInput.value = m_SmallWhisperInput.value;
    }

    public void OnInputModeBtn()
    {
        CPopUpMenuWindow PopupWin = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        int BtnCount = 0;

        ArrayList ListBtn = new ArrayList();
        // This is a struct reused for every button. ArrayList.Add boxes a copy, so each entry
        // keeps its own ID and callback.
        SPopUpMenuBtn Btn;
        //전체 채팅으로 변경
        {
            Btn.InterfaceMsgID = 3001;
            Btn.ClickCallBack = () => { SetInputMode(EINPUT.WORLD); };
            ListBtn.Add(Btn);
            BtnCount++;
        }

        //길드 채팅에 길드에 소속된 상태일시 추가
        if (Global.GuildMgr.IsGuild)
        {
            Btn.InterfaceMsgID = 3002;
            Btn.ClickCallBack = () => { SetInputMode(EINPUT.GUILD); };
            ListBtn.Add(Btn);
            BtnCount++;
        }

        //파티 채팅
        if (Global.PartyMgr.IsParty)
        {
            Btn.InterfaceMsgID = 3003;
            Btn.ClickCallBack = () => { SetInputMode(EINPUT.PARTY); };
            ListBtn.Add(Btn);
            BtnCount++;
        }

        //팀 채팅
        if(m_bTeamMode)
        {
            Btn.InterfaceMsgID = 3009;
            Btn.ClickCallBack = () => { SetInputMode(EINPUT.TEAM); };
            ListBtn.Add(Btn);
            BtnCount++;
        }

        //귓속말 채팅
        {
            Btn.InterfaceMsgID = 3004;
            Btn.ClickCallBack = () => { SetInputMode(EINPUT.WHISPER); };
            ListBtn.Add(Btn);
            BtnCount++;
        }

        Vector2 BtnSize;
        BtnSize.x = 100.0f;
        BtnSize.y = 45.0f;
        Vector3 vPos = Vector3.zero;
        // Puts the popup above the label, with one 45-pixel row per button plus half a row and 5
        // pixels. For example, 3 buttons give 45*3 + 22.5 + 5 = 162.5.
        vPos.y += BtnSize.y*BtnCount + BtnSize.y/2 + 5.0f;

        if(m_Type == EWIN_TYPE.BIG)
        {
            PopupWin.SetPopUpMenu((SPopUpMenuBtn[])ListBtn.ToArray(typeof(SPopUpMenuBtn)),
                BtnSize, m_BigInputModeLabel.transform, vPos, "U_02", "UI_chat_button_disable1");
        }
        else
        {
            PopupWin.SetPopUpMenu((SPopUpMenuBtn[])ListBtn.ToArray(typeof(SPopUpMenuBtn)),
                BtnSize, m_SmallInputModeLabel.transform, vPos, "U_02", "UI_chat_button_disable1");
        }
    }

    //채팅 창의 크기 (Small > Middle > Big) 순환
    public void OnChatBtn()
    {
        // MIDDLE_WHISPER is folded back to MIDDLE first, so the increment goes to BIG and not past
        // the end of the enum.
        if(m_Type == EWIN_TYPE.MIDDLE_WHISPER)
        {
            m_Type = EWIN_TYPE.MIDDLE;
        }

        if (m_Type == EWIN_TYPE.BIG)
        {
            m_Type = EWIN_TYPE.SMALL;
        }
        else
        {
            ++m_Type;
        }
        m_bScroll = true;
        m_SmallNew.SetActive(false);
        m_BigNew.SetActive(false);
        switch(m_Type)
        {
            case EWIN_TYPE.SMALL:
                SetSmall();
                break;
            case EWIN_TYPE.MIDDLE:
                SetMiddle();
                break;
            case EWIN_TYPE.BIG:
                SetBig();
                break;
        }

        //큰 창일 시 채팅 창과 연결된 버튼이 안 보이므로 HeroMenu Active여부에 따른 버튼 변경
        CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWin != null)
        {
            if (m_Type == EWIN_TYPE.BIG)
            {
                HeroMenuWin.UpdateChatWin(false);
            }
            else
            {
                HeroMenuWin.UpdateChatWin(true);
            }

            // The middle layout with the hero menu open is moved to the popup layer so it draws
            // over the menu. Every other case goes back to the window layer.
            if (m_Type == EWIN_TYPE.MIDDLE && HeroMenuWin.IsActive())
            {
                SetLayer(false);
            }
            else
            {
                SetLayer(true);
            }
        }

        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }
    }

    //채팅 창을 Small로 강제 조정
    public void OnSmallBtn()
    {
        m_Type = EWIN_TYPE.SMALL;
        SetSmall();

        CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWin != null)
        {
            HeroMenuWin.UpdateChatWin(true);
            SetLayer(true);
        }

        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }
    }

    //Chat Win 강제 조정
    public void SetChatWin(EWIN_TYPE eType)
    {
        // A call with the current type does nothing. MIDDLE_WHISPER matches no case, so it changes
        // m_Type without changing the layout.
        if (m_Type == eType)
        {
            return;
        }

        m_Type = eType;
        switch (m_Type)
        {
            case EWIN_TYPE.SMALL:
                SetSmall();
                break;
            case EWIN_TYPE.MIDDLE:
                SetMiddle();
                break;
            case EWIN_TYPE.BIG:
                SetBig();
                break;
        }

        //큰 창일 시 채팅 창과 연결된 버튼이 안 보이므로 HeroMenu Active여부에 따른 버튼 변경
        CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWin != null)
        {
            if (m_Type == EWIN_TYPE.BIG)
            {
                HeroMenuWin.UpdateChatWin(false);
            }
            else
            {
                HeroMenuWin.UpdateChatWin(true);
            }
        }

        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }
    }

    /// <summary>
    /// Called when the height tween finishes. A forward run means it has shrunk to the small
    /// layout. Otherwise it is the middle layout, with the whisper variant when whisper input is
    /// active.
    /// </summary>
    public void OnTweenHeight()
    {
        if (m_SmallBackTween.amountPerDelta > 0.0f)
        {
            SmallScrollResize(EWIN_TYPE.SMALL);
        }
        else
        {
            if(m_InputMode == EINPUT.WHISPER)
            {
                SmallScrollResize(EWIN_TYPE.MIDDLE_WHISPER);
            }
            else
            {
                SmallScrollResize(m_Type);
            }
        }   
    }

    //채팅 창의 긴 카드를 누르면 아래 원본 카드가 생성된다.
    public void OnCellClick(CChatMsgData Data)
    {
        //이전에 선택한 카드 지우기
        if(m_SelectData != null)
        {
            m_BigChatGrid.RemoveItem(m_SelectData, false);
        }

        //선택한 Cell의 idx 가져오기
        int CellID = GetCellDataID(Data);
        if (CellID < 0)
        {
            return;
        }
        //카드가 중간에 선택되었을때 원본 카드의 idx를 가져오기 위해 사용
        CellID += Data.m_CellEndNo;

        CChatMsgData ChatData = m_BigChatGrid.GetCellData(CellID) as CChatMsgData;

        //선택 카드 생성
        CChatMsgData SelectData = new CChatMsgData();
        SelectData.m_ChatData = ChatData.m_ChatData;
        SelectData.m_bSelectCell = true;
        //선택한 카드 보관
        m_SelectData = SelectData;

        bool UpBarMax = false;
        // When the card goes after the very last cell, scroll state is updated so the new bottom
        // entry is brought into view.
        if(CellID == m_BigChatGrid.MaxCellData - 1)
        {
            UpBarMax = true;
        }

        m_BigChatGrid.InsertItem(CellID + 1, m_SelectData, false);
        m_BigChatGrid.UpdateAllCellData();
        if (UpBarMax)
        {
            SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
        }
    }

    //채팅 GridCell업데이트 (PressState에서만 사용)
    public void CellUpdate()
    {
        if(m_Type == EWIN_TYPE.BIG)
        {
              m_BigChatGrid.UpdateAllCellData();  
        }
    }

    //메뉴에 딸린 채팅창의 위치 설정
    public void SetHeroMenuPos()
    {
        m_Small.transform.position = m_HeroMenuPos.transform.position;
    }

    //작은 채팅창의 기본 위치 설정
    public void SetDefultPos()
    {
        m_Small.transform.position = m_DefultPos.transform.position;
    }

    //채팅창의 위치를 작은 창일때와 큰 창일때 변화 시킴. (평소 작은 창에서 보이는 뉴비 안내 Win를 Small창과 Big창이 겹쳤을때 숨기기 위해)
    private void SetLayer(bool bDefult)
    {
        if (bDefult)
        {
            if (this.gameObject.layer != Global.WindowMgr.Win_Root.gameObject.layer)
            {
                this.gameObject.layer = Global.WindowMgr.Win_Root.gameObject.layer;
                NGUITools.SetChildLayer(this.gameObject.transform, Global.WindowMgr.Win_Root.gameObject.layer);
            }
        }
        else
        {
            if (this.gameObject.layer != Global.WindowMgr.PopUp_Root.gameObject.layer)
            {
                this.gameObject.layer = Global.WindowMgr.PopUp_Root.gameObject.layer;
                NGUITools.SetChildLayer(this.gameObject.transform, Global.WindowMgr.PopUp_Root.gameObject.layer);
            }
        }
    }

    //팀 채팅 모드 설정
    public void SetTeamMode(bool bActive)
    {
        //활성화
        if(bActive)
        {
            m_bTeamMode = true;
            m_Toggle[(int)ETab.TEAM].gameObject.SetActive(true);

            return;
        }

        //비활성화
        //큰 창 Tab에 팀 채팅이 활성화돼있을때 전체 채팅으로 변경
        if(m_Type == EWIN_TYPE.BIG)
        {
            SetBigMode(ETab.ALL, true);
        }

        //채팅 Input값이 팀 채팅 or 팀 채팅 입력값이 있을때는 전체 채팅으로 변경하고 입력칸을 비운다.
        SetInputMode(EINPUT.WORLD);

        m_Toggle[(int)ETab.TEAM].gameObject.SetActive(false);
        m_bTeamMode = false;
    }

    public void OnFilterBtn()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        //값이 바뀌지 않았을때는 메세지를 보내지 않는다.
        if (m_SmallFilter == UIToggle.current.value)
        {
            return;
        }
        m_SmallFilter = UIToggle.current.value;

        if (m_SmallFilter == true)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(693));
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(692));
        }
    }
}
