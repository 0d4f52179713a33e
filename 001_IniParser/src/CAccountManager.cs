/*
 * Keeps the signed-in account's profile: it creates or destroys a GoogleOAuth GameObject depending
 * on the saved account type, and fills e-mail and name from a Google login JSON reply. It also
 * builds the profile and push-registration structs sent to the server. IsChangeData and
 * SaveUserInfo share one MD5 fingerprint of the profile, stored in PlayerPrefs. GoogleParser must
 * succeed before either of them gives a meaningful result.
 */
using UnityEngine;

using System.Security.Cryptography;
using System.Text;

using SimpleJSON;

public class CAccountManager
{
    //--- Google OAuth
    private GoogleOAuth m_GoogleOAuth;
    //--------------------------------------------------------------
    private string m_EMail;
    private byte m_Gender;
    private string m_Name;
    private byte m_Age;

    //--------------------------------------------------------------
    static readonly string Key = "UserInfo";

    public static void ClearUserInfo()
    {
        // An empty value makes the next IsChangeData return true, so the profile counts as new.
        PlayerPrefs.SetString(Key, string.Empty);
    }
    //--------------------------------------------------------------
    public void Init()
    {
        //--------------------------------------------------------------
        EACCOUNT_TYPE AccountType = Global.GameMgr.m_Option.AccountType;
        // A new player (None) gets the Google account object, the Login button's default.
        switch (AccountType)
        {
            case EACCOUNT_TYPE.All:
                CreateAll();
                break;
            case EACCOUNT_TYPE.None:
            case EACCOUNT_TYPE.Google:
                CreateGoogle();
                break;
            case EACCOUNT_TYPE.Facebook:
                Debug.LogError("AM Unsupport");
                break;
            default:
                Debug.LogError("Out of Range AccountType");
                break;
        }
    }
    private void CreateAll()
    {
        CreateGoogle();
    }
    /// <summary>
    /// Unlike Init, only Google creates anything here. All does nothing, and None falls to default
    /// and logs an error.
    /// </summary>
    public void Create(EACCOUNT_TYPE type)
    {
        switch (type)
        {
            case EACCOUNT_TYPE.All:
                break;
            case EACCOUNT_TYPE.Google:
                CreateGoogle();
                break;
            case EACCOUNT_TYPE.Facebook:
                Debug.LogError("AM Unsupport");
                break;
            default:
                Debug.LogError("Out of Range");
                break;
        }
    }
    //--------------------------------------------------------------
    public void DestoryAll()
    {
        DestoryGoogle();        
    }
    //--------------------------------------------------------------
    void CreateGoogle()
    {
        // Keeps at most one GoogleOAuth per manager; a repeat call does nothing until
        // DestoryGoogle clears the field.
        if (null != m_GoogleOAuth)
            return;

        GameObject Obj = new GameObject("GoogleOAuth");

        if (null != Obj)
        {
            Obj.name = "GoogleOAuth";
            m_GoogleOAuth = Obj.AddComponent<GoogleOAuth>();
        }
        else
        {
            Debug.LogError("GoogleOAuth==null");
        }
    }
    public GoogleOAuth Google
    {
        get { return m_GoogleOAuth; }
    }
    public bool GoogleParser(string JsonData)
    {
        JSONNode Node = JSON.Parse(JsonData);

        // A non-zero resultcode returns before any field is written, so the earlier profile values
        // are kept.
        int ErrorCode = Node["resultcode"].AsInt;
        if (0 != ErrorCode)
        {
            string msg = string.Format("Error... Google Login ErrorCode:{0}", ErrorCode);

            Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.OK, null, null);
            return false;
        }

        m_EMail = (string)Node["email"];
        GlobalValue.EMail = m_EMail;
        m_Name = (string)Node["name"];
        GlobalValue.AccountID = (string)Node["id"];
        // The reply carries no gender or age, so both become 0 and the hash changes only with
        // e-mail and name.
        m_Gender = 0;
        m_Age = 0;
        return true;
    }
    void DestoryGoogle()
    {
        if(null != m_GoogleOAuth)
        {
            GameObject.Destroy(m_GoogleOAuth.gameObject);
            m_GoogleOAuth = null;
        }
    }
    public bool IsChangeData
    {
        get
        {
            // Without a successful GoogleParser there is nothing to compare, so this reports no
            // change.
            if (string.IsNullOrEmpty(m_EMail) ||
                string.IsNullOrEmpty(m_Name))
            {
                Debug.LogWarning("First NaverParser");
                return false;
            }

            string OldInfo = PlayerPrefs.GetString(Key, string.Empty);
            if (string.IsNullOrEmpty(OldInfo))
                return true;

            // Fields are joined with spaces in the same order as in SaveUserInfo. For example,
            // e-mail "e", gender 0, name "n" and age 0 give "e 0 n 0". Any difference in format
            // between the two would make every check report a change.
            string NewInfo = GetUserInfo(string.Format("{0} {1} {2} {3}", 
                m_EMail, m_Gender, m_Name, m_Age));

            if (OldInfo == NewInfo)
                return false;

            return true;
        }
    }
    public void SaveUserInfo(bool Save)
    {
        string NewInfo = GetUserInfo(string.Format("{0} {1} {2} {3}", 
            m_EMail, m_Gender, m_Name, m_Age));

        PlayerPrefs.SetString(Key, NewInfo);

        // Save=true writes PlayerPrefs to disk at once; otherwise Unity writes it later.
        if (Save)
            PlayerPrefs.Save();
    }
    public PacketDataDef.USER_PROFILE ServerUserProfile
    {
        get
        {
            PacketDataDef.USER_PROFILE Info;
            Info.szName = m_Name;
            Info.Gender = m_Gender;
            Info.Age = m_Age;
            Info.szEMail = m_EMail;

            return Info;
        }
    }

    public PacketDataDef.USER_PUSHINFO ServerUserPush
    {
        get
        {
            PacketDataDef.USER_PUSHINFO Info;
            Info.szRegId = string.Empty;

            // The id is sent only when a GCM object exists and the option reports that the token
            // differs from the stored one; otherwise szRegId stays empty.
            if (null != Global.GCM && Global.GameMgr.m_Option.IsChangeGCMData(Global.GCM.GCMToken))
            {
                byte[] barrRegistrationId = Encoding.ASCII.GetBytes(Global.GCM.GCMToken);
                if (barrRegistrationId.Length > 0)
                {
                    // The ASCII round trip keeps plain ASCII tokens as they are; any other
                    // character comes back as '?'.
                    Info.szRegId = Encoding.ASCII.GetString(barrRegistrationId);
                }
            }

            return Info;
        }
    }
    //--------------------------------------------------------------
    string GetUserInfo(string text)
    {
        // MD5 gives 16 bytes, each written as two lowercase hex digits, so the result is always 32
        // characters.
        using (MD5 Md5 = MD5.Create())
        {
            byte[] hash = Md5.ComputeHash(Encoding.Default.GetBytes(text));
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }      
};
