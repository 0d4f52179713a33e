/*
 * Fills one row of the link system list in one of two layouts chosen by the link type. The growth
 * layout shows a named button, grade sprites up to m_Grade, and the last content button bound to
 * the first content entry. The take layout shows a named button with an icon, plus one content
 * button and connector line per entry. InitUI hides everything first so a reused cell never keeps
 * the earlier layout. IsActiveContents decides whether each content button is drawn with the
 * disabled color, and clicks pass the entry stored in a button's m_TempData to LinkMgr.
 */
using UnityEngine;

public class ClinkSystemCell : UIReuseScrollViewCell
{
	public CButtonControl m_GrowthBtnObj;
	public CButtonControl m_TakeBtnObj;
	public GameObject m_LinkGradeObj;
	public UISprite[] m_LinkGrade;
	public UISprite[] m_LinkLine;
	public CButtonControl[] m_ContentsLink;

	private CLinkSYstemCellData m_Data = null;

	public override void UpdateData(IReuseCellData CellData)
	{
		// Runs before the cast, so missing data or a missing definition leaves a fully hidden
		// cell.
		InitUI();

		m_Data = CellData as CLinkSYstemCellData;

		if (null == m_Data)
		{
			return;
		}

		if (null == m_Data.m_LinkDef)
		{
			return;
		}

		switch (m_Data.m_LinkDef.Value.Type)
		{
			case (byte)ELINK_TYPE.ELINK_TYPE_GROWTH:
				{
					SetLinkTypeGrowth();
				}
			break;

			case (byte)ELINK_TYPE.ELINK_TYPE_TAKE:
				{
					SetLinkTypeTake();
				}
			break;
			
			default:
			{
				// An unknown type is logged and the cell stays blank after InitUI.
				Global.DebugLog("[Link System Out of Range] Linksystemdef Id : "+m_Data.m_LinkDef.Value.Id+" Type : "+m_Data.m_LinkDef.Value.Type);
			}
		   break;
		}
	}

	private void SetLinkTypeGrowth()
	{
		m_GrowthBtnObj.gameObject.SetActive(true);
		m_TakeBtnObj.gameObject.SetActive(false);

		m_GrowthBtnObj.SetText(Global.DataMgr.GetInterFaceText(m_Data.m_LinkDef.Value.NameId));

		m_LinkGradeObj.SetActive(true);

		// Capped by the sprite count; for example, grade 5 with 3 sprites shows 3.
		for (int i = 0; i < m_Data.m_Grade; ++i)
		{
			if (i >= m_LinkGrade.Length)
				break;

			m_LinkGrade[i].gameObject.SetActive(true);
		}

		// The growth layout always uses the last button slot, and only the first content entry is
		// bound to it.
		m_ContentsLink[m_ContentsLink.Length - 1].gameObject.SetActive(true);

		if (null != m_Data.m_ContenctList && 0 < m_Data.m_ContenctList.Count)
		{
			m_ContentsLink[m_ContentsLink.Length - 1].SetText(m_Data.m_ContenctList[0].NameId);
			m_ContentsLink[m_ContentsLink.Length - 1].m_TempData = m_Data.m_ContenctList[0];

			if (!IsActiveContents(m_Data.m_ContenctList[0]))
			{
				m_ContentsLink[m_ContentsLink.Length - 1].SetDisabledColor(true);
			}
			else
			{
				m_ContentsLink[m_ContentsLink.Length - 1].SetDisabledColor(false);
			}
		}
	}

