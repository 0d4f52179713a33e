/*
 * Fills the UILabel on the same GameObject with interface text looked up by a numeric ID, either
 * at Start or whenever SetInterFaceText is called.
 */
using UnityEngine;


public class CLabelControl : MonoBehaviour
{
	public double m_InterfaceTextID;
	UILabel m_Label = null;
	
	[System.Reflection.Obfuscation(Exclude = true)]
	void Start()
	{
		m_Label = gameObject.GetComponent<UILabel>();
		
		if (m_Label != null)
		{
			m_Label.text = Global.DataMgr.GetInterFaceText((uint)m_InterfaceTextID);
			
			// 只有固定文字才销毁 , 动态文字不销毁
			if(m_InterfaceTextID != 0)
			{				
				Destroy(GetComponent<CLabelControl>());
			}
		}
		else
		{
			Debug.LogError("m_Label == null");
		}
	}
	
	public void SetInterFaceText(uint InterfaceTextID)
	{
		m_InterfaceTextID = InterfaceTextID;
		
		// set 时 , 可能还没有加载到这个组件 ; 2015.3.6
		if(m_Label == null)
		{
			m_Label = gameObject.GetComponent<UILabel>();
		}
		
		// An ID of 0 leaves the current text as it is.
		if (m_Label != null && m_InterfaceTextID != 0)
		{
			m_Label.text = Global.DataMgr.GetInterFaceText((uint)m_InterfaceTextID);
		}
	}
	
}
