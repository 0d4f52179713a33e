/*
 * Receives token and token-deletion calls by method name and forwards each to a callback set
 * earlier. With no callback set, it logs "callback == null" and the call goes no further.
 */
using UnityEngine;
using System;

public class GCMReceiver : MonoBehaviour
{
	string m_GcmToken;

	System.Action<string> m_CalllbackGCMToken = null;
	System.Action m_CallbackGCMDeleteToken = null;

	void Awake( )
	{
		// Outside the editor, this component is kept alive across scene loads.
		if( Application.isEditor ) return;

		DontDestroyOnLoad( this );
	}

	public void SetCallbackGCMToken( System.Action<string> GCMToken )
	{
		m_CalllbackGCMToken = GCMToken;
	}

	public void SetCallbackGCMDeleteToken( System.Action GCMDeleteToken )
	{
		m_CallbackGCMDeleteToken = GCMDeleteToken;
	}

	public void DeleteToken( )
	{
	}

	public void callBackGCMDeleteToken(string empty)
	{
		if( m_CallbackGCMDeleteToken != null )
		{
			m_CallbackGCMDeleteToken();
		}
		else
		{
			Debug.Log( "callback == null" );
		}
	}

	public void GCMToken( string GcmToken )
	{
		// The token is stored in m_GcmToken even when no callback is set.
		m_GcmToken = GcmToken;

		if( m_CalllbackGCMToken != null )
		{
			m_CalllbackGCMToken( m_GcmToken );
		}
		else
		{
			Debug.Log( "callback == null" );
		}
	}
}
