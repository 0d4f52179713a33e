/*
 * Holds a server button's name, state and character labels plus its selection sprite; Init blanks
 * the three labels and hides the sprite.
 */
using UnityEngine;

public class CServerSelectBtn : MonoBehaviour {
    public UILabel      m_szServerName;
    public UILabel      m_szServerState;
    public UILabel      m_szServerChrName;
    public UISprite     m_ServerSelectSprite;
    public CServerSelectBtn()
    {

    }

    public void Init()
    {
        m_szServerName.text = string.Empty;
        m_szServerState.text = string.Empty;
        m_szServerChrName.text = string.Empty;
        m_ServerSelectSprite.gameObject.SetActive(false);
    }
}
