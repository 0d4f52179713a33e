/*
 * A Unity options window with five tabs: game options, account, input, restore and payment log.
 * Each handler writes its setting straight into the shared option objects on Global.GameMgr and
 * raises a change flag. OnDestroy later reads those flags. It either commits and saves the
 * settings, or it rolls back the pending network-delay and auto-quality changes. The payment-log
 * tab pages through server results using the last received index as a cursor. Several flows are
 * split between a request method here and an answer method called later, such as logout, account
 * deletion and withdrawal.
 */
using System;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// All tab panels live in one window, and SetTab decides which one is visible. The setting values
/// themselves are held in Global.GameMgr.m_Option and m_ServerOption, not in this class. Closing
/// the window, which runs OnDestroy, is where saving and the side effects on other windows happen.
/// </summary>
public class CGameOptionWindow : CWindow
{
    // 탭 선택
    public GameObject m_TabGameOption;
    public GameObject m_TabAccount;
    public GameObject m_TabInput;
    public GameObject m_TabRestore;
    public GameObject m_TabPaymentLog;
    public UIButton m_BtnGameOption;
    public UIButton m_BtnAccount;
    public UIButton m_BtnInput;
    public UIButton m_BtnRestore;
    public UIButton m_BtnPaymentLog;

    /// <summary>
    /// Tracks the visible tab. Every OnTab* handler returns early when it already matches, so
    /// clicking the current tab does nothing.
    /// </summary>
    private ETAB_KIND m_eTabKind = ETAB_KIND.GameOption;    // TAB 종류
    /// <summary>
    /// The on and off sprite names are captured once in InitWindow from the game-option button.
    /// SetTab reuses them to mark the active button.
    /// </summary>
    private string m_TabOnName;
    private string m_TabOffName;

    // Account 탭
    public UILabel m_GameVersion;
    public GameObject m_LogoutBtn;
    public GameObject m_DestoryAccountBtn;
    public GameObject m_Account;
    public GameObject m_PushAlram;
    public UILabel m_ConnectAccount;
    public UIToggle m_EnablePushAlramON;
    public UIToggle m_EnablePushAlramOFF;
    public UIToggle m_EnableViewTimeNetworkON;
    public UIToggle m_EnableViewTimeNetworkOFF;
    public GameObject m_EnableTargetButton;

    // Input 탭
    public UIToggle m_JoystickModeON;
    public UIToggle m_JoystickModeOFF;
    public UIToggle m_EnableTargetButtonON;
    public UIToggle m_EnableTargetButtonOFF;

    // 복원 탭
    public UILabel m_StoreType;

    // GameOption 탭
    public UISlider m_BGM;
    public UIButton m_BGMOnOffBtn;
    public UISprite m_BGMSprite;
    public UILabel m_BGMOnOff;
    public UISlider m_SE;         // 효과음
    public UIButton m_SEOnOffBtn;
    public UISprite m_SESprite;
    public UILabel m_SEOnOff;
    public UIToggle m_OtherUser;      // 다른 유저 효과음
	public UIToggle m_OtherUserOff;
    public UISlider m_AutoBattle;
    public UILabel m_AutoBattleText;
    public GameObject m_GroupAutoBattle;  // 자동 전투 셋팅
    public GameObject m_CloseButton;          // X
    public UILabel m_RightTopName;

    // Normal
    public GameObject m_GroupDeatil;
    public GameObject m_GroupNormal;

    // Detail
    public UILabel m_HelpDesc;
    public UIToggle m_Effect;
    public UIToggle m_EffectOff;                                  // 스킬 효과
    public UIToggle m_EffectOtherUser;
    public UIToggle m_EffectOtherUserOff;                               // 스킬 효과
    public UIToggle m_EffectMonster;
    public UIToggle m_EffectMonsterOff;                               // 스킬 효과
    public UIToggle m_EffectDamage;
    public UIToggle m_EffectDamageOff;                                  // 데미지 보기
    public UIToggle m_PostEffect;
    public UIToggle m_PostEffectOff;                                  // 후처리 효과
    public UIToggle m_TerrainHigh;                                // 지형 보기
    public UIToggle m_TerrainNormal;
    public UIToggle m_TerrainLow;
    public UISlider m_ScreenUser;                                     // 화면상 유저 수
    public UILabel m_ScreenUserValue;                                 // 화면상 유저 수
    public UISlider m_FrameRate;                                  // 프래임 레이트
    public UILabel m_FrameRateValue;                              // 프래임 레이트

    public UISlider m_GraphicQuality;
    public UILabel m_GraphicQualityNumber;

    public UIToggle m_AutoQualityOn;  // 자동 그래픽 조정
    public UIToggle m_AutoQualityOff;

    /// <summary>
    /// Set by almost every setting handler. When true, OnDestroy takes the commit path and saves
    /// everything; when false, it takes the rollback path.
    /// </summary>
    private bool m_ChangeOption = false;
    /// <summary>
    /// Effect flags snapshotted in InitData. OnDestroy compares them with the current options and
    /// resets pool culling only if one of them changed.
    /// </summary>
    private bool m_OldEffect;
    private bool m_OldEffectOther;
    private bool m_OldEffectMonster;
    /// <summary>
    /// Snapshot of UseGCM taken in InitData. A push-info request is sent on close only when the
    /// current value differs from it.
    /// </summary>
    private bool m_OldPushAlram = false;
    /// <summary>
    /// Set only by the network-delay handlers, which do not raise m_ChangeOption. A change to this
    /// setting alone is therefore handled on the rollback path in OnDestroy.
    /// </summary>
    private bool m_ChangeViewTimeNetwork = false;
    /// <summary>
    /// Set by the auto-quality handlers and by OnDefaultSetting. OnDestroy applies it differently
    /// on the commit path and on the rollback path.
    /// </summary>
    private bool m_ChangeAutoQuality = false;

    /// <summary>
    /// The sound on/off sprite names are read from the BGM and SE sprites the first time LoadNormal
    /// runs.
    /// </summary>
    private string m_NameBtnOn;
    private string m_NameBtnOff;

    /// <summary>
    /// A working copy of the on-screen user percentage. It is seeded from the backup option and
    /// copied into m_Option only on the commit path of OnDestroy.
    /// </summary>
    private float m_ScreenUserCNTPercent;

    public UIReuseGrid m_PaymentLogGrid;       // 결제 로그
    public UIScrollBar m_PaymentLogScroll;

    private ulong               m_LastPaymentIdx = 0;    // 결제 로그 마지막 인덱스
    private ulong               m_ReqWithdrawIdx = 0;    // 출금 Idx
    /// <summary>
    /// Becomes true once a page comes back smaller than the requested size, or comes back null.
    /// Once true, scrolling stops asking for more pages.
    /// </summary>
    private bool                m_bPaymentLogLastPage = false;
    private bool                m_bReqWithdrawState = false; // 출금 요청 상태
    /// <summary>
    /// Read-only view of whether a withdrawal request is still awaiting its result.
    /// </summary>
    public bool                 bReqWithdrawState { get { return m_bReqWithdrawState; } }

    /// <summary>
    /// LoadDetail accepts both values, and both currently refresh the same controls.
    /// </summary>
    private enum ELoadDetailType : int { RefreshAll = 0, RefreshUserSetting }

    /// <summary>
    /// The tab sprite names must be read before any code swaps the button's normalSprite. Otherwise
    /// the on and off names would be lost.
    /// </summary>
    protected override void InitWindow()
    {
        m_TabOnName = m_BtnGameOption.normalSprite;
        m_TabOffName = m_BtnGameOption.disabledSprite;
        m_PaymentLogGrid.InitData(null);
        InitData();
    }

    /// <summary>
    /// Keeps a single low-memory message box open at a time while the quality slider keeps firing.
    /// The box's callback clears it.
    /// </summary>
    bool m_OpenGraphicQualityMsgBox = false;

