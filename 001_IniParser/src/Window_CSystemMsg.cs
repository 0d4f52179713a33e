/*
 * Scrolls headline messages across a panel. AddMsgHeadLine clones the hidden template label under
 * HeadLineStartPos and queues it right behind the previous headline. It stretches the clone's
 * tween so the whole text exits, lengthening the duration to match. m_HeadLineTable keeps the live
 * headlines in order. RemoveList destroys one and hides the panel and window once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public struct SMessageData
{
	public string 			szMsg
							{
								get{ return szStr; }
								set{ szStr = value; }
							}
	
	
	private string	 		szStr;
	public float 			fStartTime;
	
	public GameObject		m_HeadLineObj;
}

public class CSystemMsgWindow : CWindow 
{
	public GameObject		m_TextPanel;
	public GameObject		m_HeadLineLabel;
	public GameObject		HeadLineStartPos;

	public UISprite			m_BackGround;
	
	public List<SMessageData>		m_HeadLineTable = new List<SMessageData>();
	
	protected override void InitWindow()
	{
		m_HeadLineLabel.gameObject.SetActive( false);
		m_TextPanel.SetActive( false);
		
		StopCoroutine( "Coroutine_PlayMsg");
	}
	
	public override void OnActive( bool bActive)
	{
		base.OnActive( bActive);
	}
	
	public void Clear()
	{
	}
	
	public void AddMsgHeadLine( string str)
	{
		if( IsActive() == false)
			SetActiveWindow( true);
		
		if( m_TextPanel.activeSelf == false)
			m_TextPanel.SetActive( true);

		SMessageData	MsgData = new SMessageData();
		MsgData.szMsg = str;
		MsgData.fStartTime = Time.time;
		
		// The hidden template is never shown itself; each message gets its own clone.
		GameObject	copy = m_HeadLineLabel;
		
		if( null != copy)
		{	
			copy = NGUITools.AddChild( HeadLineStartPos, copy);

			NGUITools.SetChildLayer( HeadLineStartPos.transform, HeadLineStartPos.layer);

			UILabel Label = copy.GetComponent<UILabel>();		
			TweenPosition Twen = copy.GetComponent<TweenPosition>();
			Label.text = str;
			
			MsgData.m_HeadLineObj = copy;
			copy.GetComponent<UILabel>().gameObject.SetActive(true);
			
			if(0 < m_HeadLineTable.Count )
			{
				UILabel PrevLabel = m_HeadLineTable[ m_HeadLineTable.Count-1].m_HeadLineObj.GetComponent<UILabel>();
				
				// Chains behind the previous headline while its right edge is not past the panel's
				// left edge: with background 400, previous x -100 and width 150, the edge is 50 ≥
				// -200, so the new one starts at 50+200 = 250.
				if( m_BackGround.width/2 >= -(PrevLabel.transform.localPosition.x + PrevLabel.width) )
					Twen.value = new Vector3( PrevLabel.transform.localPosition.x + PrevLabel.width + m_BackGround.width/2
											 ,PrevLabel.transform.localPosition.y
											 ,PrevLabel.transform.localPosition.z);
				
			}
			
			// The end point moves left by the label width so the text fully exits. The duration
			// grows by the share of extra distance: width 200, start 300 and to.x -300 give rate
			// 500/300 ≈ 1.67, turning 4 s into about 10.7 s.
			float to = Twen.to.x-Label.width;
			float rate = (Label.width+Twen.value.x) / System.Math.Abs( Twen.to.x);
			
			Twen.from.x = Twen.value.x;
			Twen.to.x = to;
			
			Twen.duration += (Twen.duration*rate);

		    Twen.ResetToBeginning();
			Twen.PlayForward();
			m_HeadLineTable.Add( MsgData);
			
		}
	}
	
	public void RemoveList( GameObject Obj)
	{
		for(int i = 0 ; i < m_HeadLineTable.Count ; i++)
		{
			if( m_HeadLineTable[i].m_HeadLineObj == Obj)
			{
				SMessageData Data = m_HeadLineTable[i];
				GameObject.Destroy( Data.m_HeadLineObj );
				
				m_HeadLineTable.Remove( Data);
				break;
			}
		}
		
		// Checked even when Obj was not found, so an empty list always hides the panel.
		if( 0 == m_HeadLineTable.Count)
		{
			m_TextPanel.gameObject.SetActive( false);
			SetActiveWindow( false);
		}
	}
}
