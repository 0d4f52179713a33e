/*
 * Shows a panel for the currently selected object and keeps its health display in step with that
 * object. SetTarget stores the target and builds one of three layouts: a normal name bar, a boss
 * panel with a layered HP bar, or an arena panel with HP/MP numbers. It then starts Coroutine_HP,
 * which polls the target every frame and pushes changed HP/MP into the matching tween-driven
 * widget. The coroutine hides the window once the target is gone or dead and drained. For other
 * players, the function button opens a popup menu whose callbacks act on the name and index
 * captured when the menu opened.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

public class CTargetWindow : CWindow
{
    public GameObject m_Normal;
    public GameObject m_Boss;
    public UILabel m_NameLabel;
    public UISprite m_RaceSprite;
    public UILabel m_BossNameLabel;
    public UISprite m_BossRaceSprite;
    public TweenSlider m_TweenHpBar;
    public UISlider m_BossHpBar;
    public TweenSlider m_TweenBossHpBar;
    public UISprite[] m_BossHpBarBack;
    public UI2DSprite m_MonterSprite;
    public CButtonControl m_FunctionBtn;

    public GameObject m_Arena;
    public UILabel m_ArenaLevelLabel;
    public TweenSlider m_ArenaHpBar;
    public TweenSlider m_ArenaMpBar;
    public TweenCountPoint m_ArenaHpLabel;
    public TweenCountPoint m_ArenaMpLabel;
    public TweenCountPoint m_ArenaMaxHpLabel;
    public TweenCountPoint m_ArenaMaxMpLabel;
    public UISprite m_ArenaFace;
    /// <summary>
    /// Fraction of total HP that one boss back sprite stands for, set in InitWindow; with 4 sprites
    /// it is 0.25.
    /// </summary>
    float m_BossRate;
    private bool m_IsBoss;
    /// <summary>
    /// Index of the boss back sprite currently used as the slider foreground; -1 forces the next
    /// SetBossHpBar call to assign one.
    /// </summary>
    private int m_BackId = -1;
    /// <summary>
    /// Last HP and MP seen by Coroutine_HP; Reset zeroes them so the first nonzero reading triggers
    /// a bar update.
    /// </summary>
    protected int m_Hp;
    protected int m_Mp;
    protected CBaseObject m_Target;

    /// <summary>
    /// Shared builder reused by every text-formatting method, each of which clears it first.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Copied from the target when the popup menu opens, so menu callbacks still have a name and
    /// index after m_Target changes.
    /// </summary>
    private string m_TargetUserName;
    private ulong m_TargetCharacterIdx;
    protected override void InitWindow()
    {
        m_TweenHpBar.value = 1f;
        m_TweenHpBar.from = 1f;
        m_TweenHpBar.to = 1f;
        m_BossRate = 1f / (float)m_BossHpBarBack.Length;
        m_BossHpBar.gameObject.SetActive(false);
        m_FunctionBtn.gameObject.SetActive(false);
        m_Arena.SetActive(false);
    }
    /// <summary>
    /// Reapplies the stored target on activation, because SetTarget only starts the polling
    /// coroutine while IsActive() is true.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive && m_Target != null)
        {
            SetTarget(m_Target);
        }
    }
    public void SetTarget(CBaseObject BaseObject)
    {
        // The coroutine is started by string name below, and Unity's StopCoroutine(string) only
        // stops coroutines started that way, so the old poller ends before the new target is set.
        StopCoroutine("Coroutine_HP");
        m_Target = BaseObject;
        if (m_Target != null)
        {
            SetActiveWindow(true);
            if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_MONSTER)
            {
                SetMonster();
            }
            else
            {
                SetCharacter();
            }
            // Reset runs after SetMonster/SetCharacter because those set m_IsBoss, which chooses
            // the bar to reset.
            Reset(m_IsBoss);
            // Hero targets get no poller, so their bar stays at the full value Reset just set.
            if(m_Target.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO && IsActive())
                StartCoroutine("Coroutine_HP");            
        }
        else
        {
            SetActiveWindow(false);
        }
    }

    /// <summary>
    /// Derives m_IsBoss from the definition's Class (3 means boss), then fills either the boss
    /// panel or the normal panel.
    /// </summary>
    private void SetMonster()
    {

        m_Arena.SetActive(false);
        m_FunctionBtn.gameObject.SetActive(false);
        if(m_Target == null)
        {
            return;
        }
        CMonster Monster = m_Target as CMonster;
        if (Monster != null)
        {
            if (Monster.m_MonsterDef != null)
            {
                if (Monster.m_MonsterDef.Value.Class == 3)
                    m_IsBoss = true;
                else
                    m_IsBoss = false;
            }
            else
                m_IsBoss = false;
        }
        else
            m_IsBoss = false;
        if (m_IsBoss)
        {
            m_Boss.SetActive(true);
            m_Normal.SetActive(false);
            SetBossName(m_Target.ObjectIdentity.m_Name, m_Target.ObjectInfo.m_Lev);
            // Monster is only dereferenced after m_IsBoss is true, which requires a CMonster with
            // a definition. The non-boss branch below checks Monster and its definition first.
            if (Monster.m_MonsterDef.Value.AtlasId == 0)
                m_MonterSprite.sprite2D = null;
            else
                Global.DataMgr.SetAtlasSprite2D(Monster.m_MonsterDef.Value.AtlasId, m_MonterSprite, true);

            // The race sprite id is 80 plus the definition's Race, so Race 2 gives 82; a zero race
            // falls back to 81.
            if (Monster.m_MonsterDef.Value.Race != 0)
                Global.DataMgr.SetAtlasSprite((uint)(80 + Monster.m_MonsterDef.Value.Race), m_BossRaceSprite);
            else
                Global.DataMgr.SetAtlasSprite(81, m_BossRaceSprite);
        }
        else
        {
            m_Boss.SetActive(false);
            m_Normal.SetActive(true);
            SetName(m_Target.ObjectIdentity.m_Name, m_Target.ObjectInfo.m_Lev);
            // Plain CBaseObject targets or monsters without a definition reach this branch too, so
            // each access is guarded and they get sprite 81.
            if (Monster != null && Monster.m_MonsterDef != null && Monster.m_MonsterDef.Value.Race != 0)
                Global.DataMgr.SetAtlasSprite((uint)(80 + Monster.m_MonsterDef.Value.Race), m_RaceSprite);
            else
                Global.DataMgr.SetAtlasSprite(81, m_RaceSprite);
        }
    }
    /// <summary>
    /// Characters are never bosses; the arena flag picks between the normal name panel and the
    /// arena panel, which shows HP/MP directly.
    /// </summary>
    private void SetCharacter()
    {
        m_IsBoss = false;
        m_Boss.SetActive(false);
        if (!Global.ArenaMgr.IsArena)
        {
            m_Arena.SetActive(false);
            m_Normal.SetActive(true);
            if (m_Target == null)
            {
                Debug.LogWarning("check");
                return;
            }
            SetName(m_Target.ObjectIdentity.m_Name, m_Target.ObjectInfo.m_Lev);
            if (m_Target.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            {
                m_FunctionBtn.gameObject.SetActive(true);
                // Button sprite is 300 plus race for gender 0, otherwise 400 plus race; the race
                // sprite is 104 plus class, so class 2 gives 106.
                if (m_Target.ObjectInfo.m_Gender == 0)
                    m_FunctionBtn.SetSprite(300u + m_Target.ObjectInfo.m_Race);
                else
                    m_FunctionBtn.SetSprite(400u + m_Target.ObjectInfo.m_Race);
                Global.DataMgr.SetAtlasSprite((uint)(104 + m_Target.ObjectInfo.m_Class), m_RaceSprite);
            }
            else
            {
                m_FunctionBtn.gameObject.SetActive(false);
                Global.DataMgr.SetAtlasSprite(90, m_RaceSprite);
            }
                
        }
        else
        {
            m_Arena.SetActive(true);
            m_Normal.SetActive(false);
            m_FunctionBtn.gameObject.SetActive(false);
            if (m_Target == null)
            {
                Debug.LogWarning("check");
                return;
            }
            // Arena bars are seeded here from current status, so the coroutine only has to animate
            // later changes.
            SetArenaFace(m_Target.ObjectInfo);
            SetArenaLevel(m_Target.ObjectInfo.m_Lev);
            SetArenaHpBar(m_Target.ObjectStatus.m_HP, m_Target.ObjectStatus.m_MaxHP);
            SetArenaMpBar(m_Target.ObjectStatus.m_MP, m_Target.ObjectStatus.m_MaxMP);
        }
    }
    /// <summary>
    /// Zeroes the cached HP/MP and shows exactly one of the two HP bars, filled to full.
    /// </summary>
    private void Reset(bool bBoss)
    {
        m_Hp = 0;
        m_Mp = 0;
        if (bBoss)
        {
            ResetBossHpBar();
            m_BossHpBar.gameObject.SetActive(true);
            m_TweenHpBar.gameObject.SetActive(false);
            
        }
        else
        {
            m_TweenHpBar.value = 1f;
            m_TweenHpBar.from = 1f;
            m_TweenHpBar.to = 1f;
            m_TweenHpBar.gameObject.SetActive(true);
            m_BossHpBar.gameObject.SetActive(false);            
        }
    }
    /// <summary>
    /// Formats the colour prefix, then "Lv.&lt;level&gt; &lt;name&gt;" for non-heroes, or just the
    /// name for the hero. Newlines become spaces so the label stays on one line. An empty or null
    /// name leaves the label unchanged.
    /// </summary>
    public void SetName(string Name, ushort Level)
    {
        if (m_Target == null)
        {
            Debug.LogWarning("check");
            return;
        }
        string NameColor = NameCardColor.GetNameColor(m_Target.GetObjectType());
       
        if (!string.IsNullOrEmpty(Name))
        {
            Name = Name.Replace("\n", " ");
            SB.Clear();
            if (m_Target.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
                SB.AppendFormat("{0}Lv.{1} {2}", NameColor, Level, Name);
            else
                SB.AppendFormat("{0}{1}", NameColor, Name);
            m_NameLabel.text = SB.ToString();
        }
    }
    /// <summary>
    /// Unlike SetName, always writes the label and always includes the level, even for an empty
    /// name.
    /// </summary>
    public void SetBossName(string Name, ushort Level)
    {
        if (m_Target == null)
        {
            Debug.LogWarning("check");
            return;
        }
        string NameColor = NameCardColor.GetNameColor(m_Target.GetObjectType());        
        SB.Clear();
        SB.AppendFormat("{0}Lv.{1} {2}", NameColor, Level, Name);
        m_BossNameLabel.text = SB.ToString();
    }
    /// <summary>
    /// Animates from the bar's current value rather than the last target, so an update that lands
    /// mid-tween continues smoothly.
    /// </summary>
    public void SetHpBar(float value)
    {
        m_TweenHpBar.from = m_TweenHpBar.value;
        m_TweenHpBar.to = value;
        m_TweenHpBar.ResetToBeginning();
        m_TweenHpBar.PlayForward();
    }

    /// <summary>
    /// Splits the 0..1 HP ratio into a back-sprite layer and a fill within it. With 4 layers and
    /// value 0.6, rate is 0.6 % 0.25 = 0.1. BackId is 1, and the fill becomes 0.1 / 0.25 = 0.4.
    /// </summary>
    public void SetBossHpBar(float value)
    {
        float rate = value % m_BossRate;
        if (rate < 0f)
            rate = m_BossRate;
        // Layer index counts down from the last back sprite: with 4 layers (m_BossRate 0.25) a
        // value of 0.6 gives 4 - 2 - 1 = 1. A value of exactly 1.0 gives -1, which is out of range
        // for the array, so it is moved to the first layer at full fill.
        int BackId = m_BossHpBarBack.Length - (int)(value / m_BossRate) - 1;
        if (BackId < 0)
        {
            BackId = 0;
            rate = m_BossRate;
        }

        // On a layer change the slider is refilled, points at the new sprite, and every sprite
        // with a lower index is hidden. ResetBossHpBar shows them again.
        if (m_BackId != BackId)
        {
            m_BossHpBar.value = 1f;
            m_BossHpBar.foregroundWidget = m_BossHpBarBack[BackId];
            m_BackId = BackId;
            for (int i = 0; i < BackId; i++)
            {
                if (m_BossHpBarBack[i].gameObject.activeSelf)
                    m_BossHpBarBack[i].gameObject.SetActive(false);
            }
        }

        // Converts the in-layer remainder to a 0..1 fill of that layer.
        rate = rate / m_BossRate;
        // Taking the max keeps the tween from starting below its end point, so the fill never
        // animates upward.
        m_TweenBossHpBar.from = Mathf.Max(m_TweenBossHpBar.value, rate);
        m_TweenBossHpBar.to = rate;
        m_TweenBossHpBar.ResetToBeginning();
        m_TweenBossHpBar.PlayForward();
    }
    /// <summary>
    /// Shows every back sprite and uses index 0 as the foreground again. Setting m_BackId to -1
    /// lets the next SetBossHpBar pick its layer afresh.
    /// </summary>
    private void ResetBossHpBar()
    {
        m_BackId = -1;
        m_BossHpBar.value = 1f;
        m_TweenBossHpBar.from = 1f;
        m_TweenBossHpBar.to = 1f;

        for (int i = 0; i < m_BossHpBarBack.Length; i++)
        {
            if (m_BossHpBarBack[i].gameObject.activeSelf == false)
                m_BossHpBarBack[i].gameObject.SetActive(true);
        }
        m_BossHpBar.foregroundWidget = m_BossHpBarBack[0];
    }

    
    /// <summary>
    /// Returns false only when the target is dead and its visible bar has already drained to 0.
    /// That is the boss slider for bosses, or the tween bar for other monsters. Dead characters of
    /// other types keep returning true.
    /// </summary>
    bool CheckTargetState()
    {
        if (m_Target.ObjectState.IsDie == true)
        {
            if (m_IsBoss)
            {
                if (m_BossHpBar.value <= 0)
                    return false;
            }
            else
            {
                if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_MONSTER)
                {
                    if (m_TweenHpBar.value <= 0)
                        return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Polls the target once per frame and only touches widgets when HP or MP differ from the
    /// cached values. Objects with MaxHP 0 are skipped, which also avoids dividing by zero. Arena
    /// characters update numeric bars, bosses update the layered bar, and everything else updates
    /// the plain tween bar.
    /// </summary>
    IEnumerator Coroutine_HP()
    {
        while (m_Target != null)
        {
            if (CheckTargetState() == false)
            {
                m_Target = null;
                break;
            }
            // MP is only tracked for arena characters; other targets just refresh the cache.
            if (m_Target.ObjectStatus.m_MaxHP > 0)
            {
                if (m_Hp != m_Target.ObjectStatus.m_HP)
                {
                    m_Hp = m_Target.ObjectStatus.m_HP;
                    if (m_IsBoss == false)
                    {
                        if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_CHARACTER && Global.ArenaMgr.IsArena == true)
                            SetArenaHpBar(m_Hp, m_Target.ObjectStatus.m_MaxHP);
                        else
                            SetHpBar((float)m_Hp / (float)m_Target.ObjectStatus.m_MaxHP);
                    }
                    else
                        SetBossHpBar((float)m_Hp / (float)m_Target.ObjectStatus.m_MaxHP);
                }
                if (m_Mp != m_Target.ObjectStatus.m_MP)
                {
                    m_Mp = m_Target.ObjectStatus.m_MP;
                    if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_CHARACTER && Global.ArenaMgr.IsArena == true)
                        SetArenaMpBar(m_Mp, m_Target.ObjectStatus.m_MaxMP);
                }
            }
            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }

        if (m_Target == null && IsActive()) // 캐릭터가 죽거나 맵에서 삭제가 되었다.
        {
            SetActiveWindow(false);
        }
    }
    public void SetArenaFace(CBaseObjectInfo Targe)
    {
        if (Targe.m_Gender == 0)
            Global.DataMgr.SetAtlasSprite((uint)(300 + Targe.m_Race), m_ArenaFace);
        else
            Global.DataMgr.SetAtlasSprite((uint)(400 + Targe.m_Race), m_ArenaFace);
    }
    public void SetArenaLevel(ushort Level)
    {
        // Format converts the ushort level to text.
        m_ArenaLevelLabel.text = string.Format("{0}", Level);
    }
    /// <summary>
    /// The bar always restarts toward Hp/MaxHP, while each count label only restarts when its end
    /// value differs from the new number. This way repeated equal values do not restart the
    /// counting animation.
    /// </summary>
    public void SetArenaHpBar(float Hp, float MaxHP)
    {
        m_ArenaHpBar.from = m_ArenaHpBar.value;
        m_ArenaHpBar.to = Hp / MaxHP;
        m_ArenaHpBar.ResetToBeginning();
        m_ArenaHpBar.PlayForward();

        if (Hp != m_ArenaHpLabel.to)
        {
            m_ArenaHpLabel.from = m_ArenaHpLabel.value;
            m_ArenaHpLabel.to = Hp;
            m_ArenaHpLabel.ResetToBeginning();
            m_ArenaHpLabel.PlayForward();
        }

        if (MaxHP != m_ArenaMaxHpLabel.to)
        {
            m_ArenaMaxHpLabel.from = m_ArenaMaxHpLabel.value;
            m_ArenaMaxHpLabel.to = MaxHP;
            m_ArenaMaxHpLabel.ResetToBeginning();
            m_ArenaMaxHpLabel.PlayForward();
        }
    }
    /// <summary>
    /// Same pattern as SetArenaHpBar, applied to the MP bar and labels.
    /// </summary>
    public void SetArenaMpBar(float Mp, float MaxMP)
    {
        m_ArenaMpBar.from = m_ArenaMpBar.value;
        m_ArenaMpBar.to = Mp / MaxMP;
        m_ArenaMpBar.ResetToBeginning();
        m_ArenaMpBar.PlayForward();

        if (Mp != m_ArenaMpLabel.to)
        {
            m_ArenaMpLabel.from = m_ArenaMpLabel.value;
            m_ArenaMpLabel.to = Mp;
            m_ArenaMpLabel.ResetToBeginning();
            m_ArenaMpLabel.PlayForward();
        }

        if (MaxMP != m_ArenaMaxMpLabel.to)
        {
            m_ArenaMaxMpLabel.from = m_ArenaMaxMpLabel.value;
            m_ArenaMaxMpLabel.to = MaxMP;
            m_ArenaMaxMpLabel.ResetToBeginning();
            m_ArenaMaxMpLabel.PlayForward();
        }
    }

    /// <summary>
    /// Entries depend on relations with the target. View-info is always present. Whisper and party
    /// only appear for users who are not blocked, and friend request and block only for
    /// non-friends. Guild invite depends on guild state.
    /// </summary>
    public void OnFunctionBtn() // 팝업창을 띄운다.
    {
        if (m_Target == null)
        {
            UnityEngine.Debug.LogWarning("check");
            return;
        }
        m_TargetCharacterIdx = m_Target.ObjectIdentity.m_Idx;
        m_TargetUserName = m_Target.ObjectIdentity.m_Name;
        CPopUpMenuWindow popUpMenuWin = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        ArrayList PopUpBtnList = new ArrayList();

        // SPopUpMenuBtn is a struct (it is assigned field by field without construction), so each
        // ArrayList.Add boxes a copy and the same local can be refilled for the next entry.
        SPopUpMenuBtn PopUpBtn;

        PopUpBtn.InterfaceMsgID = 669U; // 정보 정보보기
        PopUpBtn.ClickCallBack = ReqTargetInfo;
        PopUpBtnList.Add(PopUpBtn);
        
        if (!Global.FriendMgr.IsBlockUser(m_Target.ObjectIdentity.m_Name))
        {            
            PopUpBtn.InterfaceMsgID = 3004U; // 3004 : 귓속말 
            PopUpBtn.ClickCallBack = SetWhisper;
            PopUpBtnList.Add(PopUpBtn);

            if (!Global.FriendMgr.IsFriend(m_Target.ObjectIdentity.m_Idx))
            {
                PopUpBtn.InterfaceMsgID = 3022U; // 3022 : 친구 신청
                PopUpBtn.ClickCallBack = ReqInviteFriend;
                PopUpBtnList.Add(PopUpBtn);

                PopUpBtn.InterfaceMsgID = 3029U; // 3029 : 차단하기 유저
                PopUpBtn.ClickCallBack = BlocUser;
                PopUpBtnList.Add(PopUpBtn);
            }
            

            // Party invite shows when the player has no party, or owns one that is not full and
            // does not yet include the target.
            if (Global.PartyMgr.IsParty == false ||
                 (Global.PartyMgr.IsPartyOwner == true && Global.PartyMgr.IsPartyMember(m_Target.ObjectIdentity.m_Idx) == false && Global.PartyMgr.IsPartyMax() == false))
            {
                PopUpBtn.InterfaceMsgID = 670U; // 670 : 파티 초대 
                PopUpBtn.ClickCallBack = ReqParty;
                PopUpBtnList.Add(PopUpBtn);
            }
        }
        // Guild invite needs the player in a guild, the target in none, and the player's rank
        // permit allowing AcceptJoin.
        if (Global.GuildMgr.GuildId != 0 && m_Target.ObjectIdentity.m_GuildId == 0)
        {
            SGuildPermit? guildPermit = Global.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
            if (guildPermit != null)
            {
                if (guildPermit.Value.AcceptJoin == 1)
                {
                    PopUpBtn.InterfaceMsgID = 3024U; // 3024 : 문파 초대
                    PopUpBtn.ClickCallBack = ReqInviteGuild;
                    PopUpBtnList.Add(PopUpBtn);
                }
            }
        }

        // The popup is anchored to the function button and shifted down by half the 45 height,
        // giving a y offset of -22.5.
        Vector2 PopUpPos;
        PopUpPos.x = 120;
        PopUpPos.y = 45;

        Vector3 Pos = Vector3.zero;
        Pos.y -= PopUpPos.y / 2;
        popUpMenuWin.SetPopUpMenu((SPopUpMenuBtn[])PopUpBtnList.ToArray(typeof(SPopUpMenuBtn)), PopUpPos, m_FunctionBtn.transform, Pos);
    }

    /// <summary>
    /// The request is skipped while the VIEW network lock is held; the stored name is cleared only
    /// when the request is sent.
    /// </summary>
    public void ReqTargetInfo()
    {
        if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
        {
            Global.NetworkMgr.ReqViewCharacterInfo(m_TargetCharacterIdx);
            m_TargetUserName = null;
        }
    }
    /// <summary>
    /// Opens the chat window if needed and closes the hero menu if it is open. It then switches
    /// chat to the big whisper tab, prefilled with the captured name.
    /// </summary>
    public void SetWhisper() // 귓속말하기 
    {
        CChatWindow chatWindow = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

        if (null != chatWindow)
        {
            if (!chatWindow.IsActive())
            {
                chatWindow.SetActiveWindow(true);
            }
            CHeroMenuWindow heroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != heroMenu && heroMenu.IsActive())
            {
                heroMenu.OnClose();
            }
            chatWindow.SetChatWin(CChatWindow.EWIN_TYPE.BIG);
            chatWindow.SetBigMode(CChatWindow.ETab.WHISPER, true);
            chatWindow.SetWhisperInput(m_TargetUserName);
        }
    }
    /// <summary>
    /// At 4 or more party members a notice is shown instead. Otherwise the join request is only
    /// sent once the YES/NO box is accepted. The stored name is cleared after either answer.
    /// </summary>
    public void ReqParty() // 파티 요청
    {
        if (Global.PartyMgr.PartyCount >= 4)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(3053));
        }
        else
        {
            SB.Clear();
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(674), m_TargetUserName);
            Global.WindowMgr.CreateMsgBox(SB.ToString(), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
            {
                if (bResult == true)
                {
                    Global.NetworkMgr.ReqJoinParty(m_TargetCharacterIdx);
                }
                m_TargetUserName = null;
                return;
                
            });                
        }
    }

    /// <summary>
    /// Uses the index captured in OnFunctionBtn, not the current m_Target.
    /// </summary>
    public void ReqInviteGuild()
    {
        Global.NetworkMgr.ReqInviteGuild(m_TargetCharacterIdx);
    }
    /// <summary>
    /// A full friend list only shows a notice. Otherwise a notice is formatted with the captured
    /// name and the friend request is sent by name.
    /// </summary>
    public void ReqInviteFriend()
    {
        if (Global.FriendMgr.IsFriendMax())
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(3072));
        else
        {
            SB.Clear();
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(686), m_TargetUserName);
            Global.NoticeMgr.AddPopUpNotice(SB.ToString());
            Global.NetworkMgr.ReqInsertFriend(m_TargetUserName);
        }
    }
    /// <summary>
    /// Class and race come from the live target while the name comes from the captured field, so
    /// m_Target must still be set.
    /// </summary>
    public void BlocUser() // 차단하기
    {
        if(m_Target == null)
        {
            Debug.LogWarning("check");
            return;
        }
        Global.FriendMgr.InsertBlock(m_Target.ObjectInfo.m_Class, m_Target.ObjectInfo.m_Race, m_TargetUserName);

        SB.Clear();
        SB.AppendFormat(Global.DataMgr.GetInterFaceText(688), m_TargetUserName);
        Global.NoticeMgr.AddPopUpNotice(SB.ToString());
    }
}
