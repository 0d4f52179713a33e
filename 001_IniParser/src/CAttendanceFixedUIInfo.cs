/*
 * Draws one day cell of an attendance reward board from an SAttendReward row and handles clicks on
 * it. Init stores the row and, when it is not null, resets the cell, then sets the receivable
 * mark, the completed mark, the title background, the reward icon and the VIP bonus in turn. All
 * of these query Global.AttendanceMgr and Global.DataMgr. A click either sends a reward request
 * for a receivable day or opens a tooltip for the reward.
 */
using UnityEngine;

public class CAttendanceFixedUIInfo : MonoBehaviour
{
	#region --- Public 

	public TweenColor	m_RecvMark;
	public UILabel		m_AttendanceDayLabel;
	public UILabel		m_AmountLabel;
	public GameObject	m_InvenBack;
	public UISprite		m_AttendTitleBack;
	public TweenScale	m_CompleteTween;
	public UISprite		m_CompleteSprite;
	public UISprite		m_VipMark;
	public UILabel		m_VipBonus;

	CIcon2D				m_Icon2D;
	SAttendReward?		m_AttendReward;

    /// <summary>
    /// Returns 0 when no row has been set.
    /// </summary>
    public ushort Attend       { get { return (null == m_AttendReward) ? (ushort)0 : m_AttendReward.Value.Attend; } }

	#endregion

	public void Init(SAttendReward? AttendRwdData)
	{
		m_AttendReward = AttendRwdData;
		
		#region --- Attend && Recv Banner

		UpdateWeekAttendInfo();
		
		#endregion
	}

	#region ===== Attendance

	void UpdateWeekAttendInfo()
	{
		// A null row leaves the cell as a previous Init drew it.
		if( m_AttendReward == null )
			return;
		
		// Must run first: it hides the marks that the later setters only switch on, and it creates
		// m_Icon2D, which SetCompleteMark and SetIcon use.
		InitUIInfo();
		SetRecvMark();		
		SetCompleteMark();
		SetAttendTitleBack();
		SetIcon();
		SetVip();
	}

	void InitUIInfo()
	{
		m_AttendanceDayLabel.text = string.Empty;		
		m_CompleteTween.gameObject.SetActive(false);
		m_RecvMark.gameObject.SetActive( false );

		// The icon is created once per cell and reused on later Init calls.
		if( null == m_Icon2D )
		{
			m_Icon2D = Global.WindowMgr.CreateIcon2D(m_InvenBack, this).GetComponent<CIcon2D>();
			m_Icon2D.m_CountLabel.fontSize = 10;
			m_Icon2D.SetSize(70, 70);
		}

		// Day number is Attend modulo the reward maximum, plus one: Attend 8 with a maximum of 7
		// shows 2, and Attend 6 shows 7.
		m_AttendanceDayLabel.text = string.Format("{0}", (m_AttendReward.Value.Attend%Global.DataMgr.GetAttendRewardMax( m_AttendReward.Value.Id )+1));
	}

	void SetRecvMark()
	{
		if( Global.AttendanceMgr.IsRecv( m_AttendReward.Value.Id, m_AttendReward.Value.Attend ) == true )
		{
			m_RecvMark.gameObject.SetActive( true );
			// Restarted from the beginning on every refresh.
			m_RecvMark.ResetToBeginning();
			m_RecvMark.PlayForward();
		}
		else
		{
			m_RecvMark.gameObject.SetActive( false );
		}		
	}

