/*
 * Fills the hero status window, every time it is activated, with level, class, race and experience
 * lines and a reusable grid of 18 stat cells. Each cell's value is scaled and formatted using data
 * text entries.
 */
using System;
using System.Globalization;
using System.Text;

public class CHeroStatusWindow : CWindow
{
    public UILabel m_Level;

    public UILabel m_Class;

    public UILabel m_Race;

    public UILabel m_Exp;

    public UIReuseGrid m_Grid;

    protected override void InitWindow()
    {
        this.m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            this.SetStatus();
        }
    }

    public void SetStatus()
    {
        if (Global.HERO == null)
        {
            return;
        }
        this.m_Level.text = string.Format("{0} : {1}", Global.DataMgr.GetInterFaceText(14u), Global.HERO.ObjectInfo.m_Lev);
        // The class name text Id is 10000 + class, so class 3 reads name text 10003. The race line
        // requires m_CharacterDef to hold a value.
        this.m_Class.text = string.Format("{0} : {1}", Global.DataMgr.GetInterFaceText(11u), Global.DataMgr.GetNameText(10000u + Global.HERO.ObjectInfo.m_Class));
        this.m_Race.text = string.Format("{0} : {1}", Global.DataMgr.GetInterFaceText(10u), Global.DataMgr.GetNameText(Global.HERO.m_CharacterDef.Value.NameId));
        // The "#,##0" format adds group separators for the current culture, so 1234567 shows as
        // 1,234,567 under English formats.
        this.m_Exp.text = string.Format("{0} : {1:#,##0} / {2:#,##0}", Global.DataMgr.GetInterFaceText(13u), Global.HERO.ObjectInfo.m_Exp, Global.HERO.ObjectInfo.m_MaxExp);
        StringBuilder stringBuilder = new StringBuilder();
        this.m_Grid.ClearItem(false);
        // For each stat i, the raw value is multiplied by a factor parsed from interface text 3220
        // + i with the invariant culture, so a decimal point parses the same everywhere. The
        // result is then formatted into the template from text 3120 + i; stat 2, for example, uses
        // texts 3222 and 3122.
        for (int i = 0; i < 18; i++)
        {
            float num = Global.HERO.ObjectStatusEx.m_Status[i];
            float num2 = Convert.ToSingle(Global.DataMgr.GetInterFaceText((uint)(3220 + i)), CultureInfo.InvariantCulture);
            num *= num2;
            stringBuilder.Clear();
            stringBuilder.AppendFormat(string.Format(Global.DataMgr.GetInterFaceText((uint)(3120 + i)), num));
            CStatusCellData cStatusCellData = new CStatusCellData();
            cStatusCellData.m_Type = (ESTATUS_TYPE)i;
            cStatusCellData.m_Status = num;
            cStatusCellData.m_Text = stringBuilder.ToString();
            this.m_Grid.AddItem(cStatusCellData, false);
        }
        this.m_Grid.UpdateAllCellData();
    }
}
