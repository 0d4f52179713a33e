/*
 * Runs the create-guild form: InitWindow shows the fee from the first guild-creation definition,
 * and OnSubmitGuild checks the typed name and description before asking the server to create the
 * guild. The checks run in order, and only the first failing one is reported. Only input that
 * passes every check sends the request. Both fields are then cleared on every path except when the
 * player already has a guild.
 */
using UnityEngine;
using System;
using PacketDataDef;

public class CCreateGuildWindow : CWindow
{
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildExplainLabel;
    public UILabel m_PointLabel;

    public UIInput m_GuildNameInput;
    public UIInput m_GuildExplainInput;

    public UISprite m_PointSprite;

    //------------------------------------------------------------------------------------
    protected override void InitWindow()
    {
        // The fee label and icon are filled only when the point type named by this definition has
        // a point definition.
        SCreateGuildDEF? Def = Global.DataMgr.GetCreateGuild(1);
        SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Def.Value.PointType);
        if(PointDef != null)
        {
            // The "n0" format adds group separators and no decimals, so 15000 shows as "15,000" in
            // an English culture.
            m_PointLabel.text = string.Format("{0:n0}", Def.Value.PointBalance ); 
            Global.DataMgr.SetAtlasSprite(PointDef.Value.IconId, m_PointSprite );
        }
    }
    //------------------------------------------------------------------------------------
    public override void OnActive(bool bActive)
    {
        if(bActive == true)
        {
        }
    }
    //------------------------------------------------------------------------------------
    public void Clear()
    {
        m_GuildNameLabel.text = string.Empty;
        m_GuildExplainLabel.text = string.Empty;
    }
    //------------------------------------------------------------------------------------
    public void OnSubmitGuild()
    {
        // A nonzero GuildId ends the method before anything else runs, so the fields keep their
        // text.
        if(Global.GuildMgr.GuildId != 0)
        {
            return;
        }

        string TmpGuildName = m_GuildNameLabel.text;
        string TmpGuildExplain = m_GuildExplainLabel.text;

        // The name must be 2 to 16 characters long: "A" and a 17-character name both fail here.
        if(TmpGuildName.Length < 2 || 16 < TmpGuildName.Length || string.IsNullOrEmpty(TmpGuildName) == true)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)(-2459))));
        }
        else if(Global.DataMgr.IsFilter(TmpGuildName) == false)
        {
            // IsFilter returning false rejects the name through a message box rather than a pop-up
            // notice.
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(264), EMSG_BOX_STYLE.OK, null);
        }
        else if(30 < TmpGuildExplain.Length)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)(-2460))));
        }
        else if(Global.DataMgr.IsFilter(TmpGuildExplain) == false)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(265), EMSG_BOX_STYLE.OK, null);
        }
        else
        {
            // The waiting window starts before the request is sent.
            Global.WindowMgr.WaitingWindow.Play();
            Global.NetworkMgr.ReqCreateGuild(m_GuildNameLabel.text, m_GuildExplainLabel.text, (byte)EGUILD_TYPE.ECONOMY);
        }

        // Both the labels and the input values are reset, so a rejected entry has to be typed
        // again.
        m_GuildNameLabel.text = string.Empty;
        m_GuildNameInput.value = string.Empty;
        m_GuildExplainLabel.text = string.Empty;
        m_GuildExplainInput.value = string.Empty;
    }
}