    /// <summary>
    /// The commit-or-rollback point for the window. Push-alarm changes and account-manager cleanup
    /// are handled after both branches, so they run either way.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(Exclude = true)] 
    void OnDestroy()
    {
        // Commit path. It persists the changes, then refreshes the bottom window, the terrain, the
        // hero's potion rate and the effect pools so they match.
        if(m_ChangeOption == true)
        {
            CBottomWindow window = null;
            // This path passes false to SaveViewTimeNetwork, while the rollback path passes true.
            // The bottom window is refreshed in both cases.
            if (m_ChangeViewTimeNetwork == true)
            {
                m_ChangeViewTimeNetwork = false;
                // The window found here is kept in a variable. The later ChangeInputSystem call
                // can then reuse it and skip a second lookup.
                Global.GameMgr.m_Option.SaveViewTimeNetwork(false);
                window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
                if (window != null)
                {
                    window.EnableViewTimeNetwork();
                }
            }
            // Starts or pauses the auto-quality component to match the autoQuality option as it
            // stands when the window closes.
            if(m_ChangeAutoQuality == true)
            {
                m_ChangeAutoQuality = false;
                if (Global.GameMgr.m_Option.autoQuality)
                {
                    Global.autoQuality.enabled = true;
                    Global.autoQuality.SetStart();
                }
                else
                {
                    Global.autoQuality.SetPause();
                    Global.autoQuality.enabled = false;
                }
            }

            // The order matters here. Frame rate, graphic quality, input data and the screen-user
            // count are all computed before SaveData persists the option object.
            Global.GameMgr.m_Option.CalcFrameRate();
            Global.GameMgr.m_Option.SetAutoGraphicQuality();
            Global.GameMgr.m_Option.SaveDataInput();
            // Copies the window's working percentage into the option, and only then runs
            // CalcScreenUserCNT. Closing on the rollback path therefore leaves the count
            // unchanged.
            Global.GameMgr.m_Option.ScreenUserCNTPercent = m_ScreenUserCNTPercent;
            Global.GameMgr.m_Option.CalcScreenUserCNT();
            Global.GameMgr.m_Option.SaveData();
            
            // 서버 옵션 저장
            if ( Global.GameMgr.m_ServerOption != null )
            {
                Global.GameMgr.m_ServerOption.SaveData();
            }
            // Covers the case where the network-delay block did not run and so did not look up the
            // bottom window.
            if(window == null)
            {
                window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
            }
            if(window != null)
            {
                window.ChangeInputSystem();
            }

            // Pushes the saved potion threshold into the hero's auto manager so it takes effect
            // without a relog.
            if ( Global.HERO != null && Global.GameMgr.m_ServerOption != null )
                Global.HERO.AutoManager.m_ItemUseRate = Global.GameMgr.m_ServerOption.AutoBattlePotionPercent;

            // The terrain is rebuilt only outside dungeons.
            if (!Global.InDungeonMgr.IsInDun)
            {
                Global.SceneMgr.ChangeTerrian();
            }

            // 설명 끔
            if (m_HelpDesc.gameObject.activeSelf == true)
                m_HelpDesc.gameObject.SetActive(false);

            // 이펙트 리셋
            if( m_OldEffect != Global.GameMgr.m_Option.Effect
                || m_OldEffectOther != Global.GameMgr.m_Option.EffectOtherUser
                || m_OldEffectMonster != Global.GameMgr.m_Option.EffectMonster)
            {
                // Reached only when at least one of the three effect toggles differs from its
                // InitData snapshot.
                Global.DynamicPoolMgr.ResetPoolCullAbove();
            }

            m_ChangeOption = false;
        }
        else
        {
            // 네트워크 지연 캔슬
            if (m_ChangeViewTimeNetwork == true)
            {
                // Rollback for a network-delay change that happened without any other change: it
                // saves with true instead of false.
                m_ChangeViewTimeNetwork = false;
                Global.GameMgr.m_Option.SaveViewTimeNetwork(true);
                CBottomWindow window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
                if (window != null)
                {
                    window.EnableViewTimeNetwork();
                }
            }
            // Calls SaveAutoQuality(true), then sets the component's active state and start/pause
            // opposite to the commit branch for the same autoQuality value.
            if(m_ChangeAutoQuality == true)
            {
                m_ChangeAutoQuality = false;
                Global.GameMgr.m_Option.SaveAutoQuality(true);
                if (Global.GameMgr.m_Option.autoQuality)
                {
                    Global.autoQuality.SetPause();
                    Global.autoQuality.gameObject.SetActive(false);
                }
                else
                {
                    Global.autoQuality.gameObject.SetActive(true);
                    Global.autoQuality.SetStart();
                }
            }
        }

        // Runs whether or not other settings changed, because the push handlers never set
        // m_ChangeOption. The snapshot is refreshed so the request is not sent twice.
        if (m_OldPushAlram != Global.GameMgr.m_Option.UseGCM)
        {
            m_OldPushAlram = Global.GameMgr.m_Option.UseGCM;
            // Push type sent to the server: 1 when push is on, 0 when off.
            byte type = 0;
            if (m_OldPushAlram == true)
                type = 1;

            // GCM 토큰이 있으면(refresh) 갱신
            PacketDataDef.USER_PUSHINFO info;
            info.szRegId = string.Empty;
            // The GCM token is round-tripped through ASCII. An empty token leaves szRegId as
            // string.Empty.
            byte[] bStr = Encoding.ASCII.GetBytes(Global.GCM.GCMToken);
            if (bStr.Length > 0)
                info.szRegId = Encoding.ASCII.GetString(bStr);

            Global.NetworkMgr.ReqUpdateUserPush(info, type);
        }
        if (m_CloseButton.activeSelf == false)        //계정 관리창에서 들어온 경우에만
        {
            Global.DestoryAccountManager();
        }
    }

