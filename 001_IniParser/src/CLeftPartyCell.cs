/*
 * Shows one party member in the side party list and opens a popup menu for that member. UpdateData
 * builds the name, level and gear score text from the member's party data. It marks the owner and
 * the connection status only outside PvP. OnBtnClick gives the party owner leave-party and
 * view-info actions and gives others only view-info, placing the popup beside the cell's collider.
 * Both menu callbacks read the cell's data when they run.
 */
using UnityEngine;

public class CLeftPartyCell : UIReuseScrollViewCell
{
	public UILabel m_UserName;
    public UILabel m_UserLevel;
    public UILabel m_UserGearscore;
    public UISprite m_Class;
    public UISprite m_Race;

    CLeftPartyData m_Data;

    public override void UpdateData( IReuseCellData CellData )
    {
        m_Data = CellData as CLeftPartyData;
        // The owner prefix is added only when this member is the party owner and PvP is off.
        if( Global.PartyMgr.PartyOwnerIdx == m_Data.m_PartyData.Idx && !Global.PvpMgr.IsPvp )
        {
            m_UserName.text = string.Format("[{0}] {1}", Global.DataMgr.GetInterFaceText(682), m_Data.m_PartyData.szName);
        }
        else
        {
            m_UserName.text = m_Data.m_PartyData.szName;
        }

        // During PvP the level line never carries connection text; a bConnect value other than 0
        // or 1 also falls through to the plain level.
        if( m_Data.m_PartyData.bConnect == 1 && !Global.PvpMgr.IsPvp )
        {
            m_UserLevel.text = string.Format("Lv.{0} ({1})", m_Data.m_PartyData.Lev, Global.DataMgr.GetInterFaceText(4122));
        }
        else if( m_Data.m_PartyData.bConnect == 0 && !Global.PvpMgr.IsPvp )
        {
            m_UserLevel.text = string.Format("Lv.{0} ({1})", m_Data.m_PartyData.Lev, Global.DataMgr.GetInterFaceText(3054));
        }
        else
        {
            m_UserLevel.text = string.Format("Lv.{0}", m_Data.m_PartyData.Lev);
        }

        m_UserGearscore.text = string.Format("{0}: {1}", Global.DataMgr.GetInterFaceText(4036), m_Data.m_PartyData.GearScore);

        // The class icon id is class plus 99; the race icon id is race plus 300 for gender 0 and
        // race plus 400 otherwise.
        Global.DataMgr.SetAtlasSprite( (uint)(99 + m_Data.m_PartyData.Class), m_Class );
        if(m_Data.m_PartyData.Gender == 0)
            Global.DataMgr.SetAtlasSprite( (uint)(300 + m_Data.m_PartyData.Race), m_Race );
        else
            Global.DataMgr.SetAtlasSprite((uint)(400 + m_Data.m_PartyData.Race), m_Race);
    }

    public void OnBtnClick()
    {
        CPopUpMenuWindow popwin = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        SPopUpMenuBtn[] btnArr;
        // Outside PvP the party owner gets two entries, quit first and view-info second; everyone
        // else, and the owner during PvP, gets view-info only.
        if( Global.PartyMgr.IsPartyOwner == true && !Global.PvpMgr.IsPvp )
        {
            btnArr = new SPopUpMenuBtn[2];
            btnArr[0].InterfaceMsgID = 671;
            btnArr[0].ClickCallBack = ReqQuitParty;
            btnArr[1].InterfaceMsgID = 3020;
            btnArr[1].ClickCallBack = ReqViewCharacterInfo;
        }
        else
        {
            btnArr = new SPopUpMenuBtn[1];
            btnArr[0].InterfaceMsgID = 3020;
            btnArr[0].ClickCallBack = ReqViewCharacterInfo;
        }

        // The popup size is fixed at 120 by 45 and shifted right by the collider width plus half
        // the popup width; a 200-wide collider gives an offset of 260.
        Vector2 pressPos;
        pressPos.x = 120;
        pressPos.y = 45;

        BoxCollider boxCollider = collider as BoxCollider;
        Vector3 ozOffset = Vector3.zero;
        ozOffset.x += boxCollider.size.x + pressPos.x/2;

        popwin.SetPopUpMenu( btnArr, pressPos, transform, ozOffset );
    }

    /// <summary>
    /// Uses the unnamed text when the member is the hero and the name-formatted text otherwise. The
    /// quit request for the member's index is sent only on yes.
    /// </summary>
    public void ReqQuitParty()
    {
        string msg = null;

        if( m_Data.m_PartyData.Idx == Global.HERO.ObjectIdentity.m_Idx )
        {
            msg = Global.DataMgr.GetInterFaceText(676);
        }
        else
        {
            msg = string.Format(Global.DataMgr.GetInterFaceText(675), m_Data.m_PartyData.szName);
        }

        CLeftPartyWindow win = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
        Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.YES_NO, win, ( btnCase ) =>
        {
            if (btnCase == true)
            {
                Global.NetworkMgr.ReqQuitParty(m_Data.m_PartyData.Idx);
            }
        });
    }

    /// <summary>
    /// Returns without sending while the VIEW net lock is set.
    /// </summary>
    public void ReqViewCharacterInfo()
    {
        if( Global.NetworkMgr.IsNetLock( ENET_LOCK.VIEW ) == true )
        {
            return;
        }

        Global.NetworkMgr.ReqViewCharacterInfo( m_Data.m_PartyData.Idx );
    }
}
