/*
 * Shows one item picked for polishing with its name, icon, summed ability lines and the material
 * cost of the next polish. The item stays locked while shown and is unlocked when it is replaced
 * or the page closes. OnPolishing checks that cost against the player's holdings before sending
 * the request by slot. UpdateResult then plays effects and redraws the same item through SetItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CPolishingWindow : CWindow
{
    public UILabel m_ItemName;

    public UISprite m_ItemBack;

    public UISprite m_IconPos;
    /// <summary>
    /// Created once in InitWindow under m_IconPos; clicks on it are routed to OnIconClick.
    /// </summary>
    private CIcon2D m_Icon;

    public CIcon2D m_MaterialIcon;
    public UILabel m_AbilityLabel;

    /// <summary>
    /// Item currently shown; while set it holds the lock taken in SetItem.
    /// </summary>
    private CItem m_Item;

    protected override void InitWindow()
    {
        m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();

        Clear();
    }

    public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

        if ( !bActive )
        {
            Clear();
        }
    }

    /// <summary>
    /// The previous item is unlocked before the reference is dropped; clearing the material icon's
    /// Data makes OnMaterialIcon ignore clicks until a new price is set.
    /// </summary>
    private void Clear()
    {
		if (m_Item != null) 
		{
			m_Item.SetLock (false, true);
		}

		m_Item = null;
        m_ItemBack.gameObject.SetActive(false);

        m_AbilityLabel.text = string.Empty;
        m_ItemName.text = string.Empty;

        m_Icon.SetDefaultSprite();

        m_MaterialIcon.SetDefaultSprite();
        m_MaterialIcon.SetCount(string.Empty);
        m_MaterialIcon.SetTopTextLabel(string.Empty);
        m_MaterialIcon.Data = null;
    }

    /// <summary>
    /// Clear runs first, so a null item or one with PolishingId 0 still unlocks the previous item
    /// and leaves an empty page. ShowResult passes m_Item back in, so Clear nulls the field but the
    /// parameter still holds the item, and the item is locked again.
    /// </summary>
    public void SetItem( CItem Item )
    {
        Clear();

        if (Item == null)
            return;

        if (Item.ItemDef.Value.PolishingId == 0)
            return;

		m_Item = Item;
		m_Item.SetLock (true, true);

        m_ItemName.text = Global.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId);
        m_Icon.SetSprite(m_Item.ItemDef.Value.IconId);
        SetAbilityText();

        // SetPrice's result changes nothing, because the method returns at this point either way.
        if (!SetPrice())
            return;
    }


    /// <summary>
    /// Builds one line per ability type with a nonzero total, where the total is the polishing
    /// ability plus the reforge ability. A missing or empty polishing list or ability map returns
    /// false and leaves the label empty from Clear.
    /// </summary>
    private bool SetAbilityText()
    {
        string LTAbility = null;


        List<SItemPolishing> PolishingDefList = Global.DataMgr.GetItemPolishingList(m_Item.ItemDef.Value.PolishingId);
        if (PolishingDefList == null)
            return false;
        if (PolishingDefList.Count == 0)
            return false;

        var abilityDic = m_Item.GetItemPolishingAbility();
        if (abilityDic == null)
            return false;
		// Each ability type 0 to 29 uses two interface texts: id 3500+i is parsed with the
		// invariant culture as a display multiplier, and id 3300+i is the format string for the
		// scaled value. For type 2 these are 3502 and 3302.
		for(int i = 0; i < 30; ++i)
        {
            float ability = abilityDic[(EITEMABILITY_TYPE)i] + m_Item.GetReforgeAbility((EITEMABILITY_TYPE)i);
            if (ability == 0)
                continue;

            float showAbility = Convert.ToSingle(Global.DataMgr.GetInterFaceText((uint)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);

            if (LTAbility == null)
                LTAbility = string.Format(Global.DataMgr.GetInterFaceText((uint)(3300 + i)), ability * showAbility);
            else
                LTAbility += "\n" + string.Format(Global.DataMgr.GetInterFaceText((uint)(3300 + i)), ability * showAbility);            
        }

        // If every total is zero, the label receives null.
        m_AbilityLabel.text = LTAbility;

        return true;
    }



    /// <summary>
    /// Picks the price entry indexed by the item's polishing ability count, capped at the last
    /// entry. With three entries, a count of 1 selects entry 1, and counts of 3 or 5 select entry
    /// 2. CheckPolishing repeats this choice.
    /// </summary>
    private bool SetPrice()
    {
        List<SItemPolishingPrice> PolishingPriceList = Global.DataMgr.GetItemPolishingPriceList(m_Item.ItemDef.Value.PolishingId);
        if (PolishingPriceList == null)
            return false;

        SItemPolishingPrice? Price = null;
        if (PolishingPriceList.Count <= m_Item.GetPolishingAbilityCount())
            Price = PolishingPriceList[PolishingPriceList.Count - 1];
        else
            Price = PolishingPriceList[(int)m_Item.GetPolishingAbilityCount()];


        m_MaterialIcon.Data = Price;

        // Type 1 is a point currency and type 0 an item; any other type shows no material and
        // returns false.
        if (Price.Value.Type == 1)
        {
            SPointDEF? MaterialPointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Price.Value.ItemId);
            if (!MaterialPointDef.HasValue)
                return false;

            m_MaterialIcon.SetSprite(MaterialPointDef.Value.IconId);

            // Shows only the required amount, grouped by thousands, for example 12000 as "12,000"
            // under a culture that uses commas.
            string MaterialFormatedText = string.Format("{0:n0}", Price.Value.Amount);
            m_MaterialIcon.SetCount(MaterialFormatedText);
            m_MaterialIcon.SetTopTextLabel(Global.DataMgr.GetGameText(MaterialPointDef.Value.NameId));
        }
        else if (Price.Value.Type == 0)
        {
            SItemDEF? MaterialItemDef = Global.DataMgr.GetItemDef(Price.Value.ItemId);
            if (MaterialItemDef == null)
                return false;

            m_MaterialIcon.SetSprite(MaterialItemDef.Value.IconId);

            // Shows owned and required counts, for example "3/5".
            string MaterialFormatedText = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount(MaterialItemDef.Value.Id), Price.Value.Amount);
            m_MaterialIcon.SetCount(MaterialFormatedText);
            m_MaterialIcon.SetTopTextLabel(Global.DataMgr.GetNameText(MaterialItemDef.Value.NameId));
        }
        else
            return false;

        return true;
    }


    /// <summary>
    /// Casts the Data stored by SetPrice back to a price and opens the currency or item tooltip
    /// that matches its type.
    /// </summary>
    public void OnMaterialIcon(CBaseIcon Icon)
    {
        if (Icon.Data == null)
            return;

        SItemPolishingPrice? Price = (SItemPolishingPrice?)Icon.Data;
        if (Price.Value.Type == 1)
        {
            SPointDEF? MaterialPointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Price.Value.ItemId);
            if (!MaterialPointDef.HasValue)
                return;

            CCurrencyManager.ShowToolTip((EPOINT_TYPE)Price.Value.ItemId);
        }
        else if (Price.Value.Type == 0)
        {
            SItemDEF? MaterialItemDef = Global.DataMgr.GetItemDef(Price.Value.ItemId);
            if (MaterialItemDef == null)
                return;

            Global.ItemMgr.ShowSimpleToolTip(MaterialItemDef, false, 0);
        }

    }

    public void OnPolishing()
    {        
        if (CheckPolishing())
            Send();
    }

    /// <summary>
    /// Reports the first problem as a popup: no item, no price list, or too little currency or too
    /// few material items. A price type other than 0 or 1 passes without any check.
    /// </summary>
    private bool CheckPolishing()
    {
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.INVALID_ITEM)));
            return false;
        }

        List<SItemPolishingPrice> ItemPolishingPriceList = Global.DataMgr.GetItemPolishingPriceList(m_Item.ItemDef.Value.PolishingId);
        if (ItemPolishingPriceList == null)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.DONTPOLISHING_ITEM)));
            return false;
        }
        SItemPolishingPrice? Price = null;
        if (ItemPolishingPriceList.Count <= m_Item.GetPolishingAbilityCount())
            Price = ItemPolishingPriceList[ItemPolishingPriceList.Count - 1];
        else
            Price = ItemPolishingPriceList[(int)m_Item.GetPolishingAbilityCount()];

		SItemPolishingPrice ItemPolishingPriceData = (SItemPolishingPrice)Price;
		if ( ItemPolishingPriceData.Type == 1 ) 
		{
			if ( Global.HERO.Money.GetCurrency( (EPOINT_TYPE)ItemPolishingPriceData.ItemId ) < ItemPolishingPriceData.Amount ) 
			{
				Global.NoticeMgr.AddPopUpNotice (Global.DataMgr.GetErrorText (Math.Abs ((short)EERROR_CODE.NOTENOUGH_POINT)));
				return false;
			}
		}
		else if ( ItemPolishingPriceData.Type == 0 ) 
		{
			if ( (long)Global.ItemMgr.GetItemCount( ItemPolishingPriceData.ItemId ) < ItemPolishingPriceData.Amount )
			{
				Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.NOPOLISHING_ITEM)) );
				return false;
			}
		}
        
        return true;
    }

    /// <summary>
    /// Does nothing while the network is locked; otherwise it sends the request by the item's slot
    /// position and hides the item back and the tooltip until ShowResult brings the back panel
    /// back.
    /// </summary>
    private void Send()
    {
        if (Global.NetworkMgr.IsNetLock())
            return;

        Global.NetworkMgr.ReqPolishingItem(m_Item.m_SlotPos);
        m_ItemBack.gameObject.SetActive(false);
		Global.ItemMgr.HideToolTip();
    }

    /// <summary>
    /// Plays the work effect and runs ShowResult when it finishes.
    /// </summary>
    public void UpdateResult()
    {
        CDirectorWindow CDirectorWindow_ = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        CDirectorWindow_.ShowWorkEffect(new Action(ShowResult), 1);
    }

    private void ShowResult()
    {
        CDirectorWindow CDirectorWindow_ = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);

        Vector3 move = new Vector3(40, -30, 0);
        // After the success effect at the icon, offset by (40, -30, 0), the item is redrawn with
        // its new values and the back panel is shown again.
        CDirectorWindow_.ShowSlotSuccessEffect(m_IconPos.transform, move, () =>
        {
            SetItem(m_Item);
            m_ItemBack.gameObject.SetActive(true);
        });
        Global.SoundAction.PlaySFX(9014, false);
    }
    /// <summary>
    /// Shows the current item's tooltip in VIEW mode.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        Global.ItemMgr.ShowToolTip(m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
    }
}
