/*
 * Shows an arena result: a win or lose sprite, the first reward entry in slot 0 and the score in
 * slot 1. One second later, and only if the window is active, it plays a tween and starts a
 * countdown label. PlayTweenFin reveals the reward panel only when rewards were given, and
 * OnExitDungeon leaves the dungeon and tears down the arena state.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class CArenaResultWindow : CWindow
{
    public UIPlayTween m_PlayTween;
    public UISprite m_ResultWin;
    public UISprite m_ResultLose;
    public UILabel m_RemainTimeLabel;
    public GameObject m_Result;
    public GameObject[] m_IconPos;

    protected StringBuilder SB = new StringBuilder();

    /// <summary>
    /// One icon per position object; ShowResult writes the score into index 1, so at least two
    /// positions are needed.
    /// </summary>
    CIcon2D[] m_Icon;

    /// <summary>
    /// True when the reward array had any entry; PlayTweenFin reads it.
    /// </summary>
    bool m_bItem;
    /// <summary>
    /// Seconds left on the countdown, reduced by each frame's delta.
    /// </summary>
    float m_RemainTime;

    protected override void InitWindow()
    {
        m_Icon = new CIcon2D[m_IconPos.Length];
        for (int i = 0; i < m_IconPos.Length; ++i)
        {
            if (null == m_Icon[i])
            {
                m_Icon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], null, null).GetComponent<CIcon2D>();
            }
            m_Icon[i].SetSize(100, 100);
        }

        // Both stay hidden until Coroutine_ShowResult and PlayTweenFin reveal them.
        m_PlayTween.gameObject.SetActive(false);
        m_Result.gameObject.SetActive(false);
    }

    public void ShowResult(bool Result, float TimeOut, PacketDataDef.INDUNREWARD_INFO[] Info, uint Score)
    {
        if (Result == true)
        {
            m_ResultWin.gameObject.SetActive(true);
            m_ResultLose.gameObject.SetActive(false);
        }
        else
        {
            m_ResultWin.gameObject.SetActive(false);
            m_ResultLose.gameObject.SetActive(true);
        }

        m_RemainTime = TimeOut;
        m_bItem = false;

        // Only the first reward entry is drawn, because later entries break out at once, but any
        // entry at all sets m_bItem. EXP and point rewards show an amount, item and booty rewards
        // show only a sprite, and an unknown definition leaves the slot hidden.
        for (int i = 0; i < Info.Length; ++i)
        {
            m_bItem = true;

            if (i > 0)
            {
                break;
            }

            if (Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_EXP)
            {
                Global.DataMgr.SetExpSpriteIcon2D(m_Icon[i]);
                m_Icon[i].SetCount(Info[i].Amount);
                m_IconPos[i].gameObject.SetActive(true);
            }
            else if (Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_ITEM_INVEN || Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_ITEM_PICK)
            {
                SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Info[i].ItemId);
                if (ItemDef.HasValue == true)
                {
                    m_Icon[i].SetSprite(ItemDef.Value.IconId);
                    m_IconPos[i].gameObject.SetActive(true);
                }
            }
            else if (Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_POINT_INVEN || Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_POINT_PICK)
            {
                // For point rewards, ItemId carries the point type.
                Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)Info[i].ItemId, m_Icon[i]);
                m_Icon[i].SetCount(Info[i].Amount);
                m_IconPos[i].gameObject.SetActive(true);
            }
            else if (Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_BOOTY_INVEN || Info[i].Type == (int)EARGS_DUNGEON_REWARD.REWARD_BOOTY_PICK)
            {
                SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(Info[i].ItemId);
                if (BootyDef.HasValue == true)
                {
                    m_Icon[i].SetSprite(BootyDef.Value.IconId);
                    m_IconPos[i].gameObject.SetActive(true);
                }
            }
        }

        // The score always takes slot 1, which this method does not activate.
        Global.DataMgr.SetPvpSpriteIcon2D(m_Icon[1]);
        m_Icon[1].SetCount(Score.ToString());
        // Coroutines run only on an active object, so nothing is scheduled while hidden; stopping
        // first restarts the timing on a repeat call.
        if (IsActive() == true)
        {
            StopCoroutine("Coroutine_ShowResult");
            StartCoroutine("Coroutine_ShowResult");
        }
    }

    private IEnumerator Coroutine_ShowResult()
    {
        // A one-second delay before the tween and the countdown start.
        yield return new WaitForSeconds(1f);

        m_PlayTween.gameObject.SetActive(true);
        m_PlayTween.Play(true);

        StopCoroutine("Coroutine_RemainTime");
        StartCoroutine("Coroutine_RemainTime");
    }

    public void PlayTweenFin()
    {
        if (m_bItem == true)
        {
            m_Result.SetActive(true);
        }
    }

    /// <summary>
    /// The steps run in this order: leave the dungeon, hide this window, then drop the arena state.
    /// </summary>
    public void OnExitDungeon()
    {
        Global.InDungeonMgr.IndunLogout();
        SetActiveWindow(false);
        Global.ArenaMgr.DestroyState();
    }

    private IEnumerator Coroutine_RemainTime()
    {
        // The label updates only while the time is non-negative, so it keeps the last positive
        // value; the loop ends once the time drops below zero, with no further action.
        while (m_RemainTime >= 0)
        {
            m_RemainTime -= Time.deltaTime;
            if (m_RemainTime >= 0)
            {
                SB.Clear();
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(740), m_RemainTime);
                m_RemainTimeLabel.text = SB.ToString();
            }
            yield return null;
        }
    }
}
