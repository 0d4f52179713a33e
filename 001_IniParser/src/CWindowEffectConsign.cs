/*
 * Shows a popup with one reward result (icon, title, name and amount) and runs a callback when it
 * is confirmed. Create sets the icon and name ID according to the reward type: point, item or
 * booty. It then picks the title and name text by whether GreateSuccess is zero. An unknown type
 * or a missing booty logs an error and returns before the callback or the labels are set. OnActive
 * raises the panel depth by the window manager's incremented popup count on opening and decrements
 * the count on closing, which layers stacked popups. OnBtnOK runs the callback and then closes and
 * destroys the popup. Close does the same without the callback.
 */
using UnityEngine;
using System;

public class CWindowEffectConsign : CWindow
{
    public UILabel m_LabelTitle;
    public UILabel m_LabelName;
    public UILabel m_LabelCount;
    public UI2DSprite m_Icon2D;
    public GameObject[] m_Stars;
    public UIPanel m_WindowPanel;

    Action m_EndCallBack;

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            // The count is added to the current depth, not to a fixed base, so reactivating the
            // same instance keeps raising its depth.
            m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
        }
        else
        {
            Global.WindowMgr.DecPopupCount();
        }
    }

    public void Create(byte GreateSuccess, ushort RewardType, ushort RewardID, uint GetAmount, Action EndCallBack)
    {
        // Stays 0 for point rewards, so their name label uses name ID 0 unless
        // GreateSuccess is nonzero.
        uint NameID = 0;

        switch ((EPROPERTY_TYPE)RewardType)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                Global.DataMgr.SetPointSprite2D((EPOINT_TYPE)RewardID, m_Icon2D);
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    // A missing item definition leaves the icon unchanged and NameID at 0, but the
                    // labels are still filled.
                    SItemDEF? itemDef = Global.DataMgr.GetItemDef(RewardID);
                    if (itemDef != null)
                    {
                        Global.DataMgr.SetAtlasSprite2D(itemDef.Value.IconId, m_Icon2D);
                        NameID = itemDef.Value.NameId;
                    }
                    break;
                }
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                CBooty booty = Global.BootyMgr.GetBooty(RewardID);
                if (booty == null)
                {
                    Debug.LogError("booty == null");
                    return;
                }
                Global.DataMgr.SetAtlasSprite2D(booty.Def.Value.IconId, m_Icon2D);
                NameID = booty.Def.Value.NameId;
                break;
            default:
                Debug.LogError("Out of Range");
                return;
        }

        m_EndCallBack = EndCallBack;

        // A zero flag picks interface text 7106, and any other value picks 7107.
        uint TitleID = (GreateSuccess == 0) ? (uint)7106 : (uint)7107;

        m_LabelTitle.text = Global.DataMgr.GetInterFaceText(TitleID);
        m_LabelName.text = (GreateSuccess == 0) ? Global.DataMgr.GetNameText(NameID) : Global.DataMgr.GetInterFaceText(4149); 

        // An amount of 3 displays as "x3".
        m_LabelCount.text = string.Format("x{0}", GetAmount);
    }

    public void OnBtnOK()
    {
        if (m_EndCallBack != null)
        {
            // The callback runs while this window is still active, before it is closed and
            // destroyed.
            m_EndCallBack();
        }

        SetActiveWindow(false);
        NGUITools.Destroy(this.gameObject);
    }

    public void Close()
    {
        SetActiveWindow(false);
        NGUITools.Destroy(this.gameObject);
    }
}
