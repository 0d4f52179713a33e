/*
 * Pairs a booty held in a territory with a list row. CTerritorySlotData carries the booty and an
 * index, which the cell reports as its own Index. The cell shows the booty's icon, count, name and
 * money price. Its icon shows the booty tooltip, and its sell button opens a number box whose
 * callback asks the server to sell the chosen count.
 */
using UnityEngine;

public class CTerritorySlotData : IReuseCellData
{
    private int m_Idx;

    public CBooty m_Booty;

    public CTerritorySlotData(CBooty booty)
    {
        m_Booty = booty;
    }

    public int Index
    {
        get
        {
            return m_Idx;
        }
        set
        {
            m_Idx = value;
        }
    }
}

public class CTerritorySlotCell : UIReuseScrollViewCell
{
    public CIcon2D m_Icon;
    public UILabel m_ItemName, m_ItemMoney;

    public CTerritorySlotData m_Data;

    /// <summary>
    /// Reads through m_Data, so this is only usable after UpdateData has bound data.
    /// </summary>
    public override int Index
    {
        get
        {
            return m_Data.Index;
        }
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CTerritorySlotData;

        SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_Data.m_Booty.Id);
        if (BootyDef == null)
        {
            Debug.LogError("Booty == null");
            return;
        }

        // The open sound is attached to the icon on every bind, before the booty's sprite and
        // count are set.
        m_Icon.SetSound((uint)DefineHelper.SOUNDS.SOUND_1OPEN, UIABPlaySound.Trigger.OnClick);

        m_Icon.SetSprite(BootyDef.Value.IconId);
        m_Icon.SetCount(m_Data.m_Booty.GetAmount().ToString());

        m_ItemName.text = Global.DataMgr.GetNameText(BootyDef.Value.NameId);

        // The price is shown only for booty priced in money. Any other price type logs an error
        // and does not write the money label.
        if ((EPOINT_TYPE)BootyDef.Value.PriceType != EPOINT_TYPE.POINT_TYPE_MONEY)
        {
            Debug.LogError("PriceType != EPOINT_TYPE.POINT_TYPE_MONEY");
            return;
        }

        m_ItemMoney.text = BootyDef.Value.Price.ToString();
    }

    public void OnBtnClickIcon()
    {
        SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_Data.m_Booty.Id);
        if (BootyDef != null)
            Global.BootyMgr.ShowToolTip(BootyDef);
    }

    public void OnBtnSell()
    {
        // No sell box opens while the territory network lock is held.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY))
            return;

        CTerritoryWindow Window = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);

        Global.WindowMgr.CreateNumberBox(m_Data.m_Booty.Id, Window, (ushort totalCount, long totalPrice) =>
        {
            // A total count of 0 sends no sell request.
            if (totalCount != 0)
            {
                Global.NetworkMgr.ReqSellBooty(m_Data.m_Booty.Id, totalCount);
            }
        });
    }
}
