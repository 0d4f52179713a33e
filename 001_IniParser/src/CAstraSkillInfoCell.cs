/*
 * Renders one skill-description line for an astra item. The UI type in CAstraSkillInfoData chooses
 * the level caption, the background line and whether the next-level arrow shows. The explanation
 * text comes from the skill's SkillExplainId. Rows with no data or no skill info are left as they
 * were.
 */
using UnityEngine;


public class CAstraSkillInfoCell : UIReuseScrollViewCell
{
	public UISprite m_Back;
	public TweenPosition m_NextLevelArrow = null;
    public GameObject m_NextLevelNew = null;
	public UILabel m_LevelStateLabel;
	public UILabel m_SkillExPlainLabel;

	private CAstraSkillInfoData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
		m_Data = CellData as CAstraSkillInfoData;
		if(m_Data == null)
		{
			return;
		}

		if(m_Data.m_SkillInfo == null)
		{
			return;
		}
		
		SetUI();
		SetInfo();
    }

	private void SetUI()
    {
        // The "new" marker is hidden on every binding and is never shown by this cell.
        m_NextLevelNew.gameObject.SetActive(false);

		switch(m_Data.m_eUIType)
        {
			case CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_CURRENT:
                m_NextLevelArrow.gameObject.SetActive(false);
				m_LevelStateLabel.text = Global.DataMgr.GetInterFaceText((int)EGAME_TEXT.ASTRA_CURRENT_LEVEL);
				Global.DataMgr.SetAtlasSprite((uint)EOBJ_ATLAS_TABLE.ATLAS_IMAGE_BOOTY_EMPTY_LINE, m_Back);
                break;
			case CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL:
                m_NextLevelArrow.gameObject.SetActive(true);
				m_LevelStateLabel.text = Global.DataMgr.GetInterFaceText((int)EGAME_TEXT.ASTRA_NEXT_LEVEL);
				Global.DataMgr.SetAtlasSprite((uint)EOBJ_ATLAS_TABLE.ATLAS_IMAGE_BOOTY_EMPTY_NEXT_LINE, m_Back);
                break;
            // The NEW variant uses the same next-level caption and background as NEXT_LEVEL and
            // differs only by hiding the arrow.
            case CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW:
                m_NextLevelArrow.gameObject.SetActive(false);
                m_LevelStateLabel.text = Global.DataMgr.GetInterFaceText((int)EGAME_TEXT.ASTRA_NEXT_LEVEL);
				Global.DataMgr.SetAtlasSprite((uint)EOBJ_ATLAS_TABLE.ATLAS_IMAGE_BOOTY_EMPTY_NEXT_LINE, m_Back);
                break;
        }
		m_SkillExPlainLabel.text = Global.DataMgr.GetGameText(m_Data.m_SkillInfo.Value.SkillExplainId);
	
       
	}

	private void SetInfo()
    {		
		m_SkillExPlainLabel.text = Global.DataMgr.GetGameText(m_Data.m_SkillInfo.Value.SkillExplainId);
	}
}
