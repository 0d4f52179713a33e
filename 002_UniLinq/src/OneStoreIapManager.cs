/*
 * Sets up a Java billing plugin object and sends purchase requests to it, returning the purchase
 * JSON through a one-shot callback. RequestlAPInit stores the locale, store type, index and key
 * that GetAppID reuses, then creates the plugin around the current activity and initialises it.
 * RequestlAPBuy depends on that object.
 */
using System;
using UnityEngine;

public class OneStoreIapManager : MonoBehaviour
{
    private int m_idx;
    private ELOCALE m_loacle;
    private EPAYMENT_STORE m_storeType;
    private string m_key;

	AndroidJavaObject m_OneActivity;

	void Awake()
	{
		DontDestroyOnLoad (this);
	}

	/// <summary>
	/// Reads m_loacle and m_storeType rather than parameters, so the result depends on the values
	/// stored by RequestlAPInit. An idx outside 0 to 4 yields null.
	/// </summary>
	public string GetAppID(int idx, string key)
	{
		switch (idx)
		{
			case 0: return Raptor.D(SRAV.g1(m_loacle, m_storeType), true, key);
			case 1: return Raptor.D(SRAV.g2(m_loacle, m_storeType), true, key);
			case 2: return Raptor.D(SRAV.g3(m_loacle, m_storeType), true, key);
			case 3: return Raptor.D(SRAV.g4(m_loacle, m_storeType), true, key);
			case 4: return Raptor.D(SRAV.g5(m_loacle, m_storeType), true, key);
		}

		return null;
	}

	readonly string NAME_CLASS = "com.unity3d.player.UnityPlayer";
	readonly string IAP_CLASS = "com.skplanet.iap.unity.IapManager";
	public void RequestlAPInit(ELOCALE loacle, EPAYMENT_STORE storeType, int idx, string key)
	{
        m_idx       = idx;
        m_loacle    = loacle;
        m_storeType = storeType;
        m_key       = key;

        // Fixed at false, so the warning block never runs and InitPlugin always receives false.
        bool IsDebugMode = false;
		if (IsDebugMode)
		{
			Debug.LogWarning ("-------------------------------------------------------------");
			Debug.LogWarning ("One Store : DebugMode == TRUE.... CHECK CHECK CHECK CHECK");
			Debug.LogWarning ("-------------------------------------------------------------");
		}

		using(AndroidJavaClass jc = new AndroidJavaClass(NAME_CLASS)) 
		{
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
                // GetAppID runs here after the four fields are assigned above, which is why those
                // assignments must come first.
                m_OneActivity = new AndroidJavaObject (IAP_CLASS, jo, GetAppID(m_idx, m_key));
				if (m_OneActivity != null)
				{
					if (m_OneActivity.Call<bool>("InitPlugin", IsDebugMode) == false)
					{
						Debug.LogWarning ("oneActivity Init Fail");
                        return;
					}
				}
				else
				{
					Debug.LogWarning ("oneActivity == null");
				}
			}
		}
	}

	private Action<string> m_Callback;
	public void RequestlAPBuy(string purchaseId, string payload, Action<string> callback )
	{
        if(Application.isEditor == true) return;
        if(m_Callback != null)
        {
            Debug.LogWarning("RequestlAPBuy check system");
        }

		m_Callback = callback;
		if(m_Callback == null)
		{
			Debug.LogWarning("RequestlAPBuy m_Callback == null");
            return;
		}

		if (m_OneActivity != null)
		{
            // The app id is recomputed from the stored fields on each purchase. If init never
            // created m_OneActivity, no request is sent but the callback stays stored.
            m_OneActivity.Call("PaymentRequest", GetAppID(m_idx, m_key), purchaseId, string.Empty, payload);
		}
	}

	public void PurchaseComplete(string json)
	{
        if(Application.isEditor == true) return;
        if(m_Callback != null)
        {
			Action<string> callback = m_Callback;
			m_Callback = null;

			callback(json);
		}
	}
}
