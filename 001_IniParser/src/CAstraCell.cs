/*
 * Displays one booty card (CAstradata) in a reused grid. UpdateData only loads state: the owned
 * CBooty, its experience and level, and the experience table row for that level. Experience and
 * level are 0 when the booty is not owned or its amount is 0 or less. The picture, grade and
 * experience bar are drawn later by SetFront when OnfinishedRotate is called, so they show
 * whatever Init last loaded.
 */
using UnityEngine;


public class CAstraCell : UIReuseScrollViewCell
{
	public TweenRotation m_TweenRot = null;
	public UI2DSprite m_front;

	public UISprite m_GradeSprite;
	public UILabel m_GradeLabel;

    public UISlider m_ExpSlider;
    public UILabel m_ExpSliderLabel;

	// 보물 경험치테이블 정보
	private SBootyExp? m_BootyExp = null;
	// 특정보물 정보
	private CBooty m_Bty = null;

	// 보유 경험치
	private short m_CurExp = 0;
	// 보유 레벨
	private byte m_CurLev = 0;

	private CAstradata m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAstradata;
		Init();        
    }

	// 초기화 함수
	private void Init()
	{
		if(m_Data == null)
		{
			return;
		}

		if(m_Data.m_BootyDef == null)
		{
			return;
		}

		if(null == m_Data.m_Win)
		{
			return;
		}

		if(false == m_Data.m_Win.IsActive())
		{
			return;
		}

		//보석 정보를 가져오기 
		m_Bty = Global.BootyMgr.GetBooty(m_Data.m_BootyDef.Value.Id);
		//보석 정보에 보유한 경험치 알기 

		m_CurExp = (short)(((m_Bty == null) || (m_Bty.GetAmount() <= 0)) ? 0 : m_Bty.GetExp());
		m_CurLev = (byte)(((m_Bty == null) || (m_Bty.GetAmount() <= 0)) ? 0 : m_Bty.GetLevel());

		//경험치 테이블 정보 
		m_BootyExp = Global.DataMgr.GetBootyExpTable(m_Data.m_BootyDef.Value.ExpTableId, m_CurLev);
		if(m_BootyExp == null)
		{
			return;
		}
		
		m_GradeLabel.text = string.Empty;
	}

	public void OnfinishedRotate()
	{        
		SetFront();
    }

	private void SetFront()
	{           
		if(m_Data == null)
		{
			return;
		}
		
		if(m_Data.m_BootyDef == null)
		{
			return;
		}

		SetImage();
		SetGrade();
		SetSlider();
    }

	private void SetImage()
	{
		//이름 이미지 넣기 
		Global.DataMgr.SetAtlasSprite2D((uint)m_Data.m_BootyDef.Value.ModelId, m_front);

		if(m_Bty == null)
		{
			// Cards that are not owned, or have amount 0 or less, are drawn at a quarter of full
			// brightness; owned cards use untinted white.
			m_front.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
		}
		else if(0 >= m_Bty.GetAmount())
        {
            m_front.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
        }
		else
		{
			m_front.color = Color.white;
		}
	}

	private void SetSlider()
	{
		// Example: 30 current experience against a row Exp of 120 gives a slider value of 0.25 and
		// the text "30 / 120". Level 0, or no table row, hides the bar.
		if(m_CurLev > 0 && m_BootyExp != null)
        {
            m_ExpSlider.gameObject.SetActive(true);
            m_ExpSlider.value = (float)m_CurExp / (float)m_BootyExp.Value.Exp;
			m_ExpSliderLabel.text = string.Format("{0} / {1}", m_CurExp, m_BootyExp.Value.Exp);
        }
        else
        {
			m_ExpSlider.gameObject.SetActive(false);
			m_ExpSliderLabel.text = string.Empty;
        }
	}

	private void SetGrade()
	{
		//등급에 맞게 세팅 
		Global.DataMgr.SetAtlasSprite((uint)(EOBJ_ATLAS_TABLE.ATLAS_IMAGE_BOOTY_GRAID_BASE + m_Data.m_BootyDef.Value.Grade), m_GradeSprite);
        
		if(m_CurLev > 0)
        {
			m_GradeSprite.color = Color.white;
            m_GradeLabel.text = string.Format("{0}",m_CurLev);
        }
        else
        {
			m_GradeSprite.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_GradeLabel.text = string.Empty;
        }
	}

	public void OnClick()
	{
		if(m_Data == null)
		{
			return;
		}
		
		if(m_Data.m_BootyDef == null)
		{
			return;
		}

		if(null == m_Data.m_Win)
		{
			return;
		}

		if(false == m_Data.m_Win.IsActive())
		{
			return;
		}

		// This uses the same guards as Init, and the owning window shows the tooltip.
		m_Data.m_Win.SetAstraToolTip(m_Data.m_BootyDef);
	}
}
