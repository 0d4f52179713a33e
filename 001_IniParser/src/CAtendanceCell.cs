/*
 * Shows one day of an attendance reward track in a reused grid. UpdateData resets the row, then
 * sets, in order, the day number, the claimable mark, the received check, the background tint and
 * the reward icon. A row click claims the reward from the server when the day is claimable and the
 * attendance set has the auto-reward attribute. Any other row click, and any icon click, opens the
 * reward's tooltip instead.
 */
using UnityEngine;


public class CAtendanceCell : UIReuseScrollViewCell
{
    public GameObject m_RecvMark = null;    
    public UILabel m_AttendanceDayLabel = null;
	public UILabel m_AmountLabel = null;
	public UIButton m_Back = null;
	public UISprite m_InvenBack = null;
	public TweenScale m_CompleteTween = null;

	CIcon2D m_Icon2D = null;
	CAtendanceData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
		m_Data = CellData as CAtendanceData;
		if(m_Data == null)
		{
			return;
		}

		if(m_Data.m_AttendRwd == null)
		{
			return;
		}
		
		InitUIInfo();

        SetRecvMark();

		SetCompleteMark();

		SetBackGround();
		
		SetIcon();
    }

	private void InitUIInfo()
    {
		SetBtnColor(Color.white);
        m_AttendanceDayLabel.text = string.Empty;
		m_CompleteTween.gameObject.SetActive(false);
        m_RecvMark.SetActive(false);

        // The icon is created once on the inventory background and reused, with its count label
        // shrunk to font size 10 and the icon to 40x40.
        if(null == m_Icon2D)
        {
            var iconobj = Global.WindowMgr.CreateIcon2D(m_InvenBack.gameObject, this);
            m_Icon2D = iconobj.GetComponent<CIcon2D>();
            m_Icon2D.m_CountLabel.fontSize = 10;
            m_Icon2D.SetSize(40, 40);
        }
        // The day shown is (Attend % max) + 1. With a 7-day set, Attend 0 shows 1, Attend 6 shows
        // 7, and Attend 7 wraps back to 1.
        m_AttendanceDayLabel.text = string.Format("{0}",m_Data.m_AttendRwd.Value.Attend % Global.DataMgr.GetAttendRewardMax(m_Data.m_AttendRwd.Value.Id) + 1);
    }

    private void SetRecvMark()
    {
        if(Global.AttendanceMgr.IsRecv(m_Data.m_AttendRwd.Value.Id, m_Data.m_AttendRwd.Value.Attend) == true)
        {
            m_RecvMark.SetActive(true);
        }
        else
        {
            m_RecvMark.SetActive(false);
        }
    }

	private void SetCompleteMark()
    {
		if(Global.AttendanceMgr.IsRecved(m_Data.m_AttendRwd.Value.Id, m_Data.m_AttendRwd.Value.Attend) == true)
		{
			//완료표시
			m_CompleteTween.gameObject.SetActive(true);

			//마지막날만 빤짝거리고 나머지 날은 체크표시만.
			if(Global.AttendanceMgr.IsLastRecved(m_Data.m_AttendRwd.Value.Id, m_Data.m_AttendRwd.Value.Attend) == false)
			{
				//완료표시
				m_CompleteTween.value = m_CompleteTween.to;
			}
			else
			{
				// Only the latest received day replays the scale tween from its start. Earlier
				// received days are set straight to the tween's end value.
				m_CompleteTween.ResetToBeginning();
				m_CompleteTween.PlayForward();
			}					
		}
    }

	private void SetBackGround()
    {	
		if(m_Data.m_AttendRwd == null)
		{
			return;
		}

		// Every fifth day (Attend 4, 9, 14 and so on) is yellow whether or not it was claimed.
		// Otherwise, received days are gray and the rest are white.
		if(((m_Data.m_AttendRwd.Value.Attend + 1) % 5 == 0)) 
		{
			SetBtnColor(Color.yellow);			
		}
		else if(Global.AttendanceMgr.IsRecved(m_Data.m_AttendRwd.Value.Id, m_Data.m_AttendRwd.Value.Attend) == true)
	    {
			SetBtnColor(Color.gray);
	    }
        else
        {
			SetBtnColor(Color.white);
        }		
	}

	private void SetBtnColor(Color color)
    {
		// All four button states get the same color, so hovering or pressing never shows a
		// different tint.
		m_Back.defaultColor = color;
		m_Back.disabledColor = color;
		m_Back.hover = color;
		m_Back.pressed = color;
    }
	
	private void SetIcon()
    {
		// The reward type decides whether ItemId is read as a booty id, an item id or a point
		// type. Unknown types get the default sprite. A missing def leaves the icon and amount
		// from the previous binding.
		switch((EPROPERTY_TYPE)m_Data.m_AttendRwd.Value.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
				{
				    SBootyDEF? txtBooty = Global.DataMgr.GetBootyDef(m_Data.m_AttendRwd.Value.ItemId);
				    if (txtBooty.HasValue == true)
				    {
				        m_Icon2D.SetSprite(txtBooty.Value.IconId);
				        m_AmountLabel.text = string.Format("{0}",m_Data.m_AttendRwd.Value.Amount);
				    }
				    break;
				}
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
				{
					SItemDEF? Item = Global.DataMgr.GetItemDef(m_Data.m_AttendRwd.Value.ItemId);
				    if (Item.HasValue == true)
				    {
				        m_Icon2D.SetSprite(Item.Value.IconId);
				        m_AmountLabel.text = string.Format("{0}",m_Data.m_AttendRwd.Value.Amount);
				    }
				    break;
				}
			case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
				{
					SPointDEF? Point = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_AttendRwd.Value.ItemId);
				    if (Point.HasValue == true)
				    {
						m_Icon2D.SetSprite(Point.Value.IconId);
						m_AmountLabel.text = string.Format("{0}",m_Data.m_AttendRwd.Value.Amount);
				    }
				    break;
				}
			default:
				{
					m_Icon2D.SetDefaultSprite();
				}
				break;
        }
	}

	public void OnCellClick()
    {
		if(m_Data.m_AttendRwd == null)
		{
			return;
		}
		
		SAttendDef? sAttendDef = Global.DataMgr.GetAttendDef(m_Data.m_AttendRwd.Value.Id);
		if(sAttendDef == null)
		{
			return;
		}
		
		//클릭했을때 보상 받기 가능하다면 보상을 받아야함.
		if(Global.AttendanceMgr.IsRecv(m_Data.m_AttendRwd.Value.Id, m_Data.m_AttendRwd.Value.Attend) == true &&
			sAttendDef != null && sAttendDef.Value.Attrib == (uint)EATTEND_ATTRIB.EATTEND_ATTRIB_AUTOREWARD)
		{
			// The waiting window is shown before the claim request is sent.
			Global.WindowMgr.WaitingWindow.Play(true);
			Global.NetworkMgr.ReqAttendReward(m_Data.m_AttendRwd.Value.Id);
		}
		//보상 수령하지 못하는 경우 해당 보상 정보 출력.
        else
        {
			// This branch covers days that are not yet claimable, days already claimed, and sets
			// without the auto-reward attribute.
			OnRewardClick();
        }
    }

    public void OnIconClick(CBaseIcon Icon)
    {
		if(m_Data.m_AttendRwd == null)
		{
			return;
		}

		OnRewardClick();
    }

	public void OnRewardClick()
	{
			
		switch((EPROPERTY_TYPE)m_Data.m_AttendRwd.Value.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
				{
				  	SBootyDEF? sBootyDef = Global.DataMgr.GetBootyDef(m_Data.m_AttendRwd.Value.ItemId);
					if (sBootyDef.HasValue == true)
					{
						Global.BootyMgr.ShowToolTip(sBootyDef);
					}
					break;
				}
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
				{
					SItemDEF? sItemDef = Global.DataMgr.GetItemDef(m_Data.m_AttendRwd.Value.ItemId);
					if (sItemDef.HasValue == true)
					{
						Global.ItemMgr.ShowSimpleToolTip(sItemDef);
					}
					break;
				}
			case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
				{
					// Point rewards open the currency tooltip with the reward amount. Types not
					// listed here do nothing.
					CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_Data.m_AttendRwd.Value.ItemId, m_Data.m_AttendRwd.Value.Amount);
					break;
				}
        }
	}
}
