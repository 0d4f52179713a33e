/*
 * Binds an item record to an icon built on CIconEx and fills in its sprite, count, enhancement
 * label, lock check and cooldown from that item. BindItem stores the item and ends with
 * ResetCoolTime. ResetCoolTime takes the cooldown timing from the item rather than from Time.time,
 * so an icon bound mid-cooldown shows the time already elapsed. UnBindItem clears the item, resets
 * the count and hides the object.
 */
using UnityEngine;

//=========================================================================================
//슬롯이런 아이템이런 눌러지는 -클릭되는 컨트롤이 아니다.
//=========================================================================================
public class CItemIcon : CIconEx
{
    //쿨타임 스피트는 CIconEx의 m_CoolTimeSprite에 있음.
    [HideInInspector] public CItem m_Item = null;           //Item
    /// <summary>
    /// Lock display is opt-in per icon: BindItem sets the check state only when this is true and
    /// the item reports that it is locked.
    /// </summary>
    [HideInInspector] public bool m_IconLockUse = true;     //true인 경우 잠금이미지 표시해야됨. 아니면, 표시하지말자.
   
    //=========================================================================================
    //구조체 아이템과 아이템 표시하는 오브젝트를 묶는다.
    //=========================================================================================
    public void BindItem(CItem Itme , bool bActive = true)
    {
        if(Itme == null)
        {
            UnBindItem(true);
            return;
        }

        m_Item = Itme;
        if (m_Item == null)
            return;

        SetBackActive(true);
        SetIconSprite();
        SetHighlight(false);
        SetEnhanced();
        SetCount(m_Item.GetItemCount());
        SetCheck(false);
        if(m_IconLockUse && m_Item.IsLock())
        {
            SetCheck(true);
        }

        gameObject.SetActive(bActive);

        // Runs after SetActive, so the cooldown sees the final active state; when bActive is false
        // the coroutine is not started.
        this.ResetCoolTime();
    }

    public override void ResetCoolTime()
    {
        base.ResetCoolTime();

        if (m_Item == null)
            return;

        if (m_Item.IsCoolTime() == false)
            return;

        m_bCoolTime = true;
        m_CoolTime = m_Item.GetCoolTimeDef();   //전체 쿨타임;
        m_CoolStartTime = m_Item.GetStartCoolTime();
        m_CoolEndTime = m_Item.GetEndCoolTime();
        // Elapsed time counts from the item's own start: start 100 and now 103 means 3 seconds of
        // the full GetCoolTimeDef length have already passed.
        m_CoolDeltaTime = Time.time - m_CoolStartTime;

        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            StopCoroutine("Coroutine_CoolTime");
            StartCoroutine("Coroutine_CoolTime");
        }
    }

    //=========================================================================================
    //언바인드. 데이터를 녹인다. 나도 녹아까라. 아이템이 보우결을 비운다 내그린다..나는 없지만 그린다... 
    //=========================================================================================
    public void UnBindItem(bool bDefaultSprite = true)
    {
        m_Item = null;

        SetHighlight(false);

        if(bDefaultSprite)
            SetDefaultSprite();

        SetEnabled(true);
        SetBackActive(true);
        SetCount(0);

        gameObject.SetActive(false);
    }

    public void SetIconSprite()
    {
        if (m_Item == null)
            return;

        if (m_Item.ItemDef == null)
            return;

        SetSprite(m_Item.ItemDef.Value.IconId);
    }

    public void SetEnhanced()
    {
        if (m_Item == null)
            return;

        if(m_Item.GetEnhanced() != 0)
        {
            // Enhancement 7 shows "+7"; zero clears the top label.
            SetTopTextLabel(string.Format("+{0}" , m_Item.GetEnhanced()));
        }
        else
        {
            SetTopTextLabel(null);
        }
    }
}
