/// <summary>
/// Sends app lifecycle and first-time milestone events to an analytics plugin. Every public method
/// other than the constructor and Init returns early when IsRunOK is false. Start initialises the
/// plugin and registers mOnReceiveDeferredLink, and StartSession and EndSession open and close a
/// session. StageStart reports retention once, until Init sets the flag again. Buy turns a product
/// id into an event name taken from the cash product data.
/// </summary>
public class CIgawokrsManager
{
    /// <summary>
    /// Starts true and is set back to true by Init; StageStart clears it after its first report.
    /// </summary>
    bool m_bFirstLoginInGame = true;

    public  CIgawokrsManager()
    {
	}

    public void Init()
    {
        m_bFirstLoginInGame = true;
    }

    public void Start()
    {
        if (IsRunOK() == false)
            return;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setDeferredLinkListener();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.OnReceiveDeferredLink = mOnReceiveDeferredLink;
    }

    public void StartSession()
    {
        if (IsRunOK() == false)
            return;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
    }
    public void EndSession()
    {
        if (IsRunOK() == false)
            return;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
    }

    public void TryJoin()
    {
        if (IsRunOK() == false)
            return;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("try_join");
    }

    public void LoginComplete()
    {
        if (IsRunOK() == false)
            return;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("login_complete");
    }

    public void CharacterComplete()
    {
        if (IsRunOK() == false)
            return;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("character_complete");
    }

    public void StageStart()
    {
        if (IsRunOK() == false)
            return;

        if (m_bFirstLoginInGame)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("stage_start");
            m_bFirstLoginInGame = false;
        }
    }

    /// <summary>
    /// Sends nothing unless both the product and its event-name entry exist; the event name is the
    /// entry's AndroidName.
    /// </summary>
    public void Buy(ushort ProductId)
    {
        if (IsRunOK() == false)
            return;

        var product = Global.DataMgr.GetCashProduct(ProductId);

        if (product == null)
            return;

        var AdbrixName = Global.DataMgr.GetCashAdbrixName(ProductId);

        if (AdbrixName == null)
            return;

        string eventname = AdbrixName.Value.AndroidName;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.buy(eventname);
    }

    /// <summary>
    /// Only logs the received link.
    /// </summary>
    void mOnReceiveDeferredLink(string deeplink)
    {
        UnityEngine.Debug.Log(string.Format("mOnReceiveDeferredLink deeplink: {0}", deeplink));
    }

    /// <summary>
    /// Returns true for every store type except EPAYMENT_STORE_GOOGLE, so every plugin call is
    /// skipped for that store.
    /// </summary>
    bool IsRunOK()
    {
        if (Global.GameMgr.m_StoreType != EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE)
            return true;

        return false;
    }
}
