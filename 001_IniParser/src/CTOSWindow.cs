/*
 * Shows a terms screen whose label carries today's date and closes itself once both toggles are
 * on. Checking the left toggle starts a scale animation; unchecking it stops the coroutine and
 * hides the animation. Calls to OnAlramEnd alternate. The first sets m_bSTartTweenScale and,
 * through Co_WaitAlramEnd, plays the animation back after 0.5 seconds. The second hides it and
 * closes the window if both toggles are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CTOSWindow : CWindow 
{
	public UIToggle 				m_LeftToggle;
	public UIToggle					m_RightToggle;

	public TweenScale				m_TweenScale;

	bool m_bSTartTweenScale;

	public UILabel					m_Label;
	protected override void InitWindow()
	{
		m_bSTartTweenScale = false;

		m_Label.text = string.Format( Global.DataMgr.GetPatchText(201), System.DateTime.Now.ToString("yyyy-MM-dd") ); 
	}

	public void OnToggle()
	{
		if( m_LeftToggle.value)
		{	
			if( m_TweenScale.gameObject.activeSelf == false)
			{
				m_bSTartTweenScale = false;

				m_TweenScale.gameObject.SetActive( true);
				m_TweenScale.ResetToBeginning();
				m_TweenScale.PlayForward();
			}
		}
		else
		{
			if(  m_TweenScale.gameObject.activeSelf == true)
			{
				StopAllCoroutines();

				m_bSTartTweenScale = false;
				m_TweenScale.gameObject.SetActive( false);
			}
		}

		// Closes only after the animation has finished and been hidden, never mid-animation.
		if( m_LeftToggle.value && m_RightToggle.value && m_bSTartTweenScale)
		{
			if( m_TweenScale.gameObject.activeSelf == false)
			{
				StopAllCoroutines();
				
				Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.TOSWindow);
			}
		}

		
	}

	public void OnAlramEnd()
	{
		if( m_bSTartTweenScale)
		{
			m_TweenScale.gameObject.SetActive( false);

			if( m_LeftToggle.value && m_RightToggle.value)
			{
				Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.TOSWindow);
			}
		}
		else
		{
			m_bSTartTweenScale = true;
			StartCoroutine( "Co_WaitAlramEnd");
		}
	}

	IEnumerator Co_WaitAlramEnd()
	{
		yield return new WaitForSeconds( 0.5f);
		m_TweenScale.PlayReverse();
	}	
}