    /// <summary>
    /// Restores the window state each time it is initialised. The opening tab comes from the
    /// WindowSelct request, and the option snapshots are taken after the controls are loaded.
    /// </summary>
    private void InitData()
    {
        m_IsLogout = false;
        m_ScreenUserCNTPercent = Global.GameMgr.m_BackupOption.ScreenUserCNTPercent;

        // A restore request is consumed here by resetting it to None, so later openings fall back
        // to the game-option tab.
        if(Global.GameMgr.WindowSelct == EWINDOW_SELECT.GameOptionRestore)
        {
            Global.GameMgr.WindowSelct = EWINDOW_SELECT.None;
            m_eTabKind = ETAB_KIND.Account;
            // m_eTabKind was just set to Account. Because of that, OnTabRestore's early return for
            // an already active Restore tab does not block it.
            OnTabRestore();
        }
        else
        {
            m_eTabKind = ETAB_KIND.GameOption;

            // Forces the game-option panel and button sprites on directly, without SetTab. Only
            // the account tab is switched off here.
            if ( m_TabGameOption.activeSelf == false )
            {
                m_TabGameOption.SetActive(true);
                m_TabAccount.SetActive(false);

                // pixelSnap is cleared before the sprite swap. This matches the same sequence used
                // for the account button.
                if (m_BtnGameOption.pixelSnap)
                    m_BtnGameOption.pixelSnap = false;
                m_BtnGameOption.normalSprite = m_TabOnName;

                if (m_BtnAccount.pixelSnap)
                    m_BtnAccount.pixelSnap = false;
                m_BtnAccount.normalSprite = m_TabOffName;
            }

            // Fills the controls from current options. After that, either the detail or the normal
            // group is shown based on UserSetting, and each of those calls also saves UserSetting.
            LoadNormal();
            LoadDetail(ELoadDetailType.RefreshAll);

            if(Global.GameMgr.m_Option.UserSetting)
                OnGraphicQualityDetail();
            else
                OnGraphicQualityNormal();
        }

        // These snapshots are what OnDestroy compares against to detect push and effect changes.
        m_OldPushAlram = Global.GameMgr.m_Option.UseGCM;
        m_OldEffect = Global.GameMgr.m_Option.Effect;
        m_OldEffectOther = Global.GameMgr.m_Option.EffectOtherUser;
        m_OldEffectMonster = Global.GameMgr.m_Option.EffectMonster;


        // 설명 끔
        if (m_HelpDesc.gameObject.activeSelf == true)
            m_HelpDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the sound and auto-battle controls from current options. It also uses the same sprite
    /// pair to show each on/off state.
    /// </summary>
    private void LoadNormal()
    {
        // The names are read only when still empty. Later calls, such as from OnDefaultSetting,
        // would otherwise pick up sprites that this method has already swapped.
        if( string.IsNullOrEmpty(m_NameBtnOn) )
            m_NameBtnOn = m_BGMSprite.spriteName;
        if( string.IsNullOrEmpty(m_NameBtnOff) )
            m_NameBtnOff = m_SESprite.spriteName;

        // BGM 배경음 로딩
        if ( Global.GameMgr.m_Option.BGM == true )
        {           
            m_BGMOnOff.text = "ON";
            m_BGMSprite.spriteName = m_NameBtnOn;
            m_BGMOnOffBtn.normalSprite = m_NameBtnOn;
        }
        else
        {            
            m_BGMOnOff.text = "OFF";
            m_BGMSprite.spriteName = m_NameBtnOff;
            m_BGMOnOffBtn.normalSprite = m_NameBtnOff;
        }
        // The slider value is set after the on/off display, and the stored volume is used as is.
        m_BGM.value = Global.GameMgr.m_Option.BGMVolume;

        // SE 효과음 로딩
        if( Global.GameMgr.m_Option.SE == true)
        {
            m_SEOnOff.text = "ON";
            m_SESprite.spriteName = m_NameBtnOn;
            m_SEOnOffBtn.normalSprite = m_NameBtnOn;
        }
        else
        {            
            m_SEOnOff.text = "OFF";
            m_SESprite.spriteName = m_NameBtnOff;
            m_SEOnOffBtn.normalSprite = m_NameBtnOff;
        }
        m_SE.value = Global.GameMgr.m_Option.SEVolume;

		// 다른 유저 효과음
        if( Global.GameMgr.m_Option.SEOtherUser == true )
			m_OtherUser.value = true;
        else
			m_OtherUserOff.value = true;

        // 자동 전투 셋팅(포션 사용 비율) 로딩
        if(Global.GameMgr.m_ServerOption != null)
        {
            // The slider works in the 0..1 fraction that AutoBattlePotionPercent stores. The label
            // shows it as a whole percent, so 0.35 appears as 35.
            m_AutoBattle.value = Global.GameMgr.m_ServerOption.AutoBattlePotionPercent;

            int potionPercent = (int)(Global.GameMgr.m_ServerOption.AutoBattlePotionPercent * 100.0f);
            m_AutoBattleText.text = string.Format(Global.DataMgr.GetInterFaceText(12007), potionPercent);
        }
    }

    /// <summary>
    /// The terrain switch returns early on an unknown level. In that case the screen-user,
    /// frame-rate and graphic-quality controls below are not refreshed.
    /// </summary>
    private void LoadDetail(ELoadDetailType type)
    {
        if (type == ELoadDetailType.RefreshAll || type == ELoadDetailType.RefreshUserSetting)
        {
            // 스킬 이펙트
            if (Global.GameMgr.m_Option.Effect == true)
                m_Effect.value = true;
            else
                m_EffectOff.value = true;

            // 다른 유저 이펙트
            if (Global.GameMgr.m_Option.EffectOtherUser == true)
                m_EffectOtherUser.value = true;
            else
                m_EffectOtherUserOff.value = true;

            // 몬스터 공격 이펙트
            if (Global.GameMgr.m_Option.EffectMonster == true)
                m_EffectMonster.value = true;
            else
                m_EffectMonsterOff.value = true;

            // 데미지
            if (Global.GameMgr.m_Option.EffectDamage == true)
                m_EffectDamage.value = true;
            else
                m_EffectDamageOff.value = true;

            // 후처리
            if (Global.GameMgr.m_Option.PostEffect == true)
                m_PostEffect.value = true;
            else
                m_PostEffectOff.value = true;

            // 지형
            switch (Global.GameMgr.m_Option.TerrainViewLevel)
            {
                // TerrainViewLevel maps 0 to low, 1 to normal and 2 to high, matching
                // OnTerrainLow, OnTerrainNoraml and OnTerrainHigh.
                case 0: m_TerrainLow.Set(true); break;
                case 1: m_TerrainNormal.Set(true); break;
                case 2: m_TerrainHigh.Set(true); break;
                default:
                    Debug.LogError( "Out of Range" );
                    return;
            }

            // 화면상 유저 수
            m_ScreenUser.value = m_ScreenUserCNTPercent;
            // Displays the working percentage as a truncated integer, so 0.456 shows as "45 %".
            m_ScreenUserValue.text = string.Format("{0} %", (int)(m_ScreenUserCNTPercent * 100.0f));

            // 초당 프레임
            m_FrameRate.value = Global.GameMgr.m_Option.FrameRatePercent;
            m_FrameRateValue.text = Global.GameMgr.m_Option.FrameRateIdx.ToString();
        }

        if (type == ELoadDetailType.RefreshAll || type == ELoadDetailType.RefreshUserSetting)
        {
            // 그래픽 조정
            m_GraphicQuality.value = Global.GameMgr.m_Option.GraphicQualityPercent;
            // GraphicQualityNumber is shown one higher than stored, so a stored 0 displays as "1".
            m_GraphicQualityNumber.text = (Global.GameMgr.m_Option.GraphicQualityNumber+1).ToString();

            // 오른쪽 상단 타이틀
            m_RightTopName.text = Global.DataMgr.GetInterFaceText(12019);

            // 자동 그래픽
            if(Global.GameMgr.m_Option.autoQuality)
                m_AutoQualityOn.value = true;
            else
                m_AutoQualityOff.value = true;

        }
    }

    /// <summary>
    /// Login mode: the close button is shown. OnTabAccount and OnDestroy later use that button's
    /// active state to tell login mode apart from the in-game options.
    /// </summary>
    public void SetLoginMode()
    {
        m_CloseButton.SetActive(true);
        m_GroupAutoBattle.SetActive(false);
        m_BtnRestore.gameObject.SetActive(false);
    }

    //----------------------------------------------------------------
    // TAB 관련
    //----------------------------------------------------------------
    void SetTab( ETAB_KIND Tab )
    {
        // The tab kind is stored before the switch, so an unhandled value stays stored even though
        // the default case only logs.
        m_eTabKind = Tab;

        switch( Tab )
        {
            case ETAB_KIND.GameOption:
                m_TabGameOption.SetActive( true );
                m_BtnGameOption.normalSprite = m_TabOnName;
                m_TabAccount.SetActive( false );
                m_BtnAccount.normalSprite = m_TabOffName;
                m_TabInput.SetActive( false );
                m_BtnInput.normalSprite = m_TabOffName;
                m_TabRestore.SetActive(false);
                m_BtnRestore.normalSprite = m_TabOffName;
                m_TabPaymentLog.SetActive(false);
                m_BtnPaymentLog.normalSprite = m_TabOffName;
                break;

            case ETAB_KIND.Account:
                m_TabGameOption.SetActive( false );
                m_BtnGameOption.normalSprite = m_TabOffName;
                m_TabAccount.SetActive( true );
                m_BtnAccount.normalSprite = m_TabOnName;
                m_TabInput.SetActive( false );
                m_BtnInput.normalSprite = m_TabOffName;
                m_TabRestore.SetActive(false);
                m_BtnRestore.normalSprite = m_TabOffName;
                m_TabPaymentLog.SetActive(false);
                m_BtnPaymentLog.normalSprite = m_TabOffName;
                break;
            case ETAB_KIND.Input:
                m_TabGameOption.SetActive( false );
                m_BtnGameOption.normalSprite = m_TabOffName;
                m_TabAccount.SetActive( false );
                m_BtnAccount.normalSprite = m_TabOffName;
                m_TabInput.SetActive( true );
                m_BtnInput.normalSprite = m_TabOnName;
                m_TabRestore.SetActive(false);
                m_BtnRestore.normalSprite = m_TabOffName;
                m_TabPaymentLog.SetActive(false);
                m_BtnPaymentLog.normalSprite = m_TabOffName;
                break;
            case ETAB_KIND.Restore:
                m_TabGameOption.SetActive(false);
                m_BtnGameOption.normalSprite = m_TabOffName;
                m_TabAccount.SetActive(false);
                m_BtnAccount.normalSprite = m_TabOffName;
                m_TabInput.SetActive(false);
                m_BtnInput.normalSprite = m_TabOffName;
                m_TabRestore.SetActive(true);
                m_BtnRestore.normalSprite = m_TabOnName;
                m_TabPaymentLog.SetActive(false);
                m_BtnPaymentLog.normalSprite = m_TabOffName;
                break;
            case ETAB_KIND.PaymentLog:
                m_TabGameOption.SetActive(false);
                m_BtnGameOption.normalSprite = m_TabOffName;
                m_TabAccount.SetActive(false);
                m_BtnAccount.normalSprite = m_TabOffName;
                m_TabInput.SetActive(false);
                m_BtnInput.normalSprite = m_TabOffName;
                m_TabRestore.SetActive(false);
                m_BtnRestore.normalSprite = m_TabOffName;
                m_TabPaymentLog.SetActive(true);
                m_BtnPaymentLog.normalSprite = m_TabOnName;
                break;
            // An unknown tab leaves every panel and button sprite in its previous state.
            default:
                Debug.Log( "Out of Range" );
                break;
        }
    }

    /// <summary>
    /// Used by SetTab and by the OnTab* guards. The order here does not affect behaviour.
    /// </summary>
    public enum ETAB_KIND
    {
        GameOption,     // 환경 설정
        Account,        // 계정 관리
        Input,          // 입력 설정

        Restore,        // 복원
        PaymentLog,     // 결제 내역
    }

    //----------------------------------------------------------------
    // 환경 설정 TAB
    //----------------------------------------------------------------
    public void OnTabGameOption()
    {
        // Apart from switching tabs, this shows the auto-battle group only when the first item
        // quick slot is in use.
        if ( m_eTabKind == ETAB_KIND.GameOption )
            return;

        SetTab( ETAB_KIND.GameOption );
        if ( Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1) == true )
            m_GroupAutoBattle.SetActive(true);
        else
            m_GroupAutoBattle.SetActive(false);
    }

