/*
 * Fills one row of a reusable scroll list with a transform entry. UpdateData looks up the
 * transform definition from the row's booty id and its owned level, using level 0 when no booty is
 * owned. It then looks up the extra definition and calls SetName, SetSelect, SetSkill and SetUp,
 * which all read the m_Data, m_TransformDef and m_TransformExDef fields set just before. Rows that
 * are unowned or at level 0 get the blind overlay and locked name, select and skill parts. The
 * click handlers later use the same fields to register the transform, open the shop or the
 * challenge dungeon, and show a skill's text next to the next level's ability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class CTransformCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UI2DSprite m_TransformSprite;
    public CButtonControl m_SelectBtn;
    public GameObject m_Select;
    public GameObject m_Skill;
    public CButtonControl[] m_SkillBtn;
    public GameObject m_Upgrade;
    public UILabel m_RateLabel;
    public TweenSlider m_ExpBar;
    public CButtonControl[] m_UpBtn;
    public GameObject m_Text;
    public UILabel m_TextLabel;
    public GameObject m_Blind;
    public UI2DSprite m_BlindSprite;

    /// <summary>
    /// Both are reassigned on every UpdateData. The Set methods and the click handlers read .Value
    /// from them, and UpdateData calls the Set methods only after both lookups have succeeded.
    /// </summary>
    private STransformDEF? m_TransformDef = null;
    private STransformExDEF? m_TransformExDef = null;

    private CTransformCellData m_Data = null;

    /// <summary>
    /// Reused by OnSkillClick for every panel text and cleared at the start of each click, so text
    /// from an earlier click never carries over.
    /// </summary>
    private StringBuilder m_SB = new StringBuilder();

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CTransformCellData;

        // Closes any open skill panel and clears highlights, so a reused cell does not keep the
        // previous row's selection.
        m_Text.gameObject.SetActive(false);

        for (int i = 0; i < m_SkillBtn.Length; ++i)
        {
            m_SkillBtn[i].SetHighlight(false);
        }

        // An owned booty's current level picks the level row. With no booty, level 0 is used, so
        // there is still a definition to draw under the blind.
        if(null != m_Data.m_Booty)
        {
            m_TransformDef = Global.DataMgr.GetTransformDef(m_Data.m_BootyDef.Value.Id, m_Data.m_Booty.GetLevel());
        }
        else
        {
            m_TransformDef = Global.DataMgr.GetTransformDef(m_Data.m_BootyDef.Value.Id, 0);
        }

        if (null == m_TransformDef)
        {
            m_Blind.gameObject.SetActive(true);
            return;
        }

        // The extra definition is first looked up with race 0 and class 0. Only if that entry is
        // missing are the hero's own race and class tried. A miss at either step shows the blind
        // and returns before any label is updated.
        m_TransformExDef = Global.DataMgr.GetTransformExDef(m_TransformDef.Value.ExId, 0, 0);

        if (null == m_TransformExDef)
        {
            m_TransformExDef = Global.DataMgr.GetTransformExDef(m_TransformDef.Value.ExId, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);

            if (null == m_TransformExDef)
            {
                m_Blind.gameObject.SetActive(true);
                return;
            }
        }

        SetName();

        SetSelect();

        SetSkill();

        SetUp();

        // Unowned rows and level-0 rows both get the blind with the AtlasId2 sprite, and any
        // higher level hides it. For example, at level 3 the blind is hidden and SetName shows
        // "Lv.3".
        if (null == m_Data.m_Booty)
        {
            Global.DataMgr.SetAtlasSprite2D(m_TransformDef.Value.AtlasId2, m_BlindSprite, true);
            m_Blind.gameObject.SetActive(true);
        }
        else if (null != m_Data.m_Booty && 0 == m_Data.m_Booty.GetLevel())
        {
            Global.DataMgr.SetAtlasSprite2D(m_TransformDef.Value.AtlasId2, m_BlindSprite, true);
            m_Blind.gameObject.SetActive(true);
        }
        else
        {
            m_Blind.gameObject.SetActive(false);
        }

    }

    void SetName()
    {
        // Uses the same owned-and-levelled test as SetSelect and SetSkill. Otherwise the level
        // label is hidden and the portrait sprite cleared, while the name is still set for every
        // row.
        if (null != m_Data.m_Booty && 0 != m_Data.m_Booty.GetLevel())
        {
            m_LevelLabel.text = string.Format("Lv.{0}", m_Data.m_Booty.GetLevel());
            m_LevelLabel.gameObject.SetActive(true);
            Global.DataMgr.SetAtlasSprite2D(m_TransformDef.Value.AtlasId1, m_TransformSprite, true);
        }
        else
        {
            m_LevelLabel.gameObject.SetActive(false);
            m_TransformSprite.sprite2D = null;
        }

        m_NameLabel.text = Global.DataMgr.GetNameText(m_Data.m_BootyDef.Value.NameId);
        m_NameLabel.gameObject.SetActive(true);
    }

    void SetSelect()
    {
        if (null != m_Data.m_Booty && 0 != m_Data.m_Booty.GetLevel())
        {
            // The select button appears only on owned rows that are not the hero's current
            // transform. The current one shows the m_Select marker instead, and locked rows show
            // neither.
            if (Global.HERO.ObjectInfo.m_TransformId == m_TransformDef.Value.Id)
            {
                m_SelectBtn.gameObject.SetActive(false);
                m_Select.gameObject.SetActive(true);
            }
            else
            {
                m_SelectBtn.gameObject.SetActive(true);
                m_Select.gameObject.SetActive(false);
            }
        }
        else
        {
            m_SelectBtn.gameObject.SetActive(false);
            m_Select.gameObject.SetActive(false);
        }
    }

    void SetSkill()
    {
        if (null != m_Data.m_Booty && 0 != m_Data.m_Booty.GetLevel())
        {
            List<STransformSkillDEF> SkillList = Global.DataMgr.GetTransformSkillDef(m_TransformExDef.Value.SkillListId);

            // If there is no skill list, the method returns with the buttons and m_Skill left in
            // whatever state they already had.
            if (null == SkillList)
                return;

            // Extra skills beyond the available buttons are dropped; buttons past the list length
            // are hidden and their data cleared.
            int nMax = Mathf.Min(SkillList.Count, m_SkillBtn.Length);

            // m_TempData is cleared on every button first. For example, with 2 skills and 3
            // buttons, buttons 0 and 1 are shown and button 2 is hidden.
            for (int i = 0; i < m_SkillBtn.Length; ++i)
            {
                m_SkillBtn[i].m_TempData = null;
                m_SkillBtn[i].gameObject.SetActive(i < nMax);
            }

            for (int i = 0; i < nMax; ++i)
            {
                SSkillDEF? SkillDef = Global.DataMgr.GetSkillDef(SkillList[i].SkillId);

                // A missing skill definition leaves that button visible with its old sprite and a
                // null m_TempData, which OnSkillClick ignores.
                if (null == SkillDef)
                    continue;

                m_SkillBtn[i].SetSprite(SkillDef.Value.IconId);

                m_SkillBtn[i].m_TempData = SkillList[i];
            }

            m_Skill.gameObject.SetActive(true);
        }
        else
        {
            m_Skill.gameObject.SetActive(false);
        }
    }

    void SetUp()
    {
        SBootyExp? BootyExpTable = null;

        if (null != m_Data.m_Booty)
        {
            BootyExpTable = Global.DataMgr.GetBootyExpTable(m_Data.m_Booty.Def.Value.ExpTableId, m_Data.m_Booty.GetLevel());

            if (null != BootyExpTable)
            {
                m_RateLabel.text = string.Format("{0} / {1}", m_Data.m_Booty.GetExp(), BootyExpTable.Value.Exp);

                // The tween starts from the bar's current value, so it animates from what was
                // shown before. For example, 30 exp out of 120 gives the label "30 / 120" and a
                // tween to 0.25.
                m_ExpBar.from = m_ExpBar.value;

                m_ExpBar.to = (float)m_Data.m_Booty.GetExp() / (float)BootyExpTable.Value.Exp;

                m_ExpBar.ResetToBeginning();

                m_ExpBar.PlayForward();
            }
        }
        else
        {
            // Without a booty, the level-0 row of the definition's exp table is shown as 0 out of
            // its requirement, and the bar tweens to empty.
            BootyExpTable = Global.DataMgr.GetBootyExpTable(m_Data.m_BootyDef.Value.ExpTableId, 0);

            if (null != BootyExpTable)
            {
                m_RateLabel.text = string.Format("{0} / {1}", 0, BootyExpTable.Value.Exp);

                m_ExpBar.from = m_ExpBar.value;

                m_ExpBar.to = 0.0f;

                m_ExpBar.ResetToBeginning();

                m_ExpBar.PlayForward();
            }
        }
    }

    //결속 등록
    public void OnSelectBtn()
    {
        // The checks run in this order: the network lock for transform requests, then whether the
        // hero is already transformed (notice 902), then a yes/no box whose text 904 is formatted
        // with the transform name.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TRANSFORM))
            return;

        if( true == Global.HERO.ObjectState.IsTransform )
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(902));
            return;
        }

        string Msg = string.Format(Global.DataMgr.GetInterFaceText(904), Global.DataMgr.GetNameText(m_Data.m_BootyDef.Value.NameId));

        Global.WindowMgr.CreateMsgBox(Msg, EMSG_BOX_STYLE.YES_NO, null, (bool bResult) =>
        {
            if(bResult)
            {
                // Sent only on yes, using the id of m_TransformDef as it is when the player
                // answers.
                Global.NetworkMgr.ReqRegisterTransform(m_TransformDef.Value.Id);
            }
        });
    }

    //재료 구하기
    public void OnUpgradeBtn0()
    {
        // Does nothing unless the hero menu window is active.
        CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (null != Window)
            Window.OnShowCashShopbyCategory(1);
    }

    //도전
    public void OnUpgradeBtn1()
    {
        // Each failed check shows a box and stops. First the level minimum, where 0 means none;
        // LevMin 30 with a hero at level 25 shows text 291 filled with 30. Then being in a dungeon
        // (419), then matching a different dungeon (418); matching this same dungeon passes. The
        // CHALLENGE contents limit is checked last.
        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(m_TransformDef.Value.IndunId);

        if (null != IndunDef)
        {
            if (0 != IndunDef.Value.LevMin)
            {
                if (IndunDef.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                {
                    string Notice = string.Format(Global.DataMgr.GetInterFaceText(291), IndunDef.Value.LevMin);
                    Global.WindowMgr.CreateMsgBox(Notice, EMSG_BOX_STYLE.OK, null, null);
                    return;
                }
            }
        }

        if (Global.InDungeonMgr.IsInDun)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, null, null);
            return;
        }

        if (Global.InDungeonMgr.IsMatching)
        {
            if (Global.InDungeonMgr.m_MatchingInDunId != m_TransformDef.Value.IndunId)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OK, null, null);
                return;
            }
        }

        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CHALLENGE, true, null))
            return;

        CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        // Opens the challenge view first, then selects this dungeon in the enter window when both
        // exist. Without a dungeon definition, the level check was skipped and only the view
        // opens.
        if (null != Window)
        {
            Window.OnShowChallenge();

            CDungeonEnterWindow EnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);

            if (null != EnterWindow && null != IndunDef)
            {
                EnterWindow.SelectDungeon(IndunDef);
            }
        }
    }

    //특성 설명
    public void OnSkillClick(CButtonControl Btn)
    {
        // Buttons without m_TempData are ignored: hidden buttons and buttons whose skill
        // definition was missing.
        if (null == Btn.m_TempData)
            return;

        STransformSkillDEF SkillDef = (STransformSkillDEF)(Btn.m_TempData);

        SSkillDEF? sSkillDef = Global.DataMgr.GetSkillDef(SkillDef.SkillId);

        if (null == sSkillDef)
            return;

        // The text is the skill name, a blank line, the explanation, a blank line, header 1004,
        // then the current ability text.
        m_SB.Clear();

        m_SB.Append(Global.DataMgr.GetNameText(sSkillDef.Value.NameId));

        m_SB.AppendLine();
        m_SB.AppendLine();

        m_SB.Append(Global.DataMgr.GetGameText(sSkillDef.Value.SkillExplainId));

        m_SB.AppendLine();
        m_SB.AppendLine();

        m_SB.Append(Global.DataMgr.GetInterFaceText(1004));

        m_SB.AppendLine();

        m_SB.Append(Global.DataMgr.GetGameText(sSkillDef.Value.SkillAbilityExplainId));

        List<STransformSkillDEF> NextSkillList = null;

        STransformExDEF? NextTransformExDef = null;

        // The next level is the current level plus one, cast to byte, looked up with the same
        // race/class fallback as UpdateData. With no next level, only the current text is shown.
        STransformDEF? NextTransformDef = Global.DataMgr.GetTransformDef(m_Data.m_BootyDef.Value.Id, (byte)(m_Data.m_Booty.GetLevel() + 1));

        if (null != NextTransformDef)
        {
            NextTransformExDef = Global.DataMgr.GetTransformExDef(NextTransformDef.Value.ExId, 0, 0);

            if (null == NextTransformExDef)
            {
                NextTransformExDef = Global.DataMgr.GetTransformExDef(NextTransformDef.Value.ExId, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);
            }

            if (null != NextTransformExDef)
            {
                NextSkillList = Global.DataMgr.GetTransformSkillDef(NextTransformExDef.Value.SkillListId);
            }

            // Returning here leaves the panel and highlights unchanged, so the newly built text is
            // not displayed.
            if (null == NextSkillList)
                return;

            for (int i = 0; i < NextSkillList.Count; ++i)
            {
                // Skills are matched across levels by GroupId. Each match appends header 1003 and
                // that skill's next ability text.
                if (SkillDef.GroupId == NextSkillList[i].GroupId)
                {
                    SSkillDEF? NextsSkillDef = Global.DataMgr.GetSkillDef(NextSkillList[i].SkillId);

                    if (null == NextsSkillDef)
                        return;

                    m_SB.AppendLine();
                    m_SB.AppendLine();

                    m_SB.Append(Global.DataMgr.GetInterFaceText(1003));
                    m_SB.AppendLine();
                    m_SB.Append(Global.DataMgr.GetGameText(NextsSkillDef.Value.SkillAbilityExplainId));
                }
            }
        }
        
        m_TextLabel.text = m_SB.ToString();

        m_Text.gameObject.SetActive(true);

        // All highlights are cleared so that only the clicked button stays lit.
        for (int i = 0; i < m_SkillBtn.Length; ++i)
        {
            m_SkillBtn[i].SetHighlight(false);
        }

        Btn.SetHighlight(true);
    }

    //텍스트 클로즈
    public void OnTextClose()
    {
        m_Text.gameObject.SetActive(false);

        for (int i = 0; i < m_SkillBtn.Length; ++i)
        {
            m_SkillBtn[i].SetHighlight(false);
        }
    }

}
