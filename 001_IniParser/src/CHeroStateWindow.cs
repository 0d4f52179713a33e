/*
 * Drives the hero status panel: HP and MP bars with counters, experience, level, gear score, buff
 * icons and the PK mode picker. When the window becomes active, OnActive refreshes the face and
 * experience text and starts Coroutine_Update. That coroutine polls Global.HERO once per frame. It
 * keeps the last values it showed in private fields, so a tween restarts only when a stat changes,
 * and it drives the low-HP screen filter. Buff icons are held in m_Influence, which is re-sorted
 * and laid out left to right after every add or remove. The PK buttons close the mode menu and
 * send a state change request; SetSelect and UpdatePkMode show the current state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CHeroStateWindow : CWindow
{
    /// <summary>
    /// Links an influence Id to the icon created for it. b2D records whether a CIconEx2D or a
    /// CIconEx was built, so later code casts m_Icon to the matching class.
    /// </summary>
    public class CInfluenceIconInfo
    {
        public uint m_Id;

        public CBaseIcon m_Icon;

        public bool b2D;
    }

    public UILabel m_LevelLabel;

    public UILabel m_ExpLabel;

    public UISlider m_ExpBar;

    public TweenSlider m_HpBar;

    public TweenSlider m_MpBar;

    public TweenCountPoint m_HpLabel;

    public TweenCountPoint m_MpLabel;

    public TweenCountPoint m_MaxHpLabel;

    public TweenCountPoint m_MaxMpLabel;

    public UISprite m_HeroFace;

    public UIButton m_HeroFaceBtn;

    public GameObject m_PkModeBack;

    public UIButton m_PkMode;

    public UILabel m_PkLable;

    public UISprite m_SelectSprite;

    public UIButton[] m_PkModeBtns;

    public UISprite[] m_PkModeSprites;

    public GameObject BuffPos;

    public TweenCount m_GearScore;

    public UIButton m_LinkBtn;

    public GameObject m_BottomUI;

    /// <summary>
    /// These fields hold the values Coroutine_Update last pushed to the UI. They start at zero, so
    /// the first pass animates every stat that is non-zero; a stat that really is zero at start
    /// triggers no update.
    /// </summary>
    private int m_Hp;

    private int m_MaxHp;

    private int m_Mp;

    private int m_MaxMp;

    private uint m_Exp;

    private ushort m_Level;

    /// <summary>
    /// The list order is the display order: the entry at index i is placed at x = 48 * i by
    /// UpdateInfluenceIcon.
    /// </summary>
    private List<CInfluenceIconInfo> m_Influence = new List<CInfluenceIconInfo>();

    /// <summary>
    /// One builder is reused by SetLevel and the per-frame experience text to avoid a new
    /// allocation each time; every user clears it first.
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();

    protected override void InitWindow()
    {
        // Text 185 is the same label SetSelect(0) and ResetPkMode use, so the panel starts out
        // showing PK mode index 0.
        this.m_PkLable.text = Global.DataMgr.GetInterFaceText(185u);
        this.m_SelectSprite.gameObject.SetActive(false);
        this.m_PkModeBack.SetActive(false);
        this.UpdateGearScore();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            this.CheckContentsLimit();
            this.SetHeroFace();
            if (Global.HERO != null)
            {
                // The percentage is truncated, not rounded: 450/1000 gives "45%" and 999/1000
                // gives "99%".
                this.m_ExpLabel.text = $"{Math.Truncate((float)Global.HERO.ObjectInfo.m_Exp / (float)Global.HERO.ObjectInfo.m_MaxExp * 100f)}%";
            }
            // The coroutine is started by name and then loops forever, yielding once per frame.
            this.StartCoroutine("Coroutine_Update");
        }
    }

    public void SetHeroFace()
    {
        if (Global.HERO == null)
        {
            return;
        }
        // Gender 0 uses sprite id 300 + race and any other gender uses 400 + race, so race 2 gives
        // 302 or 402. The button's normalSprite is copied from the face so the button keeps
        // showing the face.
        if (Global.HERO.ObjectInfo.m_Gender == 0)
        {
            Global.DataMgr.SetAtlasSprite(300u + Global.HERO.ObjectInfo.m_Race, this.m_HeroFace);
            this.m_HeroFaceBtn.normalSprite = this.m_HeroFace.spriteName;
        }
        else
        {
            Global.DataMgr.SetAtlasSprite(400u + Global.HERO.ObjectInfo.m_Race, this.m_HeroFace);
            this.m_HeroFaceBtn.normalSprite = this.m_HeroFace.spriteName;
        }
    }

    public void SetLevel(ushort Level)
    {
        this.m_StringBuilder.Clear();
        this.m_StringBuilder.AppendFormat("{0}", Level);
        this.m_LevelLabel.text = this.m_StringBuilder.ToString();
    }

    public void SetHpBar(float value)
    {
        // The tween starts from the value currently shown, so a change that arrives in the middle
        // of an animation continues from where the bar is instead of jumping. value is the 0..1
        // fraction computed in Coroutine_Update.
        this.m_HpBar.from = this.m_HpBar.value;
        this.m_HpBar.to = value;
        this.m_HpBar.ResetToBeginning();
        this.m_HpBar.PlayForward();
    }

    public void SetMpBar(float value)
    {
        this.m_MpBar.from = this.m_MpBar.value;
        this.m_MpBar.to = value;
        this.m_MpBar.ResetToBeginning();
        this.m_MpBar.PlayForward();
    }

    /// <summary>
    /// Does a linear search and returns the first entry with a matching Id, or null if there is
    /// none.
    /// </summary>
    public CInfluenceIconInfo GetInfluence(uint Id)
    {
        for (int i = 0; i < this.m_Influence.Count; i++)
        {
            if (this.m_Influence[i].m_Id == Id)
            {
                return this.m_Influence[i];
            }
        }
        return null;
    }

    /// <summary>
    /// InfluenceDEF must hold a value, because .Value is read with no HasValue check. An atlas
    /// entry of Type 1 selects a 2D icon; a missing entry or any other type gets a standard icon.
    /// The Id is not checked against existing entries, so adding the same Id twice creates two
    /// icons.
    /// </summary>
    public void AddInfluence(uint Id, float ApplyTime, SInfluenceDEF? InfluenceDEF, uint OverlapCount)
    {
        SAtlasFileList? atlasFileList = Global.DataMgr.GetAtlasFileList(InfluenceDEF.Value.IconId);
        bool flag = false;
        if (atlasFileList.HasValue && atlasFileList.Value.Type == 1)
        {
            flag = true;
        }
        CBaseIcon cBaseIcon = null;
        if (!flag)
        {
            CIconEx component = Global.WindowMgr.CreateBuffIcon(this.BuffPos, this, null).GetComponent<CIconEx>();
            component.SetSize(45, 45);
            component.SetCoolTimeReverse(true);
            component.SetSprite(InfluenceDEF.Value.IconId);
            // LifeTime is in milliseconds and is turned into seconds here: 30000 becomes 30.
            component.SetCoolTime((float)InfluenceDEF.Value.LifeTime / 1000f, ApplyTime, true);
            // An overlap count of 3 shows "x3". A count of 0 clears the text, so a single stack
            // shows no count.
            if (OverlapCount != 0)
            {
                component.SetCount($"x{OverlapCount}");
            }
            else
            {
                component.SetCount(string.Empty);
            }
            cBaseIcon = component;
        }
        else
        {
            CIconEx2D component2 = Global.WindowMgr.CreateBuffIcon2D(this.BuffPos, this, null).GetComponent<CIconEx2D>();
            component2.SetSize(45, 45);
            component2.SetCoolTimeReverse(true);
            component2.SetSprite(InfluenceDEF.Value.IconId);
            component2.SetCoolTime((float)InfluenceDEF.Value.LifeTime / 1000f, ApplyTime, true);
            if (OverlapCount != 0)
            {
                component2.SetCount($"x{OverlapCount}");
            }
            else
            {
                component2.SetCount(string.Empty);
            }
            cBaseIcon = component2;
        }
        if (cBaseIcon != null)
        {
            // The definition Id is stored on the icon so OnIconClick can look the definition up
            // again later.
            cBaseIcon.Data = InfluenceDEF.Value.Id;
            this.m_Influence.Add(new CInfluenceIconInfo
            {
                m_Id = Id,
                m_Icon = cBaseIcon,
                b2D = flag
            });
            // The list is sorted before the layout pass, so the new icon takes the slot its
            // GetCoolTime value earns rather than the last slot.
            this.m_Influence.Sort(CompareInfluenceIconInfo);
            this.UpdateInfluenceIcon();
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        // Data holds the definition Id that AddInfluence stored, narrowed to ushort for
        // GetInfluenceDef.
        ushort influence = (ushort)Icon.Data;
        SInfluenceDEF? influenceDef = Global.DataMgr.GetInfluenceDef(influence);
        if (!influenceDef.HasValue)
        {
            return;
        }
        string text = string.Empty;
        // With a NameId the tooltip is the name, a newline, then the description. With only a
        // TextId it is the description alone. With neither, the text stays empty and no tooltip is
        // shown.
        if (influenceDef.Value.NameId > 0)
        {
            text = $"{Global.DataMgr.GetNameText(influenceDef.Value.NameId)}\n{Global.DataMgr.GetGameText(influenceDef.Value.TextId)}";
        }
        else if (influenceDef.Value.TextId > 0)
        {
            text = $"{Global.DataMgr.GetGameText(influenceDef.Value.TextId)}";
        }
        if (text != string.Empty)
        {
            CGameToolTip.Show(text, 5f);
        }
    }

    /// <summary>
    /// Updates every entry with a matching Id, since the loop does not stop at the first match. It
    /// restarts the cool time from ApplyTime and rewrites the count. It does not re-sort, so the
    /// display order can drift from the cool times until the next add or delete.
    /// </summary>
    public void UpdateInfluence(uint Id, float ApplyTime, uint OverlapCount)
    {
        for (int i = 0; i < this.m_Influence.Count; i++)
        {
            if (this.m_Influence[i].m_Id != Id)
            {
                continue;
            }
            if (this.m_Influence[i].b2D)
            {
                CIconEx2D cIconEx2D = this.m_Influence[i].m_Icon as CIconEx2D;
                cIconEx2D.SetCoolTime(ApplyTime, true);
                if (OverlapCount != 0)
                {
                    cIconEx2D.SetCount($"x{OverlapCount}");
                }
                else
                {
                    cIconEx2D.SetCount(string.Empty);
                }
            }
            else
            {
                CIconEx cIconEx = this.m_Influence[i].m_Icon as CIconEx;
                cIconEx.SetCoolTime(ApplyTime, true);
                if (OverlapCount != 0)
                {
                    cIconEx.SetCount($"x{OverlapCount}");
                }
                else
                {
                    cIconEx.SetCount(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Removes only the first matching entry that has an icon. The re-sort and relayout run even
    /// when nothing was found, which closes any gap left by the removal.
    /// </summary>
    public void DelInfluence(uint Id)
    {
        for (int i = 0; i < this.m_Influence.Count; i++)
        {
            if (this.m_Influence[i].m_Id == Id && this.m_Influence[i].m_Icon != null)
            {
                NGUITools.Destroy(this.m_Influence[i].m_Icon.gameObject);
                this.m_Influence.RemoveAt(i);
                break;
            }
        }
        this.m_Influence.Sort(CompareInfluenceIconInfo);
        this.UpdateInfluenceIcon();
    }

    /// <summary>
    /// Destroys every icon and empties the list. No layout pass is needed because no icons remain.
    /// </summary>
    public void DelInfluence()
    {
        for (int i = 0; i < this.m_Influence.Count; i++)
        {
            if (this.m_Influence[i].m_Icon != null)
            {
                NGUITools.Destroy(this.m_Influence[i].m_Icon.gameObject);
            }
        }
        this.m_Influence.Clear();
    }

    /// <summary>
    /// Returns 1 when Info1 has the smaller GetCoolTime value, so List.Sort puts larger values
    /// first. For example, values 10 and 25 compare as 1, so the 25 icon goes to index 0 at x = 0.
    /// List.Sort is not stable, so icons with equal values may swap places between sorts.
    /// </summary>
    public int CompareInfluenceIconInfo(CInfluenceIconInfo Info1, CInfluenceIconInfo Info2)
    {
        float num = 0f;
        float num2 = 0f;
        if (Info1.b2D)
        {
            CIconEx2D cIconEx2D = Info1.m_Icon as CIconEx2D;
            num = cIconEx2D.GetCoolTime();
        }
        else
        {
            CIconEx cIconEx = Info1.m_Icon as CIconEx;
            num = cIconEx.GetCoolTime();
        }
        if (Info2.b2D)
        {
            CIconEx2D cIconEx2D2 = Info2.m_Icon as CIconEx2D;
            num2 = cIconEx2D2.GetCoolTime();
        }
        else
        {
            CIconEx cIconEx2 = Info2.m_Icon as CIconEx;
            num2 = cIconEx2.GetCoolTime();
        }
        if (num < num2)
        {
            return 1;
        }
        if (num == num2)
        {
            return 0;
        }
        return -1;
    }

    public void UpdateInfluenceIcon()
    {
        for (int i = 0; i < this.m_Influence.Count; i++)
        {
            if (this.m_Influence[i].m_Icon != null)
            {
                // Slots are spaced 48 units apart for 45-unit icons: index 0 sits at x = 0 and
                // index 2 at x = 96.
                this.m_Influence[i].m_Icon.transform.localPosition = new Vector3(48f * (float)i, 0f, 0f);
            }
        }
    }

    private System.Collections.IEnumerator Coroutine_Update()
    {
        WaitForEndOfFrame endofFrame = new WaitForEndOfFrame();
        while (true)
        {
            if (Global.HERO != null)
            {
                // Each block is skipped while the maximum is 0, so the fraction below never
                // divides by zero. The counter tweens, like the bars, start from the value
                // currently shown.
                if (Global.HERO.ObjectStatus.m_MaxHP > 0 && m_Hp != Global.HERO.ObjectStatus.m_HP)
                {
                    m_Hp = Global.HERO.ObjectStatus.m_HP;
                    SetHpBar((float)m_Hp / (float)Global.HERO.ObjectStatus.m_MaxHP);
                    m_HpLabel.from = m_HpLabel.value;
                    m_HpLabel.to = m_Hp;
                    m_HpLabel.ResetToBeginning();
                    m_HpLabel.PlayForward();
                }
                // A change to the maximum only re-animates the max label. The bar fraction is
                // recomputed only when current HP changes, so a rise in MaxHP alone leaves the bar
                // at its old fraction.
                if (Global.HERO.ObjectStatus.m_MaxHP > 0 && m_MaxHp != Global.HERO.ObjectStatus.m_MaxHP)
                {
                    m_MaxHp = Global.HERO.ObjectStatus.m_MaxHP;
                    m_MaxHpLabel.from = m_MaxHpLabel.value;
                    m_MaxHpLabel.to = m_MaxHp;
                    m_MaxHpLabel.ResetToBeginning();
                    m_MaxHpLabel.PlayForward();
                }
                if (Global.HERO.ObjectStatus.m_MaxMP > 0 && m_Mp != Global.HERO.ObjectStatus.m_MP)
                {
                    m_Mp = Global.HERO.ObjectStatus.m_MP;
                    SetMpBar((float)m_Mp / (float)Global.HERO.ObjectStatus.m_MaxMP);
                    m_MpLabel.from = m_MpLabel.value;
                    m_MpLabel.to = m_Mp;
                    m_MpLabel.ResetToBeginning();
                    m_MpLabel.PlayForward();
                }
                if (Global.HERO.ObjectStatus.m_MaxMP > 0 && m_MaxMp != Global.HERO.ObjectStatus.m_MaxMP)
                {
                    m_MaxMp = Global.HERO.ObjectStatus.m_MaxMP;
                    m_MaxMpLabel.from = m_MaxMpLabel.value;
                    m_MaxMpLabel.to = m_MaxMp;
                    m_MaxMpLabel.ResetToBeginning();
                    m_MaxMpLabel.PlayForward();
                }
                // The experience label is refreshed only together with the bar, so when m_ExpBar
                // is not assigned the label keeps the text set in OnActive.
                if (m_ExpBar != null && m_Exp != Global.HERO.ObjectInfo.m_Exp)
                {
                    m_Exp = Global.HERO.ObjectInfo.m_Exp;
                    // For example, 2500 of 10000 sets the bar to 0.25 and the label to "25%".
                    float num = (float)Global.HERO.ObjectInfo.m_Exp / (float)Global.HERO.ObjectInfo.m_MaxExp;
                    m_ExpBar.value = num;
                    num *= 100f;
                    m_StringBuilder.Clear();
                    m_StringBuilder.AppendFormat("{0}%", Math.Truncate(num));
                    m_ExpLabel.text = m_StringBuilder.ToString();
                }
                if (Global.HERO.ObjectInfo.m_Lev != m_Level)
                {
                    m_Level = Global.HERO.ObjectInfo.m_Lev;
                    SetLevel(m_Level);
                }
                // The filter is checked every frame, not just when HP changes, so dying or the
                // filter window appearing takes effect on the next frame.
                UpdateFilter();
            }
            yield return endofFrame;
        }
    }

    public void UpdateFilter()
    {
        // When MaxHP is 0 this yields NaN or infinity. Neither compares less than the threshold,
        // so the low-HP branch is not taken and an active filter is switched off.
        float fLowHPRate = (float)Global.HERO.ObjectStatus.m_HP / (float)Global.HERO.ObjectStatus.m_MaxHP;
        CFilterWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CFilterWindow>(EWINDOW_ID.FilterWindow);
        if (dynamicWindow == null)
        {
            return;
        }
        // A living hero below the filter window's m_fLowHPRate gets the low-HP filter, and
        // FilerStart is called again every frame while HP stays low. Recovering above the
        // threshold or dying turns all filters off.
        if (!Global.HERO.ObjectState.IsDie)
        {
            if (fLowHPRate < dynamicWindow.m_fLowHPRate)
            {
                if (!dynamicWindow.IsActive())
                {
                    dynamicWindow.SetActiveWindow(true);
                }
                dynamicWindow.FilerStart(EFILTER_ID.E_LOWHP);
            }
            else if (dynamicWindow.IsActive())
            {
                dynamicWindow.FilterAllOff();
            }
        }
        else if (dynamicWindow.IsActive())
        {
            dynamicWindow.FilterAllOff();
        }
    }

    public void OnBtnHeroMenu()
    {
        // The menu stays closed in the arena, while the minimap is open, or while an NPC window is
        // active. Otherwise it is opened if needed and switched to the bag view.
        if (Global.ArenaMgr.IsArena)
        {
            return;
        }
        CMapWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (activeWindow != null && activeWindow.IsActiveMiniMap())
        {
            return;
        }
        CNpcWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (activeWindow2 != null && activeWindow2.IsActive())
        {
            return;
        }
        CHeroMenuWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != dynamicWindow)
        {
            if (!dynamicWindow.IsActive())
            {
                dynamicWindow.SetActiveWindow(true);
            }
            dynamicWindow.OnShowBag();
        }
    }

    public void OnPkBtn()
    {
        if (this.m_PkModeBack.activeSelf)
        {
            this.m_PkModeBack.SetActive(false);
        }
        else
        {
            this.m_PkModeBack.SetActive(true);
        }
    }

    /// <summary>
    /// Each of the four mode buttons closes the menu and requests mode 0 to 3. The request is sent
    /// only if that mode differs from the current PVPState and no PKMODE network lock is held,
    /// which avoids repeat requests. Buttons 1 to 3 match the guild, party and all states that
    /// UpdatePkMode maps to indices 1 to 3.
    /// </summary>
    public void OnPkModeBtn0()
    {
        this.m_PkModeBack.SetActive(false);
        if (Global.HERO.ObjectState.PVPState != 0 && !Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE))
        {
            Global.NetworkMgr.ReqChangePvpState(0);
        }
    }

    public void OnPkModeBtn1()
    {
        this.m_PkModeBack.SetActive(false);
        if (Global.HERO.ObjectState.PVPState != EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD && !Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE))
        {
            Global.NetworkMgr.ReqChangePvpState(1);
        }
    }

    public void OnPkModeBtn2()
    {
        this.m_PkModeBack.SetActive(false);
        if (Global.HERO.ObjectState.PVPState != EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY && !Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE))
        {
            Global.NetworkMgr.ReqChangePvpState(2);
        }
    }

    public void OnPkModeBtn3()
    {
        this.m_PkModeBack.SetActive(false);
        if (Global.HERO.ObjectState.PVPState != EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL && !Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE))
        {
            Global.NetworkMgr.ReqChangePvpState(3);
        }
    }

    public void OnLinkBtn()
    {
        CLinkSystemWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CLinkSystemWindow>(EWINDOW_ID.LinkSystemWindow);
        if (null != dynamicWindow && !dynamicWindow.IsActive())
        {
            dynamicWindow.SetActiveWindow(true);
        }
    }

    public void SetSelect(int Index)
    {
        // The marker is re-parented under the chosen button and centred on it. Index must be valid
        // for both m_PkModeBtns and m_PkModeSprites. An index outside 0..3 still moves the marker
        // and changes the sprite but leaves the label text unchanged.
        this.m_SelectSprite.transform.parent = this.m_PkModeBtns[Index].transform;
        this.m_SelectSprite.transform.localPosition = Vector3.zero;
        if (!this.m_SelectSprite.gameObject.activeSelf)
        {
            this.m_SelectSprite.gameObject.SetActive(true);
        }
        this.m_PkMode.normalSprite = this.m_PkModeSprites[Index].spriteName;
        if (Index == 0)
        {
            this.m_PkLable.text = Global.DataMgr.GetInterFaceText(185u);
        }
        else if (Index == 1)
        {
            this.m_PkLable.text = Global.DataMgr.GetInterFaceText(186u);
        }
        else if (Index == 2)
        {
            this.m_PkLable.text = Global.DataMgr.GetInterFaceText(187u);
        }
        else if (Index == 3)
        {
            this.m_PkLable.text = Global.DataMgr.GetInterFaceText(188u);
        }
    }

    public void ResetPkMode()
    {
        // Restores the sprite and text of mode 0 but leaves the selection marker where it was.
        this.m_PkMode.normalSprite = this.m_PkModeSprites[0].spriteName;
        this.m_PkLable.text = Global.DataMgr.GetInterFaceText(185u);
    }

    public void SetPkActive(ushort PvpType)
    {
        // The PK button is hidden in the arena, in PvP, or when PvpType is 0. Otherwise it is
        // shown and synced to the hero's current state.
        if (Global.ArenaMgr.IsArena || Global.PvpMgr.IsPvp)
        {
            this.m_PkMode.gameObject.SetActive(false);
        }
        else if (PvpType != 0)
        {
            this.m_PkMode.gameObject.SetActive(true);
            this.UpdatePkMode();
        }
        else
        {
            this.m_PkMode.gameObject.SetActive(false);
        }
    }

    public void UpdatePkMode()
    {
        // Maps PVPState to a button index: none to 0, guild to 1, party to 2, all to 3. Any other
        // state leaves the display unchanged.
        if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE)
        {
            this.SetSelect(0);
        }
        else if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD)
        {
            this.SetSelect(1);
        }
        else if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY)
        {
            this.SetSelect(2);
        }
        else if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL)
        {
            this.SetSelect(3);
        }
    }

    public void UpdateGearScore()
    {
        if (!(Global.HERO == null))
        {
            // The gear score is the sum of six score parts held in a uint. The counter always
            // counts up from 0 to the new total on each call.
            uint num = Global.HERO.ObjectStatus.LevScore + Global.HERO.ObjectStatus.SkillScore + Global.HERO.ObjectStatus.ItemScore + Global.HERO.ObjectStatus.AstraScore + Global.HERO.ObjectStatus.TaroScore + Global.HERO.ObjectStatus.WingScore;
            this.m_GearScore.from = 0f;
            this.m_GearScore.ResetToBeginning();
            this.m_GearScore.to = num;
            this.m_GearScore.PlayForward();
        }
    }

    public void CheckContentsLimit()
    {
        bool neednew;
        ECONTENTS_LIMIT_SUB_TYPE contentsLimtType = Global.ContentsMgr.GetContentsLimtType(ECONTENTS_LIMIT_TYPE.ECL_QUESTLIST, out neednew);
        // ECL_EXPAND shows the link button unless quick battle mode is on, and clears the pending
        // "new" flag. Both other listed sub types hide the button. Any other sub type leaves it as
        // it is.
        switch (contentsLimtType)
        {
            case ECONTENTS_LIMIT_SUB_TYPE.ECL_EXPAND:
                if (!CSystemMenuWindow.s_bQuickBattleMode)
                {
                    this.m_LinkBtn.gameObject.SetActive(true);
                }
                if (neednew)
                {
                    Global.ContentsMgr.SetNew(ECONTENTS_LIMIT_TYPE.ECL_QUESTLIST);
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.ECL_NOT_EXPAND:
                this.m_LinkBtn.gameObject.SetActive(false);
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.ECL_FORCE_EXPAND:
                this.m_LinkBtn.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Only this one step is handled. It returns the link button's GameObject and its first child
    /// UIWidget, and appends target.FunctionName to the button's click handlers. Any other step
    /// returns false with both out values null.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;
        switch (curStep)
        {
            case EGUIDE_STEP.Link_Button_UI_GuideNPCTalk_End:
                {
                    go = this.m_LinkBtn.gameObject;
                    widget = this.m_LinkBtn.transform.GetComponentInChildren<UIWidget>();
                    UIButton component = this.m_LinkBtn;
                    if (null != component)
                    {
                        EventDelegate item = new EventDelegate(target, FunctionName);
                        component.onClick.Add(item);
                        return true;
                    }
                    break;
                }
        }
        return false;
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.Link_Button_UI_Button:
                {
                    UIButton component = this.m_LinkBtn;
                    // Removes the click handler at index 1 and leaves the first handler in place.
                    // When there are one or no handlers, nothing is removed.
                    if (null != component && component.onClick.Count > 1)
                    {
                        component.onClick.RemoveAt(1);
                    }
                    break;
                }
        }
    }

    public void SetQuickBattleMode(bool enable)
    {
        bool neednew;
        ECONTENTS_LIMIT_SUB_TYPE contentsLimtType = Global.ContentsMgr.GetContentsLimtType(ECONTENTS_LIMIT_TYPE.ECL_QUESTLIST, out neednew);
        // Returns at once unless the quest list sub type has the underlying value 0.
        if (contentsLimtType != 0)
        {
            return;
        }
        // Enabling hides the link button and m_BottomUI together, and disabling shows both
        // together. Each side acts only when the link button is in the opposite state, so
        // m_BottomUI follows the link button's visibility.
        if (enable)
        {
            if (this.m_LinkBtn.gameObject.activeSelf)
            {
                this.m_LinkBtn.gameObject.SetActive(false);
                this.m_BottomUI.SetActive(false);
            }
        }
        else if (!this.m_LinkBtn.gameObject.activeSelf)
        {
            this.m_LinkBtn.gameObject.SetActive(true);
            this.m_BottomUI.SetActive(true);
        }
    }
}
