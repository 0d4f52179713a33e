/*
 * Derives a VIP tier from a VIP item's grade and reports it. SetVipType moves each grade to a
 * tier: NORMAL to NORMAL, MAGIC to RARE, RARE to UNIQUE and UNIQUE to LEGEND. Any other grade
 * gives NONE, a null item leaves the tier unchanged, and Init resets it to NONE.
 */
using UnityEngine;

public class CVipManager
{
    EVIP_TYPE m_VipType = EVIP_TYPE.NONE;

	public CVipManager()
    {

    }

    public void Init()
    {
        m_VipType = EVIP_TYPE.NONE;
    }

    public void SetVipType(CItem VipItem)
    {
        if (null == VipItem )
            return;
        
        switch( VipItem.GetItemGrade() )
        {
            case EITEM_GRADE.ITEM_GRADE_NORMAL:
                m_VipType = EVIP_TYPE.NORMAL;
                break;
            case EITEM_GRADE.ITEM_GRADE_MAGIC:
                m_VipType = EVIP_TYPE.RARE;
                break;
            case EITEM_GRADE.ITEM_GRADE_RARE:
                m_VipType = EVIP_TYPE.UNIQUE;
                break;
            case EITEM_GRADE.ITEM_GRADE_UNIQUE:
                m_VipType = EVIP_TYPE.LEGEND;
                break;
            default:
                m_VipType = EVIP_TYPE.NONE;
                break;
        }
    }

    public EVIP_TYPE GetVipType()
    {
        return m_VipType;
    }

    public bool IsVip()
    {
        return m_VipType != EVIP_TYPE.NONE ? true : false;
    }
}