	private void SetLinkTypeTake()
	{
		m_GrowthBtnObj.gameObject.SetActive(false);
		m_TakeBtnObj.gameObject.SetActive(true);

		m_TakeBtnObj.SetText(Global.DataMgr.GetInterFaceText(m_Data.m_LinkDef.Value.NameId));
		m_TakeBtnObj.SetSprite(m_Data.m_LinkDef.Value.IconId);

		m_LinkGradeObj.SetActive(false);

		if (null != m_Data.m_ContenctList)
		{
			// Entries beyond the button count are dropped, and lines appear only where a sprite
			// exists. For example, 4 entries with 3 buttons and 2 lines shows 3 buttons and 2
			// lines.
			for (int i = 0; i < m_Data.m_ContenctList.Count; ++i)
			{
				if (i >= m_ContentsLink.Length)
					break;

				if (i < m_LinkLine.Length)
				{
					m_LinkLine[i].gameObject.SetActive(true);
				}

				m_ContentsLink[i].gameObject.SetActive(true);
				m_ContentsLink[i].SetText(m_Data.m_ContenctList[i].NameId);
				m_ContentsLink[i].m_TempData = m_Data.m_ContenctList[i];

				if (!IsActiveContents(m_Data.m_ContenctList[i]))
				{
					m_ContentsLink[i].SetDisabledColor(true);
				}
				else
				{
					m_ContentsLink[i].SetDisabledColor(false);
				}
			}
		}
	}

	private void InitUI()
	{
		for (int i = 0; i < m_LinkGrade.Length; ++i)
		{
			m_LinkGrade[i].gameObject.SetActive(false);
		}

		m_LinkGradeObj.SetActive(false);

		for (int i = 0; i < m_ContentsLink.Length; ++i)
		{
			m_ContentsLink[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < m_LinkLine.Length; ++i)
		{
			m_LinkLine[i].gameObject.SetActive(false);
		}

		m_GrowthBtnObj.gameObject.SetActive(false);
		m_TakeBtnObj.gameObject.SetActive(false);
	}

	public void OnLinkBtnClick(CButtonControl BtnContrl)
	{
		if (null == m_Data)
		{
			return;
		}

		if (null == m_Data.m_LinkDef)
		{
			return;
		}

		if (null == m_Data.m_ContenctList)
		{
			return;
		}

		// The display stack is popped before linking, so the target content opens over what lies
		// beneath.
		Global.WindowMgr.PopDisplayStack(true);

		Global.LinkMgr.LinkContents(((SLinkContenctDef)BtnContrl.m_TempData));
	}

	public void OnNameBtnClick()
	{
		if (null == m_Data)
		{
			return;
		}

		if (null == m_Data.m_LinkDef)
		{
			return;
		}

		Global.LinkMgr.ShowToolTip(Global.DataMgr.GetInterFaceText(m_Data.m_LinkDef.Value.ToolTipId));
	}

	/// <summary>
	/// Maps each link content type to its contents limit. For LEVEL, SERVER_BUF_LV must be active,
	/// and then DataValue is a dungeon id: 0 returns true, while a found dungeon needs hero level
	/// at or above LevMin (LevMin 40 with hero level 39 returns false). A missing dungeon
	/// definition returns false. Unlisted types return true.
	/// </summary>
	private bool IsActiveContents(SLinkContenctDef? Data)
	{
		switch ((ELINK_CONTENTS_TYPE)Data.Value.Type)
		{
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_CLASS_CHANGE:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CLASS_CHANGE);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_SYNETHESIS:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.SYNETHESIS);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_SOCKET_UPGRADE:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.SOCKET_UPGRADE);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_COUPLE_BLESSING:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.COUPLE_BLESSING);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_SERVANT_SYSTEM:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.SERVANT_SYSTEM);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_GUILD_SYSTEM:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD_SYSTEM);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_WORLD_WAR:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.WORLD_WAR);
			}
			case ELINK_CONTENTS_TYPE.LIMIT_TYPE_BATTLE_RING:
			{
				return Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.BATTLE_RING);
			}
			case ELINK_CONTENTS_TYPE.LEVEL:
			{
				if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.SERVER_BUF_LV))
				{
					ushort nIndunId = Data.Value.DataValue;

					if (0 == nIndunId)
						return true;

					SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(nIndunId);

					if (null != IndunDef)
					{
						if (Global.HERO.ObjectInfo.m_Lev >= IndunDef.Value.LevMin)
							return true;
					}
				}

				return false;
			}
		}

		return true;
	}

}
