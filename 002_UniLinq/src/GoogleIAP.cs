/*
 * Bridges Unity code to in-app purchase calls on the Android activity. Each Request method calls a
 * Java method by name on UnityPlayer.currentActivity, and each Callback method hands the returned
 * string to the stored callback. All four flows share the one m_Callback slot, so only one request
 * can be pending at a time. Starting another request replaces the stored callback after a warning,
 * and whichever Callback method runs first consumes it. SPurchase unpacks a purchase JSON string
 * into read-only fields.
 */
using System;
using SimpleJSON;
using UnityEngine;

public struct SPurchase
{
    /// <summary>
    /// Reads each field from the parsed object by a fixed key: Response as an integer via AsInt,
    /// and the others as strings via Value.
    /// </summary>
    public SPurchase(string json)
    {
        JSONNode node = JSON.Parse(json);
        m_Response = node["Response"].AsInt;
        m_Sku      = node["Sku"].Value;
        m_Payload  = node["Payload"].Value;
        m_OrderId  = node["OrderId"].Value;
        m_Token    = node["Token"].Value;
    }

    private int    m_Response;
    private string m_Sku;
    private string m_Payload;
    private string m_OrderId;
    private string m_Token;

    public int    Response { get { return m_Response; } }
    public string Sku      { get { return m_Sku;      } }
    public string Payload  { get { return m_Payload;  } }
    public string OrderId  { get { return m_OrderId;  } }
    public string Token    { get { return m_Token;    } }
}

public class GoogleIAP : MonoBehaviour
{
    private Action<string> m_Callback;

	void Awake()
    {
        // Keeps this component alive across scene loads so the stored callback survives scene
        // changes.
        DontDestroyOnLoad(this);
        if(Application.isEditor == true)
        {
            return;
        }
        // Looks up currentActivity only to warn when it is missing. Nothing is cached, so every
        // request fetches it again.
        using(AndroidJavaClass jc = new AndroidJavaClass(NAME_CLASS))
        {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                if(jo == null)
                {
                    Debug.LogWarning("unityActivity == null");
                }
            }
        }
    }

    readonly string NAME_CLASS = "com.unity3d.player.UnityPlayer";

    public void RequestlAPInit(ELOCALE loacle, EPAYMENT_STORE storeType, int idx, string key, Action<string> callback)
    {
        if(m_Callback != null)
        {
            Debug.LogError("RequestlAPInit check system");
        }

        // A null callback leaves m_Callback null and returns before any Java call, so no init
        // request is sent.
        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogWarning("RequestlAPInit m_Callback == null");
            return;
        }
        using(AndroidJavaClass jc = new AndroidJavaClass(NAME_CLASS))
        {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // idx chooses which of SRAV.g1 to g5 is passed to Raptor.D together with key. An
                // idx outside 0 to 4 matches no case, so IAPInit is not called while m_Callback
                // stays set.
                switch(idx)
                {
                    case 0: jo.Call("IAPInit", Raptor.D(SRAV.g1(loacle, storeType), true, key)); break;
                    case 1: jo.Call("IAPInit", Raptor.D(SRAV.g2(loacle, storeType), true, key)); break;
                    case 2: jo.Call("IAPInit", Raptor.D(SRAV.g3(loacle, storeType), true, key)); break;
                    case 3: jo.Call("IAPInit", Raptor.D(SRAV.g4(loacle, storeType), true, key)); break;
                    case 4: jo.Call("IAPInit", Raptor.D(SRAV.g5(loacle, storeType), true, key)); break;
                }
            }
        }
    }
    public void CallbackIAPInit(string text)
    {
        if(m_Callback != null)
        {
            // The callback is copied and the slot cleared before the call. This lets a callback
            // that starts the next request store its own callback without having it wiped
            // afterwards.
            Action<string> callback = m_Callback;
            m_Callback = null;

            callback(text);
        }
    }
    
    public void RequestlAPBuy(string sku, string payload, Action<string> callback)
    {
        // In the editor this returns before touching m_Callback, so the callback passed in is
        // never invoked.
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

        using(AndroidJavaClass jc = new AndroidJavaClass(NAME_CLASS))
        {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("IAPBuy", sku, payload);
            }
        }
    }
    
    public void CallbackIAPBuy(string json)
    {
        // Editor runs ignore the reply and leave m_Callback in place.
        if(Application.isEditor == true) return;

        if(m_Callback != null)
        {
            Action<string> callback = m_Callback;
            m_Callback = null;

            callback(json);
        }
    }
    
    /// <summary>
    /// Unlike buy and restore, consume has no editor guard, so with a non-null callback it reaches
    /// the Java call in the editor too.
    /// </summary>
    public void RequestlAPConsume(Action<string> callback)
    {
        if(m_Callback != null)
        {
            Debug.LogWarning("RequestlAPRestore check system");
        }
        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogWarning("RequestlAPRestore m_Callback == null");
            return;
        }
        using(AndroidJavaClass jc = new AndroidJavaClass(NAME_CLASS))
        {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("IAPConsume");
            }
        }
    }
    
    public void CallbackIAPConsume(string json)
    {
        if(m_Callback != null)
        {
            Action<string> callback = m_Callback;
            m_Callback = null;

            callback(json);
        }
    }
    
    public void RequestlAPRestore(Action<string> callback)
    {
        if(Application.isEditor == true)
            return;

        if (m_Callback != null)
            Debug.LogWarning("RequestlAPRestore check system");

        m_Callback = callback;
        if(m_Callback == null)
        {
            Debug.LogWarning("RequestlAPRestore m_Callback == null");
            return;
        }
        using(AndroidJavaClass jc = new AndroidJavaClass(NAME_CLASS))
        {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("IAPRestore");
            }
        }
    }
    /// <summary>
    /// Uses the same hand-off as the other Callback methods: the stored callback, if any, runs once
    /// with the text, and the slot is empty afterwards.
    /// </summary>
    public void CallbackIAPRestore(string text)
    {
        if(m_Callback != null)
        {
            Action<string> callback = m_Callback;
            m_Callback = null;

            callback(text);
        }
    }
}
