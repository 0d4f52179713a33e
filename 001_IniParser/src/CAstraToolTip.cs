/*
 * Shows a tooltip panel for one astra booty entry inside the owning CAstraWindow. show() stores
 * the window and runs Init, which looks up ownership, level, experience, the exp table row, and
 * the NPC whose friendship rewards include this booty. If any lookup fails, the panel is hidden;
 * otherwise the Set* methods fill the image, slider, texts, skill grid and equip button from those
 * cached fields. The button handlers reuse the same fields, so they depend on show() having run,
 * and IsActionOK repeats Init's checks before acting.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class CAstraToolTip : MonoBehaviour
{
	public UI2DSprite m_Image;
	public UISprite m_GradeSprite;
	public UILabel m_GradeLabel;
	public UILabel m_TextLabel;
	public UISlider m_ExpSlider;
	public UILabel m_ExpSliderLabel;
	public UILabel m_NameLabel;
	public UILabel m_GradeTextLabel;
	public UILabel m_ToolTipLabel;
	public UILabel m_ProbabilityLabel;
	public UIButton m_EquipBtn;
	public UIReuseGrid m_Grid;
	#region ### SUf_string_concat_remove ###
	/// <summary>
	/// Scratch builder shared by the Set* methods; each one clears it before formatting, so earlier
	/// label text is not carried into the next label.
	/// </summary>
	StringBuilder SB = new StringBuilder ();
	#endregion
	/// <summary>
	/// Cached by Init on each show() and read by every later Set* method and button handler.
	/// </summary>
	short						m_CurExp;
	byte						m_CurLev;
	SBootyDEF?					m_BootyDef;
	SBootyExp?					m_BootyExp;
	CBooty						m_Bty;
	SNpcDEF?					m_NpcDef;
	SNpcFriendshipInfo?			m_FriendshipInfoData;
	CAstraWindow				m_AstraWin;

	public void show(SBootyDEF? BootyDef, CAstraWindow Win)
	{
		m_AstraWin = Win; 
		// A failed Init hides the panel and skips the Set* calls, because those calls read the
		// cached nullable fields through .Value.
		if( Init(BootyDef) == false )
		{
			gameObject.SetActive( false );
			return;
		}

		gameObject.SetActive( true );
		SetAstraImage();
		SetAstraSlider();
		SetAstraText();
        SetAstraSkillInfoList();
		SetBtn();
	}

	bool Init(SBootyDEF? BootyDef)
	{
		if(null == m_AstraWin)
			return false;
		if(false == m_AstraWin.IsActive())
			return false;

		m_BootyDef = BootyDef;
		if(null == m_BootyDef)
			return false;

		m_Bty				= Global.BootyMgr.GetBooty(m_BootyDef.Value.Id);
		// An unowned booty (no CBooty, or an amount of 0 or less) counts as level 0 with 0 exp, so
		// the exp table row is then looked up for level 0.
		m_CurExp			= m_Bty == null || m_Bty.GetAmount() <= 0 ? (short)0 : (short)m_Bty.GetExp();
		m_CurLev			= m_Bty == null || m_Bty.GetAmount() <= 0 ? (byte)0 : m_Bty.GetLevel();		
		m_BootyExp			= Global.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, m_CurLev);

		if(null == m_BootyExp)
			return false;
		
		// Cleared first because SetNpcDef only assigns on a match; without this, the NPC from a
		// previous show() would survive a failed search and Init would pass.
		m_NpcDef = null;
		m_FriendshipInfoData = null;
		SetNpcDef();
		
		if(null == m_NpcDef)
			return false;
		
		if(null == m_FriendshipInfoData)
			return false;

		// Resets the skill grid so SetAstraSkillInfoList starts from an empty list.
		m_Grid.InitData(null);
		return true;
	}

	/// <summary>
	/// Scans every NPC definition, then its function list, then its friendship reward list, looking
	/// for a reward whose ItemId equals this booty's Id, and returns at the first hit. If several
	/// NPCs qualify, dictionary enumeration order decides which one is kept. m_FriendshipInfoData
	/// can still be null when the matching NPC has no friendship info, and Init then fails.
	/// </summary>
	void SetNpcDef()
	{
		Dictionary<ushort, SNpcDEF> NpcDef	= Global.DataMgr.GetNpcDef();
		Dictionary<ushort, SNpcDEF>.Enumerator e = NpcDef.GetEnumerator();
		while(e.MoveNext())
		{
			if(0 != e.Current.Value.FuncListId)
			{
				List<SNpcFunc> NpcFuncList = Global.DataMgr.GetNpcFuncList(e.Current.Value.FuncListId);
				for (int i = 0; i < NpcFuncList.Count; i++) 
				{
					if (NpcFuncList[i].FuncId == 7)
					{
						SNpcFriendship? NpcFriendship = Global.DataMgr.GetNpcFriendship(NpcFuncList[i].ListId);
						if(NpcFriendship != null)
						{
							List<SNpcFriendshipReward> NpcFriendshipReward = Global.DataMgr.GetNpcFriendshipRewardList(NpcFriendship.Value.GiftId);
							if(null != NpcFriendshipReward)
							{
								for (int j = 0; j < NpcFriendshipReward.Count; j++)
								{
									if(2 == NpcFriendshipReward[j].Type)
									{
										if (NpcFriendshipReward[j].ItemId == m_BootyDef.Value.Id) 
										{
											m_NpcDef = e.Current.Value;
											m_FriendshipInfoData = Global.DataMgr.GetNpcFriendshipInfo(e.Current.Value.Id);
											return;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	void SetAstraImage()
	{
		Global.DataMgr.SetAtlasSprite2D( (uint)m_BootyDef.Value.ModelId, m_Image, true);	
		// The grade sprite id is 150 plus the booty grade, so grade 3 selects sprite 153.
		Global.DataMgr.SetAtlasSprite( (uint)(150+m_BootyDef.Value.Grade), m_GradeSprite );
		// Level 0 (unowned) shows an empty grade label.
		if(m_CurLev > 0)
			m_GradeLabel.text = string.Format( "{0}", m_CurLev );
		else
			m_GradeLabel.text = string.Empty;
	}

	void SetAstraSlider()
	{
		if( m_CurLev > 0 )
		{
			m_ExpSlider.gameObject.SetActive( true );
			// The fill is current exp over the row's Exp; 30 exp against 120 gives 0.25 and the
			// label "30 / 120".
			m_ExpSlider.value = (float)m_CurExp/(float)m_BootyExp.Value.Exp;
            ExtensionMethods.Clear(SB);
            SB.AppendFormat("{0} / {1}", m_CurExp, m_BootyExp.Value.Exp);
            m_ExpSliderLabel.text = SB.ToString();
		}
		else
		{
			m_ExpSlider.gameObject.SetActive( false );
			m_ExpSliderLabel.text = string.Empty;
		}
	}

	void SetAstraText()
	{
        ExtensionMethods.Clear(SB);
        SB.AppendFormat("{0}", Global.DataMgr.GetNameText(m_BootyDef.Value.NameId));
        m_NameLabel.text = SB.ToString();

        ExtensionMethods.Clear(SB);
        SB.AppendFormat(Global.DataMgr.GetInterFaceText(6500), m_CurLev);
        m_GradeTextLabel.text = SB.ToString();

        m_ToolTipLabel.text = Global.DataMgr.GetGameText(m_BootyDef.Value.ToolTipId);

        ExtensionMethods.Clear(SB);
        SB.AppendFormat("{0} %", m_BootyExp.Value.Rate);
        m_ProbabilityLabel.text = SB.ToString();

        ExtensionMethods.Clear(SB);
        // The NPC found by SetNpcDef supplies the name inserted into this interface text template.
        SB.AppendFormat(Global.DataMgr.GetInterFaceText(288), Global.DataMgr.GetNameText(m_NpcDef.Value.NameId));
        m_TextLabel.text = SB.ToString();
	}

    /// <summary>
    /// Builds the skill grid from link skill lists keyed by the exp rows' Value. For an owned
    /// booty, each current skill is followed by the next-level skill at the same index, and any
    /// extra next-level skills come last as new. For example, 2 current skills and 3 next-level
    /// skills give cur0, next0, cur1, next1, then next2 marked new.
    /// </summary>
    void SetAstraSkillInfoList()
    {
        m_Grid.ClearItem();

        // Row for the next level; when it is missing, nothing is added and the grid is refreshed
        // with the list ClearItem left.
        SBootyExp? BootyLevelMax = Global.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, (byte)(m_BootyExp.Value.Lev + 1));
        if (BootyLevelMax != null)
        {
            List<SLinkSkill> CurLinkSkillList = null;
            // An unowned booty has no current skills, so the next level's skills are listed as
            // new.
            if (m_Bty == null || 0 >= m_Bty.GetAmount())
            {
                CurLinkSkillList = Global.DataMgr.GetLinkSkillList((ushort)BootyLevelMax.Value.Value);
            }
            else
            {
                CurLinkSkillList = Global.DataMgr.GetLinkSkillList((ushort)m_BootyExp.Value.Value);                
            }

            List<SLinkSkill> myLevelMaxList = null;
            if (BootyLevelMax != null && m_Bty != null && 0 < m_Bty.GetAmount()) 
            {
                myLevelMaxList = Global.DataMgr.GetLinkSkillList((ushort)BootyLevelMax.Value.Value);
            }

            if (CurLinkSkillList != null)
            {
                for (int i = 0; i < CurLinkSkillList.Count; i++)
                {
                    SSkillDEF? Skill = Global.DataMgr.GetSkillDef(CurLinkSkillList[i].SkillId);
                    if(Skill != null)
                    {
                        CAstraSkillInfoData AstraSkillInfoData = new CAstraSkillInfoData();
                        AstraSkillInfoData.m_SkillInfo = Skill;
                        if (m_Bty == null || 0 >= m_Bty.GetAmount()) 
                        {
                            AstraSkillInfoData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW;
                            m_Grid.AddItem(AstraSkillInfoData);
                        }
                        else
                        {
                            AstraSkillInfoData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_CURRENT;
                            m_Grid.AddItem(AstraSkillInfoData);

                            // Pairing is by index, so when a current skill's definition is
                            // missing, its paired next-level skill is skipped as well.
                            if(myLevelMaxList != null && myLevelMaxList.Count > i)
                            {
                                SSkillDEF? NewSkill = Global.DataMgr.GetSkillDef(myLevelMaxList[i].SkillId);
                                if(NewSkill != null)
                                {
                                    CAstraSkillInfoData NexAstraSkillInfoData = new CAstraSkillInfoData();
                                    NexAstraSkillInfoData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL;
                                    NexAstraSkillInfoData.m_SkillInfo = NewSkill;
                                    m_Grid.AddItem(NexAstraSkillInfoData);
                                }
                            }
                        }
                    }
                }
            }

            // Next-level entries beyond the current list's count have no current counterpart, so
            // they are added as new.
            if (myLevelMaxList != null && m_Bty != null && 0 < m_Bty.GetAmount()) 
            {
                int CurCount = CurLinkSkillList != null ? CurLinkSkillList.Count : 0;
                if(myLevelMaxList.Count > CurCount)
                {
                    for (int i = CurCount; i < myLevelMaxList.Count; i++)
                    {
                        SSkillDEF? NewSkill = Global.DataMgr.GetSkillDef(myLevelMaxList[i].SkillId);
                        if(NewSkill != null)
                        {
                            CAstraSkillInfoData NexAstraSkillInfoData = new CAstraSkillInfoData();
                            NexAstraSkillInfoData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW;
                            NexAstraSkillInfoData.m_SkillInfo = NewSkill;
                            m_Grid.AddItem(NexAstraSkillInfoData);
                        }
                    }
                }
            }			
        }        
        m_Grid.UpdateAllCellData();
    }

	void SetBtn()
	{
		SetEquipBtn();
	}

	/// <summary>
	/// The button is enabled only when the booty is owned with an amount above 0 and the window's
	/// IsTryEquip accepts its Id.
	/// </summary>
	void SetEquipBtn()
	{
		if(null == m_Bty)
		{
			m_EquipBtn.isEnabled = false;
			return;
		}

		if(false == m_AstraWin.IsTryEquip(m_BootyDef.Value.Id))
		{
			m_EquipBtn.isEnabled = false;
			return;
		}

		if(0 >= m_Bty.GetAmount())
		{
			m_EquipBtn.isEnabled = false;
		}
		else
		{
			m_EquipBtn.isEnabled = true;
		}
	}

	/// <summary>
	/// Repeats Init's checks so the handlers do nothing after a failed or never-run show().
	/// </summary>
	bool IsActionOK()
	{
		if(null == m_AstraWin)
			return false;
		if(false == m_AstraWin.IsActive())
			return false;
		if(null == m_BootyDef)
			return false;
		if(null == m_BootyExp)
			return false;
		if(null == m_NpcDef)
			return false;
		if(null == m_FriendshipInfoData)
			return false;
		return true;	
	}

	public void OnMoveToNPCBtnClick()
	{
		if( Global.InDungeonMgr.IsInDun )
			return;
		
		if( IsActionOK() == false )
			return;
		
		// The panel hides itself before the confirmation box opens.
		gameObject.SetActive( false );
		string msg = string.Format(Global.DataMgr.GetInterFaceText(8008), Global.DataMgr.GetNameText(m_NpcDef.Value.JobNameId), Global.DataMgr.GetNameText(m_NpcDef.Value.NameId));
		// The callback reads m_NpcDef and m_FriendshipInfoData when the player answers, not when
		// the box is created, so a show() in between changes the destination.
		Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.YES_NO, m_AstraWin, (bool bResult)=>{
			if (bResult)
			{
				if(Global.HERO.ObjectState.IsAutoHunting)
				{	//105875    따라가면 자동사냥이 해제됩니다
					Global.HERO.AutoManager.StopAutoHunting();
				}
				Global.WindowMgr.HideSystemWindow();

				// Auto quest is cleared before MoveToNPC, which targets the NPC's Id in the field
				// given by its friendship info.
				Global.HERO.AutoManager.ClearAutoQuest();
				Global.HERO.AutoManager.MoveToNPC(m_NpcDef.Value.Id, m_FriendshipInfoData.Value.NpcFieldId);
			}
		});
	}

	/// <summary>
	/// Only closes the panel.
	/// </summary>
	public void OnGradeUpBtnClick()
	{
		gameObject.SetActive(false);
	}

	public void OnLevelUpBtnClick()
	{
		gameObject.SetActive( false );		
	}

	public void OnEquipBtnClick()
	{
		if( IsActionOK() == false )
			return;
		
		// Repeats the ownership test from SetEquipBtn, so the handler also refuses to equip an
		// unowned booty.
		if(null == m_Bty) return; 
		if(0 >= m_Bty.GetAmount()) return;

		m_AstraWin.TryEquipAstra(m_BootyDef.Value.Id);

		gameObject.SetActive(false);
	}

	public void OnClose()
	{
		gameObject.SetActive(false);	
	}
}
