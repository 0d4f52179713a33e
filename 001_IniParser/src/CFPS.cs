/*
 * Shows a smoothed frames-per-second value in an NGUI label each frame, and lets callers hide or
 * show the FPS panel, which also stops or restarts that per-frame update.
 */
using System.Text;
using System.Reflection;
using UnityEngine;

public class CFPS : MonoBehaviour
{
    public GameObject m_FpsUI;

    public UILabel m_LabelFPS;
    
	float deltaTime = 0.0f;
    float fps = 0.0f;
    private StringBuilder SB = new StringBuilder( );

    [Obfuscation( Exclude = true )]
    void Update()
    {
        if( m_LabelFPS != null )
        {
            //移動平均を使用する場合.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

			fps = 1.0f / deltaTime;

            SB.Clear( );
            SB.AppendFormat("{0:0.}", fps);
            m_LabelFPS.text = SB.ToString( );
        }
    }

    public void HideFps()
    {
        // Setting enabled to false stops Unity from calling Update, so the label stops changing
        // while the panel is hidden.
        enabled = false;
        if( m_FpsUI && m_FpsUI.gameObject.activeSelf == true )
            m_FpsUI.gameObject.SetActive( false );
    }

    public void ShowFps()
    {
        enabled = true;
        if( m_FpsUI && m_FpsUI.gameObject.activeSelf == false )
            m_FpsUI.gameObject.SetActive( true );
    }
}
