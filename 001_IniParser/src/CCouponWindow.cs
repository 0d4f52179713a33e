/*
 * Lets the player type a coupon code and send it to the server, emptying the field whenever the
 * window opens. OnClickCouponSend rejects the send while the cash network lock is held, on empty
 * input or above 50 characters, then shows the waiting window and disables the button;
 * AnsRecvCoupon re-enables it.
 */
using UnityEngine;

public class CCouponWindow : CWindow
{
    public UIInput m_CouponInput;
    public UIButton m_SendCouponBtn;

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            Clear();
        }
    }

    private void Clear()
    {
        m_CouponInput.value = string.Empty;
        m_SendCouponBtn.isEnabled = true;
        m_CouponInput.characterLimit = 50;
    }

    public void OnClickCouponSend()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
        {
            return;
        }

        if (string.IsNullOrEmpty(m_CouponInput.value))
        {
            return;
        }

        if (m_CouponInput.value.Length > 50)
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqRecvCoupon(m_CouponInput.value);
        m_CouponInput.value = string.Empty;
        // The button stays disabled until AnsRecvCoupon or the next activation re-enables it, so a
        // second request cannot go out meanwhile.
        m_SendCouponBtn.isEnabled = false;
    }

    public void AnsRecvCoupon()
    {
        m_CouponInput.value = string.Empty;
        m_SendCouponBtn.isEnabled = true;
    }
}
