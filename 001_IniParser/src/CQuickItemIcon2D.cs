/*
 * A 2D quick-slot icon keyed by item definition id, whose cooldown overlay is driven by the
 * CIconEx2D fill coroutine. BindQuickItem resolves the definition, shows its sprite with a zero
 * count, and calls ResetCoolTime. ResetCoolTime asks the item manager for the group's cooldown
 * window and, if one is running and the icon is active, restarts the coroutine from that window.
 * Update polls the owned count every half second and flags the bottom window when it changes.
 * UseItem uses an owned item or offers to clear the slot.
 */
using UnityEngine;

public class CQuickItemIcon2D : CItemIcon2D
{
    [HideInInspector] public ushort m_ItemDefID = 0;

    private SItemDEF? m_ItemDef = null;
    private uint m_ItemCount = 0;

    /// <summary>
    /// Time before which Update skips polling; the initial 0 lets the first frame poll at once.
    /// </summary>
    private float m_UpdateTime = 0f;

    public void BindQuickItem(ushort ItemDefID)
    {
        m_ItemDefID = ItemDefID;

        if(ItemDefID == 0)
        {
            this.UnBindItem(true);
            return;
        }

        m_ItemDef = Global.DataMgr.GetItemDef(ItemDefID);
        if (m_ItemDef == null)
            return;

        m_ItemCount = 0;
        // A count of 0 guarantees that the first poll finding owned items counts as a change.
        this.SetCount(m_ItemCount.ToString());
        this.SetQuickIconSprite();
        this.SetEnabled(true);
        this.gameObject.SetActive(true);

        this.ResetCoolTime();
    }

    public override void ResetCoolTime()
    {
        // If the overlay sprite is missing, the method returns before touching any cooldown state.
        if (m_CoolTimeSprite == null)
            return;

        m_CoolTime = 0f;
        m_CoolDeltaTime = 0f;
        m_CoolTimeSprite.fillAmount = 0;
        m_bCoolTime = false;

        if (m_ItemDef == null)
            return;

        float StartTime;
        float EndTime;
        if (Global.ItemMgr.GetItemGroupCoolTime(m_ItemDef.Value.GroupId, out StartTime, out EndTime))
        {
            // When the icon is inactive, m_bCoolTime stays false, so the base OnEnable does not
            // resume anything. ResetCoolTime must be called again after activation.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                m_bCoolTime = true;
                // Milliseconds from the definition: 5000 becomes 5 seconds. With group start 100
                // and now 102 the fill begins at 0.6, assuming a starting fraction of 1.
                m_CoolTime = (float)(m_ItemDef.Value.CoolTime) / 1000f;   //전체 쿨타임;

                m_CoolStartTime = StartTime;
                m_CoolEndTime = EndTime;
                m_CoolDeltaTime = Time.time - m_CoolStartTime;

                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }
        }
    }

    public void UnBindQuickItem()
    {
        m_ItemDefID = 0;
        m_ItemDef = null;
        m_ItemCount = 0;
        SetEnabled(true);
        gameObject.SetActive(false);
    }

    public void SetCoolTime()
    {
        if (m_ItemDef == null)
            return;

        SetCoolTime((float)(m_ItemDef.Value.CoolTime) / 1000f, true);
    }

    public void UseItem(EQUICK_SLOT Id)
    {
        CItem Item = Global.ItemMgr.FindItemByItemDefIdCount(m_ItemDefID, false);
        if (Item != null)
        {
            Global.ItemMgr.ItemUse(Item.m_SlotPos, true);
        }
        else
        {
            Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(334) , EMSG_BOX_STYLE.YES_NO, null, ret => {   // 아이템이 없습니다. 상점으로 이동하시겠습니까?
                if (ret)
                {
                    // Confirming clears the slot to item id 0, locally and through a server
                    // request.
                    Global.SlotMgr.AddQuitSlotItem(Id, 0);
                    Global.NetworkMgr.ReqRegisterQuickSlot((ushort)Id, 0);
                }
            });
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public void Update()
    {
        // Polling stops while no definition id is bound.
        if (m_ItemDefID != 0)
        {
            if (m_UpdateTime < Time.time)
            {
                m_UpdateTime = Time.time + 0.5f;
                uint tempCount = Global.ItemMgr.GetItemCount(m_ItemDefID);
                if (m_ItemCount != tempCount)
                {
                    m_ItemCount = tempCount;
                    SetCount(m_ItemCount.ToString());

                    CBottomWindow BottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
                    if (null != BottomWindow && BottomWindow.IsActive())
                    {
                        BottomWindow.SetNoticeAlarm();
                    }
                }
            }
        }
    }

    public void SetQuickIconSprite()
    {
        if (m_ItemDef == null)
            return;

        SetSprite(m_ItemDef.Value.IconId);
    }
}