    //배경음 SLider
    public void OnBGMSliderChangeValue()
    {
        // Volumes are held at 0.1 or above. A drag to 0.05 snaps the slider back to 0.1, and that
        // value is stored and applied.
        if( m_BGM.value < 0.1f )
            m_BGM.value = 0.1f;

        // The value is written to both the option and the live sound system, so the volume is
        // heard at once. Saving happens on close.
        Global.GameMgr.m_Option.BGMVolume = m_BGM.value;
        Global.SoundAction.BGMVolume = m_BGM.value;

        m_ChangeOption = true;
    }

    // BGM On / Off
    public void OnBGMOnOff()
    {
        // BGM 연결
        if( Global.GameMgr.m_Option.BGM == true )
        {
            // The stored flag, the sound system's enable flag and the playback state are all
            // switched together, so the three stay consistent.
            Global.GameMgr.m_Option.BGM = false;
            Global.SoundAction.m_EnableBGM = false;

            Global.SoundAction.StopBGM();

            m_BGMOnOff.text = "OFF";

            m_BGMOnOffBtn.normalSprite = m_NameBtnOff;
            m_BGMSprite.spriteName = m_NameBtnOff;
        }
        else
        {
            Global.GameMgr.m_Option.BGM = true;
            Global.SoundAction.m_EnableBGM = true;

            Global.SoundAction.RePlayBGM();

            m_BGMOnOff.text = "ON";

            m_BGMOnOffBtn.normalSprite = m_NameBtnOn;
            m_BGMSprite.spriteName = m_NameBtnOn;
        }
        m_ChangeOption = true;
    }

    //효과음 SLider
    public void OnSESliderChangeValue()
    {
        // Same 0.1 floor as the BGM slider, applied to the effect volume.
        if( m_SE.value < 0.1f )
            m_SE.value = 0.1f;

        Global.GameMgr.m_Option.SEVolume = m_SE.value;
        Global.SoundAction.SEVolume = m_SE.value;

        m_ChangeOption = true;
    }

    // 효과음 On / Off
    public void OnSEOnOff()
    {
        // SE 연결
        if ( Global.GameMgr.m_Option.SE == true )
        {
            Global.GameMgr.m_Option.SE = false;
            Global.SoundAction.m_EnableSE = false;

            m_SEOnOff.text = "OFF";

            m_SEOnOffBtn.normalSprite = m_NameBtnOff;
            m_SESprite.spriteName = m_NameBtnOff;
        }
        else
        {
            Global.GameMgr.m_Option.SE = true;
            Global.SoundAction.m_EnableSE = true;

            m_SEOnOff.text = "ON";

            m_SEOnOffBtn.normalSprite = m_NameBtnOn;
            m_SESprite.spriteName = m_NameBtnOn;
        }
        m_ChangeOption = true;
    }

	public void OnSEOtherUserCheckOn()
	{
		Global.GameMgr.m_Option.SEOtherUser = true;
		m_ChangeOption = true;
	}

	public void OnSEOtherUserCheckOff()
	{
		Global.GameMgr.m_Option.SEOtherUser = false;
		m_ChangeOption = true;
	}

    // 포션 슬라이더
    public void OnPotionChangeValue()
    {
        // Converts the slider fraction to a whole percent rounded to 2 decimals, clamped to
        // 10..99. Examples: 0.05 becomes 10 and a slider value of 0.10; 1.0 becomes 99 and 0.99.
        int potionPercent = (int)(System.Math.Round((double)m_AutoBattle.value, 2) * 100);
        if ( potionPercent < 10 )
            potionPercent = 10;

        if( potionPercent > 99 )
            potionPercent = 99;

        // Writing the snapped value back makes the slider line up with whole-percent steps.
        m_AutoBattle.value = potionPercent * 0.01f;

        // The server option is null-checked here. The arrow and quick-slot handlers below use it
        // without that check.
        if ( Global.GameMgr.m_ServerOption != null )
            Global.GameMgr.m_ServerOption.AutoBattlePotionPercent = (float)System.Math.Round((double)m_AutoBattle.value, 2);

        m_AutoBattleText.text = string.Format(Global.DataMgr.GetInterFaceText(12007), potionPercent);
        m_ChangeOption = true;
    }

    public void OnAutoPotionSetting()
    {
        // Sets the threshold from the potion in the first quick slot. A missing item, or a point
        // value of 0, leaves the threshold unchanged.
        if ( Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1) == false )
            return;

        int quickSlotValue = Global.SlotMgr.GetQuitSlotUseItemPoint(EQUICK_SLOT.EQUICK_SLOT_ITEM1);
        if (quickSlotValue == 0)
            return;
        // Percent = (maxHp - potion points) / maxHp. For example, 1000 max HP and a 300-point
        // potion give 0.7, so the threshold becomes 70. The 10..99 clamp used by the slider is not
        // applied here.
        float maxHp = Global.HERO.ObjectStatus.m_MaxHP;
        float temp1 = maxHp - quickSlotValue;
        float temp2 = temp1 / maxHp;
        int potionPercent = (int)(temp2 * 100);

        m_AutoBattle.value = potionPercent * 0.01f;
        Global.GameMgr.m_ServerOption.AutoBattlePotionPercent = (float)System.Math.Round((double)m_AutoBattle.value, 2);