	void SetAttendTitleBack()
	{
		if(Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend) )
		{
			Global.DataMgr.SetAtlasSprite(181, m_AttendTitleBack);
		}
		else
		{
			Global.DataMgr.SetAtlasSprite(180, m_AttendTitleBack);
		}
	}

	void SetCompleteMark()
	{
		// Days not yet received are left with the complete tween object hidden by InitUIInfo.
		if(Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
		{
			if( m_CompleteSprite.gameObject.activeSelf == false)
			{
				m_CompleteSprite.gameObject.SetActive(true);
			}

			// The animation plays only while the new-receipt flag is set and this is the last
			// received day; every other received day takes the dimmed branch.
			if(Global.AttendanceMgr.IsNewAttendRecvforDirect(m_AttendReward.Value.Id) && Global.AttendanceMgr.IsLastRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
			{
				PlayCompleteMark();
			}
			else
			{
				NonePlayCompleteMark();
			}
		}
	}

	/// <summary>
	/// Full-colour animated mark with the icon button enabled; clearing the flag at the end means
	/// later refreshes show the dimmed mark instead.
	/// </summary>
	public void PlayCompleteMark()
	{
		if(m_CompleteTween.enabled == false)
		{
			m_CompleteTween.enabled = true;
		}
		m_CompleteSprite.color = Color.white;
		m_CompleteTween.ResetToBeginning();
		m_CompleteTween.PlayForward();

		m_Icon2D.m_Button.isEnabled = true;
		Global.AttendanceMgr.SetNewAttendRecvforDirect(m_AttendReward.Value.Id, false);
	}

	/// <summary>
	/// Static dimmed mark: the tween is stopped, the sprite is set to 25% grey, and the icon button
	/// is disabled.
	/// </summary>
	void NonePlayCompleteMark()
	{
		if(m_CompleteTween.enabled == false)
		{
			m_CompleteTween.enabled = false;
		}

		m_Icon2D.m_Button.isEnabled = false;
		m_CompleteTween.gameObject.SetActive(true);
		m_CompleteSprite.color = new Color(0.25f, 0.25f, 0.25f, 1f);
		m_CompleteTween.enabled = false;
		m_Icon2D.m_Button.isEnabled = false;
	}
	#endregion

	#region ===== Icon & Tooltip

	void SetIcon()
	{
		// {0:n0} adds group separators, so 12345 becomes 12,345 in a culture that uses commas;
		// interface text 217 then wraps that string.
		string amount = string.Format("{0:n0}", m_AttendReward.Value.Amount);
		amount = string.Format(Global.DataMgr.GetInterFaceText(217), amount);

		// Unknown types get the default sprite, and the amount label is left unwritten for them
		// and whenever a definition lookup fails.
		switch((EPROPERTY_TYPE)m_AttendReward.Value.Type)
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_AttendReward.Value.ItemId);
			if(BootyDef != null)
			{
				m_Icon2D.SetSprite(BootyDef.Value.IconId);
				m_AmountLabel.text = amount;
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
			SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
			if(ItemDef != null)
			{
				m_Icon2D.SetSprite(ItemDef.Value.IconId);
				m_AmountLabel.text = amount;
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
			SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_AttendReward.Value.ItemId);
			if(PointDef != null)
			{
				m_Icon2D.SetSprite(PointDef.Value.IconId);
				m_AmountLabel.text = amount;
			}		
			break;
		default:
			m_Icon2D.SetDefaultSprite();
			break;
		}
	}

	void SetVip()
	{
		// Hidden first; it is shown only when TicketBonus is nonzero and the grade is RED or
		// YELLOW, and the same template 217 formats the bonus.
		m_VipMark.gameObject.SetActive(false);
		
		if( m_AttendReward.Value.TicketBonus != 0 )
		{
			switch((EVIP_TYPE)m_AttendReward.Value.TicketGrade)
			{
			case EVIP_TYPE.NONE:
				m_VipMark.gameObject.SetActive(false);
				break;
			case EVIP_TYPE.RED:
				m_VipMark.gameObject.SetActive(true);
				Global.DataMgr.SetAtlasSprite(2000, m_VipMark);
				m_VipBonus.text = string.Format(Global.DataMgr.GetInterFaceText(217),m_AttendReward.Value.TicketBonus);
				break;
			case EVIP_TYPE.YELLOW:
				m_VipMark.gameObject.SetActive(true);
				Global.DataMgr.SetAtlasSprite(2001, m_VipMark);
				m_VipBonus.text = string.Format(Global.DataMgr.GetInterFaceText(217),m_AttendReward.Value.TicketBonus);
				break;
			}
		}
	}

	public void OnClick()
	{
		if (null == m_AttendReward) 			return; 
		SAttendDef? AttendDef = Global.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
		if (AttendDef == null) 					return; 

		// A receivable day shows the waiting window and sends the reward request; any other day
		// only opens the reward tooltip.
		if(Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) 
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);
		}
		else
		{
			OnRewardClick();
		}
	}

	public void OnIconClick(CBaseIcon Icon)
	{
		if (null == m_AttendReward) 			return; 
		SAttendDef? AttendDef = Global.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
		if (AttendDef == null) 					return; 

		if(Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) 
		{
			// Attrib 0 sends the request; any other value opens the tooltip even for a receivable
			// day.
			if(AttendDef.Value.Attrib == 0)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true);
				Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);
			}
			else
			{
				OnRewardClick();
			}
		}
		else
		{
			OnRewardClick();
		}
	}

	/// <summary>
	/// Expects m_AttendReward to be set, which both click handlers check first; types other than
	/// the three handled cases do nothing.
	/// </summary>
	public void OnRewardClick()
	{
		switch((EPROPERTY_TYPE)m_AttendReward.Value.Type)
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_AttendReward.Value.ItemId);
			if(BootyDef != null)
			{
				Global.BootyMgr.ShowToolTip(BootyDef);
			}
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
			SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
			if(ItemDef != null)
			{
				Global.ItemMgr.ShowSimpleToolTip(ItemDef);
			}		
			break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
			CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_AttendReward.Value.ItemId, m_AttendReward.Value.Amount);
			break;
		}
	}	
	#endregion
}
