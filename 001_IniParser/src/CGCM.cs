/*
 * Registers the first CGCM to start as Global.GCM; any later instance returns from Start and does
 * nothing. The registered instance creates a GCMReceiver on a new GameObject and gives it
 * CallBackGCMToken, so a token the receiver gets is stored in m_GCMToken.
 */
using UnityEngine;

public class CGCM : MonoBehaviour
{
    public string GCMToken { get { return m_GCMToken; } }
    
    private string m_GCMToken = string.Empty;
    private GCMReceiver m_GCMReceiver = null;
    
    void Start( ) 
    {
        if( Global.GCM == null )
            Global.GCM = this;
        else
            return;
        
        if( m_GCMReceiver == null )
        {
            GameObject goGCMReceiver = new GameObject( "GCMReceiver" );
            m_GCMReceiver = goGCMReceiver.AddComponent<GCMReceiver>( );
            m_GCMReceiver.SetCallbackGCMToken( CallBackGCMToken );
        }
    }

    /// <summary>
    /// Stays empty until the receiver delivers a token.
    /// </summary>
    public void CallBackGCMToken(string token)
    {
        m_GCMToken = token;
    }
}