        m_AutoBattleText.text = string.Format(Global.DataMgr.GetInterFaceText(12007), potionPercent);
        m_ChangeOption = true;
    }

    public void OnAutoPotionLeftArrow()
    {
        // Steps down one percent with a floor of 10, so 0.10 stays at 10. There is no upper clamp
        // on this path.
        int potionPercent = (int)(System.Math.Round((double)m_AutoBattle.value, 2) * 100);
        potionPercent--;

        if ( potionPercent < 10 )
            potionPercent = 10;

        m_AutoBattle.value = potionPercent * 0.01f;
        Global.GameMgr.m_ServerOption.AutoBattlePotionPercent = (float)System.Math.Round((double)m_AutoBattle.value, 2);

        m_AutoBattleText.text = string.Format(Global.DataMgr.GetInterFaceText(12007), potionPercent);
        m_ChangeOption = true;
    }

    public void OnAutoPotionRightArrow()
    {
        // Steps up one percent with a ceiling of 99, so 0.99 stays at 99.
        int potionPercent = (int)(System.Math.Round((double)m_AutoBattle.value, 2) * 100);
        potionPercent++;

        if (potionPercent > 99)
            potionPercent = 99;

        m_AutoBattle.value = potionPercent / 100f;
        Global.GameMgr.m_ServerOption.AutoBattlePotionPercent = (float)System.Math.Round((double)m_AutoBattle.value, 2);

        m_AutoBattleText.text = string.Format(Global.DataMgr.GetInterFaceText(12007), potionPercent);
        m_ChangeOption = true;
    }

    // 스킬 이펙트 On
    public void OnEffectCheckOn()
    {
        Global.GameMgr.m_Option.Effect = true;

        m_ChangeOption = true;
    }

    // 스킬 이펙트 Off
    public void OnEffectCheckOff()
    {
        Global.GameMgr.m_Option.Effect = false;

        m_ChangeOption = true;
    }

    // 다른 유저 이펙트 On
    public void OnEffectOtherUserOn()
    {
        Global.GameMgr.m_Option.EffectOtherUser = true;

        m_ChangeOption = true;
    }

    // 다른 유저 이펙트 Off
    public void OnEffectOtherUserOff()
    {
        Global.GameMgr.m_Option.EffectOtherUser = false;

        m_ChangeOption = true;
    }

    // 몬스터 이펙트 On
    public void OnEffectMonsterOn()
    {
        Global.GameMgr.m_Option.EffectMonster = true;

        m_ChangeOption = true;
    }

    // 몬스터 이펙트 Off
    public void OnEffectMonsterOff()
    {
        Global.GameMgr.m_Option.EffectMonster = false;

        m_ChangeOption = true;
    }

    // 데미지 보기 On
    public void OnEffectDamageOn()
    {
        Global.GameMgr.m_Option.EffectDamage = true;

        m_ChangeOption = true;
    }

    // 데미지 보기 Off
    public void OnEffectDamageOff()
    {
        Global.GameMgr.m_Option.EffectDamage = false;

        m_ChangeOption = true;
    }

    // 후처리 On
    public void OnPostEffectOn()
    {
        Global.GameMgr.m_Option.PostEffect = true;
        // The bloom component on the current camera is switched right away, if it exists. The flag
        // itself is saved on close.
        CFastBloom bloom = Global.CurrentCamera.GetComponent<CFastBloom>();
        if(bloom != null)
            bloom.enabled = true;
        m_ChangeOption = true;
    }

    // 후처리 Off
    public void OnPostEffectOff()
    {
        Global.GameMgr.m_Option.PostEffect = false;
        CFastBloom bloom = Global.CurrentCamera.GetComponent<CFastBloom>();
        if(bloom != null)
            bloom.enabled = false;
        m_ChangeOption = true;
    }

    // 지형 높음
    public void OnTerrainHigh()
    {
        // These level numbers are the same ones LoadDetail uses to pick the terrain toggle.
        Global.GameMgr.m_Option.TerrainViewLevel = 2;
        m_ChangeOption = true;
    }

    // 지형 보통
    public void OnTerrainNoraml()
    {
        Global.GameMgr.m_Option.TerrainViewLevel = 1;
        m_ChangeOption = true;
    }

    // 지형 낮음
    public void OnTerrainLow()
    {
        Global.GameMgr.m_Option.TerrainViewLevel = 0;
        m_ChangeOption = true;
    }
    // 자동 그래픽 조정 On
    public void OnAutoQualityOn()
    {
        // Auto quality only records the choice and raises its own flag. The component is actually
        // started or paused in OnDestroy.
        Global.GameMgr.m_Option.autoQuality = true;
        m_ChangeAutoQuality = true;
    }

    // 자동 그래픽 조정 Off
    public void OnAutoQualityOff()
    {
        Global.GameMgr.m_Option.autoQuality = false;
        m_ChangeAutoQuality = true;
    }

    // 화면상 유저 수
    public void OnScreenUserChangeValue()
    {
        // Same 0.1 floor as the volume sliders. The value goes into the working field rather than
        // the option.
        if (m_ScreenUser.value < 0.1f)
            m_ScreenUser.value = 0.1f;

        m_ScreenUserCNTPercent = m_ScreenUser.value;
        m_ChangeOption = true;

        m_ScreenUserValue.text = string.Format("{0} %", (int)(m_ScreenUserCNTPercent * 100.0f));
    }

    //프래임 레이트 슬라이더
    public void OnFrameRateChangeValue()
    {
        // The slider snaps to quarter steps, and the step index becomes FrameRateIdx, at least 1.
        // Examples: 0.6 gives index 2 and value 0.5; 0.1 gives index 0, raised to 1 and value
        // 0.25; 1.0 gives 4.
        int prevIdx = (int)(m_FrameRate.value / 0.25f);
        
        if (prevIdx == 0)
            prevIdx = 1;

        Global.GameMgr.m_Option.FrameRateIdx = prevIdx;
        m_FrameRate.value = prevIdx * 0.25f;
        m_FrameRateValue.text = string.Format("{0}", prevIdx);

        m_ChangeOption = true;
    }

    
    /// <summary>
    /// Restores defaults in both option objects. It applies the audio, terrain and potion effects
    /// at once and reloads every control. Both change flags are raised so OnDestroy commits the
    /// result.
    /// </summary>
    public void OnDefaultSetting()
    {
        // The working screen-user percentage is reloaded from the defaulted option. Without that,
        // the old value would be written back on close.
        Global.GameMgr.m_Option.SetDefault();
        m_ScreenUserCNTPercent = Global.GameMgr.m_Option.ScreenUserCNTPercent;
        if ( Global.GameMgr.m_ServerOption != null )
            Global.GameMgr.m_ServerOption.SetDefault();

        // BGM 적용
        if ( Global.SoundAction.m_EnableBGM == false )
        {
            // Only re-enables and replays BGM. The BGM option flag itself is reset by SetDefault
            // above.
            Global.SoundAction.m_EnableBGM = true;
            Global.SoundAction.RePlayBGM();
        }

        // Unlike OnDestroy, this runs without checking whether the player is in a dungeon.
        Global.SceneMgr.ChangeTerrian();
        if (Global.HERO != null && Global.GameMgr.m_ServerOption != null)
            Global.HERO.AutoManager.m_ItemUseRate = Global.GameMgr.m_ServerOption.AutoBattlePotionPercent;

        // Reload order: the sound controls, then the normal quality group (which also saves
        // UserSetting as false), then every detail control.
        LoadNormal();
        OnGraphicQualityNormal();
        LoadDetail(ELoadDetailType.RefreshAll);

        m_ChangeOption = true;
        m_ChangeAutoQuality = true;
    }

    // 콤보 버튼
    public void OnGraphicQualityDetail()
    {
        // Shows the detailed graphics group and saves UserSetting as true, then refreshes the
        // detail controls from the current options.
        m_RightTopName.text = Global.DataMgr.GetInterFaceText(12003);

        m_GroupDeatil.SetActive(true);
        m_GroupNormal.SetActive(false);

        // The user-setting flag is saved at once here, not deferred to OnDestroy.
        Global.GameMgr.m_Option.SetUserSetting(true);

        LoadDetail(ELoadDetailType.RefreshUserSetting);
    }

    // 콤보 버튼
    public void OnGraphicQualityNormal()
    {
        m_RightTopName.text = Global.DataMgr.GetInterFaceText(12019);

        m_GroupDeatil.SetActive(false);
        m_GroupNormal.SetActive(true);

        Global.GameMgr.m_Option.SetUserSetting(false);
    }

    // 그래픽 조정 값 변경
    public void OnChangeValueGraphicQuality()
    {
        // 메모리가 1G 이하면 조작 불가능
        if (m_GraphicQuality.value <= 0.25)
        {
            // Any position at or below 0.25 snaps to 0, so the slider cannot rest between the
            // first two steps.
            m_GraphicQuality.value = 0.0f;
        }

        // When IsSystemMemory1G is true, a changed value is applied, the quality is recalculated,
        // the help text is shown and the change is flagged.
        if(Global.GameMgr.m_Option.IsSystemMemory1G)
        {
            // 다른 값으로 변경하면
            if (Global.GameMgr.m_Option.GraphicQualityPercent != m_GraphicQuality.value)
            {
                // The equality check skips recalculation when the slider fires again with the same
                // value.
                Global.GameMgr.m_Option.GraphicQualityPercent = m_GraphicQuality.value;
                Global.GameMgr.m_Option.CalcGraphicQuality();

                m_GraphicQualityNumber.text = (Global.GameMgr.m_Option.GraphicQualityNumber + 1).ToString();

                // 설명 켬
                if (m_HelpDesc.gameObject.activeSelf == false)
                    m_HelpDesc.gameObject.SetActive(true);

                m_ChangeOption = true;
                Global.GameMgr.m_Option.SetAutoGraphicQuality();
            }
        }
        else
        {
            // When IsSystemMemory1G is false, the slider is held at 0 and a notice is shown
            // instead of any change being applied.
            if (m_GraphicQuality.value > 0.25)
            {
                m_GraphicQuality.value = 0.0f;

                // Prevents a stack of message boxes while the player keeps dragging. The flag
                // clears only when the box is answered.
                if(m_OpenGraphicQualityMsgBox == false)
                {
                    m_OpenGraphicQualityMsgBox = true;
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12058), EMSG_BOX_STYLE.OK, this,
                        (bResult) =>
                        {
                            m_OpenGraphicQualityMsgBox = false;
                        });
                }
            }
        }
    }

    //------------------------------------------------------------
    // 닫기 Button
    //------------------------------------------------------------
    public void OnClose()
    {
        // 로그인 상황이면.. 돌려 놔야겠군
        CLoginWindow login = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
        if (login != null)
            login.SetMainCameraDepth(true);

        // The commit or rollback of settings happens in OnDestroy, not here.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
    }

    //------------------------------------------------------------
    // 계정 관리 Button
    //------------------------------------------------------------
    public void OnTabAccount()
    {
        // Fills the account tab. In login mode, marked by an active close button, the account and
        // push groups are hidden and nothing else is loaded.
        if ( m_eTabKind == ETAB_KIND.Account )
            return;

        SetTab( ETAB_KIND.Account );

        // The version label is filled before the login-mode check, so it shows in both modes.
        m_GameVersion.text = GlobalValue.AppVersion.ToString();

        if( m_CloseButton.activeSelf == true )
        {
            m_Account.SetActive( false );
            m_PushAlram.SetActive( false );
            return;
        }

        // 푸시 알림
        if (Global.GameMgr.m_Option.UseGCM == true)
            m_EnablePushAlramON.value = true;
        else 
            m_EnablePushAlramOFF.value = true;
        // 푸시 알림 끝

        // 네트워크 지연 알림
        if (Global.GameMgr.m_Option.ViewTimeNetwork == true)
            m_EnableViewTimeNetworkON.value = true;
        else
            m_EnableViewTimeNetworkOFF.value = true;
        // 네트워크 지연 알림 끝

        switch ( Global.GameMgr.m_Option.AccountType )
        {
            // Guest accounts get no logout button and no linked-account label. Linked accounts get
            // both, through DisableGuestAccount.
            case EACCOUNT_TYPE.Guest:
                m_LogoutBtn.SetActive( false );
                m_DestoryAccountBtn.SetActive( true );
                m_ConnectAccount.gameObject.SetActive(false);
                break;
            case EACCOUNT_TYPE.Facebook:
            case EACCOUNT_TYPE.Google:
            case EACCOUNT_TYPE.GameCenter:
                m_LogoutBtn.SetActive( true );
                m_DestoryAccountBtn.SetActive( true );
                DisableGuestAccount();
                break;
            default:
                Debug.LogError( "Out of Range" );
                break;
        }
    }

    //계정 이동
    public void OnChangeAccountLogin()
    {
        // Confirms first. Only a yes answer starts the logout that leads back to the login scene
        // as ChangeUserSite.
        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12048), EMSG_BOX_STYLE.YES_NO, this,
            (bResult) =>
            {
                if (bResult == true)
                    ExitAndChangeLoginScene();
            }
            );
    }

    /// <summary>
    /// Reset in InitData. It is set when a logout request is sent, either here or after a
    /// successful Google logout, and exposed through IsLogout.
    /// </summary>
    private bool            m_IsLogout = false;
    /// <summary>
    /// Tells AnsServerLogOut how the login scene should start. A value of None makes that method
    /// stop early.
    /// </summary>
    private ELOGIN_SCENE_TYPE m_LoginSceneType;
    public bool             IsLogout { get { return m_IsLogout; } }
    /// <summary>
    /// The first half of a logout. It blocks ESC, shows the waiting window and asks the server to
    /// log out. The scene change follows in AnsServerLogOut.
    /// </summary>
    void ExitAndChangeLoginScene()
    {
        Global.GameMgr.LockESC = true; // ESC 막기
        Global.WindowMgr.WaitingWindow.Play(true, true);
        m_IsLogout = true;
        m_LoginSceneType = ELOGIN_SCENE_TYPE.ChangeUserSite;

        Global.NetworkMgr.ReqLogout();
    }

    /// <summary>
    /// The server's logout answer. It tears down the hero, map, messages, guide window and manager
    /// data, hides all windows, then saves the scene type and loads the login scene.
    /// </summary>
    public void AnsServerLogOut()
    {
        // Stops with an error when no logout was started through this window.
        switch( m_LoginSceneType )
        {
            case ELOGIN_SCENE_TYPE.None:
                Debug.LogError( "check" );
                return;
        }

        if ( Global.HERO != null )
            Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());

        //미니맵 제거
        CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (mapWindow != null)
        {
            mapWindow.Close(true);
        }

        // 시스템 메세지 삭제
        CSystemMsgWindow systemMsgWindow = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
        if (systemMsgWindow != null)
            systemMsgWindow.Clear();

        // 가이드창이 열려 있을시 제거(퀘스트클리어 후 열리는 부분)
        CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow); ;
        if (guideWindow != null)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuideWindow);

        // 퀘스트 데이터 리셋
        Global.QuestMgr.Init();
        // 슬롯 데이터 리셋
        Global.SlotMgr.Init();
        // 채팅 데이터 리셋
        Global.ChatMgr.Init();
        // 인던에 있었으면 인던데이터 리셋
        Global.InDungeonMgr.Reset();
        // 캐릭터 선택 모드
        Global.SelectMgr.IsExitSelect = true;

        // Runs after the per-window cleanup above. Windows destroyed by name are already gone
        // before the bulk hide.
        Global.WindowMgr.HideWindowAll(null);           // 실행중인 윈도우 정리
        Global.AssetBundleMgr.ClearLoadType();          // 특수 번들 네임

        // Only an explicit Logout saves the login flag as false. Other scene types, such as
        // ChangeUserSite, save it as true.
        bool bLogin = true;
        if ( m_LoginSceneType == ELOGIN_SCENE_TYPE.Logout )
            bLogin = false;

        // The scene type is saved before the login scene is loaded.
        Global.GameMgr.m_Option.SaveDataLoginSceneType( m_LoginSceneType, bLogin );
        Global.SceneMgr.LoadLoginScene();
    }

   /// <summary>
   /// Only Google accounts can log out from here. Guest does nothing, GameCenter logs a warning,
   /// and any other type, including Facebook, logs an error.
   /// </summary>
   public void OnAccountLogOut()
    {
        switch( Global.GameMgr.m_Option.AccountType )
        {
            case EACCOUNT_TYPE.Guest:
                break;

            case EACCOUNT_TYPE.Google:
                // Requires a yes before the Google logout request is sent.
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12026), EMSG_BOX_STYLE.YES_NO, this, (bResult) =>
                {
                    if( bResult == true )
                    {
                        Global.AccountManager.Create( EACCOUNT_TYPE.Google );
                        Global.AccountManager.Google.RequestLogOut( ( text ) =>
                        {
                            // Google's reply text must parse to 0 for success; non-numeric text
                            // counts as failure.
                            int value = -1;
                            if (!int.TryParse(text, out value))
                                value = -1;
                            // On a Google reply of "0", the account type is cleared, guide data is
                            // reset and the server logout begins. Any other reply is shown in a
                            // message, so "3" shows 3 and "abc" shows -1.
                            if( value == 0 )
                            {
                                m_IsLogout = true;
                                m_LoginSceneType = ELOGIN_SCENE_TYPE.Logout;

                                Global.GameMgr.m_Option.ClearAccountType( true );
                                // 로그아웃이지만 ... 데이터는 초기화
                                if( Global.GameMgr.m_GuideData != null )
                                {
                                    Global.GameMgr.m_GuideData.Reset();
                                }
                                else
                                {
                                    // Guide data is created first when missing, keyed by "GD_"
                                    // plus the server index, so it can then be reset like existing
                                    // data.
                                    Global.GameMgr.m_GuideData = new CGuideData( "GD_" + GlobalValue.ServerIdx.ToString() );
                                    Global.GameMgr.m_GuideData.Reset();
                                }

                                // AnsServerLogOut later finishes with the Logout scene type that
                                // was just stored.
                                Global.NetworkMgr.ReqLogout(); // 서버에게 우선 알림
                            }
                            else
                            {
                                string strText = string.Format(Global.DataMgr.GetInterFaceText(12046), value); // RelogIn(값)
                                Global.WindowMgr.CreateMsgBox(strText, EMSG_BOX_STYLE.OK, this, null);
                            }
                        });
                    }
                });

                break;

            case EACCOUNT_TYPE.GameCenter:
                // GO는 지원 하지 않습니다.
                Debug.LogWarning("GO Unsupport");
                break;

            default:
                Debug.LogError("Out of Range... " + Global.GameMgr.m_Option.AccountType.ToString());
                break;
        }
    }

    // 고객 센터
    public void OnServiceCenter()
    {
        // Opens the support page in the web notice window. The body is the hero's name, plus a
        // mail line when an email is known, so it needs a hero.
        if (Global.HERO == null)
            return;

        CWebNoticeWindow noticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (noticeWindow != null)
        {
            // The three support openers differ only in the interface text IDs used for the title
            // and the name line.
            string userName = string.Format(Global.DataMgr.GetInterFaceText(12133), Global.HERO.ObjectIdentity.m_Name);

            string mail = string.Empty;
			if(!string.IsNullOrEmpty(GlobalValue.EMail))
				mail = string.Format(Global.DataMgr.GetInterFaceText(12140), GlobalValue.EMail);

            // The body string is the formatted name followed by the optional mail text, joined
            // with no separator.
            noticeWindow.Init(EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText(791), userName + mail);
        }
    }
    // 엑셔리온 카페
    public void OnCafe()
    {
        // Opens a web page whose title and body are both taken from interface text.
        CWebNoticeWindow noticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (noticeWindow != null)
        {
            noticeWindow.Init(EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText(792), Global.DataMgr.GetInterFaceText(12034));
        }
    }
    public void OnNotice()
    {
        CWebNoticeWindow noticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (noticeWindow != null)
        {
            noticeWindow.Init(EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText(790), Global.DataMgr.GetInterFaceText(12035));
        }
    }
    public void OnCoupon()
    {
    }

    #region 계정 삭제
    /// <summary>
    /// Deletion needs the edit-check confirmation box to succeed. After that, Guest accounts
    /// request deletion at once, while Google accounts revoke access first. AnsDestoryAccount
    /// handles the server answer.
    /// </summary>
    public void OnDestroyAccount()
    {
        // Only a true result from the confirmation box leads to a deletion request.
        Global.WindowMgr.CreateMsgBoxEditCheck(Global.DataMgr.GetInterFaceText(12037), Global.DataMgr.GetInterFaceText(12079), Global.DataMgr.GetInterFaceText(12039), this,
            (bSucess) =>
            {
                if (bSucess == true)
                {
                    switch (Global.GameMgr.m_Option.AccountType)
                    {
                        case EACCOUNT_TYPE.Guest:
                            // 서버에 계정삭제 요청후 성공하면 화면 전환
                            if (!Global.NetworkMgr.ReqDeleteUser(Global.GameMgr.GetUserId()))
                                Debug.Log("faild... ReqDeleteUser");
                            break;

                        // The delete request is sent from the revoke callback, whatever text
                        // Google returns.
                        case EACCOUNT_TYPE.Google:
                            Global.AccountManager.Create(EACCOUNT_TYPE.Google);
                            Global.AccountManager.Google.RequestGoogleRevokeAccess((text) =>
                            {
                                Global.WindowMgr.WaitingWindow.Play(true, true);
                                // The ID is chosen when the callback runs: the user ID for Guest,
                                // the account ID otherwise.
                                string strId;
                                if (Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.Guest)
                                    strId = Global.GameMgr.GetUserId();
                                else
                                    strId = GlobalValue.AccountID;

                                if (!Global.NetworkMgr.ReqDeleteUser(strId))
                                    Debug.Log("faild... ReqDeleteUser");
                            });
                            break;

                        default:
                            Debug.LogError("Out of Range");
                            break;
                    }
                }
            });
    }
    #endregion
    #region 게스트(GO, deviceAccount) 비활성화
    /// <summary>
    /// Shows the linked-account label, prefixed with its service name for Facebook, Google or
    /// GameCenter. Other types return early and leave the label's previous text in place.
    /// </summary>
    void DisableGuestAccount()
    {
        m_ConnectAccount.gameObject.SetActive(true);

        var accountStr = string.Empty;
        switch(Global.GameMgr.m_Option.AccountType)
        {
            case EACCOUNT_TYPE.Facebook: accountStr = Global.DataMgr.GetInterFaceText(12042); break;
            case EACCOUNT_TYPE.Google: accountStr = Global.DataMgr.GetInterFaceText(12043); break;
            case EACCOUNT_TYPE.GameCenter: accountStr = Global.DataMgr.GetInterFaceText(12044); break;

            // 게스트와 인트로계정은 수행하지 않음
            default: return;
        }

        m_ConnectAccount.text = string.Format("{0} {1}", Global.DataMgr.GetInterFaceText(12041), accountStr);
    }

    /// <summary>
    /// Runs after the server deletes the account. It clears the local account and cached game data,
    /// then quits the app once the notice is dismissed.
    /// </summary>
    public void AnsDestoryAccount()
    {
        switch (Global.GameMgr.m_Option.AccountType)
        {
            // Only Guest clears the stored user ID. GameCenter and Google fall through to the
            // shared cleanup below.
            case EACCOUNT_TYPE.Guest:
                Global.GameMgr.ClearUserId();
                break;
            case EACCOUNT_TYPE.GameCenter:
            case EACCOUNT_TYPE.Google:
                break;
        }

        // ClearAccountType is called with false here, while Google logout calls it with true.
        Global.GameMgr.m_Option.ClearAccountType(false);
        if (Global.GameMgr.m_GuideData != null)
        {
            Global.GameMgr.m_GuideData.Reset();
        }
        if (Global.GameMgr.m_ServerOption != null)
        {
            Global.GameMgr.m_ServerOption.SetDefault();
            Global.GameMgr.m_ServerOption.SaveData();
        }
        if (Global.GameMgr.m_AdviceData != null)
        {
            Global.GameMgr.m_AdviceData.ReSet();
        }
        if (Global.GameMgr.m_CashShopEventData != null)
        {
            Global.GameMgr.m_CashShopEventData.Reset();
        }

        // The app exits from inside the OK callback, so it quits only after the player
        // acknowledges the notice.
        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12046), EMSG_BOX_STYLE.OK, this,
            (bSucess) =>
            {
                Global.GameMgr.AppliactionQuit();
            });
    }
    #endregion

    //------------------------------------------------------------
    // Push Alram Button
    //------------------------------------------------------------

    public void OnPushAlramON()
    {
        Global.GameMgr.m_Option.UseGCM = true;
    }

    /// <summary>
    /// The push toggles only change UseGCM. The server is told on close, in OnDestroy, by comparing
    /// against the InitData snapshot.
    /// </summary>
    public void OnPushAlramOFF()
    {
        Global.GameMgr.m_Option.UseGCM = false;
    }

    public void OnViewTimeNetwrokON()
    {
        // The value is applied now. OnDestroy then saves it and refreshes the bottom window.
        Global.GameMgr.m_Option.ViewTimeNetwork = true;
        m_ChangeViewTimeNetwork = true;
    }


    public void OnViewTimeNetwrokOFF()
    {
        Global.GameMgr.m_Option.ViewTimeNetwork = false;
        m_ChangeViewTimeNetwork = true;
    }
    //------------------------------------------------------------
    // 입력 설정 Button
    //------------------------------------------------------------
    public void OnTabInput()
    {
        // Sets the joystick and target-button toggles from current options after switching to the
        // input tab.
        if ( m_eTabKind == ETAB_KIND.Input )
            return;

        SetTab( ETAB_KIND.Input );

        // An unknown input system returns before the target-button toggles are set.
        switch ( Global.GameMgr.m_Option.InputSystem )
        {
            case EINPUT_SYSTEM.Joystick:
                m_JoystickModeON.value = true;
                break;
            case EINPUT_SYSTEM.Touch:
                m_JoystickModeOFF.value = true;
                break;
            // Any input system other than Joystick or Touch ends the method here.
            default:
                return;
        }

        if ( Global.GameMgr.m_Option.EnableTargetButton == true )
            m_EnableTargetButtonON.value = true;
        else 
            m_EnableTargetButtonOFF.value = true;
        
    }

    // 조이스틱 모드 Start
    public void OnJoystickModeON()
    {
        // Only the option is updated here. On close, OnDestroy saves the input data and calls
        // ChangeInputSystem on the bottom window.
        Global.GameMgr.m_Option.InputSystem = EINPUT_SYSTEM.Joystick;
        m_ChangeOption = true;
    }

    // 조이스틱 모드 End
    public void OnJoystickModeOFF()
    {
        Global.GameMgr.m_Option.InputSystem = EINPUT_SYSTEM.Touch;
        m_ChangeOption = true;
    }

    // 목표 타겟 사용
    public void OnEnableTargetButtonON()
    {
        Global.GameMgr.m_Option.EnableTargetButton = true;
        m_ChangeOption = true;
    }

    // 목표 타겟 사용
    public void OnEnableTargetButtonOFF()
    {
        Global.GameMgr.m_Option.EnableTargetButton = false;
        m_ChangeOption = true;
    }

    //------------------------------------------------------------
    // 복원 Button
    //------------------------------------------------------------
    public void OnTabRestore()
    {
        // Shows the store name for the current payment store. An unknown store logs an error and
        // leaves the label unchanged.
        if ( m_eTabKind == ETAB_KIND.Restore )
            return;

        SetTab(ETAB_KIND.Restore);

        // The text key depends only on the store enum: Google, Apple and ONE store each have their
        // own key.
        uint textKey = 0;
        switch( Global.GameMgr.m_StoreType )
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:     textKey = 12072;    break;
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:      textKey = 12073;    break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:   textKey = 12074;     break;
            default:
                Debug.LogError("Out of Range... store");
                return;
        }

        m_StoreType.text = Global.DataMgr.GetInterFaceText( textKey );
    }

    /// <summary>
    /// Hands purchase restore to the IAP manager. Nothing here waits for or shows the result.
    /// </summary>
    public void OnRestore()
    {
        Global.IAPManager.PaymentRestore();
    }

    //------------------------------------------------------------
    // 결제 내역 Button
    //------------------------------------------------------------
    public void OnServiceCenterPayment()
    {
        // Same pattern as OnServiceCenter, using the payment-specific name text. It needs a hero.
        if ( Global.HERO == null )
            return;

        CWebNoticeWindow noticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>( EWINDOW_ID.WebNoticeWindow );
        if ( noticeWindow != null )
        {
            string _UserName = string.Format(Global.DataMgr.GetInterFaceText(12135), Global.HERO.ObjectIdentity.m_Name);
            string _Mail = string.Empty;
			if(!string.IsNullOrEmpty(GlobalValue.EMail))
				_Mail = string.Format(Global.DataMgr.GetInterFaceText(12140), GlobalValue.EMail);

            noticeWindow.Init(EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText(791), _UserName + _Mail);
        }
    }

    /// <summary>
    /// Entering the tab resets the paging cursor and withdrawal state, empties the grid and
    /// requests the first page with index 0. AddPaymentLog receives the result.
    /// </summary>
    public void OnTabPaymentLog()
    {
        if(m_eTabKind == ETAB_KIND.PaymentLog)
            return;

        // The reset has to happen before the request. Otherwise the first page could be marked as
        // last, or appended after old rows.
        m_bPaymentLogLastPage = false;
        m_bReqWithdrawState = false;
        m_LastPaymentIdx = 0;
        m_ReqWithdrawIdx = 0;

        m_PaymentLogGrid.ClearItem(true);

        SetTab( ETAB_KIND.PaymentLog );
        Global.WindowMgr.WaitingWindow.Play(true, true);
        // Index 0 asks for the first page. Later pages pass m_LastPaymentIdx instead.
        Global.NetworkMgr.ReqPaymentLogList(0);
    }

    // 결제 로그 추가
    public void AddPaymentLog( PacketDataDef.PAYMENTLOG[] PaymentLog, ushort PageSize )
    {
        // A page that arrives after the player has left the tab is dropped. If they return,
        // OnTabPaymentLog starts over anyway.
        if ( m_eTabKind != ETAB_KIND.PaymentLog )
            return;

        // A null page means nothing more to load, so paging stops.
        if( PaymentLog == null )
        {
            m_bPaymentLogLastPage = true;
            return;
        }

        // A page is the last one when its length is at most PageSize. For example, with PageSize
        // 20, a length of 20 gives 19 < 20 and stops paging, while 21 gives 20 < 20, which is
        // false, so paging continues.
        if( (PaymentLog.Length - 1) < PageSize )
            m_bPaymentLogLastPage = true;

        // Rows are appended one by one without a per-row refresh, and the whole grid is updated
        // once after the loop.
        for( int i = 0; i < PaymentLog.Length; ++i )
        {
            CPaymentLogCellData logCell = new CPaymentLogCellData();
            logCell.m_PaymentLog = PaymentLog[i];
            logCell.m_Win = this;
            m_PaymentLogGrid.AddItem( logCell, false );
        }
        m_PaymentLogGrid.UpdateAllCellData();

        // The index of the final row becomes the cursor for the next request. An empty array
        // leaves the cursor unchanged.
        if( PaymentLog.Length > 0 )
            m_LastPaymentIdx = PaymentLog[PaymentLog.Length - 1].Idx;
    }

    /// <summary>
    /// Loads the next page when the list is not empty, the scroll bar is at 1.0, more pages remain
    /// and the CASH network lock is not held.
    /// </summary>
    public void OnScrollValueChange()
    {
        if( m_PaymentLogGrid.MaxCellData > 0 )
        {
            // 최상단 일때만 아래로 스크롤 되고
            if( m_PaymentLogScroll.value >= 1.0f )
            {
                //추가 로그가 있다고 판단되면
                if( m_bPaymentLogLastPage == false )
                {
                    // Skipped while the CASH lock is held, so repeated scroll events do not send
                    // extra page requests.
                    if( Global.NetworkMgr.IsNetLock( ENET_LOCK.CASH ) == false )
                    {
                        Global.WindowMgr.WaitingWindow.Play(true, true);
                        // The request resumes after the last index received, and the new rows are
                        // appended by AddPaymentLog.
                        Global.NetworkMgr.ReqPaymentLogList(m_LastPaymentIdx);
                    }
                }
            }
        }
    }

    // 출금 요청
    public void ReqOnWithdrawPayment( ulong Idx, ulong CharIdx )
    {
        // Does nothing while the CASH lock is held. Otherwise the request is marked as pending
        // until one of the result methods clears it.
        if ( Global.NetworkMgr.IsNetLock( ENET_LOCK.CASH ) == false )
        {
            m_bReqWithdrawState = true;

            // A log owned by the current hero is withdrawn at once, and its index is kept for
            // UpdateWithdrawState. For another character, only that character's info is requested.
            if ( Global.HERO.ObjectIdentity.m_Idx == CharIdx )
            {
                Global.WindowMgr.WaitingWindow.Play(true, true);
                m_ReqWithdrawIdx = Idx;
                Global.NetworkMgr.ReqWithdrawPayment(m_ReqWithdrawIdx);
            }
            else
            {
                // No withdrawal index is stored on this path. SetWithdrawIdx can supply it later.
                Global.NetworkMgr.ReqViewCharacterInfo( CharIdx );
            }
        }
    }

    // 출금 요청의 대한 답변
    public void UpdateWithdrawState()
    {
        // Zero means no pending withdrawal, so an answer with nothing pending changes nothing.
        if( m_ReqWithdrawIdx == 0 )
            return;

        // Only the first row whose log index matches is marked with State 1, and then the whole
        // grid is redrawn.
        for( int i = 0; i < m_PaymentLogGrid.MaxCellData; ++i )
        {
            CPaymentLogCellData logCell = m_PaymentLogGrid.GetCellData( i ) as CPaymentLogCellData;
            if( logCell.m_PaymentLog.Idx == m_ReqWithdrawIdx )
            {
                logCell.m_PaymentLog.State = 1;
                break;
            }
        }
        m_PaymentLogGrid.UpdateAllCellData();
        // Clears the pending index and state, so a second answer for the same request returns at
        // the zero check.
        m_ReqWithdrawIdx = 0;
        m_bReqWithdrawState = false;
    }

    // 출금 요청 Idx 셋팅
    public void SetWithdrawIdx( ulong Idx )
    {
        // Lets the withdrawal flow started outside this window record which log index
        // UpdateWithdrawState should mark.
        m_ReqWithdrawIdx = Idx;
    }

    // 출금 요청 실패
    public void SetWithdrawErrMsg( byte bCharacter )
    {
        if(bCharacter == 0) // 본인이면
        {
			// For a byte value of 0, a yes/no box offers to open the payment support page. Any
			// other value shows nothing.
			var msgBox = Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(12120)), EMSG_BOX_STYLE.YES_NO, this, (bResult) =>
            {
				if(bResult == true)
					OnServiceCenterforPayMent();
		    });
			msgBox.ResizeHeight();
        }

        // The pending state is cleared for every byte value, whether or not a message was shown.
        m_bReqWithdrawState = false;
    }

    /// <summary>
    /// Shows the failure with the given character name in the message and clears the pending state.
    /// </summary>
    public void SetWithdrawErrMsg( string szCharacterName )
    {
        Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(12121), szCharacterName), EMSG_BOX_STYLE.OK, this, null);
        m_bReqWithdrawState = false;
    }

    // 출금 완료
    public void WithdrawComplete()
    {
        // Only shows the completion notice. The row state is updated separately by
        // UpdateWithdrawState.
        Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12125), EMSG_BOX_STYLE.OK, this, null);
    }

    /// <summary>
    /// Opened from the withdrawal-failure prompt. It uses the same body format as the other support
    /// openers, with its own title and name texts.
    /// </summary>
    void OnServiceCenterforPayMent()
    {
        if ( Global.HERO == null )
            return;

        CWebNoticeWindow noticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>( EWINDOW_ID.WebNoticeWindow );
        if ( noticeWindow != null )
        {
            string _UserName = string.Format(Global.DataMgr.GetInterFaceText(12134), Global.HERO.ObjectIdentity.m_Name);
            string _Mail = string.Empty;
			if(!string.IsNullOrEmpty(GlobalValue.EMail))
				_Mail = string.Format(Global.DataMgr.GetInterFaceText(12140), GlobalValue.EMail);

            noticeWindow.Init(EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText(12100), _UserName + _Mail);
        }
    }
}
