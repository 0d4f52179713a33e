/*
 * Forwards sign-in, sign-out, account change and access revocation requests to Java methods on the
 * cached Android activity. Each string reply goes to the callback stored with the request. One
 * m_Callback field serves all four flows, so a later request overwrites a pending one.
 */
using UnityEngine;

public class GoogleOAuth : MonoBehaviour
{
    AndroidJavaObject unityActivity;
    AndroidJavaClass javaClass;

    void Awake()
    {
        if (Application.isEditor == true)
            return;

        // The using block disposes only the UnityPlayer class wrapper; the activity object fetched
        // from it stays in unityActivity for later calls.
        using (javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"); 
        }
        
        if(unityActivity == null)
        {
            Debug.Log("GoogleOAuth unityActivity == null");
            return;
        }
    }

    System.Action<string> m_Callback;

	public void RequestGoogleSignInInit(System.Action<string> callback)
    {
        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }
        unityActivity.Call("GoogleSignInInit");
    }
	public void CallbackGoogleSignIn(string jsondata)
    {
        if(m_Callback != null)
        {
            // The slot is cleared after the callback returns, so any callback stored while it runs
            // is cleared too.
            m_Callback(jsondata);
            m_Callback = null;
        }
    }
	

	public void RequestLogOut(System.Action<string> callback)
    {
        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }
        unityActivity.Call("GoogleSignOut");
    }
    public void RequestChangeAccount(System.Action<string> callback)
    {
        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }
        unityActivity.Call("GoogleChangeAccount");
    }

	public void CallbackGoogleSignOut(string text)
    {
        if(m_Callback != null)
        {
            m_Callback(text);
            m_Callback = null;
        }
    }

    public void RequestGoogleRevokeAccess(System.Action<string> callback)
    {
        // Revoke is the only request that clears a pending callback with an error log before
        // replacing it; the others overwrite it without a message.
        if(m_Callback != null)
        {
            Debug.LogError("err");
            m_Callback = null;
        }
        m_Callback = callback;
        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }
        unityActivity.Call("GoogleRevokeAccess");
    }
    public void CallbackGoogleRevokeAccess(string text)
    {
        if (m_Callback != null)
        {
            m_Callback(text);
            m_Callback = null;
        }
    }
}
