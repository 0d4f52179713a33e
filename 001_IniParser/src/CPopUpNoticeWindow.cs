/*
 * Shows short text notices that stack upward and vanish after about 2.5 seconds. AddPopUpNotice
 * creates a notice from the prefab, records its end time and retweens every notice to its slot. A
 * coroutine checks the list every 0.5 seconds, destroys expired notices and retweens the rest. The
 * shared flag m_bPopUpNoticeCheck keeps the coroutine running while notices exist; the coroutine
 * clears it once it finds the list empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CPopUpNoticeWindow : CWindow 
{	
	/// <summary>
	/// A struct, but Tween and BottomNotice are references, so changes made through a copied
	/// element reach the real components.
	/// </summary>
	public struct SPopUpNotice
	{
		public GameObject BottomNotice;
		public TweenPosition Tween;
		public float ShowEndTime;
	}

	public GameObject 	m_PopUpNotice;
	public GameObject   m_PopUpNoticePos;
	public GameObject   m_PopUpNotice_Prefab;

	private bool        m_bPopUpNoticeCheck = false;
	List<SPopUpNotice>  m_PopUpNoticeList = new List<SPopUpNotice>();
	//==============================================================================
	protected override void	InitWindow() 
	{
		
	}
	//==============================================================================
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if( !bActive )
		{
	
		}
		else
		{
			// Unity stops coroutines when the object is deactivated, so a pending sweep is
			// restarted here; stopping first keeps only one running.
			if(m_bPopUpNoticeCheck == true)
			{
				StopCoroutine("Coroutine_PopUpNotice");
				StartCoroutine("Coroutine_PopUpNotice");
			}
		}
	}
	//==============================================================================
	public bool SetPopUpNotice(string Text)
	{
		GameObject BottomNoticePrefab = m_PopUpNotice_Prefab;
		if(BottomNoticePrefab != null)
		{
			BottomNoticePrefab = NGUITools.AddChild(m_PopUpNoticePos, BottomNoticePrefab);
			NGUITools.SetChildLayer(m_PopUpNoticePos.transform, m_PopUpNoticePos.layer);
			BottomNoticePrefab.SetActive(true);
			
			UILabel Label = BottomNoticePrefab.GetComponentInChildren<UILabel>();
			if(Label != null)
			{
				Label.text = Text;
			}
			
			SPopUpNotice NoticeData;
			NoticeData.BottomNotice = BottomNoticePrefab;
			NoticeData.ShowEndTime = Time.time + 2.5f;
			NoticeData.Tween = BottomNoticePrefab.GetComponentInChildren<TweenPosition>();
			// These are placeholders; the reposition call below sets from and to again.
			NoticeData.Tween.from = Vector3.one;
			NoticeData.Tween.to = Vector3.one;
			
			m_PopUpNoticeList.Add(NoticeData);
			PopUpNoticeReposition();
			return true;
		}
		return false;
	}
	//==============================================================================
	public void AddPopUpNotice(string Text)
	{
		if(m_PopUpNotice.gameObject.activeSelf == false)
			m_PopUpNotice.gameObject.SetActive(true);
		
		if(SetPopUpNotice(Text) == false)
			return;

		if(m_bPopUpNoticeCheck == false)
		{
			m_bPopUpNoticeCheck = true;
			StopCoroutine("Coroutine_PopUpNotice");
			StartCoroutine("Coroutine_PopUpNotice");
		}
	}
	//==============================================================================
	private void PopUpNoticeReposition()
	{
		for(int i = 0; i < m_PopUpNoticeList.Count; ++i)
		{
			SPopUpNotice NoticeData = m_PopUpNoticeList[i];
			NoticeData.Tween.from = NoticeData.Tween.value;
			// Slots count down from the oldest: with three notices, indices 0, 1 and 2 move to y
			// 150, 100 and 50, so the newest sits lowest.
			NoticeData.Tween.to = new Vector3(0,(m_PopUpNoticeList.Count-i) * 50,0);
			NoticeData.Tween.ResetToBeginning();
			NoticeData.Tween.PlayForward();
		}
	}
	//==============================================================================
	private IEnumerator Coroutine_PopUpNotice()
	{
		WaitForSeconds Wait = new WaitForSeconds(0.5f);
		
		while(m_bPopUpNoticeCheck)
		{
			// The flag is cleared before the removal pass, so the loop ends on the tick after the
			// list is seen empty.
			if(m_PopUpNoticeList.Count == 0)
				m_bPopUpNoticeCheck = false;

			bool bReposition = false;
			// Walking backward lets RemoveAt run without skipping the element that shifts into the
			// removed index.
			for(int i = m_PopUpNoticeList.Count-1; i >= 0; i--)
			{
				SPopUpNotice BottomNotice = m_PopUpNoticeList[i];
				if(BottomNotice.ShowEndTime < Time.time)
				{
					Destroy(BottomNotice.BottomNotice);
					bReposition = true;
					m_PopUpNoticeList.RemoveAt(i);
				}					
			}
			if (bReposition == true)
				PopUpNoticeReposition();

			yield return Wait;
		}
	}
}
