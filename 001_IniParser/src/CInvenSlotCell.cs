/*
 * Draws one inventory slot in a reusable grid and routes its clicks. The item icon is created on
 * the first UpdateData and reused after that. Each update first clears the icon, then either hides
 * a disabled slot or sets the lock overlay and binds whatever item sits at the slot position. Icon
 * clicks go to the owning window unless the hero's items are stopped. A click on a locked slot
 * offers an inventory expansion.
 */
using UnityEngine;

public class CInvenSlotCell : UIReuseScrollViewCell
{
    public UISprite m_Back;
    public UISprite m_Lock;

    /// <summary>
    /// Set once the icon exists, so later updates reuse that icon instead of creating another.
    /// </summary>
    bool m_bInit;
    [HideInInspector]
    public CItemIcon2D m_Icon;
    public CInvenSlotData m_Data;

    /// <summary>
    /// Resets the equip and select marks and unbinds the item so a recycled cell keeps nothing from
    /// its previous slot; does nothing before the icon exists.
    /// </summary>
    public void ItemClear()
    {
        if( m_Icon != null )
        {
            m_Icon.SetEquip( false );
            m_Icon.SetSelect( false );
            m_Icon.UnBindItem( true );
        }
    }

    public override void UpdateData( IReuseCellData CellData )
    {
        m_Data  = CellData as CInvenSlotData;

        if( m_bInit == false )
        {
            m_Icon = Global.WindowMgr.CreateItemIcon2D( m_Back.gameObject, this ).GetComponent<CItemIcon2D>();
            m_Icon.SetEquipSprite();
            m_Icon.SetCheckSprite();
            m_Icon.SetSelectSprite();
            m_Icon.m_OnParentEvent  = gameObject;
            m_Lock.gameObject.SetActive( false );

            m_bInit = true;
        }

        // Clearing before binding leaves slots with no item empty.
        ItemClear();

        if( m_Data.m_SlotType == CInvenSlotData.ESlotType.Disable )
        {
            if( m_Back.gameObject.activeSelf == true )
            {
                m_Back.gameObject.SetActive( false );
            }
        }
        else
        {
            if( m_Back.gameObject.activeSelf == false )
            {
                m_Back.gameObject.SetActive( true );
            }

            UpdateLock();

            CItem   item   = Global.ItemMgr.FindItem( m_Data.m_ItemSlotPos );
            if( item != null )
            {
                m_Icon.BindItem( item );
                item.AddLinkIcon( m_Icon );

                // Items at slot positions below 32 get the equip mark; for example, position 5 is
                // marked and position 40 is not.
                if( item.m_SlotPos < 32 )
                {
                    m_Icon.SetEquip( true );
                }
                else
                {
                    m_Icon.SetEquip( false );
                }

                // If the window has this item's index selected, the icon is reported back as the
                // selected one, so the selection follows the item onto whichever reused cell now
                // shows it.
                if( m_Data.m_Win.IsSelectItemIcon( item.m_IDX ) == true )
                {
                    m_Icon.SetSelect( true );
                    m_Data.m_Win.SetSelectItemIcon( m_Icon );
                }
                else
                {
                    m_Icon.SetSelect( false );
                }
            }
        }
    }

    /// <summary>
    /// The lock shows when the slot type is Lock or the hero's items are stopped; SetActive is
    /// called only when the visible state actually changes.
    /// </summary>
    public void UpdateLock()
    {
        if( m_Data.m_SlotType == CInvenSlotData.ESlotType.Lock || Global.HERO.ObjectState.IsItemStop == true )
        {
            if( m_Lock.gameObject.activeSelf == false )
            {
                m_Lock.gameObject.SetActive( true );
            }
        }
        else
        {
            if( m_Lock.gameObject.activeSelf == true )
            {
                m_Lock.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Each guard returns silently, so a click before the first UpdateData, or with no owning
    /// window, is ignored.
    /// </summary>
    public void OnIconClick( CBaseIcon Icon )
    {
        if( Global.HERO.ObjectState.IsItemStop == true )
        {
            return;
        }

        if( null == Icon )
        {
            return;
        }

        if( null == m_Icon )
        {
            return;
        }

        if( null == m_Data )
        {
            return;
        }

        if( null == m_Data.m_Win )
        {
            return;
        }

        m_Data.m_Win.OnIconClick( Icon );
    }

    public void OnClick()
    {
        if( m_Data.m_SlotType != CInvenSlotData.ESlotType.Lock )
        {
            return;
        }

        if( Global.HERO.ObjectState.IsItemStop == true )
        {
            return;
        }

        if( Global.NetworkMgr.IsNetLock( ENET_LOCK.ITEM ) == true )
        {
            return;
        }

        // Gives the next expansion step: inventory size minus the equip slots and the character
        // definition's InvenMaxCnt, plus one. For example, size 100 with 40 equip slots and
        // InvenMaxCnt 40 gives step 21.
        ushort index    = (ushort)(Global.ItemMgr.InvenMaxSize - CInventoryManager.INVEN_MAX_SIZE_EQUIP - Global.HERO.m_CharacterDef.Value.InvenMaxCnt + 1);
        SInvenExpandDef? invenDef = Global.DataMgr.GetInvenExpandDef(index);
        if( invenDef != null )
        {
            // When no definition exists for that step, nothing is shown. Otherwise its point type
            // and balance appear in the box, and ReqExpandInven is sent only on confirm.
            Global.WindowMgr.CreateMsgBoxPoint( null, Global.DataMgr.GetInterFaceText( 149 ), (EPOINT_TYPE)invenDef.Value.PointType, invenDef.Value.PointBalance, null, ( bResult ) =>
                {
                    if( bResult == true )
                    {
                        Global.NetworkMgr.ReqExpandInven();
                    }
                } );
        }
    }
}
