/*
 * Tells the TnkAd plugin the application started, whenever IsRunOK allows it.
 */
using UnityEngine;

public class CTnkAdManager
{
    public void Start()
    {
        if (IsRunOK() == false )
        {
            return;
        }

        TnkAd.Plugin.Instance.applicationStarted();
    }

    bool IsRunOK()
    {
        return true;
    }
    
}
