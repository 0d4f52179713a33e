/*
 * Shows one cell of an attendance reward list. Init stores the reward record and, when it is
 * present, refreshes the title, receive mark, completion stamp, background and reward icon from
 * the data and attendance managers. The completion stamp animates only for the most recently
 * received entry, and only while the manager's new-receive flag for that attendance id is set.
 * Playing the stamp clears that flag, so later refreshes show it grayed and still. A click either
 * sends a reward request, when the entry can be received, or shows a tooltip that depends on the
 * reward type.
 */
using UnityEngine;
using System;

public class CWeekAttendInfo : MonoBehaviour
{
    //----------------------------------------------------
    public UILabel      m_TitleLabel;
    public UILabel      m_RewardLabel;
    public UISprite     m_CellBack;
    public TweenScale   m_CompleteTween;
    public UISprite     m_CompleteSprite;
    public TweenColor   m_RecvMark;
    public GameObject   m_RewardBack;

    private CIcon2D                 m_Icon2D;
    /// <summary>
    /// Null until Init is given a value. The private refresh and tooltip methods read .Value
    /// without checking, so they are reached only after a null check in UpdateWeekAttendInfo or in
    /// the click handlers.
    /// </summary>
    private SAttendReward?          m_AttendReward;
    public ushort                   Attend
    {
        get
        {
            // Yields 0 when no reward record is set.
            return (null == m_AttendReward) ? (ushort)0 : m_AttendReward.Value.Attend;
        }
    }
    //--------------------------------------------------------------------------------
    public void Init(SAttendReward? AttendRwdData)
    {
        m_AttendReward  = AttendRwdData;
        // Init with null leaves the previous display as it was, because the refresh returns at
        // once.
        UpdateWeekAttendInfo();
    }
    //--------------------------------------------------------------------------------
    private void UpdateWeekAttendInfo()
    {
        if (null == m_AttendReward)
        {
            return;
        }
        // InitUIInfo must run first: it creates m_Icon2D, which SetCompleteMark and SetIcon
        // dereference, and it hides the marks that the later steps may turn back on.
        InitUIInfo();
        SetRecvMark();
        SetCompleteMark();
        SetBackGround();
        SetIcon();
    }
    //----------------------------------------------
    private void InitUIInfo()
    {

        // Attend is shown plus one, so an Attend of 0 fills the format's placeholder with 1.
        m_TitleLabel.text               = string.Format(Global.DataMgr.GetInterFaceText(33), m_AttendReward.Value.Attend + 1);
        m_RewardLabel.text              = string.Empty;
        m_RecvMark.gameObject.SetActive(false);
        m_CompleteTween.gameObject.SetActive(false);
        // The icon is created once under m_RewardBack and reused on later Init calls, keeping its
        // 50x50 size and count font.
        if (null == m_Icon2D)
        {
            m_Icon2D = Global.WindowMgr.CreateIcon2D(m_RewardBack, this, null).GetComponent<CIcon2D>();
            m_Icon2D.m_CountLabel.fontSize = 10;
            m_Icon2D.SetSize(50, 50);
        }
    }
    //----------------------------------------------
    private void SetRecvMark()
    {
        // IsRecv decides whether the receive mark shows; restarting the tween from the beginning
        // makes it animate again on every refresh.
        if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            m_RecvMark.gameObject.SetActive(true);
            m_RecvMark.ResetToBeginning();
            m_RecvMark.PlayForward();
        }
        else
        {
            m_RecvMark.gameObject.SetActive(false);
        }
    }
    //----------------------------------------------
    private void SetCompleteMark()
    {
        if (Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            if (!m_CompleteSprite.gameObject.activeSelf)
            {
                m_CompleteSprite.gameObject.SetActive(true);
            }
            
            // The stamp animates only when the new-receive flag for this attendance id is set and
            // this entry is the last one received; otherwise it is shown static and grayed.
            if (Global.AttendanceMgr.IsNewAttendRecvforDirect(m_AttendReward.Value.Id)
                && Global.AttendanceMgr.IsLastRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
            {
                PlayCompleteMark();
            }
            else
            {
                NonePlayCompleteMark();
            }
        }
    }
    //----------------------------------------------
    private void PlayCompleteMark()
    {
        if (!m_CompleteTween.enabled)
        {
            m_CompleteTween.enabled = true;
        }
        // Setting white undoes the gray that NonePlayCompleteMark applies, in case this cell
        // showed a static stamp before.
        m_CompleteSprite.color = Color.white;
        m_CompleteTween.ResetToBeginning();
        m_CompleteTween.PlayForward();
        m_Icon2D.m_Button.isEnabled = true;

        // Clearing the flag makes this the only refresh that plays the stamp; any later refresh of
        // a received entry takes the grayed path.
        Global.AttendanceMgr.SetNewAttendRecvforDirect(m_AttendReward.Value.Id, false);

    }
    private void NonePlayCompleteMark()
    {
        if (!m_CompleteTween.enabled)
        {
            m_CompleteTween.enabled = false;
        }
        m_Icon2D.m_Button.isEnabled = false;
        m_CompleteTween.gameObject.SetActive(true);
        // Dims the stamp to a quarter brightness at full opacity, and turns the tween off so the
        // stamp stops animating.
        m_CompleteSprite.color = new Color(0.25f, 0.25f, 0.25f, 1f);
        m_CompleteTween.enabled = false;
        m_Icon2D.m_Button.isEnabled = false;
    }
    //----------------------------------------------
    private void SetBackGround()
    {
        if (null == m_AttendReward)
        {
            return;
        }
        // Uses the same IsRecved check as the completion mark, so the background and the stamp
        // stay in step.
        if (Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            Global.DataMgr.SetAtlasSprite(700, m_CellBack);
        }
        else
        {
            Global.DataMgr.SetAtlasSprite(701, m_CellBack);
        }
    }
    //----------------------------------------------
    private void SetIcon()
    {
        // The n0 format adds group separators and drops decimals, so an Amount of 12345 becomes
        // 12,345 in cultures that group with commas.
        string szAmount = string.Format("{0:n0}", m_AttendReward.Value.Amount);
        // Type picks which definition table supplies the icon and name. A missing definition
        // leaves the icon and the empty label from InitUIInfo as they were, and an unknown type
        // gets the default sprite.
        switch ((EPROPERTY_TYPE)m_AttendReward.Value.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SBootyDEF? defBooty = Global.DataMgr.GetBootyDef(m_AttendReward.Value.ItemId);
                    if (defBooty != null)
                    {
                        m_Icon2D.SetSprite(defBooty.Value.IconId);
                        m_RewardLabel.text = InitRwdName(string.Format(Global.DataMgr.GetInterFaceText(29), Global.DataMgr.GetNameText(defBooty.Value.NameId), szAmount));
                    }
                }
                break;
            case EPROPERTY_TYPE.ITEM_VALUABLE:
                {
                    SItemDEF? defItem = Global.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
                    if (defItem != null)
                    {
                        m_Icon2D.SetSprite(defItem.Value.IconId);
                        m_RewardLabel.text = InitRwdName(string.Format(Global.DataMgr.GetInterFaceText(29), Global.DataMgr.GetNameText(defItem.Value.NameId), szAmount));
                    }
                }
                break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    SPointDEF? defPoint = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_AttendReward.Value.ItemId);
                    if (defPoint != null)
                    {
                        m_Icon2D.SetSprite(defPoint.Value.IconId);
                        // Point rewards put the amount before the name instead of using interface
                        // text 29.
                        m_RewardLabel.text = InitRwdName(string.Format("{0} {1}", szAmount, Global.DataMgr.GetGameText(defPoint.Value.NameId)));
                    }
                }
                break;

            default:
                {
                    m_Icon2D.SetDefaultSprite();
                }
                break;
        }
    }
    //--------------------------------------------------------------------------------
    public void OnClick()
    {
        if (null == m_AttendReward)
        {
            return;
        }
        SAttendDef? attendDef = Global.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
        if (null != attendDef)
        {
            // A receivable entry shows the waiting window and sends the reward request; otherwise
            // the click shows the reward's tooltip.
            if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
            {
                Global.WindowMgr.WaitingWindow.Play(true, true);
                Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);
            }
            else
            {
                OnRewardClick();
            }
        }
    }
    //--------------------------------------------------------------------------------
    public void OnIconClick(CBaseIcon Icon)
    {
        if (null == m_AttendReward)
        {
            return;
        }
        SAttendDef? attendDef = Global.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
        if (null != attendDef)
        {
            // Unlike OnClick, the icon sends the request only when the attendance definition's
            // Attrib is 0; any other Attrib shows the tooltip even for a receivable entry.
            if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend) && attendDef.Value.Attrib == 0)
            {
                Global.WindowMgr.WaitingWindow.Play(true, true);
                Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);
            }
            else
            {
                OnRewardClick();
            }
        }
    }
    //--------------------------------------------------------------------------------
    void OnRewardClick()
    {
        // A type not listed here falls through with no tooltip.
        switch ((EPROPERTY_TYPE)m_AttendReward.Value.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SBootyDEF? defBooty = Global.DataMgr.GetBootyDef(m_AttendReward.Value.ItemId);
                    if (defBooty != null)
                    {
                        Global.BootyMgr.ShowToolTip(defBooty);
                    }
                }
                break;
            case EPROPERTY_TYPE.ITEM_VALUABLE:
                {
                    SItemDEF? defItem = Global.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
                    if (defItem != null)
                    {
                        Global.ItemMgr.ShowSimpleToolTip(defItem, false, 0f);
                    }
                }
                break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_AttendReward.Value.ItemId, m_AttendReward.Value.Amount);
                }
                break;
        }
    }

    /// <summary>
    /// Removes the first bracketed segment, brackets included, and joins the text before and after
    /// it, so "Gold [x] 100" gives "Gold  100". Text without '[', or without a later ']', is
    /// returned unchanged. Text that is only the bracketed part is also kept unchanged, and null or
    /// empty input returns null.
    /// </summary>
    private string InitRwdName(string szRwdNameThemp)
    {
        if (string.IsNullOrEmpty(szRwdNameThemp))
        {
            return null;
        }
        char cFindHead = (char)'[';
        char cFindEnd = (char)']';
        int ianPos = szRwdNameThemp.IndexOf(cFindHead);
        if (ianPos != -1)
        {
            string newRwdName = szRwdNameThemp.Substring(0, ianPos);
            int itempPos = szRwdNameThemp.IndexOf(cFindEnd, ianPos + 1);
            if (itempPos != -1)
            {
                // Length - 1 - itempPos is the number of characters after ']', so the substring
                // runs to the end of the text.
                string newRwdName2 = szRwdNameThemp.Substring(itempPos + 1, szRwdNameThemp.Length - 1 - itempPos);
                if (!string.IsNullOrEmpty(newRwdName) || !string.IsNullOrEmpty(newRwdName2))
                {
                    szRwdNameThemp = newRwdName + newRwdName2;
                }
            }
        }
        return szRwdNameThemp;
    }
}
